/*
 * Holds a measured length result, stored in UVLengthData, as one kind of critical-dimension data;
 * its constructor sets no values.
 */
using VcaCLR.DataCore;
using VcaCLR.Core;

namespace CriticalDimension
{
    public class LengthData : CriticalDimensionData
    {
        #region Fields

        #endregion

        #region Properties

        public UVLength UVLengthData
        {
            get; 
            set;
        }

        #endregion

        #region Constructor

        public LengthData()
        {
        }

        #endregion
    }
}
