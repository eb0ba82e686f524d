// An example host: it does the measurement program's part, which can't be had. It loads the Length
// plug-in, gives it a plot of a flat sample and a parent, and shows the measured length on OK.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CriticalDimension;
using VcaCLR.Core;
using VcaCLR.DataCore;

namespace LengthHost
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            new Application().Run( new HostWindow() );
        }
    }

    /// <summary>
    /// The host's window: the plot beside the plug-in's control, and the parent of that control
    /// </summary>
    public class HostWindow : Window, ParentCDControlInterface
    {
        #region Fields

        private readonly CDDataSelFormatViewModel m_CDDataSelFormatViewModel = new CDDataSelFormatViewModel();
        private readonly SamplePlot m_Plot = new SamplePlot();

        #endregion

        #region Constructor

        public HostWindow()
        {
            Type entityType = Assembly.Load( "Length" ).GetTypes().First( p_Type =>
                typeof( ICDEntity ).IsAssignableFrom( p_Type ) && p_Type.IsDefined( typeof( CDEntityPlugInAttribute ), false ) );
            ICDEntity entity = (ICDEntity)Activator.CreateInstance( entityType );
            Title = entity.GetCDType();
            Icon = entity.GetIcon();

            CDUserControlInterface controller = entity.GetEntityController();
            controller.SetCDDatumLabelCollection( new ObservableCollection<string>() );
            controller.SetData2D( new Data2D() );
            controller.ParenControl = this;
            controller.SetParentRender( m_Plot, m_Plot.Visuals );

            CriticalDimensionRender render = controller.CDRender;
            m_Plot.MouseDown += render.Plot_MouseDown;
            m_Plot.MouseMove += render.Plot_MouseMove;
            m_Plot.MouseUp += render.Plot_MouseUp;
            m_Plot.MouseWheel += render.Plot_MouseWheel;
            m_Plot.MouseLeave += render.Plot_MouseLeave;

            DockPanel panel = new DockPanel();
            UIElement control = (UIElement)controller;
            DockPanel.SetDock( control, Dock.Right );
            panel.Children.Add( control );
            panel.Children.Add( m_Plot );
            Content = panel;
            Width = 800;
            Height = 450;
        }

        #endregion

        #region ParentCDControlInterface

        public CDDataSelFormatViewModel GetCDDataSelFormatViewModel()
        {
            return m_CDDataSelFormatViewModel;
        }

        /// <summary>
        /// Stores the CD and shows its length
        /// </summary>
        public void OnChildControlOK( CDUserControlInterface p_CDUserControl )
        {
            DataContainer container = new DataContainer();
            p_CDUserControl.SaveCD( container, 1 );

            TUnitized uvLength = ( (LengthData)p_CDUserControl.GetCDData() ).UVLengthData.uvLength;
            MessageBox.Show( this, String.Format( "{0:0.000} {1}", uvLength.Value, uvLength.Units.Abbreviation ), Title );
        }

        /// <summary>
        /// Removes the CD from the plot and closes
        /// </summary>
        public void OnChildControlCancel( CDUserControlInterface p_CDUserControl )
        {
            p_CDUserControl.RemoveRenderLayer( m_Plot.Visuals );
            Close();
        }

        #endregion
    }

    /// <summary>
    /// The plot of a flat sample: X and Y in mm at a fixed scale, Z 0 mm; shows the CD's visuals
    /// </summary>
    public class SamplePlot : FrameworkElement, CDPlotInterface
    {
        /// <summary>
        /// mm a pixel
        /// </summary>
        private const double m_dScale = 0.01;

        public VisualCollection Visuals { get; }

        public SamplePlot()
        {
            Visuals = new VisualCollection( this );
        }

        protected override int VisualChildrenCount
        {
            get { return Visuals.Count; }
        }

        protected override Visual GetVisualChild( int p_iIndex )
        {
            return Visuals[p_iIndex];
        }

        protected override void OnRender( DrawingContext p_DrawingContext )
        {
            p_DrawingContext.DrawRectangle( Brushes.DimGray, null, GetContentBound() );
        }

        public Point ReturnSourcePoint( UVPoint p_UVPoint )
        {
            if( null == p_UVPoint || null == p_UVPoint.uvX || null == p_UVPoint.uvY )
            {
                return new Point( double.NaN, double.NaN );
            }

            return new Point( p_UVPoint.uvX.GetValue( "mm" ) / m_dScale, p_UVPoint.uvY.GetValue( "mm" ) / m_dScale );
        }

        public UVPoint ReturnUVPoint( Point p_Point )
        {
            return new UVPoint( new TUnitized( p_Point.X * m_dScale, "mm" ), new TUnitized( p_Point.Y * m_dScale, "mm" ), new TUnitized( 0, "mm" ) );
        }

        public Rect GetContentBound()
        {
            return new Rect( RenderSize );
        }
    }
}
