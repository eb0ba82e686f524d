// Stand-in for the measurement program's SDK (VcaCLR.Core), which can't be had:
// unitised values and their units, with only the members that the Length tool calls.
using System.Collections.Generic;

namespace VcaCLR.Core
{
    /// <summary>
    /// A unit: its abbreviation, its dimension and its size in the dimension's base unit
    /// </summary>
    public class UnitDescriptor
    {
        #region Fields

        private static readonly Dictionary<string, UnitDescriptor> m_Units = new Dictionary<string, UnitDescriptor>
        {
            { "", new UnitDescriptor( "", "", 1.0 ) },
            { "nm", new UnitDescriptor( "nm", "Length", 1.0e-9 ) },
            { "um", new UnitDescriptor( "um", "Length", 1.0e-6 ) },
            { "mm", new UnitDescriptor( "mm", "Length", 1.0e-3 ) },
            { "Inch", new UnitDescriptor( "Inch", "Length", 0.0254 ) },
            { "Microinch", new UnitDescriptor( "Microinch", "Length", 0.0254e-6 ) },
        };

        private readonly string m_sDimension;

        #endregion

        #region Properties

        public string Abbreviation { get; }

        /// <summary>
        /// The size of one of this unit in the base unit of its dimension (metres for a length)
        /// </summary>
        internal double Scale { get; }

        #endregion

        #region Constructor

        private UnitDescriptor( string p_sAbbreviation, string p_sDimension, double p_dScale )
        {
            Abbreviation = p_sAbbreviation;
            m_sDimension = p_sDimension;
            Scale = p_dScale;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The unit of an abbreviation: "" for a value without a unit, else nm, um, mm, Inch or Microinch
        /// </summary>
        internal static UnitDescriptor FromAbbreviation( string p_sAbbreviation )
        {
            return m_Units[p_sAbbreviation];
        }

        /// <summary>
        /// True when both units measure the same dimension, so that one converts into the other
        /// </summary>
        public bool IsDimensionallyEquivalent( UnitDescriptor p_Units )
        {
            return m_sDimension == p_Units.m_sDimension;
        }

        #endregion
    }

    /// <summary>
    /// A value with its unit
    /// </summary>
    public class TUnitized
    {
        #region Properties

        public double Value { get; }

        public UnitDescriptor Units { get; }

        #endregion

        #region Constructors

        public TUnitized( double p_dValue )
            : this( p_dValue, "" )
        {
        }

        public TUnitized( double p_dValue, string p_sAbbreviation )
            : this( p_dValue, UnitDescriptor.FromAbbreviation( p_sAbbreviation ) )
        {
        }

        public TUnitized( double p_dValue, UnitDescriptor p_Units )
        {
            Value = p_dValue;
            Units = p_Units;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The value in the unit of this abbreviation
        /// </summary>
        public double GetValue( string p_sAbbreviation )
        {
            return GetValue( UnitDescriptor.FromAbbreviation( p_sAbbreviation ) );
        }

        /// <summary>
        /// The value in this unit; NaN in a unit of another dimension
        /// </summary>
        public double GetValue( UnitDescriptor p_Units )
        {
            if( false == Units.IsDimensionallyEquivalent( p_Units ) )
            {
                return double.NaN;
            }

            return Value * Units.Scale / p_Units.Scale;
        }

        #endregion
    }
}
