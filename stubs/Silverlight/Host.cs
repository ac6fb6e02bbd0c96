// Stand-in for the browser plug-in's hosting of a Silverlight application, used by stubs/Plugin and the
// tests: it starts the Application, shows its RootVisual, delivers clicks and keys, and runs frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Silverlight
{
    public class Host
    {
        internal const int FramesPerSecond = 60;
        internal static UIElement Shown;
        internal static int Frame;
        internal static readonly List<UIElement> PendingLoaded = new List<UIElement>();
        readonly Application application;

        /// <summary>Constructs the application, raises Startup, shows RootVisual and raises its Loaded.</summary>
        public Host(Type applicationType)
        {
            Shown = null;
            Frame = 0;
            PendingLoaded.Clear();
            Dispatcher.Queue.Clear();
            CompositionTarget.Handlers = null;
            Storyboard.Running.Clear();
            application = (Application)Activator.CreateInstance(applicationType);
            Guard(application.RaiseStartup);
            Shown = application.RootVisual;
            Guard(Shown.RaiseLoaded);
        }

        public UIElement RootVisual => Shown;
        public int FrameCount => Frame;

        /// <summary>Clicks the named button if it is shown: neither it nor a parent is collapsed.</summary>
        public void Click(string name)
        {
            var button = Shown.FindName(name) as Button;
            for (UIElement element = button; element != null; element = element.Parent)
            {
                if (element.Visibility == Visibility.Collapsed) return;
            }
            if (button != null) Guard(button.RaiseClick);
        }

        /// <summary>Presses the keys on the root visual, runs the frames and releases the keys.</summary>
        public void Hold(int frames, params Key[] keys)
        {
            var root = (UserControl)Shown;
            foreach (Key key in keys) Guard(() => root.RaiseKey(key, true));
            RunFrames(frames);
            foreach (Key key in keys) Guard(() => root.RaiseKey(key, false));
        }

        /// <summary>
        /// Each frame runs the queued dispatcher calls, Loaded of the elements shown since the last frame,
        /// CompositionTarget.Rendering, then completes the storyboards whose time has passed.
        /// </summary>
        public void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Frame++;
                foreach (Action call in Take(Dispatcher.Queue)) Guard(call);
                foreach (UIElement element in Take(PendingLoaded)) Guard(element.RaiseLoaded);
                if (CompositionTarget.Handlers != null)
                {
                    foreach (EventHandler handler in CompositionTarget.Handlers.GetInvocationList()) Guard(() => handler(null, EventArgs.Empty));
                }
                foreach (Storyboard storyboard in Storyboard.Running.Where(storyboard => storyboard.Due).ToList()) Guard(storyboard.Complete);
            }
        }

        static List<T> Take<T>(List<T> list)
        {
            var taken = new List<T>(list);
            list.Clear();
            return taken;
        }

        /// <summary>An exception from the game's code goes to Application.UnhandledException and on unless handled.</summary>
        void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                if (!application.Report(exception)) throw;
            }
        }
    }
}
