/*
 * Tests of the Length tool's view model, driven with no control around it. Each test sets picked
 * points, the calculation plane, the nominal and the tolerance. It then reads back the formatted
 * labels, the fail flag, the commands' CanExecute and the saved container. Setting Point1 or
 * Point2 is enough to bring a new length, so no test calls a calculate step before asserting.
 */
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using CriticalDimension;
using VcaCLR.Core;
using VcaCLR.DataCore;
using Xunit;

namespace Length.Tests
{
    public class LengthViewModelTests
    {
        private readonly LengthViewService m_Service;
        private readonly LengthViewModel m_ViewModel;

        /// <summary>
        /// The view model as LengthControl.SetData2D builds it; the service's LengthControl can't load here
        /// </summary>
        public LengthViewModelTests()
        {
            // GetUninitializedObject gives a service with every field at its default and no
            // constructor run, so only what the view model sets on it, such as LengthData, holds a
            // value.
            m_Service = (LengthViewService)RuntimeHelpers.GetUninitializedObject( typeof( LengthViewService ) );
            m_ViewModel = new LengthViewModel( m_Service, new Data2D(), null );
        }

        /// <summary>
        /// All three coordinates share one unit abbreviation, which must be a key of the unit table
        /// or the TUnitized constructor's lookup throws.
        /// </summary>
        private static UVPoint Point( double p_dX, double p_dY, double p_dZ, string p_sUnits )
        {
            return new UVPoint( new TUnitized( p_dX, p_sUnits ), new TUnitized( p_dY, p_sUnits ), new TUnitized( p_dZ, p_sUnits ) );
        }

        /// <summary>
        /// Point1 is always the origin, so each expected length is the second point's distance from
        /// the origin in the chosen plane.
        /// </summary>
        private void PickPoints( double p_dX2, double p_dY2, double p_dZ2, string p_sUnits )
        {
            m_ViewModel.Point1 = Point( 0, 0, 0, p_sUnits );
            m_ViewModel.Point2 = Point( p_dX2, p_dY2, p_dZ2, p_sUnits );
        }

        [Fact]
        public void TwoPickedPoints_GiveTheLengthAndPointLabels()
        {
            PickPoints( 3, 4, 12, "mm" );

            // With no plane set the length uses X and Y only, sqrt(3² + 4²) = 5 with Z = 12 left
            // out, and labels carry three decimals and the unit.
            Assert.Equal( "5.000 mm", m_ViewModel.Length );
            Assert.Equal( "0.000 mm", m_ViewModel.Point1X );
            Assert.Equal( "3.000 mm", m_ViewModel.Point2X );
            Assert.Equal( "4.000 mm", m_ViewModel.Point2Y );
            Assert.Equal( "12.000 mm", m_ViewModel.Point2Z );
            Assert.Same( m_ViewModel.UVLengthData, m_Service.LengthData );
            Assert.Equal( 5.0, m_Service.LengthData.uvLength.GetValue( "mm" ), 9 );

            // a new first point against the same second point is measured again
            m_ViewModel.Point1 = Point( 3, 0, 0, "mm" );
            Assert.Equal( "4.000 mm", m_ViewModel.Length );
        }

        [Fact]
        public void CalculationPlane_RecomputesWithThatPlanesCoordinates()
        {
            PickPoints( 3, 4, 12, "mm" );

            // From (0,0,0) to (3,4,12): XZ gives sqrt(9 + 144) = 12.369, YZ gives sqrt(16 + 144) =
            // 12.649 and XYZ gives sqrt(169) = 13.
            m_ViewModel.CalculationPlane = "XZ";
            Assert.Equal( "12.369 mm", m_ViewModel.Length );
            m_ViewModel.CalculationPlane = "YZ";
            Assert.Equal( "12.649 mm", m_ViewModel.Length );
            m_ViewModel.CalculationPlane = "XYZ";
            Assert.Equal( "13.000 mm", m_ViewModel.Length );
        }

        [Fact]
        public void NominalAndTolerance_FailOnlyOutsideTheBand()
        {
            PickPoints( 3, 4, 0, "mm" );
            // The length is 5 mm, which is 5000 um, with a 10 um tolerance: a nominal 5 um away
            // passes, and one 20 um away on either side fails.
            m_ViewModel.Tol_um = "10";

            m_ViewModel.NominalLength_um = "5005";
            Assert.False( m_ViewModel.FailTol );
            m_ViewModel.NominalLength_um = "5020";
            Assert.True( m_ViewModel.FailTol );
            m_ViewModel.NominalLength_um = "4980";
            Assert.True( m_ViewModel.FailTol );

            m_ViewModel.NominalLength_um = "5000";
            // A nominal that doesn't parse as a number leaves the last good nominal of 5000 um in
            // place.
            m_ViewModel.NominalLength_um = "five";
            Assert.Equal( 5000, m_ViewModel.UVNominalLength.GetValue( "um" ) );
            Assert.False( m_ViewModel.FailTol );
        }

