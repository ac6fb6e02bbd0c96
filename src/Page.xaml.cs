/*
 * Runs a two-player tank game on this page. Clicking Start wires the key handlers, which set one
 * flag per held key, and a per-frame handler on CompositionTarget.Rendering, which reads those
 * flags. Each frame it changes each tank's track power and turret angle, hit-tests points on each
 * tank against the other tank and the barriers, fires missiles, moves the tanks and lays track
 * marks. Each missile's Tank_Hit event lowers health and updates the health bars; at zero health
 * the other player scores, the beaten tank is reset and a win animation plays, whose Completed
 * handler hides the win text. All of this state lives in fields shared by the handlers, so the
 * frame handler only sees key changes made between frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Browser;

namespace RotationControlledDirection
{
    public partial class Page : UserControl
    {
        /// <summary>
        /// Flipped on every frame in which tank 1's points touch tank 2, and it decides which tank
        /// is pushed back. It starts false, so the first contact pushes tank 2.
        /// </summary>
        bool CollisionPriority;

        /// <summary>
        /// Holds the most recently fired missile of either player, and each shot overwrites it.
        /// Hits are handled through the event sender, not through this field.
        /// </summary>
        missile attackAction;
        /// <summary>
        /// Step added to a track's power per frame while its key is held. Ten steps set the cap in
        /// either direction, and two steps set the push-back after the tanks touch.
        /// </summary>
        double movementPower = 0.2;
        /// <summary>
        /// The difference between left and right power turns the hull, in degrees per frame. Their
        /// sum drives the tank along its heading, in pixels per frame.
        /// </summary>
        double leftPower = 0;
        double rightPower = 0;
        /// <summary>
        /// A shot fires only when the count exceeds this. The count is reset to 0 and then
        /// incremented in the same frame, so shots come at most once every 41 frames.
        /// </summary>
        double MissileDelay = 40;
        double MissileDelayCount = 0;
        /// <summary>
        /// A track mark is laid only when the count exceeds this, which gives one mark per 6 frames
        /// while moving. Tank 2's count is checked against this same value.
        /// </summary>
        double TrackDelay = 5;
        double TrackDelayCount = 0;
        /// <summary>
        /// Starts at 100 and loses 20 per hit, so five hits end a round. The value is also copied
        /// into the health bar's width.
        /// </summary>
        double T1Health = 100;
        int T1Score = 0;
        /// <summary>
        /// Each flag is set in Page_KeyDown and cleared in Page_KeyUp, so it means "currently held"
        /// for the frame handler.
        /// </summary>
        bool QKeyIsDown = false;
        bool EKeyIsDown = false;
        bool AKeyIsDown = false;
        bool DKeyIsDown = false;
        bool SKeyIsDown = false;
        bool WKeyIsDown = false;

        /// <summary>
        /// Page coordinates of tank 1's ten collision markers, recomputed every frame. All ten are
        /// tested against tank 2, but only spots 1 to 4 are tested against the barriers.
        /// </summary>
        Point T1CS1;//collsion spot 1
        Point T1CS2;//collsion spot 2
        Point T1CS3;//collsion spot 3
        Point T1CS4;//collsion spot 4
        Point T1CS5;//collsion spot 5
        Point T1CS6;//collsion spot 6
        Point T1CS7;//collsion spot 7
        Point T1CS8;//collsion spot 8
        Point T1CS9;//collsion spot 9
        Point T1CS10;//collsion spot 10
        /// <summary>
        /// tankMovement translation saved just before each frame's move. Restoring it after a
        /// barrier contact undoes that step.
        /// </summary>
        Point T1PreviousPos;

        /// <summary>
        /// Tank 2's state mirrors tank 1's, driven by U/O (turret), J/L (tracks), K (reverse) and I
        /// (fire).
        /// </summary>
        double movementPower2 = 0.2;
        double leftPower2 = 0;
        double rightPower2 = 0;
        double MissileDelay2 = 40;
        double MissileDelayCount2 = 0;
        /// <summary>
        /// Tank 2 has its own count, but it is compared against the shared TrackDelay.
        /// </summary>
        double TrackDelayCount2 = 0;
        double T2Health = 100;
        int T2Score = 0;
        bool UKeyIsDown = false;
        bool OKeyIsDown = false;
        bool JKeyIsDown = false;
        bool LKeyIsDown = false;
        bool KKeyIsDown = false;
        bool IKeyIsDown = false;

        Point T2CS1;//collsion spot 1
        Point T2CS2;//collsion spot 2
        Point T2CS3;//collsion spot 3
        Point T2CS4;//collsion spot 4
        Point T2CS5;//collsion spot 5
        Point T2CS6;//collsion spot 6
        Point T2CS7;//collsion spot 7
        Point T2CS8;//collsion spot 8
        Point T2CS9;//collsion spot 9
        Point T2CS10;//collsion spot 10
        Point T2PreviousPos;

        /// <summary>
        /// Wiring is deferred to Loaded, so that it happens after the visual tree exists.
        /// </summary>
        public Page()
        {
            InitializeComponent();
            Loaded += Page_Loaded;
        }

        /// <summary>
        /// Only the Start button is wired here, so no input or frame logic runs before it is
        /// clicked.
        /// </summary>
        void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Start.Click += Start_Click;
        }
        /// <summary>
        /// Hides the start popup, then subscribes the key, link, win-animation and per-frame
        /// handlers, which starts the game loop.
        /// </summary>
        void Start_Click(object sender, RoutedEventArgs e)
        {
            StartPopup.Visibility = Visibility.Collapsed;
            KeyDown += new KeyEventHandler(Page_KeyDown);
            KeyUp += new KeyEventHandler(Page_KeyUp);
            gallario.Click += new RoutedEventHandler(gallario_Click);
            Player1Win.Completed += new EventHandler(Player1Win_Completed);
            Player2Win.Completed += new EventHandler(Player2Win_Completed);
            CompositionTarget.Rendering += CompositionTarget_Rendering;
        }

        /// <summary>
        /// Opens a fixed page in a browser window targeted as "_popup".
        /// </summary>
        void gallario_Click(object sender, RoutedEventArgs e)
        {
            HtmlPage.Window.Navigate(new Uri("http://www.tankbattle.example"), "_popup");
        }

        /// <summary>
        /// Runs when the player 2 win animation ends, so the win text stays visible only while it
        /// plays.
        /// </summary>
        void Player2Win_Completed(object sender, EventArgs e)
        {
            Player2WinText.Visibility = Visibility.Collapsed;
        }

        void Player1Win_Completed(object sender, EventArgs e)
        {
            Player1WinText.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Runs once per rendered frame, in a fixed order: input, collision points, hit tests,
        /// firing, moving, decay and track marks. The collision tests use positions from the
        /// previous frame's move, and the barrier revert uses the position saved before that move.
        /// </summary>
        void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            // A or D raises one track by one step until it reaches ten steps. Holding A alone from
            // rest gives leftPower 0.2, which turns the hull 0.2 degrees and moves it 0.2 pixels,
            // after which decay leaves 0.15.
            if ((AKeyIsDown) && leftPower < (movementPower * 10)) leftPower += movementPower;
            if ((DKeyIsDown) && rightPower < (movementPower * 10)) rightPower += movementPower;
            // S lowers both tracks by one step each, down to minus ten steps, which slows and then
            // reverses the tank.
            if (SKeyIsDown)
            {
                if (leftPower > 0 - (movementPower * 10)) leftPower -= movementPower;
                if (rightPower > 0 - (movementPower * 10)) rightPower -= movementPower;
            }
            // Q and E turn the turret one degree per frame, relative to the hull.
            if (QKeyIsDown)
            {
                TurretRotation.Angle -= 1;
            }
            if (EKeyIsDown)
            {
                TurretRotation.Angle += 1;
            }

            if ((JKeyIsDown) && leftPower2 < (movementPower2 * 10)) leftPower2 += movementPower2;
            if ((LKeyIsDown) && rightPower2 < (movementPower2 * 10)) rightPower2 += movementPower2;
            if (KKeyIsDown)
            {
                if (leftPower2 > 0 - (movementPower * 10)) leftPower2 -= movementPower2;
                if (rightPower2 > 0 - (movementPower * 10)) rightPower2 -= movementPower2;
            }
            if (UKeyIsDown)
            {
                TurretRotation2.Angle -= 1;
            }
            if (OKeyIsDown)
            {
                TurretRotation2.Angle += 1;
            }

            // Each point adds the marker's offset inside the tank canvas, the tank's canvas offset
            // and its translate transform.
            T1CS1.X = Canvas.GetLeft(collisionSpot1Tank1) + Canvas.GetLeft(tank) + tankMovement.X;
            T1CS1.Y = Canvas.GetTop(collisionSpot1Tank1) + Canvas.GetTop(tank) + tankMovement.Y;
            T1CS2.X = Canvas.GetLeft(collisionSpot2Tank1) + Canvas.GetLeft(tank) + tankMovement.X;
            T1CS2.Y = Canvas.GetTop(collisionSpot2Tank1) + Canvas.GetTop(tank) + tankMovement.Y;
            T1CS3.X = Canvas.GetLeft(collisionSpot3Tank1) + Canvas.GetLeft(tank) + tankMovement.X;
            T1CS3.Y = Canvas.GetTop(collisionSpot3Tank1) + Canvas.GetTop(tank) + tankMovement.Y;
            T1CS4.X = Canvas.GetLeft(collisionSpot4Tank1) + Canvas.GetLeft(tank) + tankMovement.X;
            T1CS4.Y = Canvas.GetTop(collisionSpot4Tank1) + Canvas.GetTop(tank) + tankMovement.Y;
            T1CS5.X = Canvas.GetLeft(collisionSpot5Tank1) + Canvas.GetLeft(tank) + tankMovement.X;
            T1CS5.Y = Canvas.GetTop(collisionSpot5Tank1) + Canvas.GetTop(tank) + tankMovement.Y;
            T1CS6.X = Canvas.GetLeft(collisionSpot6Tank1) + Canvas.GetLeft(tank) + tankMovement.X;
            T1CS6.Y = Canvas.GetTop(collisionSpot6Tank1) + Canvas.GetTop(tank) + tankMovement.Y;
            T1CS7.X = Canvas.GetLeft(collisionSpot7Tank1) + Canvas.GetLeft(tank) + tankMovement.X;
            T1CS7.Y = Canvas.GetTop(collisionSpot7Tank1) + Canvas.GetTop(tank) + tankMovement.Y;
            T1CS8.X = Canvas.GetLeft(collisionSpot8Tank1) + Canvas.GetLeft(tank) + tankMovement.X;
            T1CS8.Y = Canvas.GetTop(collisionSpot8Tank1) + Canvas.GetTop(tank) + tankMovement.Y;
            T1CS9.X = Canvas.GetLeft(collisionSpot9Tank1) + Canvas.GetLeft(tank) + tankMovement.X;
            T1CS9.Y = Canvas.GetTop(collisionSpot9Tank1) + Canvas.GetTop(tank) + tankMovement.Y;
            T1CS10.X = Canvas.GetLeft(collisionSpot10Tank1) + Canvas.GetLeft(tank) + tankMovement.X;
            T1CS10.Y = Canvas.GetTop(collisionSpot10Tank1) + Canvas.GetTop(tank) + tankMovement.Y;

            T2CS1.X = Canvas.GetLeft(collisionSpot1Tank2) + Canvas.GetLeft(tank2) + tankMovement2.X;
            T2CS1.Y = Canvas.GetTop(collisionSpot1Tank2) + Canvas.GetTop(tank2) + tankMovement2.Y;
            T2CS2.X = Canvas.GetLeft(collisionSpot2Tank2) + Canvas.GetLeft(tank2) + tankMovement2.X;
            T2CS2.Y = Canvas.GetTop(collisionSpot2Tank2) + Canvas.GetTop(tank2) + tankMovement2.Y;
            T2CS3.X = Canvas.GetLeft(collisionSpot3Tank2) + Canvas.GetLeft(tank2) + tankMovement2.X;
            T2CS3.Y = Canvas.GetTop(collisionSpot3Tank2) + Canvas.GetTop(tank2) + tankMovement2.Y;
            T2CS4.X = Canvas.GetLeft(collisionSpot4Tank2) + Canvas.GetLeft(tank2) + tankMovement2.X;
            T2CS4.Y = Canvas.GetTop(collisionSpot4Tank2) + Canvas.GetTop(tank2) + tankMovement2.Y;
            T2CS5.X = Canvas.GetLeft(collisionSpot5Tank2) + Canvas.GetLeft(tank2) + tankMovement2.X;
            T2CS5.Y = Canvas.GetTop(collisionSpot5Tank2) + Canvas.GetTop(tank2) + tankMovement2.Y;
            T2CS6.X = Canvas.GetLeft(collisionSpot6Tank2) + Canvas.GetLeft(tank2) + tankMovement2.X;
            T2CS6.Y = Canvas.GetTop(collisionSpot6Tank2) + Canvas.GetTop(tank2) + tankMovement2.Y;
            T2CS7.X = Canvas.GetLeft(collisionSpot7Tank2) + Canvas.GetLeft(tank2) + tankMovement2.X;
            T2CS7.Y = Canvas.GetTop(collisionSpot7Tank2) + Canvas.GetTop(tank2) + tankMovement2.Y;
            T2CS8.X = Canvas.GetLeft(collisionSpot8Tank2) + Canvas.GetLeft(tank2) + tankMovement2.X;
            T2CS8.Y = Canvas.GetTop(collisionSpot8Tank2) + Canvas.GetTop(tank2) + tankMovement2.Y;
            T2CS9.X = Canvas.GetLeft(collisionSpot9Tank2) + Canvas.GetLeft(tank2) + tankMovement2.X;
            T2CS9.Y = Canvas.GetTop(collisionSpot9Tank2) + Canvas.GetTop(tank2) + tankMovement2.Y;
            T2CS10.X = Canvas.GetLeft(collisionSpot10Tank2) + Canvas.GetLeft(tank2) + tankMovement2.X;
            T2CS10.Y = Canvas.GetTop(collisionSpot10Tank2) + Canvas.GetTop(tank2) + tankMovement2.Y;

            // Returns every element of this page under each point, including the tank's own parts.
            // The tests below only look for the named targets in those sets.
            IEnumerable<UIElement> Spot1T1 = VisualTreeHelper.FindElementsInHostCoordinates(T1CS1, this);
            IEnumerable<UIElement> Spot2T1 = VisualTreeHelper.FindElementsInHostCoordinates(T1CS2, this);
            IEnumerable<UIElement> Spot3T1 = VisualTreeHelper.FindElementsInHostCoordinates(T1CS3, this);
            IEnumerable<UIElement> Spot4T1 = VisualTreeHelper.FindElementsInHostCoordinates(T1CS4, this);
            IEnumerable<UIElement> Spot5T1 = VisualTreeHelper.FindElementsInHostCoordinates(T1CS5, this);
            IEnumerable<UIElement> Spot6T1 = VisualTreeHelper.FindElementsInHostCoordinates(T1CS6, this);
            IEnumerable<UIElement> Spot7T1 = VisualTreeHelper.FindElementsInHostCoordinates(T1CS7, this);
            IEnumerable<UIElement> Spot8T1 = VisualTreeHelper.FindElementsInHostCoordinates(T1CS8, this);
            IEnumerable<UIElement> Spot9T1 = VisualTreeHelper.FindElementsInHostCoordinates(T1CS9, this);
            IEnumerable<UIElement> Spot10T1 = VisualTreeHelper.FindElementsInHostCoordinates(T1CS10, this);

            IEnumerable<UIElement> Spot1T2 = VisualTreeHelper.FindElementsInHostCoordinates(T2CS1, this);
            IEnumerable<UIElement> Spot2T2 = VisualTreeHelper.FindElementsInHostCoordinates(T2CS2, this);
            IEnumerable<UIElement> Spot3T2 = VisualTreeHelper.FindElementsInHostCoordinates(T2CS3, this);
            IEnumerable<UIElement> Spot4T2 = VisualTreeHelper.FindElementsInHostCoordinates(T2CS4, this);
            IEnumerable<UIElement> Spot5T2 = VisualTreeHelper.FindElementsInHostCoordinates(T2CS5, this);
            IEnumerable<UIElement> Spot6T2 = VisualTreeHelper.FindElementsInHostCoordinates(T2CS6, this);
            IEnumerable<UIElement> Spot7T2 = VisualTreeHelper.FindElementsInHostCoordinates(T2CS7, this);
            IEnumerable<UIElement> Spot8T2 = VisualTreeHelper.FindElementsInHostCoordinates(T2CS8, this);
            IEnumerable<UIElement> Spot9T2 = VisualTreeHelper.FindElementsInHostCoordinates(T2CS9, this);
            IEnumerable<UIElement> Spot10T2 = VisualTreeHelper.FindElementsInHostCoordinates(T2CS10, this);

            // When any tank 1 point is over Tank2Colidable, one tank's tracks are set to two steps
            // in reverse, which is -0.4. The tank chosen alternates on each contact frame.
            if (Spot1T1.Contains(Tank2Colidable) || Spot2T1.Contains(Tank2Colidable) || Spot3T1.Contains(Tank2Colidable) || Spot4T1.Contains(Tank2Colidable) || Spot5T1.Contains(Tank2Colidable) || Spot6T1.Contains(Tank2Colidable) || Spot7T1.Contains(Tank2Colidable) || Spot8T1.Contains(Tank2Colidable) || Spot9T1.Contains(Tank2Colidable) || Spot10T1.Contains(Tank2Colidable))
            {
                if (CollisionPriority == true)
                {
                    leftPower = (0 - movementPower * 2);
                    rightPower = (0 - movementPower * 2);
                    CollisionPriority = false;
                }
                else
                {
                    leftPower2 = (0 - movementPower2 * 2);
                    rightPower2 = (0 - movementPower2 * 2);
                    CollisionPriority = true;
                }
            }
            // When any of spots 1 to 4 is over one of the five barriers, the translation is put
            // back to where it was before the last frame's move. This frame's move below still
            // runs afterwards.
            if (Spot2T1.Contains(barrier1) || Spot2T1.Contains(barrier2) || Spot2T1.Contains(barrier3) || Spot2T1.Contains(barrier4) || Spot2T1.Contains(barrier5) || Spot3T1.Contains(barrier1) || Spot3T1.Contains(barrier2) || Spot3T1.Contains(barrier3) || Spot3T1.Contains(barrier4) || Spot3T1.Contains(barrier5) || Spot1T1.Contains(barrier1) || Spot1T1.Contains(barrier2) || Spot1T1.Contains(barrier3) || Spot1T1.Contains(barrier4) || Spot1T1.Contains(barrier5) || Spot4T1.Contains(barrier1) || Spot4T1.Contains(barrier2) || Spot4T1.Contains(barrier3) || Spot4T1.Contains(barrier4) || Spot4T1.Contains(barrier5))
            {
                tankMovement.X = T1PreviousPos.X;
                tankMovement.Y = T1PreviousPos.Y;
            }
            if (Spot2T2.Contains(barrier1) || Spot2T2.Contains(barrier2) || Spot2T2.Contains(barrier3) || Spot2T2.Contains(barrier4) || Spot2T2.Contains(barrier5) || Spot3T2.Contains(barrier1) || Spot3T2.Contains(barrier2) || Spot3T2.Contains(barrier3) || Spot3T2.Contains(barrier4) || Spot3T2.Contains(barrier5) || Spot1T2.Contains(barrier1) || Spot1T2.Contains(barrier2) || Spot1T2.Contains(barrier3) || Spot1T2.Contains(barrier4) || Spot1T2.Contains(barrier5) || Spot4T2.Contains(barrier1) || Spot4T2.Contains(barrier2) || Spot4T2.Contains(barrier3) || Spot4T2.Contains(barrier4) || Spot4T2.Contains(barrier5))
            {
                tankMovement2.X = T2PreviousPos.X;
                tankMovement2.Y = T2PreviousPos.Y;
            }

            // A shot needs W held and the cooldown passed. The missile is placed at the tank's
            // translation plus (125, 250) and aimed along the turret angle plus the hull angle.
            if (WKeyIsDown)
            {
                if (MissileDelayCount > MissileDelay)
                {
                    attackAction = new missile();
                    LayoutRoot.Children.Add(attackAction);
                    attackAction.MissileMovement.X = 18;
                    attackAction.MissileMovement.Y = 10;
                    attackAction.AngleOfAttack = TurretRotation.Angle + tankRotate.Angle;
                    Canvas.SetTop(attackAction, tankMovement.Y + 250);
                    Canvas.SetLeft(attackAction, tankMovement.X + 125);
                    attackAction.TankOffsetX = tankMovement.X + 125;
                    attackAction.TankOffsetY = tankMovement.Y + 250;
                    attackAction.MissileOwner = 1;
                    // Degrees are turned into radians by /360 * 2π, and the missile is offset 25
                    // pixels along the aim. At 90 degrees, cos is about 0 and sin is about 1, so
                    // MissileMovement becomes about (18, 35).
                    attackAction.MissileMovement.X += Math.Cos(((TurretRotation.Angle + tankRotate.Angle) / 360) * (2 * 3.14159)) * 25;
                    attackAction.MissileMovement.Y += Math.Sin(((TurretRotation.Angle + tankRotate.Angle) / 360) * (2 * 3.14159)) * 25;
                    MissileDelayCount = 0;
                    // The handler removes this subscription itself, so a missile that raises
                    // Tank_Hit again is not counted twice.
                    attackAction.Tank_Hit += new EventHandler<TankHitEventArgs>(attackAction_Tank_Hit);
                }
            }
            // The count rises every frame, even when W is not held, so the first shot after an
            // idle spell is ready at once.
            MissileDelayCount++;
            // With left 1.0 and right 0.4, the hull turns +0.6 degrees this frame.
            tankRotate.Angle += leftPower - rightPower;

            // The position is saved before moving, so the next frame's barrier test can restore
            // it.
            T1PreviousPos.X = tankMovement.X;
            T1PreviousPos.Y = tankMovement.Y;
            // Moves the tank along its heading by the sum of the track powers. At angle 0 with
            // both tracks at 1.0, X rises by 2.0.
            tankMovement.X += Math.Cos((tankRotate.Angle / 360) * (2 * 3.14159)) * (leftPower + rightPower);
            tankMovement.Y += Math.Sin((tankRotate.Angle / 360) * (2 * 3.14159)) * (leftPower + rightPower);
            // Each track eases 0.05 toward zero per frame and snaps to exactly 0 within 0.09. For
            // example, 0.2 goes to 0.15, then 0.1, then 0.05, then 0, so the track-mark test below
            // becomes false once the tank stops.
            if (leftPower < -0.09) leftPower += 0.05;
            else if (leftPower > 0.09) leftPower -= 0.05;
            else leftPower = 0;
            if (rightPower < -0.09) rightPower += 0.05;
            else if (rightPower > 0.09) rightPower -= 0.05;
            else rightPower = 0;

            // Tank 2 fires the same way, but from an X offset of 605 and with owner 2.
            if (IKeyIsDown)
            {
                if (MissileDelayCount2 > MissileDelay2)
                {
                    attackAction = new missile();
                    LayoutRoot.Children.Add(attackAction);
                    attackAction.MissileMovement.X = 18;
                    attackAction.MissileMovement.Y = 10;
                    attackAction.AngleOfAttack = TurretRotation2.Angle + tankRotate2.Angle;
                    Canvas.SetTop(attackAction, tankMovement2.Y + 250);
                    Canvas.SetLeft(attackAction, tankMovement2.X + 605);
                    attackAction.TankOffsetX = tankMovement2.X + 605;
                    attackAction.TankOffsetY = tankMovement2.Y + 250;
                    attackAction.MissileOwner = 2;
                    attackAction.MissileMovement.X += Math.Cos(((TurretRotation2.Angle + tankRotate2.Angle) / 360) * (2 * 3.14159)) * 25;
                    attackAction.MissileMovement.Y += Math.Sin(((TurretRotation2.Angle + tankRotate2.Angle) / 360) * (2 * 3.14159)) * 25;
                    MissileDelayCount2 = 0;
                    attackAction.Tank_Hit += new EventHandler<TankHitEventArgs>(attackAction_Tank_Hit);
                }
            }
            MissileDelayCount2++;
            // Tank 2 turns, moves and decays in the same order as tank 1, so its barrier revert
            // also relies on the position saved before moving.
            tankRotate2.Angle += leftPower2 - rightPower2;

            T2PreviousPos.X = tankMovement2.X;
            T2PreviousPos.Y = tankMovement2.Y;
            tankMovement2.X += Math.Cos((tankRotate2.Angle / 360) * (2 * 3.14159)) * (leftPower2 + rightPower2);
            tankMovement2.Y += Math.Sin((tankRotate2.Angle / 360) * (2 * 3.14159)) * (leftPower2 + rightPower2);
            if (leftPower2 < -0.09) leftPower2 += 0.05;
            else if (leftPower2 > 0.09) leftPower2 -= 0.05;
            else leftPower2 = 0;
            if (rightPower2 < -0.09) rightPower2 += 0.05;
            else if (rightPower2 > 0.09) rightPower2 -= 0.05;
            else rightPower2 = 0;

            // A mark is laid only while some track power is nonzero and the delay has passed. It
            // copies the tank's canvas offset, hull angle and translation, so it lines up with the
            // tank.
            if (leftPower != 0 || rightPower != 0)
            {
                if (TrackDelayCount > TrackDelay)
                {
                    tracks treadMark;
                    treadMark = new tracks();
                    LayoutRoot.Children.Add(treadMark);
                    Canvas.SetLeft(treadMark, Canvas.GetLeft(tank));
                    Canvas.SetTop(treadMark, Canvas.GetTop(tank));
                    treadMark.TrackRotate.Angle = tankRotate.Angle;
                    treadMark.TrackMovement.X = tankMovement.X;
                    treadMark.TrackMovement.Y = tankMovement.Y;

                    TrackDelayCount = 0;
                }
            }
            TrackDelayCount++;

            // Tank 2 lays its marks the same way, using its own count.
            if (leftPower2 != 0 || rightPower2 != 0)
            {
                if (TrackDelayCount2 > TrackDelay)
                {
                    tracks treadMark;
                    treadMark = new tracks();
                    LayoutRoot.Children.Add(treadMark);
                    Canvas.SetLeft(treadMark, Canvas.GetLeft(tank2));
                    Canvas.SetTop(treadMark, Canvas.GetTop(tank2));
                    treadMark.TrackRotate.Angle = tankRotate2.Angle;
                    treadMark.TrackMovement.X = tankMovement2.X;
                    treadMark.TrackMovement.Y = tankMovement2.Y;

                    TrackDelayCount2 = 0;
                }
            }
            TrackDelayCount2++;
        }
        /// <summary>
        /// Each flagged hit takes 20 from that tank's health. The bar follows the health while its
        /// width is above 0, so the fifth hit sets the width to 0.
        /// </summary>
        void attackAction_Tank_Hit(object sender, TankHitEventArgs e)
        {
            if (e.Tank1Hit == true)
            {
                T1Health -= 20;
                if (tank1HealthBar.Width > 0)
                {
                    tank1HealthBar.Width = T1Health;
                }
            }
            if (e.Tank2Hit == true)
            {
                T2Health -= 20;
                if (tank2HealthBar.Width > 0)
                {
                    tank2HealthBar.Width = T2Health;
                }
            }
            // At zero or less, player 2 scores, and tank 1's health, bar, translation and hull
            // angle reset. A reset translation of 0 returns the tank to its canvas start.
            if (T1Health <= 0)
            {
                Player2WinText.Visibility = Visibility.Visible;
                Player2Win.Begin();
                T2Score++;
                ScoreT2.Text = Convert.ToString(T2Score);
                T1Health = 100;
                tank1HealthBar.Width = 100;
                tankMovement.X = 0;
                tankMovement.Y = 0;
                tankRotate.Angle = 0;
            }
            // Tank 2 resets with a hull angle of 180, which turns it to face the other way from
            // tank 1's reset angle of 0.
            if (T2Health <= 0)
            {
                Player1WinText.Visibility = Visibility.Visible;
                Player1Win.Begin();
                T1Score++;
                ScoreT1.Text = Convert.ToString(T1Score);
                T2Health = 100;
                tank2HealthBar.Width = 100;
                tankMovement2.X = 0;
                tankMovement2.Y = 0;
                tankRotate2.Angle = 180;
            }
            ((missile)sender).Tank_Hit -= new EventHandler<TankHitEventArgs>(attackAction_Tank_Hit);
        }
        /// <summary>
        /// Only records which key went down, so key repeats do nothing more than set the flag
        /// again.
        /// </summary>
        void Page_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Q)
            {
                QKeyIsDown = true;
            }
            if (e.Key == Key.E)
            {
                EKeyIsDown = true;
            }
            if (e.Key == Key.A)
            {
                AKeyIsDown = true;
            }
            if (e.Key == Key.D)
            {
                DKeyIsDown = true;
            }
            if (e.Key == Key.S)
            {
                SKeyIsDown = true;
            }
            if (e.Key == Key.W)
            {
                WKeyIsDown = true;
            }
            if (e.Key == Key.U)
            {
                UKeyIsDown = true;
            }
            if (e.Key == Key.O)
            {
                OKeyIsDown = true;
            }
            if (e.Key == Key.J)
            {
                JKeyIsDown = true;
            }
            if (e.Key == Key.L)
            {
                LKeyIsDown = true;
            }
            if (e.Key == Key.K)
            {
                KKeyIsDown = true;
            }
            if (e.Key == Key.I)
            {
                IKeyIsDown = true;
            }
        }
        /// <summary>
        /// Clears the matching flag, which stops that action from the next frame on.
        /// </summary>
        void Page_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Q)
            {
                QKeyIsDown = false;
            }
            if (e.Key == Key.E)
            {
                EKeyIsDown = false;
            }
            if (e.Key == Key.A)
            {
                AKeyIsDown = false;
            }
            if (e.Key == Key.D)
            {
                DKeyIsDown = false;
            }
            if (e.Key == Key.S)
            {
                SKeyIsDown = false;
            }
            if (e.Key == Key.W)
            {
                WKeyIsDown = false;
            }
            if (e.Key == Key.U)
            {
                UKeyIsDown = false;
            }
            if (e.Key == Key.O)
            {
                OKeyIsDown = false;
            }
            if (e.Key == Key.J)
            {
                JKeyIsDown = false;
            }
            if (e.Key == Key.L)
            {
                LKeyIsDown = false;
            }
            if (e.Key == Key.K)
            {
                KKeyIsDown = false;
            }
            if (e.Key == Key.I)
            {
                IKeyIsDown = false;
            }
        }
    }
}
