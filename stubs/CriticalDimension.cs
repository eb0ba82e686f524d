// Stand-in for the measurement program's SDK (the CD framework in namespace CriticalDimension),
// which can't be had: the types a CD plug-in is built on, with only the members that the Length tool calls.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using VcaCLR.Core;
using VcaCLR.DataCore;

namespace CriticalDimension
{
    #region Data

    /// <summary>
    /// A point on the plot: X, Y and Z with their units
    /// </summary>
    public class UVPoint
    {
        public TUnitized uvX { get; set; }

        public TUnitized uvY { get; set; }

        public TUnitized uvZ { get; set; }

        public UVPoint()
        {
        }

        public UVPoint( TUnitized p_uvX, TUnitized p_uvY, TUnitized p_uvZ )
        {
            uvX = p_uvX;
            uvY = p_uvY;
            uvZ = p_uvZ;
        }
    }

    /// <summary>
    /// A point in a plane: two coordinates with their units
    /// </summary>
    public class UVPointXY
    {
        public TUnitized uvX { get; set; }

        public TUnitized uvY { get; set; }

        public UVPointXY( TUnitized p_uvX, TUnitized p_uvY )
        {
            uvX = p_uvX;
            uvY = p_uvY;
        }
    }

    /// <summary>
    /// A length between two points
    /// </summary>
    public class UVLength
    {
        public UVPoint pvPoint1 { get; set; }

        public UVPoint pvPoint2 { get; set; }

        public TUnitized uvLength { get; set; }

        public UVLength()
        {
        }

        public UVLength( UVPoint p_Point1, UVPoint p_Point2, TUnitized p_uvLength )
        {
            pvPoint1 = p_Point1;
            pvPoint2 = p_Point2;
            uvLength = p_uvLength;
        }
    }

    /// <summary>
    /// Base of the result that a CD hands the host
    /// </summary>
    public class CriticalDimensionData
    {
    }

    /// <summary>
    /// Base of a CD's view model
    /// </summary>
    public abstract class CDViewModel
    {
    }

    /// <summary>
    /// The display format of the CDs, chosen in the host
    /// </summary>
    public class CDDataSelFormatViewModel
    {
        public string DataTypeView { get; set; } = "Measurement";

        public Color DisplayColor { get; set; } = Colors.White;

        public Color CDEditDisplayColor { get; set; } = Colors.Yellow;

        public Color CDFailDisplayColor { get; set; } = Colors.Blue;

        public string PenLineWidth { get; set; } = "2.0";

        public string LengthUnits { get; set; } = "mm";

        public string LengthDecimalPlace { get; set; } = "3.0";

        public string AngleUnits { get; set; } = "Degree";

        public string AngleDecimalPlace { get; set; } = "3.0";
    }

    #endregion

    #region Plug-in

    /// <summary>
    /// Marks the class that the host loads as a CD plug-in
    /// </summary>
    [AttributeUsage( AttributeTargets.Class )]
    public class CDEntityPlugInAttribute : Attribute
    {
        public CDEntityPlugInAttribute( string p_sDescription )
        {
        }
    }

    /// <summary>
    /// A CD plug-in as the host sees it
    /// </summary>
    public interface ICDEntity
    {
        string GetCDType();

        BitmapImage GetIcon();

        ICDEntity Clone();

        CDUserControlInterface GetEntityController();
    }

    /// <summary>
    /// A CD's control as the host sees it
    /// </summary>
    public interface CDUserControlInterface
    {
        CriticalDimensionRender CDRender { get; }

        ParentCDControlInterface ParenControl { get; set; }

        void SetCDDatumLabelCollection( ObservableCollection<string> p_CDDatumLabelCollection );

        void SetData2D( Data2D p_surfaceData );

        void SetParentRender( CDPlotInterface p_CDMainPlot, VisualCollection p_VisualCollection );

        void RemoveRenderLayer( VisualCollection p_VisualCollection );

        CriticalDimensionData GetCDData();

        bool SaveCD( DataContainer p_DataContainer, int p_ID );
    }

    /// <summary>
    /// The host's plot, on which a CD picks and draws
    /// </summary>
    public interface CDPlotInterface
    {
        Point ReturnSourcePoint( UVPoint p_UVPoint );

        UVPoint ReturnUVPoint( Point p_Point );

        Rect GetContentBound();
    }

    /// <summary>
    /// The host's control that holds a CD's control
    /// </summary>
    public interface ParentCDControlInterface
    {
        CDDataSelFormatViewModel GetCDDataSelFormatViewModel();

        void OnChildControlOK( CDUserControlInterface p_CDUserControl );

        void OnChildControlCancel( CDUserControlInterface p_CDUserControl );
    }

    /// <summary>
    /// Base of a CD's render, which draws the CD on the host's plot
    /// </summary>
    public abstract class CriticalDimensionRender : FrameworkElement
    {
        protected string m_sType;

        public CriticalDimensionRender()
        {
        }

        public CriticalDimensionRender( string p_strTargetModelID )
        {
        }

        public abstract void SetParentRender( CDPlotInterface p_CDMainPlot, VisualCollection p_VisualCollection );

        public abstract void RemoveRenderLayer( VisualCollection p_VisualCollection );

        public abstract bool IsMyDrawVisual( DrawingVisual p_DrawVisual );

        public abstract void OnRender();

        public abstract void Plot_MouseWheel( object sender, MouseWheelEventArgs e );

        public abstract void Plot_MouseLeave( object sender, MouseEventArgs e );

        public abstract void Plot_MouseUp( object sender, MouseButtonEventArgs e );

        public abstract void Plot_MouseMove( object sender, MouseEventArgs e );

        public abstract void Plot_MouseDown( object sender, MouseButtonEventArgs e );

        public abstract void OnCriticalDimensionDataChanged( DependencyPropertyChangedEventArgs args );

        public abstract bool SaveCD( DataContainer p_DataContainer );

        public abstract bool LoadCD( DataContainer p_DataContainer );
    }

    #endregion
}
