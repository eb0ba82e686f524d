/*
 * Hosts the editing panel for one length measurement, tying a view model built from surface or
 * profile data to the drawing render and to a parent control that takes OK and Cancel. A SetData
 * overload must run first: it builds a fresh view model, hands it the datum label collection and
 * the current calculation plane, and makes it the DataContext that the XAML bindings and event
 * handlers then act on. Setting ParenControl binds the render's display format to the parent's
 * format view model. SaveCD and LoadCD persist the view model and render state as nested
 * containers, and a loading flag keeps restored datum state from being taken as a user edit.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using VcaCLR.DataCore;
using VcaCLR.Core;

namespace CriticalDimension
{
    public partial class LengthControl : UserControl, CDUserControlInterface
    {
        #region Protected Fields

        /// <summary>
        /// Surface data from the latest SetData2D call; it is passed to each new view model built
        /// here.
        /// </summary>
        protected Data2D m_Data2D;
        /// <summary>
        /// Intensity data paired with the surface; the one-argument SetData2D overload sets it to
        /// null.
        /// </summary>
        protected Data2D m_IntensityData2D;
        protected Data1D m_Data1D;
        /// <summary>
        /// Replaced by every SetData call, so earlier points and settings are not carried over to
        /// the new data.
        /// </summary>
        private LengthViewModel m_LengthViewModel;
        /// <summary>
        /// Set through SetCDDatumLabelCollection; the datum handlers add and remove labels in it
        /// directly, so any other holder of this reference sees the changes.
        /// </summary>
        protected ObservableCollection<String> m_CDDatumLabelCollection;
        /// <summary>
        /// Created on the first GetCDData call and reused afterwards, so callers get the same
        /// instance each time.
        /// </summary>
        protected LengthData m_LengthData = null;
        protected ParentCDControlInterface m_ParentCDControlInterface = null;
        private CDPlotInterface m_CDMainPlot = null;
        /// <summary>
        /// Raised by LoadCD so that the next IsDatum Checked event is ignored once; that handler or
        /// the end of LoadCD clears it.
        /// </summary>
        private bool m_bLoadingCD = false;

        #endregion Protected Fields

        #region Public Constructor

        /// <summary>
        /// Initialize the Control
        /// </summary>
        public LengthControl()
        {
            InitializeComponent();
        }

        #endregion Public Constructor

        #region Public Properties

        /// <summary>
        /// This function gets the reference of the critical demension legnth render
        /// </summary>
        public CriticalDimensionRender CDRender
        {
            // Returns the render from the XAML part of the class.
            get {
                return m_LengthRender;
            }
        }
 
        /// <summary>
        /// Sets the parent CD render
        /// </summary>
        /// <param name="p_CDMainPlot"></param>
        /// <param name="p_VisualCollection"></param>
        public void SetParentRender(CDPlotInterface p_CDMainPlot, VisualCollection p_VisualCollection)
        {
            // The plot is stored even when there is no render, but the visual collection is passed
            // on only if the render exists.
            m_CDMainPlot = p_CDMainPlot;
            if (m_LengthRender != null)
            {
                m_LengthRender.SetParentRender(p_CDMainPlot, p_VisualCollection);
            }
        }

        /// <summary>
        /// Remove the Render Layer from the Visual Collection
        /// </summary>
        /// <param name="p_VisualCollection"></param>
        public void RemoveRenderLayer(VisualCollection p_VisualCollection)
        {
            // Does nothing when there is no render.
            if (m_LengthRender != null)
            {
                m_LengthRender.RemoveRenderLayer(p_VisualCollection);
            }
        }
        
        /// <summary>
        /// To know if the Drawing Visual is from the main plot or from CD Legnth
        /// </summary>
        /// <param name="p_DrawVisual"></param>
        /// <returns></returns>
        public bool IsMyDrawVisual(DrawingVisual p_DrawVisual)
        {
            // Returns false when there is no render, so callers treat the visual as belonging to
            // something else.
            bool isMyVisual = false;
            if (m_LengthRender != null)
            {
                isMyVisual = m_LengthRender.IsMyDrawVisual(p_DrawVisual);
            }

            return isMyVisual;
            
        }

        /// <summary>
        /// Returns the Control ID
        /// </summary>
        public string ControlID { get; set; }

        /// <summary>
        /// returns the CD view mode
        /// </summary>
        public CDViewModel CDViewModel
        {
            get
            {
                // Returns the length view model through its CDViewModel base type; this is null
                // until a SetData method has run.
                return m_LengthViewModel;
            }
        }

        /// <summary>
        /// Binding of format of CD display and property change event
        /// </summary>
        /// <param name="p_CDDataSelFormatViewModel"></param>
        private void BindingCDFormatProperties(CDDataSelFormatViewModel p_CDDataSelFormatViewModel)
        {
            // Binds nine render properties to matching names on the format view model: display
            // colours, edit and fail colours, line width, and units and decimal places for lengths
            // and angles. With the view model as Source, format changes reach the render without
            // more calls from here.
            if (m_LengthRender != null)
            {
                Binding dataTypeViewBind = new Binding("DataTypeView");
                dataTypeViewBind.Source = p_CDDataSelFormatViewModel;
                m_LengthRender.SetBinding(LengthRender.DataTypeViewProperty, dataTypeViewBind);

                Binding displayColorBinding = new Binding("DisplayColor");
                displayColorBinding.Source = p_CDDataSelFormatViewModel;
                m_LengthRender.SetBinding(LengthRender.DisplayColorProperty, displayColorBinding);
                Binding cDEditDisplayColorBinding = new Binding("CDEditDisplayColor");
                cDEditDisplayColorBinding.Source = p_CDDataSelFormatViewModel;
                m_LengthRender.SetBinding(LengthRender.CDEditDisplayColorProperty, cDEditDisplayColorBinding);
                Binding cDFailDisplayColorBinding = new Binding("CDFailDisplayColor");
                cDFailDisplayColorBinding.Source = p_CDDataSelFormatViewModel;
                m_LengthRender.SetBinding(LengthRender.CDFailDisplayColorProperty, cDFailDisplayColorBinding);

                Binding lineWidthBinding = new Binding("PenLineWidth");
                lineWidthBinding.Source = p_CDDataSelFormatViewModel;
                m_LengthRender.SetBinding(LengthRender.PenLineWidthProperty, lineWidthBinding);

                Binding lengthUnitsBinding = new Binding("LengthUnits");
                lengthUnitsBinding.Source = p_CDDataSelFormatViewModel;
                m_LengthRender.SetBinding(LengthRender.LengthUnitsProperty, lengthUnitsBinding);
                Binding lengthDpBinding = new Binding("LengthDecimalPlace");
                lengthDpBinding.Source = p_CDDataSelFormatViewModel;
                m_LengthRender.SetBinding(LengthRender.LengthDecimalPlaceProperty, lengthDpBinding);
                Binding angleUnitsBinding = new Binding("AngleUnits");
                angleUnitsBinding.Source = p_CDDataSelFormatViewModel;
                m_LengthRender.SetBinding(LengthRender.AngleUnitsProperty, angleUnitsBinding);
                Binding angleDpBinding = new Binding("AngleDecimalPlace");
                angleDpBinding.Source = p_CDDataSelFormatViewModel;
                m_LengthRender.SetBinding(LengthRender.AngleDecimalPlaceProperty, angleDpBinding);
            }
        }

        /// <summary>
        /// Gets or sets the parent control; setting it binds the CD display format
        /// </summary>
        public ParentCDControlInterface ParenControl
        {
            get
            {
                return m_ParentCDControlInterface;
            }
            set
            {
                // Assigning null keeps the field null but does not remove bindings made by an
                // earlier assignment.
                m_ParentCDControlInterface = value;
                if (m_ParentCDControlInterface != null)
                {
                    BindingCDFormatProperties(m_ParentCDControlInterface.GetCDDataSelFormatViewModel());
                }
            }
        }

        /// <summary>
        /// return the critical dimension data.
        /// </summary>
        public CriticalDimensionData GetCDData()
        {
            // Reads m_LengthViewModel without a null check, so SetData2D or SetData1D has to run
            // before this method.
            if (m_LengthData == null)
            {
                m_LengthData = new LengthData();
            }

            // Copied from the view model on every call, so the result shows the current
            // measurement and not the one from the first call.
            m_LengthData.UVLengthData = m_LengthViewModel.UVLengthData;
            
            return m_LengthData;
        }

        #endregion Public Properties

        #region Event Handlers

        /// <summary>
        /// Calculation plane change event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CalculationPlane_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The plane name is the Content string of the selected ComboBoxItem; if there is no
            // selection, or the view model is not built yet, nothing changes.
            ComboBoxItem selectedItem = CalculationPlane.SelectedItem as ComboBoxItem;

            if (m_LengthViewModel != null && selectedItem != null)
            {
                m_LengthViewModel.CalculationPlane = selectedItem.Content as string;
            }
        }

        /// <summary>
        /// Clear event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClearButton_Click(object sender, RoutedEventArgs e)
        {
            if (m_LengthRender != null)
            {
                // Clearing both flags makes the render treat the next input as the start of a new
                // measurement.
                m_LengthRender.isDrawEnded = false;
                m_LengthRender.isPoint1Set = false;

                if (m_LengthViewModel != null)
                {
                    // Each point gets NaN in all three coordinates; nothing changes if there is no
                    // render, even when the view model exists.
                    m_LengthViewModel.Point1 = new UVPoint(new TUnitized(Double.NaN), new TUnitized(Double.NaN), new TUnitized(Double.NaN));
                    m_LengthViewModel.Point2 = new UVPoint(new TUnitized(Double.NaN), new TUnitized(Double.NaN), new TUnitized(Double.NaN));
                }
            }
        }

        private void IsDatum_Checked(object sender, RoutedEventArgs e)
        {
            // While a CD is loading, the restored IsDatum value raises Checked; this skips that
            // one event so the stored label is not checked again or added twice, then clears the
            // flag.
            if (m_bLoadingCD)
            {
                m_bLoadingCD = false;
                return;
            }

            string newDatumLabel = null;
            
            // Acts only when the view model says IsDatum is true, and only if a label collection
            // was supplied.
            if (m_LengthViewModel != null && m_CDDatumLabelCollection != null && m_LengthViewModel.IsDatum)
            {
                newDatumLabel = m_LengthViewModel.DatumLabel;
                // A label already in the shared collection is refused with a message box and is
                // not added again.
                if (m_CDDatumLabelCollection.Contains(newDatumLabel) == true)
                {
                    MessageBox.Show("Please use different label",
                     "Critical Dimension Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                // A null label is never added.
                if (newDatumLabel != null && m_CDDatumLabelCollection.Contains(newDatumLabel) == false)
                {
                    m_CDDatumLabelCollection.Add(newDatumLabel);
                }
            }
        }

        private void IsDatum_Unchecked(object sender, RoutedEventArgs e)
        {
            string newDatumLabel = null;

            // The view model has to report IsDatum as false; the current label is then removed
            // from the shared collection if it is there.
            if (m_LengthViewModel != null && m_CDDatumLabelCollection != null && !m_LengthViewModel.IsDatum)
            {
                newDatumLabel = m_LengthViewModel.DatumLabel;
                if (newDatumLabel != null && m_CDDatumLabelCollection.Contains(newDatumLabel) == true)
                {
                    m_CDDatumLabelCollection.Remove(newDatumLabel);
                }
            }
        }

        /// <summary>
        /// OK event handler, sends parent control the result that it is OK to close down CD tool.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // bubble CD control's event to critical dimenstion control
            if (m_ParentCDControlInterface != null)
            {
                // The parent decides what OK means; nothing happens when no parent is set.
                m_ParentCDControlInterface.OnChildControlOK(this);
            }
        }

        /// <summary>
        /// Cancel event, sends parent control the result that the CD tool was cancelled.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // bubble CD control's event to critical dimenstion control
            if (m_ParentCDControlInterface != null)
            {
                // Nothing happens when no parent is set.
                m_ParentCDControlInterface.OnChildControlCancel(this);
            }
        }

        /// <summary>
        /// This event is called when User cantrol is visible.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Edit mode follows visibility, so the render is in edit mode only while this panel is
            // shown.
            bool isVisible = (bool)e.NewValue;
            if (isVisible)
            {
                m_LengthRender.IsEditMode = true;
            }
            else
            {
                m_LengthRender.IsEditMode = false;
            }
        }

        #endregion Event Handlers

        /// <summary>
        /// A WPF TextBox normally updates its source when it loses focus; this pushes the text on
        /// every key release so the view model sees the nominal length as it is typed.
        /// </summary>
        private void NormLength_KeyUp(object sender, KeyEventArgs e)
        {
            NormLength.GetBindingExpression(TextBox.TextProperty).UpdateSource();
        }

        /// <summary>
        /// Same per-key update for the tolerance text box.
        /// </summary>
        private void NormTolLength_KeyUp(object sender, KeyEventArgs e)
        {
            NormTolLength.GetBindingExpression(TextBox.TextProperty).UpdateSource();
        }

        /// <summary>
        /// Save all CD 
        /// </summary>
        public bool SaveCD(DataContainer p_DataContainer, int p_ID)
        {
            // A null target returns false before anything is written.
            if (p_DataContainer == null)
            {
                return false;
            }

            DataContainer cdContainer = new DataContainer();
            if (cdContainer == null)
            {
                return false;
            }

            DataContainer viewModelContainer = new DataContainer();
            if (viewModelContainer == null)
            {
                return false;
            }

            DataContainer renderContainer = new DataContainer();
            if (renderContainer == null)
            {
                return false;
            }

            // For example, p_ID 3 gives the key "Length_3"; saving again with the same ID under
            // the same container writes to that key again.
            String cdKey = "Length_" + p_ID;

            // View model state goes under "ViewModel"; if there is no view model, that entry is
            // not written.
            if (viewModelContainer != null && m_LengthViewModel != null)
            {
                m_LengthViewModel.SaveCD(viewModelContainer);
                cdContainer.Put(@"ViewModel", viewModelContainer);
            }

            // Render state goes under "ViewModelRender" and is written only when the render
            // exists.
            if (renderContainer != null && m_LengthRender != null)
            {
                m_LengthRender.SaveCD(renderContainer);
                cdContainer.Put(@"ViewModelRender", renderContainer);
            }

            // The nested container is stored even if both sub-containers were left out, so the key
            // always exists after a true return.
            p_DataContainer.Put(cdKey, cdContainer);

            return true;
        }

        /// <summary>
        /// Load all CD
        /// </summary>
        public bool LoadCD(DataContainer p_DataContainer)
        {
            // Expects the inner container that SaveCD stored under the "Length_" key, not the
            // outer one.
            if (p_DataContainer == null)
            {
                return false;
            }

            // Raised before the view model restores its state, so the datum Checked event this
            // causes is skipped.
            m_bLoadingCD = true;

            DataContainer viewModelContainer = p_DataContainer.Get(@"ViewModel") as DataContainer;
            if (viewModelContainer != null && m_LengthViewModel != null)
            {
                m_LengthViewModel.LoadCD(viewModelContainer);
            }

            // isDrawEnded is set before the render loads, so the restored points are taken as a
            // finished measurement and not as one still being drawn.
            DataContainer renderContainer = p_DataContainer.Get(@"ViewModelRender") as DataContainer;
            if (renderContainer != null && m_LengthRender != null)
            {
                m_LengthRender.isDrawEnded = true;
                m_LengthRender.LoadCD(renderContainer);
            }

            // Cleared here as well, in case no Checked event consumed the flag during loading.
            m_bLoadingCD = false;
            return true;
        }

        public void CDUserControlInterfaceCollectionChange(object sender, NotifyCollectionChangedEventArgs e, bool deleteAll)
        {
            
        }

        /// <summary>
        /// Set the 2D surface data.
        /// </summary>
        public void SetData2D(Data2D p_surfaceData)
        {
            // Surface-only overload: intensity is reset to null even if an earlier call set it.
            m_Data2D = p_surfaceData;
            m_IntensityData2D = null;
            // The label collection is passed to the view model only here, so
            // SetCDDatumLabelCollection has to be called before this method for the view model to
            // get it.
            m_LengthViewModel = new LengthViewModel(new LengthViewService(this), m_Data2D, m_IntensityData2D);
            if (m_LengthViewModel != null)
            {
                m_LengthViewModel.CDDatumLabelCollection = m_CDDatumLabelCollection;
            }
            // Unlike the other two setters, this one assigns only this control's DataContext.
            this.DataContext = m_LengthViewModel;
            // The view model starts with the plane currently chosen in the combo box, since
            // SelectionChanged does not fire for a selection made before the view model existed.
            ComboBoxItem selectedItem = CalculationPlane.SelectedItem as ComboBoxItem;

            if (m_LengthViewModel != null && selectedItem != null)
            {
                m_LengthViewModel.CalculationPlane = selectedItem.Content as string;
            }
        }

        /// <summary>
        /// Set the 2D surface and intensity data.
        /// </summary>
        public void SetData2D(Data2D p_surfaceData, Data2D p_IntensityData)
        {
            m_Data2D = p_surfaceData;
            m_IntensityData2D = p_IntensityData;
            m_LengthViewModel = new LengthViewModel(new LengthViewService(this), m_Data2D, m_IntensityData2D);
            if (m_LengthViewModel != null)
            {
                m_LengthViewModel.CDDatumLabelCollection = m_CDDatumLabelCollection;
            }
            // The render gets the new view model as its DataContext before the plane is copied in.
            m_LengthRender.DataContext = m_LengthViewModel;
            ComboBoxItem selectedItem = CalculationPlane.SelectedItem as ComboBoxItem;

            if (m_LengthViewModel != null && selectedItem != null)
            {
                m_LengthViewModel.CalculationPlane = selectedItem.Content as string;
            }
            this.DataContext = m_LengthViewModel;
        }

        /// <summary>
        /// Set the 1D profile data.
        /// </summary>
        public void SetData1D(Data1D p_ProfileData)
        {
            m_Data1D = p_ProfileData;
            // Builds the view model from profile data only; the stored surface and intensity
            // fields are left as they were.
            m_LengthViewModel = new LengthViewModel(new LengthViewService(this), m_Data1D);
            if (m_LengthViewModel != null)
            {
                m_LengthViewModel.CDDatumLabelCollection = m_CDDatumLabelCollection;
            }
            m_LengthRender.DataContext = m_LengthViewModel;
            ComboBoxItem selectedItem = CalculationPlane.SelectedItem as ComboBoxItem;

            if (m_LengthViewModel != null && selectedItem != null)
            {
                m_LengthViewModel.CalculationPlane = selectedItem.Content as string;
            }
            this.DataContext = m_LengthViewModel;
        }

        public void SetCDDatumLabelCollection(ObservableCollection<String> p_CDDatumLabelCollection)
        {
            // Stores the reference only; a view model that already exists keeps the collection it
            // was given, until the next SetData call.
            m_CDDatumLabelCollection = p_CDDatumLabelCollection;
        }

        public BitmapImage GetIcon()
        {
            // Builds a new BitmapImage on each call from the Length.ico resource in the Length
            // assembly.
            return new BitmapImage(new Uri("pack://application:,,,/Length;component/Resources/Length.ico"));
        }
    }
}
