// Stand-in for Silverlight 2's System.Windows.Media and System.Windows.Media.Animation: transforms
// as plain affine matrices, the per-frame Rendering event, hit testing computed from the element
// tree, and storyboards that only keep time (they animate nothing).
using System.Collections.Generic;
using System.Linq;
using Silverlight;

namespace System.Windows.Media
{
    /// <summary>An affine matrix applied to row vectors: (x, y) becomes (x M11 + y M21 + OffsetX, x M12 + y M22 + OffsetY).</summary>
    internal struct Matrix
    {
        readonly double m11, m12, m21, m22, offsetX, offsetY;

        public Matrix(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
        {
            this.m11 = m11;
            this.m12 = m12;
            this.m21 = m21;
            this.m22 = m22;
            this.offsetX = offsetX;
            this.offsetY = offsetY;
        }

        public static Matrix Identity => new Matrix(1, 0, 0, 1, 0, 0);

        public static Matrix Translation(double x, double y) => new Matrix(1, 0, 0, 1, x, y);

        /// <summary>The matrix applied about the centre point instead of the origin.</summary>
        public static Matrix About(Matrix matrix, double centerX, double centerY) =>
            Translation(-centerX, -centerY) * matrix * Translation(centerX, centerY);

        /// <summary>First a, then b.</summary>
        public static Matrix operator *(Matrix a, Matrix b) => new Matrix(
            a.m11 * b.m11 + a.m12 * b.m21, a.m11 * b.m12 + a.m12 * b.m22,
            a.m21 * b.m11 + a.m22 * b.m21, a.m21 * b.m12 + a.m22 * b.m22,
            a.offsetX * b.m11 + a.offsetY * b.m21 + b.offsetX, a.offsetX * b.m12 + a.offsetY * b.m22 + b.offsetY);

        public Point Transform(Point point) =>
            new Point(point.X * m11 + point.Y * m21 + offsetX, point.X * m12 + point.Y * m22 + offsetY);

        public Matrix Invert()
        {
            double determinant = m11 * m22 - m12 * m21;
            return new Matrix(m22 / determinant, -m12 / determinant, -m21 / determinant, m11 / determinant,
                (m21 * offsetY - m22 * offsetX) / determinant, (m12 * offsetX - m11 * offsetY) / determinant);
        }
    }

    public abstract class Transform
    {
        internal abstract Matrix Value { get; }
    }

    public class RotateTransform : Transform
    {
        public double Angle { get; set; }
        public double CenterX { get; set; }
        public double CenterY { get; set; }

        internal override Matrix Value
        {
            get
            {
                double radians = Angle * Math.PI / 180;
                var rotation = new Matrix(Math.Cos(radians), Math.Sin(radians), -Math.Sin(radians), Math.Cos(radians), 0, 0);
                return Matrix.About(rotation, CenterX, CenterY);
            }
        }
    }

    public class TranslateTransform : Transform
    {
        public double X { get; set; }
        public double Y { get; set; }

        internal override Matrix Value => Matrix.Translation(X, Y);
    }

    public class ScaleTransform : Transform
    {
        public double ScaleX { get; set; } = 1;
        public double ScaleY { get; set; } = 1;
        public double CenterX { get; set; }
        public double CenterY { get; set; }

        internal override Matrix Value => Matrix.About(new Matrix(ScaleX, 0, 0, ScaleY, 0, 0), CenterX, CenterY);
    }

    public class SkewTransform : Transform
    {
        public double AngleX { get; set; }
        public double AngleY { get; set; }
        public double CenterX { get; set; }
        public double CenterY { get; set; }

        internal override Matrix Value => Matrix.About(
            new Matrix(1, Math.Tan(AngleY * Math.PI / 180), Math.Tan(AngleX * Math.PI / 180), 1, 0, 0), CenterX, CenterY);
    }

    public class TransformGroup : Transform
    {
        public List<Transform> Children { get; } = new List<Transform>();

        internal override Matrix Value => Children.Aggregate(Matrix.Identity, (matrix, child) => matrix * child.Value);
    }

    public static class CompositionTarget
    {
        internal static EventHandler Handlers;

        /// <summary>Raised once a frame by the host, after queued calls and Loaded.</summary>
        public static event EventHandler Rendering
        {
            add => Handlers += value;
            remove => Handlers -= value;
        }
    }

    public static class VisualTreeHelper
    {
        /// <summary>
        /// The visible, hit-testable elements of the subtree whose box (0, 0, Width, Height), carried to
        /// host coordinates, holds the point, and the elements of the subtree that contain them.
        /// </summary>
        public static IEnumerable<UIElement> FindElementsInHostCoordinates(Point intersectingPoint, UIElement subtree)
        {
            var found = new List<UIElement>();
            Matrix toHost = Matrix.Identity;
            for (UIElement above = subtree.Parent; above != null; above = above.Parent)
            {
                if (above.Visibility == Visibility.Collapsed) return found;
                toHost = toHost * above.ToParent();
            }
            Collect(subtree, toHost, intersectingPoint, found);
            return found;
        }

        static void Collect(UIElement element, Matrix parentToHost, Point point, List<UIElement> found)
        {
            if (element.Visibility == Visibility.Collapsed || !element.IsHitTestVisible) return;
            Matrix toHost = element.ToParent() * parentToHost;
            int before = found.Count;
            foreach (UIElement child in element.VisualChildren) Collect(child, toHost, point, found);
            Point local = toHost.Invert().Transform(point);
            bool inside = local.X >= 0 && local.Y >= 0 && local.X <= element.Width && local.Y <= element.Height;
            if (inside || found.Count > before) found.Add(element);
        }
    }
}

namespace System.Windows.Media.Animation
{
    public class Storyboard
    {
        internal static readonly List<Storyboard> Running = new List<Storyboard>();
        int begunAtFrame;

        public TimeSpan? Duration { get; set; }

        public event EventHandler Completed;

        public void Begin()
        {
            begunAtFrame = Host.Frame;
            if (!Running.Contains(this)) Running.Add(this);
        }

        /// <summary>Whether its Duration has passed; one without a Duration is due on the next frame.</summary>
        internal bool Due => Host.Frame - begunAtFrame >= Math.Max(1, Math.Round((Duration ?? TimeSpan.Zero).TotalSeconds * Host.FramesPerSecond));

        internal void Complete()
        {
            Running.Remove(this);
            Completed?.Invoke(this, EventArgs.Empty);
        }
    }
}
