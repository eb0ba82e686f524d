/*
 * Computes the straight-line distance between two measured points, either projected onto the XY,
 * XZ or YZ plane or in full 3D, and wraps the result with its two endpoints in a UVLength. The
 * three plane methods take two coordinates from each UVPoint, pack them into a UVPointXY and share
 * the private CalculateLength helper. The 3D method repeats the same unit checks inline for three
 * axes. The model also holds the current 2D image, intensity image, 1D data, points and length as
 * plain settable state, which the calculation methods do not read.
 */
using System;
using VcaCLR.Core;
using VcaCLR.DataCore;


using System.Windows;
using System.Windows.Controls;

namespace CriticalDimension
{
    internal class LengthModel
    {
        /// <summary>
        /// プロモートした時の画像
        /// </summary>
        private Data2D m_Data2D;

        /// <summary>
        /// The intensity image paired with m_Data2D; it is set only by the two-argument constructor
        /// or the CurrentIntensityData2D setter.
        /// </summary>
        private Data2D m_IntensityData2D;

        /// <summary>
        /// ワークスペースの１次データ
        /// </summary>
        private Data1D m_Data1D;

        /// <summary>
        /// 実測値
        /// </summary>
        private UVLength m_UVLength;

        /// <summary>
        /// 実測値の注釈２次元点データ
        /// </summary>
        private UVPoint m_uvPoint1;

        /// <summary>
        /// 実測値の注釈１次元点データ
        /// </summary>
        private UVPoint m_uvPoint2;

        public Data2D CurrentData2D
        {
            get { return m_Data2D; }
            set { m_Data2D = value; }
        }

        public Data2D CurrentIntensityData2D
        {
            get { return m_IntensityData2D; }
            set { m_IntensityData2D = value; }
        }

        public Data1D CurrentData1D
        {
            get { return m_Data1D; }
            set { m_Data1D = value; }
        }

        public UVLength UVLengthData
        {
            get { return m_UVLength; }
            set { m_UVLength = value; }
        }

        public UVPoint Point1
        {
            get { return m_uvPoint1; }
            set { m_uvPoint1 = value; }
        }

        public UVPoint Point2
        {
            get { return m_uvPoint2; }
            set { m_uvPoint2 = value; }
        }


        public LengthModel()
        {
        }

        /// <summary>
        /// Used when the source is a 2D image; both images are stored as given, and the 1D field
        /// stays null.
        /// </summary>
        public LengthModel( Data2D p_Data2D, Data2D p_IntensityData2D )
        {
            m_Data2D = p_Data2D;
            m_IntensityData2D = p_IntensityData2D;
        }

        /// <summary>
        /// Used for 1D workspace data; both image fields stay null.
        /// </summary>
        public LengthModel( Data1D p_Data1D )
        {
            m_Data1D = p_Data1D;
        }

