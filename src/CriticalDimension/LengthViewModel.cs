/*
 * Backs a view that measures the length between two points. Setting Point1 or Point2 formats each
 * coordinate into display text and recalculates the length through LengthModel on the plane named
 * by CalculationPlane. Each result goes to the view service and to UVLengthData, whose setter
 * builds the Length text. ValidateFailTol then compares that length with the nominal and tolerance
 * values parsed from NominalLength_um and Tol_um. Per-plane commands run the same calculations
 * behind unit checks, and SaveCD and LoadCD move the settings and coordinates through a
 * DataContainer. LoadCD replays them through the setters, so the length is recomputed as the
 * points arrive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Vca.UI.MVVM.Commands; //Custom Commands
using System.Windows.Input;
using Vca.UI.MVVM;
using VcaCLR.Core;
using VcaCLR.DataCore;
using System.Collections.ObjectModel;

namespace CriticalDimension
{
    public class LengthViewModel : CDViewModel, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Plane name used by CalculateLength, which recognises only XYZ, XY, XZ and YZ; it starts
        /// as XY.
        /// </summary>
        private string    m_sCalculationPlane = "XY";

        private bool                       m_bDatum           = false;
        private string                     m_sDatumLabel      = null;
        private Data2D                     m_Data2D           = null;
        private Data2D                     m_IntensityData2D  = null;
        private Data1D                     m_Data1D           = null;
        /// <summary>
        /// Latest calculation result. It starts as an empty instance and is replaced by each model
        /// calculation, while the Point setters write their points into it.
        /// </summary>
        private UVLength                   m_UVLength         = new UVLength();
        private string                     m_sLength          = null;

        private UVPoint               m_uvPoint1        = new UVPoint();
        private DelegateCommand       m_comLengthOnXYPlane    = null;

        /// <summary>
        /// Display text for each coordinate; it stays N/A until a point with a numeric value is
        /// set.
        /// </summary>
        private string                m_sPoint1X        = "N/A";
        private string                m_sPoint1Y        = "N/A";
        private string                m_sPoint1Z        = "N/A";

        private UVPoint               m_uvPoint2        = new UVPoint();
        private DelegateCommand       m_comLengthOnXZPlane = null;

        private string                m_sPoint2X        = "N/A";
        private string                m_sPoint2Y        = "N/A";
        private string                m_sPoint2Z        = "N/A";

        /// <summary>
        /// Starts as failing and stays so until ValidateFailTol finds the length within nominal
        /// plus or minus tolerance.
        /// </summary>
        private bool                  m_FailTol         = true;

        /// <summary>
        /// Nominal and tolerance start as NaN micrometres, so every range check fails until both
        /// texts parse as numbers.
        /// </summary>
        private TUnitized             m_uvNominalLength = new TUnitized(double.NaN, "um");
        private TUnitized             m_uvTolLength     = new TUnitized(double.NaN, "um");
        /// <summary>
        /// Raw text entered for nominal and tolerance, kept even when it does not parse.
        /// </summary>
        private string                m_NominalLength_um = "";
        private string                m_Tol_um = "";


        public event PropertyChangedEventHandler PropertyChanged;
        

        /// <summary>
        /// Label list shared with the view; DatumLabel keeps it in step with the current label.
        /// When it is null, labels are not tracked.
        /// </summary>
        protected ObservableCollection<string> m_CDDatumLabelCollection = null;

        /// <summary>
        /// Assigned once by the constructor from the data passed in, and used for every plane
        /// calculation.
        /// </summary>
        private readonly LengthModel m_Model = null;

        private DelegateCommand       m_comLengthOnYZPlane      = null;
        private DelegateCommand       m_comLengthOnXYZPlane     = null;

        #endregion

        #region Properties

        public bool IsDatum
        {
            get { return m_bDatum; }
            set
            {
                m_bDatum = value;
                RaisePropertyChanged("IsDatum");
            }
        }

        public string DatumLabel
        {
            get
            {
                return m_sDatumLabel;
            }
            set
            {
                // Drops the old label from the shared list before taking the new one, so a renamed
                // label does not linger there.
                if (m_CDDatumLabelCollection != null)
                {
                    if (m_sDatumLabel != null)
                    {
                        if (m_CDDatumLabelCollection.Contains(m_sDatumLabel))
                        {
                            m_CDDatumLabelCollection.Remove(m_sDatumLabel);
                        }
                    }
                }
                
                m_sDatumLabel = value;

                // Adds the new label only if it is absent, so the list holds each label once; a
                // null label is stored but not listed.
                if (m_CDDatumLabelCollection != null)
                {
                    if (m_sDatumLabel != null)
                    {
                        if (!m_CDDatumLabelCollection.Contains(m_sDatumLabel))
                        {
                            m_CDDatumLabelCollection.Add(m_sDatumLabel);
                        }
                    }
                }

                RaisePropertyChanged("DatumLabel");
            }
        }

        /// <summary>
        /// m_sCalculationPlane is assigned to the selected item in the combobox. Hence updating the CalculationPlane also modifies the combobox selection.
        /// Simple Two Way Binding!
        /// </summary>
        public string CalculationPlane
        {
            get
            {
                return m_sCalculationPlane;
            }
            set
            {
                m_sCalculationPlane = value;
                // Recalculates before raising the change, so listeners see the new plane with its
                // length already updated. A value other than the four known names leaves the
                // length as it was but still re-checks the tolerance.
                CalculateLength();
                RaisePropertyChanged("CalculationPlane");
            }
        }

        /// <summary>
        /// Data sets kept for binding; the model receives its own references in the constructor.
        /// </summary>
        public Data2D CurrentData2D
        {
            get
            {
                return m_Data2D;
            }
            set
            {
                m_Data2D = value;
                RaisePropertyChanged("CurrentData2D");
            }
        }

        public Data2D CurrentIntensityData2D
        {
            get
            {
                return m_IntensityData2D;
            }
            set
            {
                m_IntensityData2D = value;
                RaisePropertyChanged("CurrentIntensityData2D");
            }
        }

        public Data1D CurrentData1D
        {
            get
            {
                return m_Data1D;
            }
            set
            {
                m_Data1D = value;
                RaisePropertyChanged("CurrentData1D");
            }
        }

        public UVLength UVLengthData
        {
            get
            {
                return m_UVLength;
            }
            set
            {
                m_UVLength = value;
                RaisePropertyChanged("UVLengthData");

                // Builds the display text with three decimals, a space and the unit abbreviation:
                // a length of 12.3456 in um becomes "12.346 um".
                Length = String.Format( "{0:0.000} ", m_UVLength.uvLength.Value ) + m_UVLength.uvLength.Units.Abbreviation;
            }
        }

        public string Length
        {
            get
            {
                return m_sLength;
            }
            set
            {
                m_sLength = value;
                RaisePropertyChanged("Length");
            }
        }

        public UVPoint Point1
        {
            get
            {
                return m_uvPoint1;
            }
            set
            {
                m_uvPoint1 = value;

                // Writes the point into the current result object as well, before any
                // recalculation replaces that object.
                m_UVLength.pvPoint1 = m_uvPoint1;
                RaisePropertyChanged("Point1");
                RaisePropertyChanged("UVLengthData");

                // Each coordinate is shown in its own units. NaN shows N/A, and a null coordinate
                // leaves the previous text untouched. The space inside "0.000 " is a literal, so
                // 1.23456 um reads "1.235 um" with either format string.
                TUnitized uvPoint1X = m_uvPoint1.uvX;
                if( null != uvPoint1X )
                {
                    double dValue = uvPoint1X.GetValue(uvPoint1X.Units.Abbreviation);
                    if( false == double.IsNaN(dValue) )
                        Point1X = String.Format( "{0:0.000} ", uvPoint1X.GetValue(uvPoint1X.Units.Abbreviation) ) + uvPoint1X.Units.Abbreviation;
                    else
                        Point1X = "N/A";
                }

                TUnitized uvPoint1Y = m_uvPoint1.uvY;
                if( null != uvPoint1Y )
                {
                    double dValue = uvPoint1Y.GetValue(uvPoint1Y.Units.Abbreviation);
                    if( false == double.IsNaN( dValue ) )
                        Point1Y = String.Format( "{0:0.000 }", uvPoint1Y.GetValue(uvPoint1Y.Units.Abbreviation) ) + uvPoint1Y.Units.Abbreviation;
                    else
                        Point1Y = "N/A";
                }

                TUnitized uvPoint1Z = m_uvPoint1.uvZ;
                if( null != uvPoint1Z )
                {
                    double dValue = uvPoint1Z.GetValue(uvPoint1Z.Units.Abbreviation);
                    if( false == double.IsNaN(dValue) )
                        Point1Z = String.Format( "{0:0.000 }", uvPoint1Z.GetValue(uvPoint1Z.Units.Abbreviation) ) + uvPoint1Z.Units.Abbreviation;
                    else
                        Point1Z = "N/A";
                }

                // Recomputes on the current plane directly through the model without consulting
                // the CanCalculate checks, then re-checks the tolerance.
                CalculateLength();
            }
        }

        public UVPoint Point2
        {
            get
            {
                return m_uvPoint2;
            }
            set
            {
                // Mirrors Point1: the same formatting rules apply to each coordinate, and the
                // length is recomputed at the end.
                m_uvPoint2 = value;

                m_UVLength.pvPoint2 = m_uvPoint2;
                RaisePropertyChanged("Point2");
                RaisePropertyChanged("UVLengthData");

                TUnitized uvPoint2X = m_uvPoint2.uvX;
                if( null != uvPoint2X )
                {
                    double dValue = uvPoint2X.GetValue(uvPoint2X.Units.Abbreviation);
                    if( false == double.IsNaN(dValue) )
                        Point2X = String.Format( "{0:0.000 }", uvPoint2X.GetValue(uvPoint2X.Units.Abbreviation) ) + uvPoint2X.Units.Abbreviation;
                    else
                        Point2X = "N/A";
                }

                TUnitized uvPoint2Y = m_uvPoint2.uvY;
                if( null != uvPoint2Y )
                {
                    double dValue = uvPoint2Y.GetValue(uvPoint2Y.Units.Abbreviation);
                    if( false == double.IsNaN( dValue ) )
                        Point2Y = String.Format( "{0:0.000 }", uvPoint2Y.GetValue(uvPoint2Y.Units.Abbreviation) ) + uvPoint2Y.Units.Abbreviation;
                    else
                        Point2Y = "N/A";
                }

                TUnitized uvPoint2Z = m_uvPoint2.uvZ;
                if( null != uvPoint2Z )
                {
                    double dValue = uvPoint2Z.GetValue(uvPoint2Z.Units.Abbreviation);
                    if( false == double.IsNaN( dValue ) )
                        Point2Z = String.Format( "{0:0.000 }", uvPoint2Z.GetValue(uvPoint2Z.Units.Abbreviation) ) + uvPoint2Z.Units.Abbreviation;
                    else
                        Point2Z = "N/A";
                }

                CalculateLength();
            }
        }

        public string Point1X
        {
            get
            {
                return m_sPoint1X;
            }
            // Private, so the text changes only through the Point1 setter.
            private set
            {
                m_sPoint1X = value;
                RaisePropertyChanged("Point1X");
            }
        }

        public string Point1Y
        {
            get
            {
                return m_sPoint1Y;
            }
            private set
            {
                m_sPoint1Y = value;
                RaisePropertyChanged("Point1Y");
            }
        }

        public string Point1Z
        {
            get
            {
                return m_sPoint1Z;
            }
            private set
            {
                m_sPoint1Z = value;
                RaisePropertyChanged("Point1Z");
            }
        }

        public string Point2X
        {
            get
            {
                return m_sPoint2X;
            }
            private set
            {
                m_sPoint2X = value;
                RaisePropertyChanged("Point2X");
            }
        }

        public string Point2Y
        {
            get
            {
                return m_sPoint2Y;
            }
            private set
            {
                m_sPoint2Y = value;
                RaisePropertyChanged("Point2Y");
            }
        }

        public string Point2Z
        {
            get
            {
                return m_sPoint2Z;
            }
            private set
            {
                m_sPoint2Z = value;
                RaisePropertyChanged("Point2Z");
            }
        }

        public bool FailTol
        {
            get { return m_FailTol; }
            set
            {
                m_FailTol = value;
                RaisePropertyChanged("FailTol");
            }
        }

        public TUnitized UVNominalLength
        {
            get
            {
                return m_uvNominalLength;
            }
            // Private; it changes only when NominalLength_um parses, and then always in
            // micrometres.
            private set
            {
                m_uvNominalLength = value;
                RaisePropertyChanged("UVNominalLength");
            }
        }

        public TUnitized UVTolLength
        {
            get
            {
                return m_uvTolLength;
            }
            // Setting this directly does not re-run ValidateFailTol; going through Tol_um does.
            set
            {
                m_uvTolLength = value;
                RaisePropertyChanged("UVTolLength");
            }
        }

        public string NominalLength_um
        {
            get
            {
                return m_NominalLength_um;
            }
            set
            {
                m_NominalLength_um = value;

                double dNom_um = double.NaN;
                // Parses with the current culture. Only a number updates the nominal and re-checks
                // the tolerance, so text like "abc" keeps the last numeric nominal. For "12.5" the
                // nominal becomes 12.5 um.
                if( true == double.TryParse(m_NominalLength_um, out dNom_um) )
                {
                    UVNominalLength = new TUnitized( dNom_um, "um" );
                    ValidateFailTol();
                }

                RaisePropertyChanged("NominalLength_um");
            }
        }

        public string Tol_um
        {
            get
            {
                return m_Tol_um;
            }
            set
            {
                m_Tol_um = value;

                double dTol_um = double.NaN;
                // Same rule as the nominal: unparsable text leaves the previous tolerance in
                // force. The tolerance applies on both sides of the nominal.
                if( true == double.TryParse( m_Tol_um, out dTol_um ) )
                {
                    UVTolLength = new TUnitized( dTol_um, "um" );
                    ValidateFailTol();
                }

                RaisePropertyChanged("Tol_um");
            }
        }

        #endregion

        #region Properties_for_Binding_to_View

        //********** for Binding in Attribute_CDName User Control **********

        public ObservableCollection<string> CDDatumLabelCollection
        {
            get
            {
                return m_CDDatumLabelCollection;
            }
            // Replacing the list does not add the current DatumLabel to it; only the DatumLabel
            // setter does that.
            set
            {
                m_CDDatumLabelCollection = value;
                RaisePropertyChanged( "CDDatumLabelCollection" );
            }
        }

        #endregion

        #region Relationships

        /// <summary>
        /// View-side service that receives each new result through its LengthData property.
        /// </summary>
        public LengthViewService ViewService
        {
            get;
            private set;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Chains to the 2D constructor with no data, so the model is built from two null data
        /// sets.
        /// </summary>
        public LengthViewModel(LengthViewService p_LengthViewService)
            : this(p_LengthViewService, null, null)
        {
        }

        public LengthViewModel(LengthViewService p_LengthViewService, Data2D p_Data2D, Data2D p_IntensityData2D)
        {
            // No handler can be attached yet, so these setters raise nothing and the name check in
            // RaisePropertyChanged is skipped.
            ViewService = p_LengthViewService;

            CurrentData2D           = p_Data2D;
            CurrentIntensityData2D  = p_IntensityData2D;

            // m_Model is readonly, so it can only be assigned here; the 2D model receives both
            // data sets.
            if (m_Model == null)
            {
                m_Model = new LengthModel(p_Data2D, p_IntensityData2D);
            }
        }

        public LengthViewModel(LengthViewService p_LengthViewService, Data1D p_Data1D)
        {
            ViewService = p_LengthViewService;

            CurrentData1D = p_Data1D;

            if (m_Model == null)
            {
                // Same as the 2D form, except the model works from a single 1D data set.
                m_Model = new LengthModel(p_Data1D);
            }
        }

        /// <summary>
        /// True only when all six coordinates exist with units and the units agree axis by axis,
        /// with X1 also matching Y2 and Z2. For example, six coordinates in um pass, while an X2
        /// with a non-length unit fails.
        /// </summary>
        public bool CanCalculateLengthData( UVPoint point1, UVPoint point2 )
        {
            TUnitized   X1 = point1.uvX;
            TUnitized   Y1 = point1.uvY;
            TUnitized   Z1 = point1.uvZ;
            UnitDescriptor descX1 = null;
            UnitDescriptor descY1 = null;
            UnitDescriptor descZ1 = null;

            TUnitized   X2 = point2.uvX;
            TUnitized   Y2 = point2.uvY;
            TUnitized   Z2 = point2.uvZ;
            UnitDescriptor descX2 = null;
            UnitDescriptor descY2 = null;
            UnitDescriptor descZ2 = null;

            if( null != X1 )
                descX1 = X1.Units;
            if( null != Y1 )
                descY1 = Y1.Units;
            if( null != Z1 )
                descZ1 = Z1.Units;

            if( null != X2 )
                descX2 = X2.Units;
            if( null != Y2 )
                descY2 = Y2.Units;
            if( null != Z2 )
                descZ2 = Z2.Units;

            if( null != descX1 && null != descY1 && null != descX2 && null != descY2 && null != descZ1 && null != descZ2 &&
                descX1.IsDimensionallyEquivalent( descX2 ) && descY1.IsDimensionallyEquivalent( descY2 ) && descZ1.IsDimensionallyEquivalent( descZ2 ) &&
                descX1.IsDimensionallyEquivalent( descY2 ) && descX1.IsDimensionallyEquivalent( descZ2) )
            {
                return true;
            }

            return false;
        }

        private void CalculateLength()
        {
            // Dispatches on the exact plane name; matching is case-sensitive, so "xy" runs no
            // calculation.
            if (m_sCalculationPlane == "XYZ")
            {
                CalculateLengthDataOnXYZPlane();
            }
            else if (m_sCalculationPlane == "XY")
            {
                CalculateLengthDataOnXYPlane();
            }
            else if (m_sCalculationPlane == "XZ")
            {
                CalculateLengthDataOnXZPlane();
            }
            else if (m_sCalculationPlane == "YZ")
            {
                CalculateLengthDataOnYZPlane();
            }

            // Runs whether or not a plane matched, so FailTol is refreshed even when no
            // calculation ran, and is then checked against the previous result.
            ValidateFailTol();
        }

        #endregion

        #region Custom World

        /// <summary>
        /// Two-coordinate form used by the plane checks. Each point's pair must have units, and the
        /// first coordinates, the second coordinates, and X1 against Y2 must all be dimensionally
        /// equivalent.
        /// </summary>
        public bool CanCalculateLengthData(UVPointXY point1, UVPointXY point2)
        {
            TUnitized X1 = point1.uvX;
            TUnitized Y1 = point1.uvY;
            UnitDescriptor descX1 = null;
            UnitDescriptor descY1 = null;

            TUnitized X2 = point2.uvX;
            TUnitized Y2 = point2.uvY;
            UnitDescriptor descX2 = null;
            UnitDescriptor descY2 = null;

            if ( null != X1 )
                descX1 = X1.Units;
            if ( null != Y1 )
                descY1 = Y1.Units;
            if ( null != X2 )
                descX2 = X2.Units;
            if ( null != Y2 )
                descY2 = Y2.Units;

            if ( null != descX1 && null != descY1 && null != descX2 && null != descY2 && 
                descX1.IsDimensionallyEquivalent( descX2 ) && descY1.IsDimensionallyEquivalent( descY2 ) && descX1.IsDimensionallyEquivalent( descY2 ))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void ValidateFailTol()
        {
            // Passes only when length, nominal and tolerance all carry units of one dimension;
            // nominal and tolerance are converted into the length's units before comparing. With
            // length 10.2, nominal 10 and tolerance 0.5, the range is 9.5 to 10.5, so FailTol
            // becomes false, while 10.6 fails. A NaN nominal or tolerance makes both comparisons
            // false and so fails.
            TUnitized uvLength = UVLengthData.uvLength;
            if( null != uvLength && null != m_uvNominalLength && null != m_uvTolLength )
            {
                UnitDescriptor   uvLengthUnits = uvLength.Units;
                UnitDescriptor   uvNomLenUnits = m_uvNominalLength.Units;
                UnitDescriptor   uvTolLenUnits = m_uvTolLength.Units;

                if( null != uvLengthUnits && null != uvNomLenUnits && null != uvTolLenUnits && 
                    uvLengthUnits.IsDimensionallyEquivalent( uvNomLenUnits ) && uvNomLenUnits.IsDimensionallyEquivalent( uvTolLenUnits ) )
                {
                    double dLength = uvLength.GetValue( uvLengthUnits );
                    double dNomLen = m_uvNominalLength.GetValue( uvLengthUnits );
                    double dTolLen = m_uvTolLength.GetValue( uvLengthUnits );
                    if( dLength >= ( dNomLen - dTolLen ) && dLength <= ( dNomLen + dTolLen ) )
                        FailTol = false;
                    else
                        FailTol = true;
                    return;
                }
            }

            // Any missing value or unit mismatch counts as a failure.
            FailTol = true;
        }

        public bool CanCalculateLengthDataOnXYPlane()
        {
            // Maps the X and Y coordinates into the two-coordinate check.
            UVPointXY uvPoint1      = new UVPointXY(Point1.uvX, Point1.uvY);
            UVPointXY uvPoint2      = new UVPointXY(Point2.uvX, Point2.uvY);

            return CanCalculateLengthData(uvPoint1, uvPoint2);
        }

        public void CalculateLengthDataOnXYPlane()
        {
            // The result goes to the view service first, then to UVLengthData, which refreshes
            // Length. This path does not re-run ValidateFailTol, so FailTol keeps its last value
            // until a setter calls CalculateLength.
            UVLength uvLengthData = m_Model.CalculateLengthDataOnXYPlane(Point1, Point2);
            
            ViewService.LengthData = uvLengthData;
            UVLengthData          = uvLengthData;
        }

        public ICommand CalculateOnXYPlaneCommand
        {
            get
            {
                // Created once on first access and reused afterwards; its can-execute delegate
                // runs the XY unit check.
                if (m_comLengthOnXYPlane == null)
                {
                    m_comLengthOnXYPlane = new DelegateCommand(
                                                        obj => CalculateLengthDataOnXYPlane(),
                                                        obj => CanCalculateLengthDataOnXYPlane());
                }

                return m_comLengthOnXYPlane;
            }
        }

        public bool CanCalculateLengthDataOnXZPlane()
        {
            // Z takes the pair's second place, so X1 is compared with Z2.
            UVPointXY uvPoint1      = new UVPointXY(Point1.uvX, Point1.uvZ);
            UVPointXY uvPoint2      = new UVPointXY(Point2.uvX, Point2.uvZ);
            
            return CanCalculateLengthData(uvPoint1, uvPoint2);
        }

        public void CalculateLengthDataOnXZPlane()
        {
            UVLength uvLengthData   = m_Model.CalculateLengthDataOnXZPlane(Point1, Point2);
            ViewService.LengthData = uvLengthData;
            UVLengthData          = uvLengthData;
        }

        public ICommand CalculateOnXZPlaneCommand
        {
            get
            {
                if (m_comLengthOnXZPlane == null)
                {
                    m_comLengthOnXZPlane = new DelegateCommand(
                                                        obj => CalculateLengthDataOnXZPlane(),
                                                        obj => CanCalculateLengthDataOnXZPlane());
                }

                return m_comLengthOnXZPlane;
            }
        }

        public bool CanCalculateLengthDataOnYZPlane()
        {
            // Y and Z take the first and second places, so Y1 must match Z2.
            UVPointXY uvPoint1 = new UVPointXY(Point1.uvY, Point1.uvZ);
            UVPointXY uvPoint2 = new UVPointXY(Point2.uvY, Point2.uvZ);

            return CanCalculateLengthData(uvPoint1, uvPoint2);
        }

        public void CalculateLengthDataOnYZPlane()
        {
            UVLength uvLengthData = m_Model.CalculateLengthDataOnYZPlane(Point1, Point2);
            ViewService.LengthData = uvLengthData;
            UVLengthData = uvLengthData;
        }

        public ICommand CalculateOnYZPlaneCommand
        {
            get
            {
                if (m_comLengthOnYZPlane == null)
                {
                    m_comLengthOnYZPlane = new DelegateCommand(
                                                        obj => CalculateLengthDataOnYZPlane(),
                                                        obj => CanCalculateLengthDataOnYZPlane());
                }

                return m_comLengthOnYZPlane;
            }
        }

        public bool CanCalculateLengthDataOnXYZPlane()
        {
            // Uses the three-coordinate check, which needs all six coordinates.
            return CanCalculateLengthData( Point1, Point2 );
        }

        public void CalculateLengthDataOnXYZPlane()
        {
            UVLength uvLengthData = m_Model.CalculateLengthDataOnXYZPlane(Point1, Point2);

            ViewService.LengthData = uvLengthData;
            UVLengthData = uvLengthData;
        }

        public ICommand CalculateOnXYZPlaneCommand
        {
            get
            {
                if (m_comLengthOnXYZPlane == null)
                {
                    // Created lazily and cached like the other plane commands.
                    m_comLengthOnXYZPlane = new DelegateCommand(
                                                        obj => CalculateLengthDataOnXYZPlane(),
                                                        obj => CanCalculateLengthDataOnXYZPlane() );
                }

                return m_comLengthOnXYZPlane;
            }
        }

        /// <summary>
        /// Called by Save CD
        /// Save CD Name and all the attributes
        /// </summary>
        public bool SaveCD(DataContainer p_DataContainer)
        {
            // A null container writes nothing and reports false.
            if (p_DataContainer == null)
            {
                return false;
            }

            // IsDatum is always written because LoadCD unboxes it as a bool; the other entries are
            // skipped when null.
            p_DataContainer.Put("IsDatum", IsDatum);

            if (DatumLabel != null)
            {
                p_DataContainer.Put("DatumLabel", DatumLabel);
            }

            if (CalculationPlane != null)
            {
                p_DataContainer.Put("CalculationPlane", CalculationPlane);
            }

            if( NominalLength_um != null )
            {
                p_DataContainer.Put("NominalLength_um", NominalLength_um);
            }

            if( Tol_um != null )
            {
                p_DataContainer.Put("Tol_um", Tol_um);
            }

            // Stores the unitized coordinates rather than the formatted text, so units survive a
            // save and load.
            if (null != Point1.uvX)
            {
                p_DataContainer.Put("Point1X", Point1.uvX);
            }

            if (null != Point1.uvY)
            {
                p_DataContainer.Put("Point1Y", Point1.uvY);
            }

            if (null != Point1.uvZ)
            {
                p_DataContainer.Put("Point1Z", Point1.uvZ);
            }

            if (null != Point2.uvX)
            {
                p_DataContainer.Put("Point2X", Point2.uvX);
            }

            if (null != Point2.uvY)
            {
                p_DataContainer.Put("Point2Y", Point2.uvY);
            }

            if (null != Point2.uvZ)
            {
                p_DataContainer.Put("Point2Z", Point2.uvZ);
            }
            
            return true;
        }

        /// <summary>
        /// Load CD Name and all the attributes
        /// </summary>
        public bool LoadCD(DataContainer p_DataContainer)
        {
            if( p_DataContainer == null )
            {
                return false;
            }

            // IsDatum must be present as a bool or the unboxing throws, while the string entries
            // accept null. Settings are applied before the points, so setting CalculationPlane
            // first recomputes with the points held before loading. Each Point setter then
            // computes on the loaded plane and checks against the loaded nominal and tolerance.
            IsDatum         = (bool)p_DataContainer.Get( "IsDatum" );
            DatumLabel      = (string)p_DataContainer.Get( "DatumLabel" );
            CalculationPlane = (string)p_DataContainer.Get( "CalculationPlane" );
            NominalLength_um      = (string)p_DataContainer.Get("NominalLength_um");
            Tol_um          = (string)p_DataContainer.Get( "Tol_um" );

            // A missing or non-TUnitized entry becomes a null coordinate, which leaves that
            // coordinate's display text unchanged.
            TUnitized   nUvX1   = p_DataContainer.Get( "Point1X" ) as TUnitized;
            TUnitized   nUvY1   = p_DataContainer.Get( "Point1Y" ) as TUnitized;
            TUnitized   nUvZ1   = p_DataContainer.Get( "Point1Z" ) as TUnitized;
            Point1 = new UVPoint( nUvX1, nUvY1, nUvZ1 );

            TUnitized   nUvX2   = p_DataContainer.Get( "Point2X" ) as TUnitized;
            TUnitized   nUvY2   = p_DataContainer.Get( "Point2Y" ) as TUnitized;
            TUnitized   nUvZ2   = p_DataContainer.Get( "Point2Z" ) as TUnitized;
            // Point2 is set last, so its recalculation gives the final length and FailTol.
            Point2 = new UVPoint( nUvX2, nUvY2, nUvZ2 );

            return true;
        }
        #endregion

        #region INotifyPropertyChangedImplementation

        void RaisePropertyChanged(string p_strPropertyName)
        {
            if (PropertyChanged != null)
            {
                // The name is checked only when someone is listening. A name that matches no
                // property of this object throws, so renaming a property means updating its
                // string. With no handlers attached, nothing is checked or raised.
                if (null == TypeDescriptor.GetProperties(this)[p_strPropertyName])
                {
                    throw new Exception("Property: " + p_strPropertyName + " does not exist");
                }
                PropertyChanged(this, new PropertyChangedEventArgs(p_strPropertyName));
            }
        }

        #endregion

    }
}
