using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using RotationControlledDirection;
using Silverlight;
using Xunit;

// The runtime stand-in keeps the frame clock and its handlers in static state, as one plug-in does.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RotationControlledDirection.Tests
{
    /// <summary>The game played through App and Page as the host starts them, read from their named elements.</summary>
    public class GameTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this constructor resets the static frame
        /// clock, dispatcher queue, Rendering handlers and storyboards before each test.
        /// </summary>
        readonly Host host = new Host(typeof(App));

        /// <summary>
        /// A name that the page's XAML does not define gives null; a wrong T throws
        /// InvalidCastException.
        /// </summary>
        T Find<T>(string name) => (T)host.RootVisual.FindName(name);

        /// <summary>
        /// Only direct children of LayoutRoot are returned, in the order they were added, so [0] is
        /// the oldest shell and Last() the newest.
        /// </summary>
        T[] OnField<T>() => Find<Canvas>("LayoutRoot").Children.OfType<T>().ToArray();

        /// <summary>
        /// FindName stops at the nearest name scope on the way up from the control. A control
        /// loaded from its own XAML therefore answers with its own LayoutRoot, not the page's.
        /// </summary>
        static Visibility VisibilityOf(UIElement control) => ((UIElement)control.FindName("LayoutRoot")).Visibility;

        /// <summary>
        /// Console.Out is restored in the finally block, so a failing action does not leave later
        /// tests writing into this buffer.
        /// </summary>
        static string Printed(Action action)
        {
            var printed = new StringWriter();
            TextWriter before = Console.Out;
            Console.SetOut(printed);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(before);
            }
            return printed.ToString();
        }

        /// <summary>Stacks blocks on the field where a shell fired straight from either tank passes.</summary>
        void StackBlocks(int count)
        {
            // All blocks are 20 by 20 at (410, 250) and overlap, so each one adds one element to a
            // hit test at that spot.
            for (int i = 0; i < count; i++)
            {
                var block = new Rectangle { Width = 20, Height = 20 };
                Canvas.SetLeft(block, 410);
                Canvas.SetTop(block, 250);
                Find<Canvas>("LayoutRoot").Children.Add(block);
            }
        }

        [Fact]
        public void StartShowsPageWithOverlayAndKeysDoNothingBeforeCoast()
        {
            Assert.IsType<Page>(host.RootVisual);
            Assert.Equal(Visibility.Visible, Find<UIElement>("StartPopup").Visibility);

            // 30 frames of both tracks before Start leave tank 1 at X 0.
            host.Hold(30, Key.A, Key.D);

            Assert.Equal(0, Find<TranslateTransform>("tankMovement").X);
        }

        [Fact]
        public void CoastCollapsesOverlayAndHeldKeysMoveTank1()
        {
            host.Click("Start");
            host.Hold(30, Key.A, Key.D);

            Assert.Equal(Visibility.Collapsed, Find<UIElement>("StartPopup").Visibility);
            Assert.True(Find<TranslateTransform>("tankMovement").X > 0);
        }

        [Fact]
        public void Player1DrivesByTracksAndCoastsToAStop()
        {
            host.Click("Start");
            var movement = Find<TranslateTransform>("tankMovement");
            var hull = Find<RotateTransform>("tankRotate");

            // With A and D held together, hull angle and Y stay 0, so all motion is along X.
            host.Hold(30, Key.A, Key.D);
            double x = movement.X;
            Assert.True(x > 0);
            Assert.Equal(0, movement.Y);
            Assert.Equal(0, hull.Angle);
            host.Hold(10, Key.A, Key.D);
            // Ten more frames at full speed add 38 to 44 pixels, about 4 a frame.
            Assert.InRange(movement.X - x, 38, 44);

            x = movement.X;
            // After release the tank still moves on the next frame, and it has stopped by frame
            // 91, since frames 91 to 101 leave X unchanged.
            host.RunFrames(1);
            Assert.True(movement.X > x);
            host.RunFrames(50);
            x = movement.X;
            host.RunFrames(10);
            Assert.Equal(x, movement.X);

            host.Hold(20, Key.S);
            Assert.True(movement.X < x);
            // S alone moves backwards; A alone turns the hull to a positive angle.
            host.Hold(10, Key.A);
            Assert.True(hull.Angle > 0);
        }

        [Fact]
        public void MovingTankLaysATreadMarkEverySixFramesThatFadesAfter300()
        {
            host.Click("Start");
            host.Hold(30, Key.A, Key.D);
            tracks[] marks = OnField<tracks>();
            // Frames 1 to 30 of driving leave 4 marks.
            Assert.Equal(4, marks.Length);

            // At frame 300 the marks are still fully opaque; by frame 350 every one is collapsed.
            host.RunFrames(270);
            Assert.All(marks, mark => Assert.Equal(1, ((UIElement)mark.FindName("LayoutRoot")).Opacity));
            host.RunFrames(50);
            Assert.All(marks, mark => Assert.Equal(Visibility.Collapsed, VisibilityOf(mark)));
        }

        [Fact]
        public void QAndETurnTank1Turret()
        {
            host.Click("Start");
            // The turret turns one degree a frame: Q for 30 frames gives -30, then E for 10 frames
            // brings it back to -20.
            host.Hold(30, Key.Q);
            Assert.Equal(-30, Find<RotateTransform>("TurretRotation").Angle);
            host.Hold(10, Key.E);
            Assert.Equal(-20, Find<RotateTransform>("TurretRotation").Angle);
        }

        [Fact]
        public void Player2DrivesWithJLKAndAimsWithUO()
        {
            host.Click("Start");
            var movement = Find<TranslateTransform>("tankMovement2");
            var hull = Find<RotateTransform>("tankRotate2");

            // Tank 2 starts with its hull at 180, so J and L together drive it towards negative X.
            // K alone reverses, and J alone raises the angle above 180.
            host.Hold(15, Key.J, Key.L);
            Assert.True(movement.X < 0);
            Assert.Equal(180, hull.Angle);
            double x = movement.X;
            host.Hold(30, Key.K);
            Assert.True(movement.X > x);
            host.Hold(10, Key.J);
            Assert.True(hull.Angle > 180);

            // U turns one degree a frame down to -10; O for 4 frames brings it back to -6.
            host.Hold(10, Key.U);
            Assert.Equal(-10, Find<RotateTransform>("TurretRotation2").Angle);
            host.Hold(4, Key.O);
            Assert.Equal(-6, Find<RotateTransform>("TurretRotation2").Angle);
        }

        [Fact]
        public void FireWaitsForTheCooldownOf41Frames()
        {
            host.Click("Start");
            // Frames 1 to 41 fire nothing and frame 42 fires. Frames 43 to 82 fire nothing and
            // frame 83 fires the second shell.
            host.Hold(41, Key.W);
            Assert.Empty(OnField<missile>());
            host.Hold(1, Key.W);
            Assert.Single(OnField<missile>());
            host.Hold(40, Key.W);
            Assert.Single(OnField<missile>());
            host.Hold(1, Key.W);
            Assert.Equal(2, OnField<missile>().Length);
        }

        [Fact]
        public void ShellsFlyFromTheTankAlongTurretPlusHullAngle()
        {
            host.Click("Start");
            host.Hold(10, Key.A);
            host.Hold(40, Key.Q);
            host.Hold(1, Key.W);
            host.Hold(1, Key.I);
            missile shell1 = OnField<missile>()[0], shell2 = OnField<missile>()[1];
            // Tank 1's shell appears 125 pixels right of its tank's X, tank 2's 605 pixels right
            // of its own.
            Assert.Equal(Find<TranslateTransform>("tankMovement").X + 125, Canvas.GetLeft(shell1));
            Assert.Equal(Find<TranslateTransform>("tankMovement2").X + 605, Canvas.GetLeft(shell2));

            var flight1 = (TranslateTransform)shell1.FindName("MissileMovement");
            var flight2 = (TranslateTransform)shell2.FindName("MissileMovement");
            double x1 = flight1.X, y1 = flight1.Y, x2 = flight2.X, y2 = flight2.Y;
            // Ten frames carry each shell 50 pixels, 5 a frame. Tank 2's shell goes straight
            // towards -X because its hull is 180 and its turret 0.
            host.RunFrames(10);
            // Degrees to radians; the shell's heading is the turret angle added to the hull angle.
            double angle = (Find<RotateTransform>("TurretRotation").Angle + Find<RotateTransform>("tankRotate").Angle) * Math.PI / 180;
            Assert.Equal(50 * Math.Cos(angle), flight1.X - x1, 2);
            Assert.Equal(50 * Math.Sin(angle), flight1.Y - y1, 2);
            Assert.Equal(-50, flight2.X - x2, 2);
            Assert.Equal(0, flight2.Y - y2, 2);
        }

        [Fact]
        public void ShellOverMoreThan39ElementsHitsTheOtherTankAndTheFifthHitScores()
        {
            host.Click("Start");
            // 40 stacked blocks push the count of elements under the shell's path above 39.
            StackBlocks(40);
            var bar2 = Find<UIElement>("tank2HealthBar");
            // Turning tank 2 for 41 frames passes tank 1's cooldown, and leaves a hull angle that
            // the reset on the fifth hit is later seen to undo.
            host.Hold(41, Key.J);
            for (int shot = 1; shot <= 4; shot++)
            {
                host.Hold(1, Key.W);
                host.RunFrames(60);
                // Each hit takes 20 off the width: 80, 60, 40, 20, with the shell collapsed within
                // its 60 frames.
                Assert.Equal(100 - 20 * shot, bar2.Width);
                Assert.Equal(Visibility.Collapsed, VisibilityOf(OnField<missile>().Last()));
            }
            Assert.NotEqual(180, Find<RotateTransform>("tankRotate2").Angle);

            // The fifth hit scores for player 1 and shows the win text. It restores tank 2's bar
            // to 100, its X to 0 and its hull to 180, and the text is collapsed again within 120
            // frames.
            host.Hold(1, Key.W);
            host.RunFrames(60);
            Assert.Equal("1", Find<TextBlock>("ScoreT1").Text);
            Assert.Equal(Visibility.Visible, Find<UIElement>("Player1WinText").Visibility);
            Assert.Equal(100, bar2.Width);
            Assert.Equal(0, Find<TranslateTransform>("tankMovement2").X);
            Assert.Equal(180, Find<RotateTransform>("tankRotate2").Angle);
            host.RunFrames(120);
            Assert.Equal(Visibility.Collapsed, Find<UIElement>("Player1WinText").Visibility);

            // Tank 2's return shot costs tank 1 twenty.
            host.Hold(1, Key.I);
            host.RunFrames(60);
            Assert.Equal(80, Find<UIElement>("tank1HealthBar").Width);

            // The older shell hits while a newer one is in flight; the newer one's hit counts too.
            host.Hold(43, Key.W);
            Assert.Equal(100, bar2.Width);
            host.RunFrames(60);
            // Two hits of 20 land within those 60 frames, taking bar 2 from 100 to 60.
            Assert.Equal(60, bar2.Width);
        }

        [Fact]
        public void ShellOver27To39ElementsOnlyExplodes()
        {
            host.Click("Start");
            StackBlocks(25);
            // One shell fires at frame 42; 60 frames later it is collapsed and neither bar has
            // lost anything.
            host.Hold(42, Key.W);
            missile shell = Assert.Single(OnField<missile>());
            host.RunFrames(60);
            Assert.Equal(Visibility.Collapsed, VisibilityOf(shell));
            Assert.Equal(100, Find<UIElement>("tank1HealthBar").Width);
            Assert.Equal(100, Find<UIElement>("tank2HealthBar").Width);
        }

        [Fact]
        public void TanksDrivenIntoABarrierStopThere()
        {
            host.Click("Start");
            var movement1 = Find<TranslateTransform>("tankMovement");
            var movement2 = Find<TranslateTransform>("tankMovement2");
            // After 150 frames of full speed, 30 more move each tank by at most one pixel.
            host.Hold(150, Key.A, Key.D, Key.J, Key.L);
            double x1 = movement1.X, x2 = movement2.X;
            host.Hold(30, Key.A, Key.D, Key.J, Key.L);
            Assert.InRange(movement1.X, x1 - 1, x1 + 1);
            Assert.InRange(movement2.X, x2 - 1, x2 + 1);
        }

        [Fact]
        public void Tank1OnTank2ColidablePushesTheTanksBackInTurn()
        {
            host.Click("Start");
            var colidable = Find<UIElement>("Tank2Colidable");
            // Showing tank 2's collidable area and moving it to top 240 makes it overlap tank 1.
            colidable.Visibility = Visibility.Visible;
            Canvas.SetTop(colidable, 240);

            // Frame 1 pushes tank 2 while tank 1 stays at 0; frame 2 pushes tank 1 back to
            // negative X.
            host.RunFrames(1);
            Assert.Equal(0, Find<TranslateTransform>("tankMovement").X);
            Assert.True(Find<TranslateTransform>("tankMovement2").X > 0);
            host.RunFrames(1);
            Assert.True(Find<TranslateTransform>("tankMovement").X < 0);
        }

        [Fact]
        public void GallarioOpensTheSiteInAPopupAfterCoast()
        {
            // Before Start the click prints nothing.
            Assert.Equal("", Printed(() => host.Click("gallario")));
            host.Click("Start");
            Assert.Equal("page: open http://www.tankbattle.example in _popup" + Environment.NewLine, Printed(() => host.Click("gallario")));
        }

        [Fact]
        public void UnhandledExceptionIsHandledAndReportedAsOneEscapedScriptError()
        {
            bool thrown = false;
            // Added after the Host is built, so it runs among the Rendering handlers; it throws on
            // frame 1 only.
            CompositionTarget.Rendering += (sender, e) =>
            {
                if (thrown) return;
                thrown = true;
                throw new InvalidOperationException("bad \"shot\" at C:\\field\r\nnext line");
            };

            // Host.Guard passes the exception to Application.UnhandledException. RunFrames returns
            // normally only if a handler marks the exception handled.
            string printed = Printed(() => host.RunFrames(2));

            // The reported script has the message's double quotes turned into apostrophes,
            // backslashes doubled and the line break written as \n.
            Assert.StartsWith("page: run script throw new Error(\"Unhandled Error in Silverlight 2 Application bad 'shot' at C:\\\\field\\nnext line", printed);
            // Frame 2 reports nothing more, so exactly one line is printed.
            Assert.Single(printed.Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
        }
    }
}