        /// <summary>
        /// UVPointXYを引数として、長さを計算するメソッド
        /// </summary>
        /// <param name="p_utPoint1"></param>
        /// <param name="p_utPoint2"></param>
        /// <returns></returns>
        private TUnitized CalculateLength( UVPointXY p_utPoint1, UVPointXY p_utPoint2 )
        {
            //長さ（返り値）
            TUnitized tzLengthSpan = new TUnitized( 0 );

            // A missing coordinate ends the calculation early with the unitless zero created
            // above, so the caller gets a zero length instead of an exception.
            if( null == p_utPoint1.uvX
                || null == p_utPoint1.uvY
                || null == p_utPoint2.uvX
                || null == p_utPoint2.uvY )
            {
                return tzLengthSpan;
            }

            //１個めの座標
            TUnitized tzXStartPosition = p_utPoint1.uvX;
            TUnitized tzYStartPosition = p_utPoint1.uvY;
            // A unit stays null unless its coordinate exists; a null unit blocks the calculation
            // below in the same way as a missing coordinate.
            UnitDescriptor udxStart = null;
            UnitDescriptor udyStart = null;

            //２個めの座標
            TUnitized tzXEndPosition = p_utPoint2.uvX;
            TUnitized tzYEndPosition = p_utPoint2.uvY;
            UnitDescriptor udxEnd = null;
            UnitDescriptor udyEnd = null;

            //始点の単位を取得
            if( null != tzXStartPosition )
            {
                udxStart = tzXStartPosition.Units;
            }
            if( null != tzYStartPosition )
            {
                udyStart = tzYStartPosition.Units;
            }

            //終点の単位を取得
            if( null != tzXEndPosition )
            {
                udxEnd = tzXEndPosition.Units;
            }
            if( null != tzYEndPosition )
            {
                udyEnd = tzYEndPosition.Units;
            }

            //長さを計算
            if( null != udxStart
                && null != udyStart
                && null != udxEnd
                && null != udyEnd
                && udxStart.IsDimensionallyEquivalent( udxEnd )
                && udyStart.IsDimensionallyEquivalent( udyEnd )
                && udxStart.IsDimensionallyEquivalent( udyEnd ) )
            {
                // The checks above require X start to match X end, Y start to match Y end and X
                // start to match Y end, and all four values are then read in the X start unit so
                // the differences are taken in one unit; if any check fails, the unitless zero is
                // returned instead.
                double d0XStartPosition = tzXStartPosition.GetValue( udxStart );
                double d0XEndPosition = tzXEndPosition.GetValue( udxStart );

                double d0YStartPosition = tzYStartPosition.GetValue( udxStart );
                double d0YEndPosition = tzYEndPosition.GetValue( udxStart );

                // Euclidean distance in the chosen plane: start (0, 0) and end (3, 4) give sqrt(9
                // + 16) = 5, and swapping the points gives the same result because each difference
                // is squared.
                double d0Length = Math.Sqrt(
                    Math.Pow( (d0XStartPosition - d0XEndPosition), 2 )
                    + Math.Pow( (d0YStartPosition - d0YEndPosition), 2 ) );

                // The length is reported in the X start unit, whatever units the other coordinates
                // used.
                tzLengthSpan = new TUnitized( d0Length, udxStart );
            }

            return tzLengthSpan;
        }

        /// <summary>
        /// X-Y平面の視点から見て、長さを求める
        /// </summary>
        /// <param name="p_utPoint1"></param>
        /// <param name="p_utPoint2"></param>
        /// <returns></returns>
        public UVLength CalculateLengthDataOnXYPlane( UVPoint p_utPoint1, UVPoint p_utPoint2 )
        {
            // Only X and Y are passed, so any Z difference between the points is ignored, while
            // the returned UVLength still holds both full original points.
            UVPointXY startPositionXY = new UVPointXY( p_utPoint1.uvX, p_utPoint1.uvY );
            UVPointXY endPositionXY = new UVPointXY( p_utPoint2.uvX, p_utPoint2.uvY );

            //X-Y平面の視点から見て、長さを測る
            TUnitized tzLengthSpanXY = CalculateLength( startPositionXY, endPositionXY );

            return new UVLength( p_utPoint1, p_utPoint2, tzLengthSpanXY );
        }

        /// <summary>
        /// X-Z平面の視点から見て、長さを求める
        /// </summary>
        /// <param name="p_utPoint1"></param>
        /// <param name="p_utPoint2"></param>
        /// <returns></returns>
        public UVLength CalculateLengthDataOnXZPlane( UVPoint p_utPoint1, UVPoint p_utPoint2 )
        {
            // Z goes into the helper's second slot, where it is handled exactly like Y: points (0,
            // 5, 0) and (3, 9, 4) give sqrt(9 + 16) = 5 because Y is dropped.
            UVPointXY startPositionXZ = new UVPointXY( p_utPoint1.uvX, p_utPoint1.uvZ );
            UVPointXY endPositionXZ = new UVPointXY( p_utPoint2.uvX, p_utPoint2.uvZ );

            //X-Z平面の視点から見て、長さを測る
            TUnitized tzLengthSpanXZ = CalculateLength( startPositionXZ, endPositionXZ );

            return new UVLength( p_utPoint1, p_utPoint2, tzLengthSpanXZ );
        }

        /// <summary>
        /// Z-Y平面の視点から見て、長さを求める
        /// </summary>
        /// <param name="p_utPoint1"></param>
        /// <param name="p_utPoint2"></param>
        /// <returns></returns>
        public UVLength CalculateLengthDataOnYZPlane( UVPoint p_utPoint1, UVPoint p_utPoint2 )
        {
            // Y takes the first slot and Z the second, so the unit checks and the result unit
            // follow the start point's Y coordinate rather than X, and X differences are ignored.
            UVPointXY startPositionYZ = new UVPointXY( p_utPoint1.uvY, p_utPoint1.uvZ );
            UVPointXY endPositionYZ = new UVPointXY( p_utPoint2.uvY, p_utPoint2.uvZ );

            //Y-Z平面の視点から見て、長さを測る
            TUnitized tzLengthSpanYZ = CalculateLength( startPositionYZ, endPositionYZ );

            return new UVLength( p_utPoint1, p_utPoint2, tzLengthSpanYZ );
        }

