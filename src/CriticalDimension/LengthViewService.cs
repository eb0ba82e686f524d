/*
 * Exposes two points and a length as bindable properties and implements INotifyPropertyChanged for
 * that binding. RaisePropertyChanged checks that the named property exists on this object before
 * raising the event, so a misspelled name throws instead of sending a notification that no binding
 * matches.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace CriticalDimension
{
    public class LengthViewService : INotifyPropertyChanged
    {
        /// <summary>
        /// Set once by the constructor and never replaced, since the field is readonly.
        /// </summary>
        private readonly LengthControl m_LengthControl;

        /// <summary>
        /// Item Source定義のために必要だった
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 1個目の座標
        /// </summary>
        private UVPoint m_Point1;

        /// <summary>
        /// 2個めの座標
        /// </summary>
        private UVPoint m_Point2;

        /// <summary>
        /// 長さの値
        /// </summary>
        private UVLength m_LengthData;

        public UVPoint Point1
        {
            get { return m_Point1; }
            private set { m_Point1 = value; }
        }

        public UVPoint Point2
        {
            get { return m_Point2; }
            private set { m_Point2 = value; }
        }

        public UVLength LengthData
        {
            get { return m_LengthData; }
            set { m_LengthData = value; }
        }

        public LengthViewService( LengthControl p_LengthControl )
        {
            m_LengthControl = p_LengthControl;
        }

        private void RaisePropertyChanged( string p_strPropertyName )
        {
            // With no subscribers, the method returns without checking the name, so an invalid
            // name throws only once something is listening.
            if( this.PropertyChanged != null )
            {
                if( TypeDescriptor.GetProperties( this )[p_strPropertyName] == null )
                {
                    throw new Exception( "Property: " + p_strPropertyName + " does not exist" );
                }

                this.PropertyChanged( this, new PropertyChangedEventArgs( p_strPropertyName ) );
            }
        }
    }
}
