/*
 * Records which of two tanks a missile struck, as a pair of flags passed with the missile's hit
 * event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace RotationControlledDirection
{
    public class TankHitEventArgs : EventArgs
    {
        public bool Tank1Hit { get; set; }
        public bool Tank2Hit { get; set; }
        public TankHitEventArgs(bool Tank1Value, bool Tank2Value)
        {
            Tank1Hit = Tank1Value;
            Tank2Hit = Tank2Value;
        }
    }
}
