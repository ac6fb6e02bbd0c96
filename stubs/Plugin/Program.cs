// Stand-in for the Silverlight browser plug-in: starts App through the host, then reads lines from
// standard input: "click NAME" clicks that button, "KEYS N" holds those letter keys (none or more,
// space-separated) for N frames and releases them. After each line it prints the state of the field.
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using RotationControlledDirection;
using Silverlight;

CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
var host = new Host(typeof(App));
UIElement page = host.RootVisual;
T Find<T>(string name) => (T)page.FindName(name);

string Tank(int player)
{
    string suffix = player == 1 ? "" : "2";
    var movement = Find<TranslateTransform>("tankMovement" + suffix);
    return $"tank {player} at {movement.X:0.00},{movement.Y:0.00} hull {Find<RotateTransform>("tankRotate" + suffix).Angle:0.0}"
        + $" turret {Find<RotateTransform>("TurretRotation" + suffix).Angle:0.0} health {Find<UIElement>($"tank{player}HealthBar").Width}"
        + $" score {Find<TextBlock>($"ScoreT{player}").Text}";
}

string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    if (words[0] == "click") host.Click(words[1]);
    else host.Hold(int.Parse(words[words.Length - 1]), words.Take(words.Length - 1).Select(Enum.Parse<Key>).ToArray());
    int shells = Find<Canvas>("LayoutRoot").Children.OfType<missile>()
        .Count(shell => ((UIElement)shell.FindName("LayoutRoot")).Visibility == Visibility.Visible);
    Console.WriteLine($"frame {host.FrameCount} | {Tank(1)} | {Tank(2)} | shells {shells}");
}
