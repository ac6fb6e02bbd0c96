// Stand-in for Silverlight 2's System.Windows.Input (letter keys and key events), System.Windows.Browser
// (the page, which here writes what it is asked to do to standard output) and System.Windows.Ink (one
// type, only so that the game's using resolves).
namespace System.Windows.Input
{
    public enum Key { A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

    public class KeyEventArgs : RoutedEventArgs
    {
        public KeyEventArgs(Key key)
        {
            Key = key;
        }

        public Key Key { get; }
    }

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);
}

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new HtmlWindow();
    }

    public class HtmlWindow
    {
        public void Navigate(Uri navigateToUri, string target) =>
            Console.WriteLine("page: open " + navigateToUri.OriginalString + " in " + target);

        public object Eval(string code)
        {
            Console.WriteLine("page: run script " + code);
            return null;
        }
    }
}

namespace System.Windows.Ink
{
    public class Stroke
    {
    }
}
