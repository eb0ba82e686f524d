// Stand-in for the measurement program's SDK (VcaCLR.DataCore), which can't be had:
// the data the host hands the tool, and the container that CDs are saved into.
using System.Collections.Generic;

namespace VcaCLR.DataCore
{
    /// <summary>
    /// Surface (2D) data of a measurement; the tool only hands it on
    /// </summary>
    public class Data2D
    {
    }

    /// <summary>
    /// Profile (1D) data of a measurement; the tool only hands it on
    /// </summary>
    public class Data1D
    {
    }

    /// <summary>
    /// Named values that a CD saves and loads
    /// </summary>
    public class DataContainer
    {
        private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        public void Put( string p_sKey, object p_Value )
        {
            m_Values[p_sKey] = p_Value;
        }

        /// <summary>
        /// The object stored under the key, or null
        /// </summary>
        public object Get( string p_sKey )
        {
            object value;
            m_Values.TryGetValue( p_sKey, out value );
            return value;
        }
    }
}
