// Stand-in for Silverlight 2's System.Windows: the element base, the application object and its
// events, the dispatcher and the small value types that the game uses. Not the real runtime.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Xml.Linq;
using Silverlight;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }

    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class UIElement
    {
        internal double Left;
        internal double Top;
        internal Dictionary<string, object> NameScope;

        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public Visibility Visibility { get; set; }
        public double Opacity { get; set; } = 1;
        public Transform RenderTransform { get; set; }
        public Point RenderTransformOrigin { get; set; }
        public bool IsHitTestVisible { get; set; } = true;
        public UIElement Parent { get; private set; }

        public event RoutedEventHandler Loaded;

        /// <summary>Looks the name up in the scope of the XAML root that this element was loaded with.</summary>
        public object FindName(string name)
        {
            for (UIElement element = this; element != null; element = element.Parent)
            {
                if (element.NameScope != null) return element.NameScope.GetValueOrDefault(name);
            }
            return null;
        }

        internal virtual IEnumerable<UIElement> VisualChildren => Enumerable.Empty<UIElement>();

        /// <summary>Makes this the child's parent; a child that joins the shown tree gets Loaded on the next frame.</summary>
        internal void Adopt(UIElement child)
        {
            child.Parent = this;
            for (UIElement element = this; element != null; element = element.Parent)
            {
                if (element == Host.Shown) Host.PendingLoaded.Add(child);
            }
        }

        internal void RaiseLoaded() => Loaded?.Invoke(this, new RoutedEventArgs());

        /// <summary>Canvas offset and RenderTransform about RenderTransformOrigin, into the parent's coordinates.</summary>
        internal Matrix ToParent()
        {
            double originX = RenderTransformOrigin.X * (double.IsNaN(Width) ? 0 : Width);
            double originY = RenderTransformOrigin.Y * (double.IsNaN(Height) ? 0 : Height);
            Matrix transform = RenderTransform == null ? Matrix.Identity : RenderTransform.Value;
            return Matrix.About(transform, originX, originY) * Matrix.Translation(Left, Top);
        }
    }

    public class StartupEventArgs : EventArgs
    {
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception exception)
        {
            ExceptionObject = exception;
        }

        public Exception ExceptionObject { get; }
        public bool Handled { get; set; }
    }

    public class Application
    {
        public event EventHandler<StartupEventArgs> Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public UIElement RootVisual { get; set; }

        /// <summary>Loads the XAML embedded as "component/NAME" in the component's assembly into the component.</summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string path = resourceLocator.OriginalString;
            string resource = path.Substring(path.IndexOf("component/") + "component/".Length);
            using (Stream xaml = component.GetType().Assembly.GetManifestResourceStream(resource))
            {
                XamlLoader.Load(component, XElement.Load(xaml));
            }
        }

        internal void RaiseStartup() => Startup?.Invoke(this, new StartupEventArgs());

        /// <summary>Raises UnhandledException and tells whether a handler marked the exception handled.</summary>
        internal bool Report(Exception exception)
        {
            var args = new ApplicationUnhandledExceptionEventArgs(exception);
            UnhandledException?.Invoke(this, args);
            return args.Handled;
        }
    }

    public class Deployment
    {
        public static Deployment Current { get; } = new Deployment();
        public Dispatcher Dispatcher { get; } = new Dispatcher();
    }

    public class Dispatcher
    {
        internal static readonly List<Action> Queue = new List<Action>();

        /// <summary>Queues the call; the host runs it at the start of the next frame.</summary>
        public void BeginInvoke(Action method) => Queue.Add(method);
    }
}