        /// <summary>
        /// X-Y-Z空間の視点から見て、長さを求める
        /// </summary>
        /// <param name="p_utPoint1"></param>
        /// <param name="p_utPoint2"></param>
        /// <returns></returns>
        public UVLength CalculateLengthDataOnXYZPlane( UVPoint p_utPoint1, UVPoint p_utPoint2 )
        {
            //UVLengthを構成する要素の初期化
            UVLength uvLengthData = new UVLength( p_utPoint1, p_utPoint2, new TUnitized( 0 ) );

            //１個めの座標
            TUnitized tzXStartPosition = p_utPoint1.uvX;
            TUnitized tzYStartPosition = p_utPoint1.uvY;
            TUnitized tzZStartPosition = p_utPoint1.uvZ;
            //単位を格納する初期化
            UnitDescriptor udxStart = null;
            UnitDescriptor udyStart = null;
            UnitDescriptor udzStart = null;

            //２個めの座標
            TUnitized tzXEndPosition = p_utPoint2.uvX;
            TUnitized tzYEndPosition = p_utPoint2.uvY;
            TUnitized tzZEndPosition = p_utPoint2.uvZ;
            //単位を格納する初期化
            UnitDescriptor udxEnd = null;
            UnitDescriptor udyEnd = null;
            UnitDescriptor udzEnd = null;

            //始点の単位を取得
            if( null != tzXStartPosition )
            {
                udxStart = tzXStartPosition.Units;
            }
            if( null != tzYStartPosition )
            {
                udyStart = tzYStartPosition.Units;
            }
            if( null != tzZStartPosition )
            {
                udzStart = tzZStartPosition.Units;
            }

            //終点の単位を取得
            if( null != tzXEndPosition )
            {
                udxEnd = tzXEndPosition.Units;
            }
            if( null != tzYEndPosition )
            {
                udyEnd = tzYEndPosition.Units;
            }
            if( null != tzZEndPosition )
            {
                udzEnd = tzZEndPosition.Units;
            }

            //長さを計算
            if( null != udxStart
                && null != udyStart
                && null != udxEnd
                && null != udyEnd
                && null != udzStart
                && null != udzEnd
                && udxStart.IsDimensionallyEquivalent( udxEnd )
                && udyStart.IsDimensionallyEquivalent( udyEnd )
                && udzStart.IsDimensionallyEquivalent( udzEnd )
                && udxStart.IsDimensionallyEquivalent( udyEnd )
                && udxStart.IsDimensionallyEquivalent( udzEnd ) )
            {
                // Five checks tie every axis of both points to the X start unit, and all six
                // values are then read in that unit before they are subtracted.
                double d0XStartPosition = tzXStartPosition.GetValue( udxStart );
                double d0XEndPosition = tzXEndPosition.GetValue( udxStart );

                double d0YStartPosition = tzYStartPosition.GetValue( udxStart );
                double d0YEndPosition = tzYEndPosition.GetValue( udxStart );

                double d0ZStartPosition = tzZStartPosition.GetValue( udxStart );
                double d0ZEndPosition = tzZEndPosition.GetValue( udxStart );

                // Full 3D distance: (0, 0, 0) to (1, 2, 2) gives sqrt(1 + 4 + 4) = 3, which is
                // never smaller than the length of any of the plane projections of the same
                // points.
                double d0Length = Math.Sqrt(
                    Math.Pow( (d0XStartPosition - d0XEndPosition), 2 )
                    + Math.Pow( (d0YStartPosition - d0YEndPosition), 2 )
                    + Math.Pow( (d0ZStartPosition - d0ZEndPosition), 2 ) );

                // Only the length is replaced; the endpoints set at construction stay, and the
                // unit is the X start unit, as in the plane methods.
                uvLengthData.uvLength = new TUnitized( d0Length, udxStart );
            }

            // Returns the zero-length UVLength built at the start whenever a coordinate or unit is
            // missing or a unit check fails; unlike the plane methods, this method does not call
            // CalculateLength.
            return uvLengthData;
        }
    }
}
