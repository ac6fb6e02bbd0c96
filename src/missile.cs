/*
 * Moves a missile in a straight line each rendered frame from a tank's position, and explodes it
 * on impact. On Loaded it takes TankOffsetX and TankOffsetY as its start point and hooks the frame
 * Rendering event. Each frame it advances the MissileMovement translation and hit-tests that point
 * in its parent. On a collision it raises Tank_Hit or just plays Explode, then unhooks itself.
 * When Explode finishes, the missile is hidden.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Linq;

namespace RotationControlledDirection
{
    public partial class missile : UserControl
    {
        /// <summary>
        /// Launch point, added to the MissileMovement translation to form the hit-test point in the
        /// parent.
        /// </summary>
        double MissileOffsetX;
        double MissileOffsetY;

        public event EventHandler<TankHitEventArgs> Tank_Hit;



        public double AngleOfAttack { get; set; }
        public double TankOffsetX { get; set; }
        public double TankOffsetY { get; set; }
        public int MissileOwner { get; set; }

        /// <summary>
        /// Set once a collision is found, so later frames stop moving the missile.
        /// </summary>
        bool MissileCollision;

        public int Tank1HealthReduction = 0;

        public missile()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(missile_Loaded);
        }

        void missile_Loaded(object sender, RoutedEventArgs e)
        {
            MissileOffsetX = TankOffsetX;
            MissileOffsetY = TankOffsetY;
            CompositionTarget.Rendering += new EventHandler(CompositionTarget_Rendering);
            Explode.Completed += new EventHandler(Explode_Completed);
        }

        void Explode_Completed(object sender, EventArgs e)
        {
            this.LayoutRoot.Visibility = System.Windows.Visibility.Collapsed;
        }


        void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            if (!MissileCollision)
            {
                // Degrees are turned into radians, and each frame moves 5 units; at an
                // AngleOfAttack of 90 the step is about (0, 5).
                MissileMovement.X = MissileMovement.X + (Math.Cos((AngleOfAttack / 360.0d) * 2.0d * 3.14159d) * 5);
                MissileMovement.Y = MissileMovement.Y + (Math.Sin(AngleOfAttack / 360.0d * 2.0d * 3.14159d) * 5);
                var VisualObject = VisualTreeHelper.FindElementsInHostCoordinates(new Point(MissileMovement.X + MissileOffsetX,
                                                                                            MissileMovement.Y + MissileOffsetY), Parent as UIElement);
                // Element counts above 39 are handled as a tank hit, while counts above 26 only
                // explode the missile.
                if (VisualObject.Count() > 39)
                {
                    MissileCollision = true;
                    // The owner's opponent is reported hit: owner 1 flags tank 2, and owner 2
                    // flags tank 1.
                    if (MissileOwner == 1)
                    {
                        if (Tank_Hit != null)
                        {
                            Tank_Hit(this, new TankHitEventArgs(false, true));
                            Explode.Begin();
                        }
                    }
                    else if (MissileOwner == 2)
                    {
                        if (Tank_Hit != null)
                        {
                            Tank_Hit(this, new TankHitEventArgs(true, false));
                            Explode.Begin();
                        }
                    }
                    CompositionTarget.Rendering -= new EventHandler(CompositionTarget_Rendering);

                } else if (VisualObject.Count() > 26) {
                    MissileCollision = true;
                    Explode.Begin();
                    CompositionTarget.Rendering -= new EventHandler(CompositionTarget_Rendering);
                }
            }
        }
    }
}