        [Fact]
        public void PointsInInch_AreConvertedAgainstANominalInMicrometres()
        {
            // One inch is 0.0254 m, so 25400 um. The label keeps the points' unit, while the
            // tolerance check compares across units and passes within 1 um.
            PickPoints( 1, 0, 0, "Inch" );
            m_ViewModel.Tol_um = "1";
            m_ViewModel.NominalLength_um = "25400";

            Assert.Equal( "1.000 Inch", m_ViewModel.Length );
            Assert.False( m_ViewModel.FailTol );
        }

        [Fact]
        public void ClearedPoints_ShowNotAvailableAndFail()
        {
            PickPoints( 3, 4, 0, "mm" );
            m_ViewModel.Tol_um = "10";
            m_ViewModel.NominalLength_um = "5000";

            // as LengthControl.ClearButton_Click sets them
            m_ViewModel.Point1 = new UVPoint( new TUnitized( double.NaN ), new TUnitized( double.NaN ), new TUnitized( double.NaN ) );
            m_ViewModel.Point2 = new UVPoint( new TUnitized( double.NaN ), new TUnitized( double.NaN ), new TUnitized( double.NaN ) );

            // Points with NaN coordinates show N/A in every label and fail the check, even against
            // a nominal that the earlier points met.
            Assert.All( new[] { m_ViewModel.Point1X, m_ViewModel.Point1Y, m_ViewModel.Point1Z,
                                m_ViewModel.Point2X, m_ViewModel.Point2Y, m_ViewModel.Point2Z },
                        p_sLabel => Assert.Equal( "N/A", p_sLabel ) );
            Assert.True( m_ViewModel.FailTol );
        }

        [Fact]
        public void SaveCD_ThenLoadCD_RestoresTheMeasurement()
        {
            // In the XZ plane, (0,0,0) and (3,4,0) are 3 mm apart, which matches the 3000 um
            // nominal within the 2 um tolerance.
            m_ViewModel.CalculationPlane = "XZ";
            m_ViewModel.IsDatum = true;
            m_ViewModel.DatumLabel = "A";
            m_ViewModel.NominalLength_um = "3000";
            m_ViewModel.Tol_um = "2";
            PickPoints( 3, 4, 0, "mm" );
            DataContainer container = new DataContainer();

            Assert.True( m_ViewModel.SaveCD( container ) );
            // A fresh view model reads everything from the container alone, and its length, labels
            // and fail flag come out as before.
            LengthViewModel loaded = new LengthViewModel( m_Service, new Data2D(), null );
            Assert.True( loaded.LoadCD( container ) );

            Assert.Equal( "XZ", loaded.CalculationPlane );
            Assert.True( loaded.IsDatum );
            Assert.Equal( "A", loaded.DatumLabel );
            Assert.Equal( "3000", loaded.NominalLength_um );
            Assert.Equal( "2", loaded.Tol_um );
            Assert.Equal( "3.000 mm", loaded.Length );
            Assert.Equal( "4.000 mm", loaded.Point2Y );
            Assert.False( loaded.FailTol );

            // A null container makes SaveCD and LoadCD return false.
            Assert.False( m_ViewModel.SaveCD( null ) );
            Assert.False( loaded.LoadCD( null ) );
        }

        [Fact]
        public void DatumLabel_JoinsTheCollection_AndANewLabelReplacesIt()
        {
            ObservableCollection<string> labels = new ObservableCollection<string> { "B" };
            m_ViewModel.CDDatumLabelCollection = labels;

            // Setting a label appends it to the collection. Setting another label replaces the
            // first in place and leaves labels this view model didn't add, such as B.
            m_ViewModel.DatumLabel = "A";
            Assert.Equal( new[] { "B", "A" }, labels );
            m_ViewModel.DatumLabel = "C";
            Assert.Equal( new[] { "B", "C" }, labels );
        }

        [Fact]
        public void CalculateCommands_RunOnceTwoPointsExist()
        {
            // No calculate command can run before both points exist. Afterwards each command can
            // run and switches the length to its plane.
            Assert.False( m_ViewModel.CalculateOnXYPlaneCommand.CanExecute( null ) );
            Assert.False( m_ViewModel.CalculateOnXYZPlaneCommand.CanExecute( null ) );

            PickPoints( 3, 4, 12, "mm" );
            Assert.True( m_ViewModel.CalculateOnXYPlaneCommand.CanExecute( null ) );
            Assert.True( m_ViewModel.CalculateOnXZPlaneCommand.CanExecute( null ) );
            Assert.True( m_ViewModel.CalculateOnYZPlaneCommand.CanExecute( null ) );
            Assert.True( m_ViewModel.CalculateOnXYZPlaneCommand.CanExecute( null ) );

            m_ViewModel.CalculateOnXZPlaneCommand.Execute( null );
            Assert.Equal( "12.369 mm", m_ViewModel.Length );
            m_ViewModel.CalculateOnXYZPlaneCommand.Execute( null );
            Assert.Equal( "13.000 mm", m_ViewModel.Length );

            // a point without Y can't be measured in the YZ plane
            m_ViewModel.Point2 = new UVPoint( new TUnitized( 3, "mm" ), null, new TUnitized( 12, "mm" ) );
            Assert.False( m_ViewModel.CalculateOnYZPlaneCommand.CanExecute( null ) );
            Assert.True( m_ViewModel.CalculateOnXZPlaneCommand.CanExecute( null ) );
        }
    }
}
