/*
 * Draws a length dimension between two plot points into one WPF visual. It is drawn either as a
 * measured or nominal dimension, with extension lines, arrowheads and a value label, or as a datum
 * marker with a boxed label. Dependency properties carry the data (UTLengthData, label locations,
 * nominal and tolerance) and the display format, and their change callbacks or CLR setters lead to
 * OnRender; format and datum changes first discard the current visual and start a fresh one.
 * SetParentRender must run first, since every render path returns early until a plot and its
 * VisualCollection are known. Mouse handlers place both endpoints with two clicks and then drag
 * the label, and SaveCD/LoadCD persist only the two label locations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using Vca;
using Vca.UI.Graphics;
using System.Windows.Controls;
using System.Windows.Input;
using VcaCLR.Core;
using VcaCLR.DataCore;
using System.Globalization;

namespace CriticalDimension
{
    /// <summary>
    /// Length를 그리기 위한 RenderManager
    /// </summary>
    class LengthRender : CriticalDimensionRender
    {
        #region Property

        /// <summary>
        /// Nominal and tolerance default to NaN micrometres, so the Nominal view prints N/A until
        /// both hold real values. A change calls OnDataChanged, which re-renders.
        /// </summary>
        public static readonly DependencyProperty NominalLengthProperty = DependencyProperty.Register("NominalLength", typeof(TUnitized), typeof(LengthRender), new FrameworkPropertyMetadata(new TUnitized(double.NaN, "um"), new PropertyChangedCallback(OnDataChanged)));
        public static readonly DependencyProperty TolLengthProperty = DependencyProperty.Register("TolLength", typeof(TUnitized), typeof(LengthRender), new FrameworkPropertyMetadata(new TUnitized(double.NaN, "um"), new PropertyChangedCallback(OnDataChanged)));
        /// <summary>
        /// IsFailCD goes through OnFormatChanged rather than OnDataChanged because it only decides
        /// the brush: fail colour, unless edit mode is on.
        /// </summary>
        public static readonly DependencyProperty IsFailCDProperty = DependencyProperty.Register("IsFailCD", typeof(bool), typeof(LengthRender), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnFormatChanged)));

        
        /// <summary>
        /// The setter calls OnRender after SetValue. When the value really changes, OnDataChanged
        /// has already rendered once, so a change redraws twice and an equal value still redraws
        /// once. Bindings and styles call SetValue directly and skip this wrapper, so for them only
        /// the callback redraws.
        /// </summary>
        public TUnitized NominalLength
        {
            set
            {
                SetValue(NominalLengthProperty, value);
                OnRender();
            }
            get
            {
                return (TUnitized)GetValue(NominalLengthProperty);
            }
        }
        /// <summary>
        /// Same double-render behaviour as NominalLength; the tolerance is only read by the Nominal
        /// view.
        /// </summary>
        public TUnitized TolLength
        {
            set
            {
                SetValue(TolLengthProperty, value);
                OnRender();
            }
            get
            {
                return (TUnitized)GetValue(TolLengthProperty);
            }
        }
        /// <summary>
        /// There is no OnRender call here: the OnFormatChanged callback re-picks the brush and
        /// rebuilds the visual through OnChangeFormat, but only when the value changes.
        /// </summary>
        public bool IsFailCD
        {
            set
            {
                SetValue(IsFailCDProperty, value);
            }
            get
            {
                return (bool)GetValue(IsFailCDProperty);
            }
        }

        #region UVLength
        /// <summary>
        /// Registered under the name "UTLengthData" to match the CLR wrapper. Its pvPoint1,
        /// pvPoint2 and uvLength feed both render paths. The default is a single UVLength instance
        /// shared by every LengthRender, because WPF metadata defaults are shared.
        /// </summary>
        public static readonly DependencyProperty UVLengthProperty = DependencyProperty.Register("UTLengthData",typeof(UVLength), typeof(LengthRender), new FrameworkPropertyMetadata(new UVLength(), new PropertyChangedCallback(OnDataChanged)));

        public UVLength UTLengthData
        {
            set
            {
                SetValue(UVLengthProperty, value);
                OnRender();
            }
            get
            {
                return (UVLength)GetValue(UVLengthProperty);
            }
        }

        /// <summary>
        /// Shared change callback for nominal, tolerance and UTLengthData. OnRender itself draws
        /// nothing until SetParentRender has attached a plot.
        /// </summary>
        private static void OnDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LengthRender render = d as LengthRender;
            if (render != null)
            {
                render.OnRender();
            }
        }
        #endregion

        #region UVPoint1

        /// <summary>
        /// No metadata and no change callback, so only this CLR setter redraws; SetValue or a
        /// binding would change the value silently. The mouse handlers write endpoints through it,
        /// while rendering reads endpoints from UTLengthData.
        /// </summary>
        public static readonly DependencyProperty UVPoint1Property = DependencyProperty.Register("UVPoint1", typeof(UVPoint), typeof(LengthRender));

        public UVPoint UVPoint1
        {
            set
            {
                SetValue(UVPoint1Property, value);
                OnRender();
            }
            get
            {
                return (UVPoint)GetValue(UVPoint1Property);
            }
        }

        #endregion

        #region UVPoint2

        /// <summary>
        /// Like UVPoint1, it redraws only through the setter. MouseMove keeps writing it while the
        /// first point is set.
        /// </summary>
        public static readonly DependencyProperty UVPoint2Property = DependencyProperty.Register("UVPoint2", typeof(UVPoint), typeof(LengthRender));

        public UVPoint UVPoint2
        {
            set
            {
                SetValue(UVPoint2Property, value);
                OnRender();
            }
            get
            {
                return (UVPoint)GetValue(UVPoint2Property);
            }
        }
        #endregion

        #region UVPointLabelLocation

        /// <summary>
        /// Measurement label location in plot coordinates, with no change callback, so only the
        /// setter redraws. When ReturnSourcePoint maps it to a point with a NaN coordinate, the
        /// non-datum renderer falls back to a 15-pixel offset from the first endpoint.
        /// </summary>
        public static readonly DependencyProperty UVPointLabelLocationProperty = DependencyProperty.Register("UVPointLabelLocation", typeof(UVPoint), typeof(LengthRender), new FrameworkPropertyMetadata(new UVPoint()));

        public UVPoint UVPointLabelLocation
        {
            set
            {
                SetValue(UVPointLabelLocationProperty, value);
                OnRender();
            }
            get
            {
                return (UVPoint)GetValue(UVPointLabelLocationProperty);
            }
        }
        #endregion

        #region UVDatumLabelLocation

        /// <summary>
        /// Datum label location. When it maps to a NaN screen coordinate, OnRenderDatum puts the
        /// label at the first endpoint instead. It is written by dragging while IsDatum is true.
        /// </summary>
        public static readonly DependencyProperty UVDatumLabelLocationProperty = DependencyProperty.Register("UVDatumLabelLocation", typeof(UVPoint), typeof(LengthRender), new FrameworkPropertyMetadata(new UVPoint()));

        public UVPoint UVDatumLabelLocation
        {
            set
            {
                SetValue(UVDatumLabelLocationProperty, value);
                OnRender();
            }
            get
            {
                return (UVPoint)GetValue(UVDatumLabelLocationProperty);
            }
        }
        #endregion

        #region IsDatum

        /// <summary>
        /// Switches OnRender between the datum marker and the dimension drawing. OnDatumChanged
        /// swaps in a new visual before redrawing, and the setter then renders once more.
        /// </summary>
        public static readonly DependencyProperty IsDatumProperty = DependencyProperty.Register("IsDatum", typeof(bool), typeof(LengthRender), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnDatumChanged)));

        public bool IsDatum
        {
            set
            {
                SetValue(IsDatumProperty, value);
                OnRender();
            }
            get
            {
                return (bool)GetValue(IsDatumProperty);
            }
        }
        #endregion

        #region DatumLabel

        /// <summary>
        /// Text inside the datum box. A null label skips the marker, box and text, leaving only the
        /// line.
        /// </summary>
        public static readonly DependencyProperty DatumLabelProperty = DependencyProperty.Register("DatumLabel", typeof(string), typeof(LengthRender), new FrameworkPropertyMetadata("", new PropertyChangedCallback(OnDatumChanged)));

        public string DatumLabel
        {
            set
            {
                SetValue(DatumLabelProperty, value);
                OnRender();
            }
            get
            {
                return (string)GetValue(DatumLabelProperty);
            }
        }
        #endregion

        /// <summary>
        /// Set by the second MouseUp. While it is true, MouseUp no longer places endpoints, so
        /// clearing it restarts two-click placement. Being public, other code can read or reset it.
        /// </summary>
        public bool isDrawEnded = false;
        /// <summary>
        /// True between the first and second MouseUp. While it is set, MouseMove drags UVPoint2
        /// with the cursor, and this takes precedence over label dragging.
        /// </summary>
        public bool isPoint1Set = false;
        #region IsEditMode

        /// <summary>
        /// Edit mode wins over the fail state when choosing the brush. The callback mirrors the
        /// value into m_bVisible.
        /// </summary>
        public static readonly DependencyProperty IsEditModeProperty = DependencyProperty.Register("IsEditMode", typeof(bool), typeof(LengthRender), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnFormatChanged)));

        public bool IsEditMode
        {
            set
            {
                SetValue(IsEditModeProperty, value);
            }
            get
            {
                return (bool)GetValue(IsEditModeProperty);
            }
        }
        #endregion

        #region Format
        /// <summary>
        /// Format values arrive as strings and are parsed in OnFormatChanged into the typed fields
        /// below. "Nominal" switches the label to nominal ± tolerance; any other value shows the
        /// measured length.
        /// </summary>
        public static readonly DependencyProperty DataTypeViewProperty = DependencyProperty.Register("DataTypeView", typeof(string), typeof(LengthRender), new FrameworkPropertyMetadata("Measurement", new PropertyChangedCallback(OnFormatChanged)));
        /// <summary>
        /// Parsed to a double with the invariant culture, so "2.5" always uses a dot decimal. The
        /// main line uses the full width and the dimension geometry half of it.
        /// </summary>
        public static readonly DependencyProperty PenLineWidthProperty = DependencyProperty.Register("PenLineWidth", typeof(string), typeof(LengthRender), new FrameworkPropertyMetadata("2.0", new PropertyChangedCallback(OnFormatChanged)));
        public static readonly DependencyProperty LengthUnitsProperty = DependencyProperty.Register("LengthUnits", typeof(string), typeof(LengthRender), new FrameworkPropertyMetadata("mm", new PropertyChangedCallback(OnFormatChanged)));
        /// <summary>
        /// Parsed with int.TryParse, NumberStyles.Float and the invariant culture, so "3.0" yields
        /// 3. Text that fails to parse leaves the previous count in place.
        /// </summary>
        public static readonly DependencyProperty LengthDecimalPlaceProperty = DependencyProperty.Register("LengthDecimalPlace", typeof(string), typeof(LengthRender), new FrameworkPropertyMetadata("3.0", new PropertyChangedCallback(OnFormatChanged)));
        public static readonly DependencyProperty AngleUnitsProperty = DependencyProperty.Register("AngleUnits", typeof(string), typeof(LengthRender), new FrameworkPropertyMetadata("Degree", new PropertyChangedCallback(OnFormatChanged)));
        public static readonly DependencyProperty AngleDecimalPlaceProperty = DependencyProperty.Register("AngleDecimalPlace", typeof(string), typeof(LengthRender), new FrameworkPropertyMetadata("3.0", new PropertyChangedCallback(OnFormatChanged)));

        /// <summary>
        /// These three colours feed m_CurrentSolidColorBrush: the edit colour while IsEditMode is
        /// true, otherwise the fail colour when IsFailCD is true, otherwise the display colour.
        /// </summary>
        public static readonly DependencyProperty DisplayColorProperty = DependencyProperty.Register("DisplayColor", typeof(Color), typeof(LengthRender), new FrameworkPropertyMetadata(Colors.White, new PropertyChangedCallback(OnFormatChanged)));
        public static readonly DependencyProperty CDEditDisplayColorProperty = DependencyProperty.Register("CDEditDisplayColor", typeof(Color), typeof(LengthRender), new FrameworkPropertyMetadata(Colors.Yellow, new PropertyChangedCallback(OnFormatChanged)));
        public static readonly DependencyProperty CDFailDisplayColorProperty = DependencyProperty.Register("CDFailDisplayColor", typeof(Color), typeof(LengthRender), new FrameworkPropertyMetadata(Colors.Blue, new PropertyChangedCallback(OnFormatChanged)));
        
        /// <summary>
        /// Typed mirrors of the format properties, written only by OnFormatChanged. They start at
        /// values equivalent to the registered defaults, because a default value never fires a
        /// change callback.
        /// </summary>
        private string m_sDataTypeView = "Measurement";
        private Color m_DisplayColor = Colors.White;
        private Color m_CDEditDisplayColor = Colors.Yellow;
        private Color m_CDFailDisplayColor = Colors.Blue;
        private string m_sPenLineWidth = "2.0";
        private string m_sLengthUnits = "mm";
        private string m_sLengthDecimalPlace = "3";
        private int m_iLengthDecimalPlace = 3;
        private string m_sAngleUnits = "Degree";
        private string m_sAngleDecimalPlace = "3";
        /// <summary>
        /// Brush used for every stroke and for the label glyphs. It is replaced with a new
        /// SolidColorBrush whenever a colour, edit mode or fail state changes.
        /// </summary>
        private SolidColorBrush m_CurrentSolidColorBrush = Brushes.White;
        private double m_dPenWidth = 2.0;
        /// <summary>
        /// Unit that the length label converts into. This instance initialiser can read the static
        /// m_uvMM because static fields are initialised before any instance exists.
        /// </summary>
        private UnitDescriptor m_LengthUnitDes = m_uvMM.Units;
        #endregion

        #endregion

        #region Attribute
        /// <summary>
        /// Set by MouseDown and cleared by MouseUp. While it is set and no endpoint is pending,
        /// MouseMove moves the label.
        /// </summary>
        private bool isLeftMouseDown = false;
        /// <summary>
        /// Holds the IsEditMode value and is read whenever the brush is chosen.
        /// </summary>
        private bool m_bVisible;
        /// <summary>
        /// Host plot: it converts between plot (UV) and screen points and supplies the content
        /// bounds. It stays null until SetParentRender runs.
        /// </summary>
        private CDPlotInterface m_CDMainPlot;
        /// <summary>
        /// The plot's visual collection. Rendering adds m_drawVisual to it, and RemoveRenderLayer
        /// nulls it, which turns every later render into a no-op.
        /// </summary>
        private VisualCollection m_VisualCollection;
        /// <summary>
        /// The single visual this renderer draws into. Each render reopens it, and format or datum
        /// changes replace it with a new instance.
        /// </summary>
        private VcaVisual m_drawVisual;

        #endregion

        #region Method

        public LengthRender()
        {
        }

        public LengthRender(string p_sType)
        {
            this.m_sType = p_sType;
        }

        /// <summary>
        /// Forwards the target model ID to the base constructor.
        /// </summary>
        public LengthRender(string p_sType, string p_strTargetModelID)
            : base(p_strTargetModelID)
        {
            this.m_sType = p_sType;
        }

        /// <summary>
        /// Copies the changed format property into its typed field, re-picks the brush where a
        /// colour or state changed, then rebuilds the visual through OnChangeFormat. That last call
        /// runs for every property handled here, including the angle ones.
        /// </summary>
        private static void OnFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LengthRender render = d as LengthRender;

            if (render != null)
            {
                if (e.Property == DataTypeViewProperty)
                {
                    render.m_sDataTypeView = e.NewValue as string;
                }
                else if (e.Property == PenLineWidthProperty)
                {
                    render.m_sPenLineWidth = e.NewValue as string;

                    if (render.m_sPenLineWidth != null)
                    {
                        render.m_dPenWidth = Convert.ToDouble(render.m_sPenLineWidth, CultureInfo.InvariantCulture);
                    }
                }
                else if (e.Property == LengthUnitsProperty)
                {
                    render.m_sLengthUnits = e.NewValue as string;
                    // Only the five listed strings change m_LengthUnitDes; any other string is
                    // stored but leaves the previous unit in effect.
                    if(render.m_sLengthUnits == "nm")
                    {
                        render.m_LengthUnitDes = m_uvNM.Units;
                    }
                    else if( render.m_sLengthUnits == "µm" )
                    {
                        render.m_LengthUnitDes = m_uvUM.Units;
                    }

                    if (render.m_sLengthUnits == "mm")
                    {
                        render.m_LengthUnitDes = m_uvMM.Units;
                    }

                    if (render.m_sLengthUnits == "in")
                    {
                        render.m_LengthUnitDes = m_uvIN.Units;
                    }

                    if (render.m_sLengthUnits == "µin")
                    {
                        render.m_LengthUnitDes = m_uvUIN.Units;
                    }
                }
                else if (e.Property == LengthDecimalPlaceProperty)
                {
                    render.m_sLengthDecimalPlace = e.NewValue as string;

                    int iValue = 3;
                    bool bOk = int.TryParse(render.m_sLengthDecimalPlace, NumberStyles.Float, CultureInfo.InvariantCulture, out iValue);
                    if (bOk)
                    {
                        render.m_iLengthDecimalPlace = iValue;
                    }
                }
                else if (e.Property == AngleUnitsProperty)
                {
                    render.m_sAngleUnits = e.NewValue as string;
                }
                else if (e.Property == AngleDecimalPlaceProperty)
                {
                    render.m_sAngleDecimalPlace = e.NewValue as string;
                }
                else if (e.Property == DisplayColorProperty)
                {
                    render.m_DisplayColor = (Color)e.NewValue;

                    // Every brush branch uses the same priority: edit colour, then fail colour,
                    // then display colour. For example, with edit mode off and IsFailCD true the
                    // fail brush stays, so a new display colour is stored but not yet visible.
                    if (render.m_bVisible)
                    {
                        render.m_CurrentSolidColorBrush = new SolidColorBrush(render.m_CDEditDisplayColor);
                    }
                    else if (render.IsFailCD == false)
                    {
                        render.m_CurrentSolidColorBrush = new SolidColorBrush(render.m_DisplayColor);
                    }
                    else
                    {
                        render.m_CurrentSolidColorBrush = new SolidColorBrush(render.m_CDFailDisplayColor);
                    }
                    
                }
                else if (e.Property == CDEditDisplayColorProperty)
                {
                    render.m_CDEditDisplayColor = (Color)e.NewValue;
                    if ( render.m_bVisible )
                    {
                        render.m_CurrentSolidColorBrush = new SolidColorBrush(render.m_CDEditDisplayColor);
                    }
                    else if ( render.IsFailCD == false )
                    {
                        render.m_CurrentSolidColorBrush = new SolidColorBrush(render.m_DisplayColor);
                    }
                    else
                    {
                        render.m_CurrentSolidColorBrush = new SolidColorBrush(render.m_CDFailDisplayColor);
                    }
                }
                else if (e.Property == CDFailDisplayColorProperty)
                {
                    render.m_CDFailDisplayColor = (Color)e.NewValue;
                    // The fail colour shows only when the CD has failed and edit mode is off; in
                    // other states the current brush is kept.
                    if (render.IsFailCD && !render.m_bVisible)
                    {
                        render.m_CurrentSolidColorBrush = new SolidColorBrush(render.m_CDFailDisplayColor);
                    }
                }
                else if (e.Property == IsEditModeProperty)
                {
                    // m_bVisible has to be updated before the brush choice below, which reads it.
                    render.m_bVisible = (bool)e.NewValue;
                    if (render.m_bVisible)
                    {
                        render.m_CurrentSolidColorBrush = new SolidColorBrush(render.m_CDEditDisplayColor);
                    }
                    else if (render.IsFailCD == false)
                    {
                        render.m_CurrentSolidColorBrush = new SolidColorBrush(render.m_DisplayColor);
                    }
                    else
                    {
                        render.m_CurrentSolidColorBrush = new SolidColorBrush(render.m_CDFailDisplayColor);
                    }
                }
                else if (e.Property == IsFailCDProperty)
                {
                    // Inside this callback IsFailCD already returns the new value, so the branches
                    // below see the updated fail state.
                    if (render.m_bVisible)
                    {
                        render.m_CurrentSolidColorBrush = new SolidColorBrush(render.m_CDEditDisplayColor);
                    }
                    else if (render.IsFailCD == false)
                    {
                        render.m_CurrentSolidColorBrush = new SolidColorBrush(render.m_DisplayColor);
                    }
                    else
                    {
                        render.m_CurrentSolidColorBrush = new SolidColorBrush(render.m_CDFailDisplayColor);
                    }
                }
                // Discards the current visual and renders into a new one. While no plot is
                // attached, only the fields above change.
                render.OnChangeFormat();
            }
        }
        /// <summary>
        /// Plot에서 Call되는 RenderManager 부모객체 설정 함수
        /// </summary>
        /// <param name="p_CDMainPlot">부모 Plot</param>
        /// <param name="p_VisualCollection">부모 Plot의 VisualCollection</param>
        public override void SetParentRender(CDPlotInterface p_CDMainPlot, VisualCollection p_VisualCollection)
        {
            m_CDMainPlot = p_CDMainPlot;
            m_VisualCollection = p_VisualCollection;
            // A fresh visual is created but not yet added; the first render adds it to
            // p_VisualCollection.
            m_drawVisual = new VcaVisual();
        }
        /// <summary>
        /// PlotView에서 호출되는 함수로서 자신이 가지고 있는 RenderLayer를 제거하는 부분
        /// </summary>
        public override void RemoveRenderLayer(VisualCollection p_VisualCollection)
        {
            // Removes the visual from the collection passed in. Clearing m_VisualCollection
            // afterwards makes every render a no-op until SetParentRender runs again.
            if (p_VisualCollection.Contains(m_drawVisual))
            {
                p_VisualCollection.Remove(m_drawVisual);
            }
            m_VisualCollection = null;
        }
        public override bool IsMyDrawVisual(DrawingVisual p_DrawVisual)
        {
            // True only for the exact instance currently held. Format and datum changes replace
            // m_drawVisual, so a visual captured before such a change stops matching.
            if (p_DrawVisual != null && m_drawVisual != null)
            {
                if (p_DrawVisual == m_drawVisual)
                {
                    return true;
                }
            }
            return false;
        }

        private GuidelineSet GetGuidelineSet(Rect p_Rect, double p_OutlineThickness)
        {
            // Snap lines sit at the rectangle's edges, shifted by half the outline thickness: X
            // guides move right and Y guides move up. A rect from 0 to 100 with thickness 1 gives
            // X guides 0.5 and 100.5 and Y guides -0.5 and 99.5.
            double halfPenWidth = p_OutlineThickness * 0.5;

            GuidelineSet g = new GuidelineSet();

            g.GuidelinesX.Add(p_Rect.Left + halfPenWidth);
            g.GuidelinesX.Add(p_Rect.Right + halfPenWidth);
            g.GuidelinesY.Add(p_Rect.Top - halfPenWidth);
            g.GuidelinesY.Add(p_Rect.Bottom - halfPenWidth);

            return g;
        }

        private double GetSourceAngle(System.Windows.Point p_point1, System.Windows.Point p_point2)
        {
            // Direction from point1 to point2 in degrees, from Math.Atan2, in the range -180 to
            // 180. Screen Y grows downward, so a positive angle turns clockwise: (0,0) to (0,10)
            // gives 90.
            return Math.Atan2(p_point2.Y - p_point1.Y, p_point2.X - p_point1.X) * 180 / Math.PI;
        }

        private double GetDistance(System.Windows.Point p_point1, System.Windows.Point p_point2)
        {
            // Euclidean distance; for example (0,0) to (3,4) gives 5.
            return Math.Sqrt(Math.Pow(p_point2.Y - p_point1.Y, 2) + Math.Pow(p_point2.X - p_point1.X, 2));
        }

        private void OnChangeFormat()
        {
            if (m_CDMainPlot != null && m_VisualCollection != null)
            {
                if (m_VisualCollection.Contains(m_drawVisual))
                {
                    m_VisualCollection.Remove(m_drawVisual);
                }
                m_drawVisual = new VcaVisual();
                OnRender();
            }
        }

        private void OnChangeDatum()
        {
            if (m_CDMainPlot != null && m_VisualCollection != null)
            {
                if (m_VisualCollection.Contains(m_drawVisual))
                {
                    m_VisualCollection.Remove(m_drawVisual);
                }
                m_drawVisual = new VcaVisual();
                OnRender();
            }
        }

        private static void OnDatumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LengthRender render = d as LengthRender;

            if (render != null)
            {
                render.OnChangeDatum();
            }
        }
        public Point GetInterSectionPoint(Point Point1_0, Point Point1_1, Point Point2_0, Point Point2_1)
        {
            // Intersects the infinite lines through the two point pairs, not the segments, using
            // slope-intercept form. Equal slopes (including two horizontal lines) and two vertical
            // lines return the sentinel (Int32.MaxValue, Int32.MaxValue), which callers test for.
            if (Point1_1.X != Point1_0.X && Point2_1.X != Point2_0.X)
            {
                // Worked case: (0,0)-(2,2) has slope 1 and intercept 0, and (0,2)-(2,0) has slope
                // -1 and intercept 2. Then Y = (-1*0 - 1*2)/(-1-1) = 1 and X = (1-2)/-1 = 1, so
                // the lines meet at (1,1).
                double slope1 = (Point1_1.Y - Point1_0.Y) / (Point1_1.X - Point1_0.X);
                double slope_b1 = Point1_1.Y - slope1 * Point1_1.X;
                double slope2 = (Point2_1.Y - Point2_0.Y) / (Point2_1.X - Point2_0.X);
                double slope_b2 = Point2_1.Y - slope2 * Point2_1.X;

                if (slope1 != slope2)
                {
                    Point point = new Point();
                    point.Y = (slope2 * slope_b1 - slope1 * slope_b2) / (slope2 - slope1);
                    // X is recovered from whichever line is not horizontal. Both slopes cannot be
                    // zero here, because they differ.
                    if (slope2 != 0)
                    {
                        point.X = (point.Y - slope_b2) / slope2;
                    }
                    else if (slope1 != 0)
                    {
                        point.X = (point.Y - slope_b1) / slope1;
                    }
                    return point;
                }
                else
                {
                    return new Point() { X = Int32.MaxValue, Y = Int32.MaxValue };
                }
            }
            else if(Point1_1.X == Point1_0.X && Point2_1.X != Point2_0.X)
            {
                // The first line is vertical, so X is its constant X and Y comes from the second
                // line's equation; for example, x = 3 against y = 2x + 1 gives (3,7).
                double slope2 = (Point2_1.Y - Point2_0.Y) / (Point2_1.X - Point2_0.X);
                double slope_b2 = Point2_1.Y - slope2 * Point2_1.X;

                Point point = new Point();
                point.X = Point1_1.X;
                point.Y = slope2 * point.X + slope_b2;

                return point;
            }
            else if (Point1_1.X != Point1_0.X && Point2_1.X == Point2_0.X)
            {
                // Mirror case: the second line is vertical, so X comes from it and Y from the
                // first line's equation.
                double slope1 = (Point1_1.Y - Point1_0.Y) / (Point1_1.X - Point1_0.X);
                double slope_b1 = Point1_1.Y - slope1 * Point1_1.X;

                Point point = new Point();
                point.X = Point2_1.X;
                point.Y = slope1 * point.X + slope_b1;

                return point;
            }
            else
            {
                return new Point() { X = Int32.MaxValue, Y = Int32.MaxValue };
            }
        }

        public Point GetClosestIntersectPointWithRect(Point sourcePoint1, Point sourcePoint2, Point point1, Point point2, Point point3, Point point4)
        {
            // Intersects the line through sourcePoint1 and sourcePoint2 with each edge of a
            // quadrilateral given as four corners in perimeter order. Hits outside an edge's
            // bounding box are dropped, and the remaining hit nearest sourcePoint1 wins. If no hit
            // qualifies, the sentinel (Int32.MaxValue, Int32.MaxValue) comes back.
            Point result1 = GetInterSectionPoint(sourcePoint1, sourcePoint2, point1, point2);
            Point result2 = GetInterSectionPoint(sourcePoint1, sourcePoint2, point2, point3);
            Point result3 = GetInterSectionPoint(sourcePoint1, sourcePoint2, point3, point4);
            Point result4 = GetInterSectionPoint(sourcePoint1, sourcePoint2, point4, point1);
            double minDistance = Double.MaxValue;
            Point resultPoint = new Point() { X = Int32.MaxValue, Y = Int32.MaxValue };
            if (result1.X != Int32.MaxValue && result1.Y != Int32.MaxValue)
            {
                // Inclusive bounding-box test on both axes, written to work for either edge
                // direction. For an edge from (0,0) to (10,4), a hit at (5,2) passes and one at
                // (12,4.8) is dropped.
                if ((point1.X <= result1.X && point2.X >= result1.X) || (point1.X >= result1.X && point2.X <= result1.X))
                {
                    if ((point1.Y <= result1.Y && point2.Y >= result1.Y) || (point1.Y >= result1.Y && point2.Y <= result1.Y))
                    {
                        minDistance = GetDistance(sourcePoint1, result1);
                        resultPoint = result1;
                    }
                }
            }
            if (result2.X != Int32.MaxValue && result2.Y != Int32.MaxValue)
            {
                if ((point3.X <= result2.X && point2.X >= result2.X) || (point3.X >= result2.X && point2.X <= result2.X))
                {
                    if ((point3.Y <= result2.Y && point2.Y >= result2.Y) || (point3.Y >= result2.Y && point2.Y <= result2.Y))
                    {
                        double tempResult = GetDistance(sourcePoint1, result2);

                        // A later edge replaces the current pick only when it is strictly closer,
                        // so a tie keeps the earlier edge, as when a hit falls exactly on a corner
                        // shared by two edges.
                        if (minDistance > tempResult)
                        {
                            minDistance = tempResult;
                            resultPoint = result2;
                        }
                    }
                }
            }
            if (result3.X != Int32.MaxValue && result3.Y != Int32.MaxValue)
            {
                if ((point3.X <= result3.X && point4.X >= result3.X) || (point3.X >= result3.X && point4.X <= result3.X))
                {
                    if ((point3.Y <= result3.Y && point4.Y >= result3.Y) || (point3.Y >= result3.Y && point4.Y <= result3.Y))
                    {
                        double tempResult = GetDistance(sourcePoint1, result3);

                        if (minDistance > tempResult)
                        {
                            minDistance = tempResult;
                            resultPoint = result3;
                        }
                    }
                }
            }
            if (result4.X != Int32.MaxValue && result4.Y != Int32.MaxValue)
            {
                if ((point1.X <= result4.X && point4.X >= result4.X) || (point1.X >= result4.X && point4.X <= result4.X))
                {
                    if ((point1.Y <= result4.Y && point4.Y >= result4.Y) || (point1.Y >= result4.Y && point4.Y <= result4.Y))
                    {
                        double tempResult = GetDistance(sourcePoint1, result4);

                        if (minDistance > tempResult)
                        {
                            minDistance = tempResult;
                            resultPoint = result4;
                        }
                    }
                }
            }
            return resultPoint;
        }

        private void OnRenderNonDatum()
        {
            // Draws the measurement or nominal dimension. The geometry is laid out as if the line
            // ran horizontally rightward from sourcePoint1 by its length, then the whole group is
            // rotated about sourcePoint1 by the line's angle. The label text is pre-rotated the
            // opposite way about its own centre so it ends up upright.
            if (m_CDMainPlot != null && m_VisualCollection != null)
            {
                // Endpoints come from UTLengthData and are mapped into screen coordinates by the
                // plot.
                UVPoint uvPoint1 = UTLengthData.pvPoint1;
                UVPoint uvPoint2 = UTLengthData.pvPoint2;

                Point sourcePoint1 = m_CDMainPlot.ReturnSourcePoint(uvPoint1);
                Point sourcePoint2 = m_CDMainPlot.ReturnSourcePoint(uvPoint2);

                // RenderOpen starts a new drawing for the visual, so each render rebuilds
                // everything; the drawing takes effect only after Close at the end.
                DrawingContext drawingContext = m_drawVisual.RenderOpen();

                Rect rect = m_CDMainPlot.GetContentBound();
                // Guidelines built from the plot's content bounds, with thickness 1, snap the
                // strokes to device pixels.
                drawingContext.PushGuidelineSet(this.GetGuidelineSet(rect, 1));
                // The main line is stroked at full pen width. Extension lines, arrows and label
                // are added only when both endpoint X values are numbers.
                Pen pen = new Pen(m_CurrentSolidColorBrush, m_dPenWidth);
                drawingContext.DrawLine(pen, sourcePoint1, sourcePoint2);

                if (!Double.IsNaN(sourcePoint1.X) && !Double.IsNaN(sourcePoint2.X))
                {
                    GeometryGroup geometryGroup = new GeometryGroup();
                    FormattedText formattedText = null;
                    // The Nominal view prints "nominal ± tolerance" in the display unit. It needs
                    // both values, their units and the display unit to be non-null and
                    // dimensionally equivalent, otherwise it prints "N/A". With mm display and 3
                    // places, 1.23456 mm and 0.0012 mm give "1.235 ± 0.001".
                    if ( m_sDataTypeView == "Nominal" )
                    {
                        string dataToString = "N/A";
                        if (null != this.TolLength &&
                            null != this.NominalLength)
                        {
                            VcaCLR.Core.UnitDescriptor tolUnitDesc = this.TolLength.Units;
                            VcaCLR.Core.UnitDescriptor nominalUnitDesc = this.NominalLength.Units;

                            if (null != tolUnitDesc &&
                                null != nominalUnitDesc &&
                                null != m_LengthUnitDes &&
                                 tolUnitDesc.IsDimensionallyEquivalent(nominalUnitDesc) &&
                                 tolUnitDesc.IsDimensionallyEquivalent(m_LengthUnitDes))
                            {
                                // Math.Round uses banker's rounding by default and accepts only 0
                                // to 15 digits, so m_iLengthDecimalPlace must stay in that range.
                                // ToString then formats with the current culture.
                                double nominalValue = Math.Round(this.NominalLength.GetValue(m_LengthUnitDes), m_iLengthDecimalPlace);
                                double tolValue = Math.Round(this.TolLength.GetValue(m_LengthUnitDes), m_iLengthDecimalPlace);
                                if (!double.IsNaN(nominalValue) && !double.IsNaN(tolValue))
                                {
                                    dataToString = nominalValue.ToString();
                                    dataToString = string.Concat(dataToString, " ± ", tolValue.ToString());
                                }

                            }
                        }

                        // The black brush is never painted: the text is turned into geometry and
                        // filled with the current brush.
                        formattedText = new FormattedText(dataToString, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 12, Brushes.Black);
                    }
                    else
                    {
                        // The measurement view prints the measured length converted into the
                        // display unit, or "N/A" when the length is null or its unit is not
                        // dimensionally equivalent.
                        string lengthToString = "N/A";
                        if (null != this.UTLengthData.uvLength)
                        {
                            VcaCLR.Core.UnitDescriptor unitDesc = this.UTLengthData.uvLength.Units;
                            if ( null != unitDesc && unitDesc.IsDimensionallyEquivalent(m_LengthUnitDes))
                            {
                                double lengthValue = Math.Round(this.UTLengthData.uvLength.GetValue(m_LengthUnitDes), m_iLengthDecimalPlace);
                                lengthToString = lengthValue.ToString();
                            }
                        }
                        formattedText = new FormattedText(lengthToString, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 12, Brushes.Black);
                    }

                    formattedText.TextAlignment = TextAlignment.Center;
                    double labelLengthwidth = formattedText.Width;
                    double lengthwidth = GetDistance(sourcePoint1, sourcePoint2);

                    // The inner layout applies when the dimension is more than three times the
                    // label's width, for example 200 px against a 50 px label. Arrowheads then sit
                    // at both ends with the label in a gap at the middle. Otherwise, as with 100
                    // px against 50 px, the outer layout below is used.
                    if (lengthwidth > 3 * labelLengthwidth)
                    {
                        // Setting the max width to the dimension length lets Center alignment
                        // centre the label over the midpoint, because its origin X is
                        // sourcePoint1.X.
                        formattedText.SetMaxTextWidths(new double[] { lengthwidth });

                        double sourceAngle = GetSourceAngle(sourcePoint1, sourcePoint2);
                        Point labelPoint = m_CDMainPlot.ReturnSourcePoint(this.UVPointLabelLocation);
                        // Perpendicular offset of the label from the line in the unrotated frame;
                        // it is 15 px when no label location maps to a number.
                        double resultLengthByYaxis = 15;
                        if (Double.IsNaN(labelPoint.X) || Double.IsNaN(labelPoint.Y))
                        {
                            labelPoint = new Point(sourcePoint1.X, sourcePoint1.Y + resultLengthByYaxis);
                        }
                        else
                        {
                            // The offset is the label's distance times the sine of the angle
                            // between the line and the label direction. For a horizontal line and
                            // a label 10 px along and 20 px below, distance is about 22.36, the
                            // angle difference about -63.43°, and the offset about +20.
                            double distance = GetDistance(sourcePoint1, labelPoint);
                            double angle = sourceAngle - GetSourceAngle(sourcePoint1, labelPoint);
                            resultLengthByYaxis = -distance * Math.Sin(angle * Math.PI / 180);
                            labelPoint.Y = sourcePoint1.Y + resultLengthByYaxis;
                            labelPoint.X = sourcePoint1.X;
                        }

                        int sign = -1;
                        if (resultLengthByYaxis <= 0)
                        {
                            labelPoint.Y = labelPoint.Y - formattedText.Height;
                        }
                        else
                        {
                            sign = 1;
                        }

                        // width is the half-base of each arrowhead and triHeight1, about 11.39 px,
                        // is its length. The dimension line halves start at the arrow bases.
                        double width = 1.5;
                        double triHeight1 = width * 7.5957541127251;

                        Point tlPoint = new Point(sourcePoint1.X + lengthwidth - triHeight1, sourcePoint1.Y + resultLengthByYaxis + sign * 20);
                        if (sourcePoint1.Y > labelPoint.Y)
                        {
                            labelPoint.Y = tlPoint.Y - 20;
                        }

                        // Centres the label vertically on the dimension line.
                        labelPoint.Y = sourcePoint1.Y + resultLengthByYaxis + sign * 20 - formattedText.Height / 2;

                        GeometryGroup labelRectGeoControl = new GeometryGroup();

                        Geometry labelRectGeo = formattedText.BuildGeometry(new Point(labelPoint.X, labelPoint.Y));
                        Rect labelRect = labelRectGeo.GetRenderBounds(new Pen(m_CurrentSolidColorBrush, m_dPenWidth / 2));
                        labelRectGeoControl.Children.Add(labelRectGeo);

                        // The height of a capital A in the same font sizes the clearance around
                        // the label. scaleTextHeight2 is 1.5 times half that height, and
                        // tempdisLabelLocation is half the label width plus scaleTextHeight2 minus
                        // half the A's width.
                        FormattedText scaleText2 = new FormattedText("A", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 12, Brushes.Black);
                        double scaleTextHeight2 = width * scaleText2.Height / 2;
                        double tempx2 = scaleTextHeight2 - scaleText2.Width / 2;

                        double tempdisLabelLocation = (labelLengthwidth + 2 * tempx2) / 2;
                        double centerX = labelRect.X + labelRect.Width / 2;
                        double centerY = labelRect.Y + labelRect.Height / 2;
                        double tempWidth = tempdisLabelLocation;
                        // tempWidth is the half-gap cut into the dimension line around the label.
                        // A horizontal line (sine 0) uses the full padded half width; steeper
                        // lines use scaleTextHeight2 divided by the sine, capped at that half
                        // width. At 90° the gap shrinks to scaleTextHeight2, since the upright
                        // label then crosses the line with its height.
                        double sineAngle = Math.Sin(sourceAngle * Math.PI / 180);
                        if (0 != sineAngle)
                        {
                            tempWidth = Math.Abs(scaleTextHeight2 / sineAngle);
                            if (tempWidth > tempdisLabelLocation)
                            {
                                tempWidth = tempdisLabelLocation;
                            }
                        }

                        // Pre-rotates the text by -sourceAngle about its own centre; the group's
                        // +sourceAngle rotation below cancels it, leaving the text upright at its
                        // rotated position.
                        labelRectGeoControl.Transform = new RotateTransform(-sourceAngle, labelRect.X + labelRect.Width / 2, labelRect.Y + labelRect.Height / 2);

                        geometryGroup.Children.Add(labelRectGeoControl);

                        LineGeometry VerticalLine1 = new LineGeometry(new Point(sourcePoint1.X, sourcePoint1.Y), new Point(sourcePoint1.X, sourcePoint1.Y + resultLengthByYaxis + sign * 35));
                        LineGeometry VerticalLine2 = new LineGeometry(new Point(sourcePoint1.X + lengthwidth, sourcePoint1.Y), new Point(sourcePoint1.X + lengthwidth, sourcePoint1.Y + resultLengthByYaxis + sign * 35));


                        LineGeometry HorizontalLine1 = new LineGeometry(new Point(sourcePoint1.X + triHeight1, sourcePoint1.Y + resultLengthByYaxis + sign * 20), new Point(sourcePoint1.X + lengthwidth / 2 - tempWidth, sourcePoint1.Y + resultLengthByYaxis + sign * 20));
                        LineGeometry HorizontalLine2 = new LineGeometry(new Point(sourcePoint1.X + lengthwidth / 2 + tempWidth, sourcePoint1.Y + resultLengthByYaxis + sign * 20), new Point(sourcePoint1.X + lengthwidth - triHeight1, sourcePoint1.Y + resultLengthByYaxis + sign * 20));

                        // Corners of a box around the label, with half width tempdisLabelLocation
                        // and half height scaleTextHeight2. ptLabelLb shares ptLabelRt's X, so Lt,
                        // Rt, Lb, Rb trace the perimeter in order, as
                        // GetClosestIntersectPointWithRect expects.
                        Point ptLabelLt = new Point(centerX - tempdisLabelLocation, centerY + scaleTextHeight2);
                        Point ptLabelRt = new Point(ptLabelLt.X + 2 * tempdisLabelLocation, ptLabelLt.Y);
                        Point ptLabelLb = new Point(ptLabelRt.X, ptLabelRt.Y - 2 * scaleTextHeight2);
                        Point ptLabelRb = new Point(ptLabelLt.X, ptLabelLb.Y);

                        Point center = new Point(labelRect.X + labelRect.Width / 2, labelRect.Y + labelRect.Height / 2);
                        Point ptLt = new Point(ptLabelLt.X - center.X, ptLabelLt.Y - center.Y);
                        Point ptRt = new Point(ptLabelRt.X - center.X, ptLabelRt.Y - center.Y);
                        Point ptLb = new Point(ptLabelLb.X - center.X, ptLabelLb.Y - center.Y);
                        Point ptRb = new Point(ptLabelRb.X - center.X, ptLabelRb.Y - center.Y);
                        // Rotates the corners by -sourceAngle about the label centre with the same
                        // matrix WPF's RotateTransform applies, so in the unrotated frame the box
                        // matches the counter-rotated text.
                        double tempcos = Math.Cos(-sourceAngle * Math.PI / 180);
                        double tempsin = Math.Sin(-sourceAngle * Math.PI / 180);

                        double tempX = ptLt.X * tempcos - ptLt.Y * tempsin + center.X;
                        double tempY = ptLt.X * tempsin + ptLt.Y * tempcos + center.Y;
                        ptLt.X = tempX; ptLt.Y = tempY;
                        tempX = ptRt.X * tempcos - ptRt.Y * tempsin + center.X;
                        tempY = ptRt.X * tempsin + ptRt.Y * tempcos + center.Y;
                        ptRt.X = tempX; ptRt.Y = tempY;
                        tempX = ptLb.X * tempcos - ptLb.Y * tempsin + center.X;
                        tempY = ptLb.X * tempsin + ptLb.Y * tempcos + center.Y;
                        ptLb.X = tempX; ptLb.Y = tempY;
                        tempX = ptRb.X * tempcos - ptRb.Y * tempsin + center.X;
                        tempY = ptRb.X * tempsin + ptRb.Y * tempcos + center.Y;
                        ptRb.X = tempX; ptRb.Y = tempY;

                        // Each dimension half runs from its arrow base toward the middle and is
                        // cut where it first meets the rotated label box, nearest the arrow. The
                        // line therefore stops at the label's actual outline rather than at the
                        // fixed tempWidth gap.
                        Point sourcePoint3 = new Point(sourcePoint1.X + triHeight1, sourcePoint1.Y + resultLengthByYaxis + sign * 20);
                        Point sourcePoint4 = new Point(sourcePoint1.X + lengthwidth / 2 - tempWidth, sourcePoint1.Y + resultLengthByYaxis + sign * 20);
                        Point point3 = GetClosestIntersectPointWithRect(sourcePoint3, sourcePoint4, ptLt, ptRt, ptLb, ptRb);
                        HorizontalLine1 = new LineGeometry(sourcePoint3, point3);

                        Point sourcePoint5 = new Point(sourcePoint1.X + lengthwidth - triHeight1, sourcePoint1.Y + resultLengthByYaxis + sign * 20);
                        Point sourcePoint6 = new Point(sourcePoint1.X + lengthwidth / 2 + tempWidth, sourcePoint1.Y + resultLengthByYaxis + sign * 20);
                        Point point6 = GetClosestIntersectPointWithRect(sourcePoint5, sourcePoint6, ptLt, ptRt, ptLb, ptRb);
                        HorizontalLine2 = new LineGeometry(sourcePoint5, point6);

                        // Right arrowhead: its base lies triHeight1 before the end, ±width around
                        // the dimension line, with the tip at the far end.
                        Point ptLabelRtTri = new Point(tlPoint.X, tlPoint.Y + width);
                        Point ptLabelLtTri = new Point(tlPoint.X + triHeight1, tlPoint.Y);
                        Point ptLabelLbTri = new Point(sourcePoint1.X + lengthwidth - triHeight1, tlPoint.Y - width);
                        LineGeometry LabelLineTri1 = new LineGeometry(ptLabelRtTri, ptLabelLtTri);
                        LineGeometry LabelLineTri2 = new LineGeometry(ptLabelLtTri, ptLabelLbTri);
                        LineGeometry LabelLineTri3 = new LineGeometry(ptLabelLbTri, ptLabelRtTri);

                        // The left arrowhead mirrors it, with its tip at sourcePoint1.X and its
                        // base triHeight1 to the right.
                        Point ptRbTri = new Point(sourcePoint1.X + triHeight1, sourcePoint1.Y + resultLengthByYaxis + sign * 20);

                        Point ptRtTri = new Point(ptRbTri.X, ptRbTri.Y + width);
                        Point ptLtTri = new Point(ptRbTri.X - triHeight1, ptRbTri.Y);
                        Point ptLbTri = new Point(sourcePoint1.X + triHeight1, ptRbTri.Y - width);

                        LineGeometry LabelLineTri4 = new LineGeometry(ptRtTri, ptLtTri);
                        LineGeometry LabelLineTri5 = new LineGeometry(ptLtTri, ptLbTri);
                        LineGeometry LabelLineTri6 = new LineGeometry(ptLbTri, ptRtTri);

                        geometryGroup.Children.Add(VerticalLine1);
                        geometryGroup.Children.Add(VerticalLine2);
                        geometryGroup.Children.Add(HorizontalLine1);
                        geometryGroup.Children.Add(HorizontalLine2);
                        geometryGroup.Children.Add(LabelLineTri1);
                        geometryGroup.Children.Add(LabelLineTri2);
                        geometryGroup.Children.Add(LabelLineTri3);
                        geometryGroup.Children.Add(LabelLineTri4);
                        geometryGroup.Children.Add(LabelLineTri5);
                        geometryGroup.Children.Add(LabelLineTri6);

                        // Rotating the whole group about sourcePoint1 by the line angle maps the
                        // horizontal layout onto the real line. The brush fills the text glyphs,
                        // and the half-width pen strokes all the lines.
                        geometryGroup.Transform = new RotateTransform(sourceAngle, sourcePoint1.X, sourcePoint1.Y);
                        drawingContext.DrawGeometry(m_CurrentSolidColorBrush, new Pen(m_CurrentSolidColorBrush, m_dPenWidth / 2), geometryGroup);
                    }
                    else
                    {
                        // Outer layout for short dimensions: arrows sit outside the ends, tips on
                        // the ends, each with a 35 px tail, and the label goes past the tail
                        // nearer UVPointLabelLocation.
                        double sourceAngle = GetSourceAngle(sourcePoint1, sourcePoint2);

                        Point labelPoint = m_CDMainPlot.ReturnSourcePoint(this.UVPointLabelLocation);
                        // These distances are measured before the NaN fallback. With a NaN
                        // location both are NaN, the comparison below is false, and the label goes
                        // past the sourcePoint2 end.
                        double point1ToLabelDistance = GetDistance(labelPoint, sourcePoint1);
                        double labelToPoint2Distance = GetDistance(labelPoint, sourcePoint2);

                        double resultLengthByYaxis = 15;
                        if (Double.IsNaN(labelPoint.X) || Double.IsNaN(labelPoint.Y))
                        {
                            labelPoint = new Point(sourcePoint1.X, sourcePoint1.Y + resultLengthByYaxis);
                        }
                        else
                        {
                            double distance = GetDistance(sourcePoint1, labelPoint);
                            double angle = sourceAngle - GetSourceAngle(sourcePoint1, labelPoint);
                            resultLengthByYaxis = -distance * Math.Sin(angle * Math.PI / 180);
                            labelPoint.Y = sourcePoint1.Y + resultLengthByYaxis;
                        }

                        int sign = -1;
                        if (resultLengthByYaxis <= 0)
                        {
                            labelPoint.Y = labelPoint.Y - formattedText.Height;
                        }
                        else
                        {
                            sign = 1;
                        }

                        double width = 1.5;
                        double triHeight1 = width * 7.5957541127251;

                        // tlPoint marks the far end on the dimension line; the right arrow's tip
                        // sits there, with its base triHeight1 further out.
                        Point tlPoint = new Point(sourcePoint1.X + lengthwidth, sourcePoint1.Y + resultLengthByYaxis + sign * 20);
                        if (sourcePoint1.Y > labelPoint.Y)
                        {
                            labelPoint.Y = tlPoint.Y - 20;
                        }

                        LineGeometry VerticalLine1 = new LineGeometry(new Point(sourcePoint1.X, sourcePoint1.Y), new Point(sourcePoint1.X, sourcePoint1.Y + resultLengthByYaxis + sign * 35));
                        LineGeometry VerticalLine2 = new LineGeometry(new Point(sourcePoint1.X + lengthwidth, sourcePoint1.Y), new Point(sourcePoint1.X + lengthwidth, sourcePoint1.Y + resultLengthByYaxis + sign * 35));

                        // Tail length beyond each arrow base.
                        double TempLineWidth = 35;
                        LineGeometry HorizontalLine = new LineGeometry(new Point(sourcePoint1.X, sourcePoint1.Y + resultLengthByYaxis + sign * 20), new Point(sourcePoint1.X + lengthwidth, sourcePoint1.Y + resultLengthByYaxis + sign * 20));

                        Point ptLabelRtTri = new Point(tlPoint.X + triHeight1, tlPoint.Y + width);
                        Point ptLabelLtTri = new Point(tlPoint.X, tlPoint.Y);
                        Point ptLabelLbTri = new Point(tlPoint.X + triHeight1, tlPoint.Y - width);
                        Point ptLabelRtTri2 = new Point(tlPoint.X + TempLineWidth + triHeight1, tlPoint.Y);
                        Point ptLabelLtTri2 = new Point(tlPoint.X + triHeight1, tlPoint.Y);

                        LineGeometry LabelLineTri1 = new LineGeometry(ptLabelRtTri, ptLabelLtTri);
                        LineGeometry LabelLineTri2 = new LineGeometry(ptLabelLtTri, ptLabelLbTri);
                        LineGeometry LabelLineTri3 = new LineGeometry(ptLabelLbTri, ptLabelRtTri);
                        LineGeometry LabelLineTri4 = new LineGeometry(ptLabelLtTri2, ptLabelRtTri2);

                        // The left arrow mirrors the right one: tip at sourcePoint1, with base and
                        // 35 px tail to the left.
                        Point ptRbTri = new Point(sourcePoint1.X, sourcePoint1.Y + resultLengthByYaxis + sign * 20);

                        Point ptRtTri = new Point(ptRbTri.X - triHeight1, ptRbTri.Y + width);
                        Point ptLtTri = new Point(ptRbTri.X, ptRbTri.Y);
                        Point ptLbTri = new Point(sourcePoint1.X - triHeight1, ptRbTri.Y - width);
                        Point ptRtTri2 = new Point(ptRbTri.X - triHeight1 - TempLineWidth, ptRbTri.Y);
                        Point ptLtTri2 = new Point(ptRbTri.X - triHeight1, ptRbTri.Y);

                        LineGeometry LabelLineTri5 = new LineGeometry(ptRtTri, ptLtTri);
                        LineGeometry LabelLineTri6 = new LineGeometry(ptLtTri, ptLbTri);
                        LineGeometry LabelLineTri7 = new LineGeometry(ptLbTri, ptRtTri);
                        LineGeometry LabelLineTri8 = new LineGeometry(ptLtTri2, ptRtTri2);

                        // Centres the label vertically on the dimension line.
                        labelPoint.Y = sourcePoint1.Y + resultLengthByYaxis + sign * 20 - formattedText.Height / 2;

                        FormattedText scaleText = new FormattedText("A", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 12, Brushes.Black);
                        double scaleTextHeight = width * scaleText.Height / 2;
                        // tempx is zero here, so the label box is exactly as wide as the text.
                        double tempx = 0;
                        // The label is shifted half its width beyond the tail on the side nearer
                        // the label location: left of point1's tail or right of point2's tail.
                        if (point1ToLabelDistance < labelToPoint2Distance)
                        {
                            labelPoint.X = ptRtTri2.X - formattedText.Width / 2 - tempx;
                        }
                        else
                        {
                            labelPoint.X = ptLabelRtTri2.X + formattedText.Width / 2 + tempx;
                        }


                        GeometryGroup labelRectGeoControl = new GeometryGroup();
                        Geometry labelRectGeo = formattedText.BuildGeometry(new Point(labelPoint.X, labelPoint.Y));
                        Rect labelRect = labelRectGeo.GetRenderBounds(new Pen(m_CurrentSolidColorBrush, m_dPenWidth / 2));
                        labelRectGeoControl.Children.Add(labelRectGeo);

                        double tempdisLabelLocation = (labelLengthwidth + 2 * tempx) / 2;
                        double centerX = labelRect.X + labelRect.Width / 2;
                        double centerY = labelRect.Y + labelRect.Height / 2;
                        double tempWidth = tempdisLabelLocation;
                        double sineAngle = Math.Sin(sourceAngle * Math.PI / 180);
                        if (0 != sineAngle)
                        {
                            tempWidth = Math.Abs(scaleTextHeight / sineAngle);
                        }

                        Point ptLabelLt = new Point(centerX - tempdisLabelLocation, centerY + scaleTextHeight);
                        Point ptLabelRt = new Point(ptLabelLt.X + 2 * tempdisLabelLocation, ptLabelLt.Y);
                        Point ptLabelLb = new Point(ptLabelRt.X, ptLabelRt.Y - 2 * scaleTextHeight);
                        Point ptLabelRb = new Point(ptLabelLt.X, ptLabelLb.Y);

                        Point center = new Point(labelRect.X + labelRect.Width / 2, labelRect.Y + labelRect.Height / 2);
                        Point ptLt = new Point(ptLabelLt.X - center.X, ptLabelLt.Y - center.Y);
                        Point ptRt = new Point(ptLabelRt.X - center.X, ptLabelRt.Y - center.Y);
                        Point ptLb = new Point(ptLabelLb.X - center.X, ptLabelLb.Y - center.Y);
                        Point ptRb = new Point(ptLabelRb.X - center.X, ptLabelRb.Y - center.Y);
                        double tempcos = Math.Cos(-sourceAngle * Math.PI / 180);
                        double tempsin = Math.Sin(-sourceAngle * Math.PI / 180);

                        double tempX = ptLt.X * tempcos - ptLt.Y * tempsin + center.X;
                        double tempY = ptLt.X * tempsin + ptLt.Y * tempcos + center.Y;
                        ptLt.X = tempX; ptLt.Y = tempY;
                        tempX = ptRt.X * tempcos - ptRt.Y * tempsin + center.X;
                        tempY = ptRt.X * tempsin + ptRt.Y * tempcos + center.Y;
                        ptRt.X = tempX; ptRt.Y = tempY;
                        tempX = ptLb.X * tempcos - ptLb.Y * tempsin + center.X;
                        tempY = ptLb.X * tempsin + ptLb.Y * tempcos + center.Y;
                        ptLb.X = tempX; ptLb.Y = tempY;
                        tempX = ptRb.X * tempcos - ptRb.Y * tempsin + center.X;
                        tempY = ptRb.X * tempsin + ptRb.Y * tempcos + center.Y;
                        ptRb.X = tempX; ptRb.Y = tempY;
                        // Only the tail on the label's side is clipped to the label box; the other
                        // tail keeps its full 35 px.
                        if (point1ToLabelDistance < labelToPoint2Distance)
                        {
                            Point point3 = GetClosestIntersectPointWithRect(ptLtTri2, ptRtTri2, ptLt, ptRt, ptLb, ptRb);
                            LabelLineTri8 = new LineGeometry(ptLtTri2, point3);
                        }
                        else
                        {
                            Point point6 = GetClosestIntersectPointWithRect(ptLabelLtTri2, ptLabelRtTri2, ptLt, ptRt, ptLb, ptRb);
                            LabelLineTri4 = new LineGeometry(ptLabelLtTri2, point6);
                        }

                        labelRectGeoControl.Transform = new RotateTransform(-sourceAngle, labelRect.X + labelRect.Width / 2, labelRect.Y + labelRect.Height / 2);

                        geometryGroup.Children.Add(labelRectGeoControl);
                        geometryGroup.Children.Add(VerticalLine1);
                        geometryGroup.Children.Add(VerticalLine2);
                        geometryGroup.Children.Add(HorizontalLine);
                        geometryGroup.Children.Add(LabelLineTri1);
                        geometryGroup.Children.Add(LabelLineTri2);
                        geometryGroup.Children.Add(LabelLineTri3);
                        geometryGroup.Children.Add(LabelLineTri4);
                        geometryGroup.Children.Add(LabelLineTri5);
                        geometryGroup.Children.Add(LabelLineTri6);
                        geometryGroup.Children.Add(LabelLineTri7);
                        geometryGroup.Children.Add(LabelLineTri8);

                        geometryGroup.Transform = new RotateTransform(sourceAngle, sourcePoint1.X, sourcePoint1.Y);
                        drawingContext.DrawGeometry(m_CurrentSolidColorBrush, new Pen(m_CurrentSolidColorBrush, m_dPenWidth / 2), geometryGroup);
                    }
                }
                
                drawingContext.Close();
                if (!m_VisualCollection.Contains(m_drawVisual))
                {
                    m_VisualCollection.Add(m_drawVisual);
                }
            }
        }
        private void OnRenderDatum()
        {
            // Draws the line plus a datum marker: a small triangle at 75% of the line length with
            // a stem on the label's side, and an axis-aligned box holding DatumLabel, joined to
            // the stem end by a connector.
            if (m_CDMainPlot != null && m_VisualCollection != null)
            {
                UVPoint uvPoint1 = UTLengthData.pvPoint1;
                UVPoint uvPoint2 = UTLengthData.pvPoint2;

                Point sourcePoint1 = m_CDMainPlot.ReturnSourcePoint(uvPoint1);
                Point sourcePoint2 = m_CDMainPlot.ReturnSourcePoint(uvPoint2);

                DrawingContext drawingContext = m_drawVisual.RenderOpen();

                Rect rect = m_CDMainPlot.GetContentBound();
                drawingContext.PushGuidelineSet(this.GetGuidelineSet(rect, 1));
                Pen pen = new Pen(m_CurrentSolidColorBrush, m_dPenWidth);
                drawingContext.DrawLine(pen, sourcePoint1, sourcePoint2);

                if (!Double.IsNaN(sourcePoint1.X) && !Double.IsNaN(sourcePoint2.X) && (this.DatumLabel != null))
                {
                    GeometryGroup geometryGroup = new GeometryGroup();

                    double sourceAngle = GetSourceAngle(sourcePoint1, sourcePoint2);
                    FormattedText formattedText = new FormattedText(DatumLabel, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 12, Brushes.Black);

                    formattedText.TextAlignment = TextAlignment.Center;
                    double labelLengthwidth = formattedText.Width;
                    Point uvPointLabelLocation = m_CDMainPlot.ReturnSourcePoint(this.UVDatumLabelLocation);
                    // A NaN label location falls back to sourcePoint1. Its direction is then
                    // atan2(0,0) = 0, so deltaAngle equals the line angle.
                    if (Double.IsNaN(uvPointLabelLocation.X) || Double.IsNaN(uvPointLabelLocation.Y))
                    {
                        uvPointLabelLocation = new Point(sourcePoint1.X, sourcePoint1.Y);
                    }
                    // The sign of deltaAngle picks the side. A negative value means the label lies
                    // clockwise from the line, on the +Y side of the unrotated frame, where the
                    // marker is built. For a horizontal line with the label 30 px below point1 it
                    // is -90, so the marker goes below.
                    double deltaAngle = sourceAngle - GetSourceAngle(sourcePoint1, uvPointLabelLocation);

                    Point rotatePoint = new Point(0, 0);
                    if (deltaAngle < 0)
                    {
                        double lengthwidth = GetDistance(sourcePoint1, sourcePoint2);
                        // The triangle base spans from 0.75 × length to that plus 12 px. The apex
                        // lies 12 / 1.1547…, about 10.39 px, off the line, and the stem runs a
                        // further 24 px.
                        double resultLengthByYaxis = 0.75 * lengthwidth;
                        double width = 12;

                        Point p0 = new Point(sourcePoint1.X + resultLengthByYaxis, sourcePoint1.Y);
                        Point p1 = new Point(sourcePoint1.X + resultLengthByYaxis + width / 2, sourcePoint1.Y + width / 1.154700538379252);
                        Point p2 = new Point(sourcePoint1.X + resultLengthByYaxis + width, sourcePoint1.Y);
                        double p3y = p1.Y + 2 * width;
                        Point p3 = new Point(p1.X, p3y);
                        LineGeometry DatumTriLine1 = new LineGeometry(p0, p1);
                        LineGeometry DatumTriLine2 = new LineGeometry(p1, p2);
                        LineGeometry DatumTriLine3 = new LineGeometry(p2, p0);
                        LineGeometry DatumTriLine4 = new LineGeometry(p1, p3);

                        // Stem end relative to sourcePoint1, rotated here by the same sourceAngle
                        // as the group, so the connector, drawn without rotation, can reach it in
                        // screen coordinates.
                        Point qPoint1 = new Point(p1.X - sourcePoint1.X, p3y - sourcePoint1.Y);

                        geometryGroup.Children.Add(DatumTriLine1);
                        geometryGroup.Children.Add(DatumTriLine2);
                        geometryGroup.Children.Add(DatumTriLine3);
                        geometryGroup.Children.Add(DatumTriLine4);

                        geometryGroup.Transform = new RotateTransform(sourceAngle, sourcePoint1.X, sourcePoint1.Y);
                        drawingContext.DrawGeometry(m_CurrentSolidColorBrush, new Pen(m_CurrentSolidColorBrush, m_dPenWidth / 2), geometryGroup);


                        double tempa = sourceAngle * Math.PI / 180;
                        rotatePoint = new Point(qPoint1.X * Math.Cos(tempa) - qPoint1.Y * Math.Sin(tempa) + sourcePoint1.X, qPoint1.X * Math.Sin(tempa) + qPoint1.Y * Math.Cos(tempa) + sourcePoint1.Y);
                    }
                    else
                    {
                        // Mirror of the branch above, with apex and stem on the -Y side of the
                        // unrotated frame.
                        double lengthwidth = GetDistance(sourcePoint1, sourcePoint2);
                        double resultLengthByYaxis = 0.75 * lengthwidth;
                        double width = 12;

                        Point p0 = new Point(sourcePoint1.X + resultLengthByYaxis, sourcePoint1.Y);
                        Point p1 = new Point(sourcePoint1.X + resultLengthByYaxis + width / 2, sourcePoint1.Y - width / 1.154700538379252);
                        Point p2 = new Point(sourcePoint1.X + resultLengthByYaxis + width, sourcePoint1.Y);
                        double p3y = p1.Y - 2 * width;
                        Point p3 = new Point(p1.X, p3y);

                        LineGeometry DatumTriLine1 = new LineGeometry(p0, p1);
                        LineGeometry DatumTriLine2 = new LineGeometry(p1, p2);
                        LineGeometry DatumTriLine3 = new LineGeometry(p2, p0);
                        LineGeometry DatumTriLine4 = new LineGeometry(p1, p3);

                        Point qPoint1 = new Point(p1.X - sourcePoint1.X, p3y - sourcePoint1.Y);

                        geometryGroup.Children.Add(DatumTriLine1);
                        geometryGroup.Children.Add(DatumTriLine2);
                        geometryGroup.Children.Add(DatumTriLine3);
                        geometryGroup.Children.Add(DatumTriLine4);

                        geometryGroup.Transform = new RotateTransform(sourceAngle, sourcePoint1.X, sourcePoint1.Y);
                        drawingContext.DrawGeometry(m_CurrentSolidColorBrush, new Pen(m_CurrentSolidColorBrush, m_dPenWidth / 2), geometryGroup);

                        double tempa = sourceAngle * Math.PI / 180;
                        rotatePoint = new Point(qPoint1.X * Math.Cos(tempa) - qPoint1.Y * Math.Sin(tempa) + sourcePoint1.X, qPoint1.X * Math.Sin(tempa) + qPoint1.Y * Math.Cos(tempa) + sourcePoint1.Y);
                    }

                    // The label box is sized from the text height only: half height h = 1.5 ×
                    // height / 2 and half width 0.8 h. A text height of 16 px gives h = 12 and a
                    // 19.2 × 24 px box centred on the label location.
                    double width2 = 1.5;
                    double scaleTextHeight = width2 * formattedText.Height / 2;

                    double tempWidth = 0.8 * scaleTextHeight;

                    // ptLt and ptRt lie on the edge at Y + h, lower on screen, while ptRb and ptLb
                    // lie on the edge at Y - h.
                    Point ptLt = new Point(uvPointLabelLocation.X - tempWidth, uvPointLabelLocation.Y + scaleTextHeight);
                    Point ptRt = new Point(ptLt.X + 2 * tempWidth, ptLt.Y);
                    Point ptRb = new Point(ptRt.X, ptRt.Y - 2 * scaleTextHeight);
                    Point ptLb = new Point(ptLt.X, ptRb.Y);

                    LineGeometry DatumLabelLine1 = new LineGeometry(ptLt, ptRt);
                    LineGeometry DatumLabelLine2 = new LineGeometry(ptRt, ptRb);
                    LineGeometry DatumLabelLine3 = new LineGeometry(ptRb, ptLb);
                    LineGeometry DatumLabelLine4 = new LineGeometry(ptLb, ptLt);

                    GeometryGroup DatumLabelLineGeo = new GeometryGroup();

                    DatumLabelLineGeo.Children.Add(DatumLabelLine1);
                    DatumLabelLineGeo.Children.Add(DatumLabelLine2);
                    DatumLabelLineGeo.Children.Add(DatumLabelLine3);
                    DatumLabelLineGeo.Children.Add(DatumLabelLine4);

                    // The connector target depends on where the stem end lies. Beside the box
                    // within its height, it goes to the middle of that side; below (Y > ptLt.Y) to
                    // the middle of the lower edge; above (Y < ptRb.Y) to the middle of the upper
                    // edge. Inside the box, or exactly on a boundary value, no connector is drawn.
                    if (rotatePoint.X < ptLt.X)
                    {
                        if (rotatePoint.Y < ptLt.Y && rotatePoint.Y > ptLb.Y)
                        {
                            LineGeometry DatumLabelLineResult = new LineGeometry(rotatePoint, new Point(ptLt.X, uvPointLabelLocation.Y));
                            DatumLabelLineGeo.Children.Add(DatumLabelLineResult);
                        }
                        else if (rotatePoint.Y > ptLt.Y)
                        {
                            LineGeometry DatumLabelLineResult = new LineGeometry(rotatePoint, new Point(uvPointLabelLocation.X, ptRt.Y));
                            DatumLabelLineGeo.Children.Add(DatumLabelLineResult);
                        }
                        else if (rotatePoint.Y < ptRb.Y)
                        {
                            LineGeometry DatumLabelLineResult = new LineGeometry(rotatePoint, new Point(uvPointLabelLocation.X, ptRb.Y));
                            DatumLabelLineGeo.Children.Add(DatumLabelLineResult);
                        }
                    }
                    else if (rotatePoint.X > ptRt.X)
                    {
                        if (rotatePoint.Y < ptLt.Y && rotatePoint.Y > ptLb.Y)
                        {
                            LineGeometry DatumLabelLineResult = new LineGeometry(rotatePoint, new Point(ptRt.X, uvPointLabelLocation.Y));
                            DatumLabelLineGeo.Children.Add(DatumLabelLineResult);
                        }
                        else if (rotatePoint.Y > ptLt.Y)
                        {
                            LineGeometry DatumLabelLineResult = new LineGeometry(rotatePoint, new Point(uvPointLabelLocation.X, ptRt.Y));
                            DatumLabelLineGeo.Children.Add(DatumLabelLineResult);
                        }
                        else if (rotatePoint.Y < ptRb.Y)
                        {
                            LineGeometry DatumLabelLineResult = new LineGeometry(rotatePoint, new Point(uvPointLabelLocation.X, ptRb.Y));
                            DatumLabelLineGeo.Children.Add(DatumLabelLineResult);
                        }
                    }
                    else
                    {
                        if (rotatePoint.Y > ptLt.Y)
                        {
                            LineGeometry DatumLabelLineResult = new LineGeometry(rotatePoint, new Point(uvPointLabelLocation.X, ptRt.Y));
                            DatumLabelLineGeo.Children.Add(DatumLabelLineResult);
                        }
                        else if (rotatePoint.Y < ptRb.Y)
                        {
                            LineGeometry DatumLabelLineResult = new LineGeometry(rotatePoint, new Point(uvPointLabelLocation.X, ptRb.Y));
                            DatumLabelLineGeo.Children.Add(DatumLabelLineResult);
                        }
                    }

                    // The text origin moves up half the text height, so the glyphs are vertically
                    // centred on the label location. This group is drawn without rotation.
                    Geometry labelRectGeo = formattedText.BuildGeometry(new Point(uvPointLabelLocation.X, uvPointLabelLocation.Y - formattedText.Height / 2));
                    DatumLabelLineGeo.Children.Add(labelRectGeo);

                    drawingContext.DrawGeometry(m_CurrentSolidColorBrush, new Pen(m_CurrentSolidColorBrush, m_dPenWidth / 2), DatumLabelLineGeo);
                }

                drawingContext.Close();
                if (!m_VisualCollection.Contains(m_drawVisual))
                {
                    m_VisualCollection.Add(m_drawVisual);
                }
            }
        }
        /// <summary>
        /// RenderManager가 Plot객체에서 그리기 위한 순간, Plot객체가 호출하는 함수
        /// </summary>
        public override void OnRender()
        {
            // Dispatches on IsDatum. Both paths draw into the same visual and do nothing while
            // detached.
            if (this.IsDatum)
            {
                OnRenderDatum();
            }
            else
            {
                OnRenderNonDatum();
            }
        }
        /// <summary>
        /// Wheel and leave events are ignored by this renderer.
        /// </summary>
        public override void Plot_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            
        }
        public override void Plot_MouseLeave(object sender, MouseEventArgs e)
        {

        }
        public override void Plot_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Two-click placement: the first release sets UVPoint1 and arms isPoint1Set, and the
            // second sets UVPoint2 and ends drawing. After that, a release only clears the drag
            // flag.
            isLeftMouseDown = false;
            if (m_CDMainPlot != null)
            {
                IInputElement element = m_CDMainPlot as IInputElement;

                if (element != null)
                {
                    if (!isDrawEnded)
                    {
                        Point p = e.GetPosition(element);
                        UVPoint uvPoint = m_CDMainPlot.ReturnUVPoint(p);
                        if (!isPoint1Set)
                        {
                            isDrawEnded = false;
                            this.UVPoint1 = uvPoint;
                            isPoint1Set = true;
                        }
                        else
                        {
                            isDrawEnded = true;
                            this.UVPoint2 = uvPoint;
                            isPoint1Set = false;
                        }
                    }
                }
            }
        }
        public override void Plot_MouseMove(object sender, MouseEventArgs e)
        {
            // Without an attached plot, the cast yields null and nothing happens. While the first
            // point is set, the cursor drives UVPoint2 so the line follows it. Otherwise, with the
            // button held, the cursor moves the datum or measurement label depending on IsDatum.
            IInputElement element = m_CDMainPlot as IInputElement;

            if (element != null && isPoint1Set)
            {
                Point p = e.GetPosition(element);
                UVPoint uvPoint = m_CDMainPlot.ReturnUVPoint(p);
                this.UVPoint2 = uvPoint;
            }
            else if (element != null && isLeftMouseDown)
            {
                Point p = e.GetPosition(element);

                if (this.IsDatum)
                {
                    this.UVDatumLabelLocation = m_CDMainPlot.ReturnUVPoint(p);
                }
                else
                {
                    this.UVPointLabelLocation = m_CDMainPlot.ReturnUVPoint(p);
                }
            }
        }
        public override void Plot_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only arms the drag; positions come from the following MouseMove events, and the flag
            // is set for every MouseDown this handler receives.
            this.isLeftMouseDown = true;
        }

        /// <summary>
        /// Left empty, so CD data change notifications trigger nothing here.
        /// </summary>
        public override void OnCriticalDimensionDataChanged(DependencyPropertyChangedEventArgs args)
        {
        }

        /// <summary>
        /// CD 저장
        /// </summary>
        public override bool SaveCD(DataContainer p_DataContainer)
        {
            // Only the two label locations are stored, per component and only when that component
            // is non-null, under the keys LoadCD reads. The method returns true unconditionally.
            if (UVDatumLabelLocation.uvX != null)
            {
                p_DataContainer.Put("UVDatumLabelLocationX", UVDatumLabelLocation.uvX);
            }
            if (UVDatumLabelLocation.uvY != null)
            {
                p_DataContainer.Put("UVDatumLabelLocationY", UVDatumLabelLocation.uvY);
            }
            if (UVDatumLabelLocation.uvZ != null)
            {
                p_DataContainer.Put("UVDatumLabelLocationZ", UVDatumLabelLocation.uvZ);
            }
            if (UVPointLabelLocation.uvX != null)
            {
                p_DataContainer.Put("UVPointLabelLocationX", UVPointLabelLocation.uvX);
            }
            if (UVPointLabelLocation.uvY != null)
            {
                p_DataContainer.Put("UVPointLabelLocationY", UVPointLabelLocation.uvY);
            }
            if (UVPointLabelLocation.uvZ != null)
            {
                p_DataContainer.Put("UVPointLabelLocationZ", UVPointLabelLocation.uvZ);
            }
            return true;
        }
        /// <summary>
        /// CD 불러오기
        /// </summary>
        public override bool LoadCD(DataContainer p_DataContainer)
        {
            // Missing or mistyped entries come back null through the as cast, leaving that
            // component null. Assigning through the setters re-renders once per location.
            UVPoint pointDatumLabelLocation = new UVPoint();
            pointDatumLabelLocation.uvX = p_DataContainer.Get("UVDatumLabelLocationX") as TUnitized;
            pointDatumLabelLocation.uvY = p_DataContainer.Get("UVDatumLabelLocationY") as TUnitized;
            pointDatumLabelLocation.uvZ = p_DataContainer.Get("UVDatumLabelLocationZ") as TUnitized;
            this.UVDatumLabelLocation = pointDatumLabelLocation;
            UVPoint pointPointLabelLocation = new UVPoint();
            pointPointLabelLocation.uvX = p_DataContainer.Get("UVPointLabelLocationX") as TUnitized;
            pointPointLabelLocation.uvY = p_DataContainer.Get("UVPointLabelLocationY") as TUnitized;
            pointPointLabelLocation.uvZ = p_DataContainer.Get("UVPointLabelLocationZ") as TUnitized;
            this.UVPointLabelLocation = pointPointLabelLocation;
            return true;
        }

        #endregion
        // Internal Data
        private static TUnitized m_uvMM = new TUnitized(1.0, "mm");
        /// <summary>
        /// Unit prototypes whose Units descriptors back the LengthUnits choices; they are shared by
        /// all instances.
        /// </summary>
        private static TUnitized m_uvUM = new TUnitized(1.0, "um");
        private static TUnitized m_uvNM = new TUnitized(1.0, "nm");
        private static TUnitized m_uvIN = new TUnitized(1.0, "Inch");
        private static TUnitized m_uvUIN = new TUnitized(1.0, "Microinch");
    }
}
