using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using RotationControlledDirection;
using Silverlight;
using Xunit;

// The runtime stand-in keeps the frame clock and its handlers in static state, as one plug-in does.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RotationControlledDirection.Tests
{
    /// <summary>The game's jobs, through App and Page as the host starts them, read from their named elements.</summary>
    public class GameTests
    {
        readonly Host host = new Host(typeof(App));

        T Find<T>(string name) => (T)host.RootVisual.FindName(name);

        [Fact]
        public void StartShowsPageWithOverlayAndKeysDoNothingBeforeCoast()
        {
            Assert.IsType<Page>(host.RootVisual);
            Assert.Equal(Visibility.Visible, Find<UIElement>("StartPopup").Visibility);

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
    }
}
