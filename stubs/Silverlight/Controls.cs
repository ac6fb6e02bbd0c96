// Stand-in for Silverlight 2's System.Windows.Controls and System.Windows.Shapes: the controls and
// shapes that the game's XAML holds. They draw nothing; they carry size, place and events.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace System.Windows.Controls
{
    public class UserControl : UIElement
    {
        UIElement content;

        public UIElement Content
        {
            get => content;
            set
            {
                content = value;
                Adopt(value);
            }
        }

        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;

        internal override IEnumerable<UIElement> VisualChildren => content == null ? new UIElement[0] : new[] { content };

        internal void RaiseKey(Key key, bool down) => (down ? KeyDown : KeyUp)?.Invoke(this, new KeyEventArgs(key));
    }

    public class Canvas : UIElement
    {
        public Canvas()
        {
            Children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get; }

        internal override IEnumerable<UIElement> VisualChildren => Children;

        public static double GetLeft(UIElement element) => element.Left;
        public static void SetLeft(UIElement element, double length) => element.Left = length;
        public static double GetTop(UIElement element) => element.Top;
        public static void SetTop(UIElement element, double length) => element.Top = length;
    }

    public class UIElementCollection : Collection<UIElement>
    {
        readonly UIElement owner;

        internal UIElementCollection(UIElement owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Silverlight rejects an element that already has a parent, but this stub adopts it
        /// anyway. Removing an item also leaves its Parent set, where Silverlight clears it.
        /// </summary>
        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            owner.Adopt(item);
        }
    }

    public class Button : UIElement
    {
        public event RoutedEventHandler Click;

        internal void RaiseClick() => Click?.Invoke(this, new RoutedEventArgs());
    }

    public class TextBlock : UIElement
    {
        public string Text { get; set; }
    }

    public class Image : UIElement
    {
    }
}

namespace System.Windows.Shapes
{
    public class Rectangle : UIElement
    {
    }

    public class Ellipse : UIElement
    {
    }

    public class Line : UIElement
    {
    }

    public class Path : UIElement
    {
    }
}
