using System.Windows.Media.Imaging;
using VcaCLR.DataCore;

namespace CriticalDimension
{
    /// <summary>
    /// おまじない
    /// </summary>
    [CDEntityPlugInAttribute( "This plug-in will do length measurement" )]

    public class LengthEntity : ICDEntity
    {
        /// <summary>
        /// Returned by GetCDType and matched against the entity type in the post-measure options,
        /// so changing this string breaks that match.
        /// </summary>
        private static string m_sType = "Length";
        private LengthControl m_LengthControl;

        public LengthEntity()
        {
            m_LengthControl = new LengthControl();
        }

        /// <summary>
        /// CD's Entity type, we will use this string to mach with 
        ///        the PostMeasureOp's cdoptions.ematching[] entity.Type definition
        /// </summary>
        /// <returns> entity type string</returns>
        public string GetCDType()
        {
            return m_sType;
        }

        /// <summary>
        /// 描画するアイコン
        /// </summary>
        /// <returns></returns>
        public BitmapImage GetIcon()
        {
            // Recreates the control if it is missing, so the icon and the controller come from the
            // same instance.
            if( null == m_LengthControl )
            {
                m_LengthControl = new LengthControl();
            }

            return m_LengthControl.GetIcon();
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns></returns>
        public ICDEntity Clone()
        {
            // Builds a fresh entity with its own new control; nothing from this instance is
            // carried over.
            return new LengthEntity();
        }

        /// <summary>
        /// 画面との関連付け
        /// </summary>
        /// <returns></returns>
        public CDUserControlInterface GetEntityController()
        {
            if( null == m_LengthControl )
            {
                m_LengthControl = new LengthControl();
            }
            return m_LengthControl;
        }
    }
}
