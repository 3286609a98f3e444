// Stand-in for the maker's TriviaEngine windows and controls (not shipped with this program).
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TriviaEngine.Windows {
    /// <summary>
    /// Asks for one line of text.
    /// </summary>
    public class InputDialog : Window {
        readonly TextBox _input = new TextBox { MinWidth = 240, Margin = new Thickness(0, 5, 0, 5) };

        InputDialog(string title, string prompt) {
            Title = title;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            var ok = new Button { Content = "OK", IsDefault = true, MinWidth = 70 };
            ok.Click += (S, E) => DialogResult = true;
            Content = new StackPanel {
                Margin = new Thickness(10),
                Children = {
                    new TextBlock { Text = prompt },
                    _input,
                    new StackPanel {
                        Orientation = Orientation.Horizontal,
                        HorizontalAlignment = HorizontalAlignment.Right,
                        Children = { ok, new Button { Content = "Cancel", IsCancel = true, MinWidth = 70 } }
                    }
                }
            };
            Loaded += (S, E) => _input.Focus();
        }

        /// <summary>
        /// Gives the typed text, or null when the user cancels.
        /// </summary>
        public static string GetInput(string title, string prompt) {
            var dialog = new InputDialog(title, prompt);
            return dialog.ShowDialog() == true ? dialog._input.Text : null;
        }
    }

    /// <summary>
    /// A note shown while the program loads.
    /// </summary>
    public class SimpleMessage : Window {
        static SimpleMessage _shown;

        SimpleMessage() {
            Title = "Loading...";
            Content = new TextBlock { Text = "Loading, please wait...", Margin = new Thickness(20) };
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStyle = WindowStyle.ToolWindow;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        public static void ShowAsync() {
            _shown = new SimpleMessage();
            _shown.Show();
        }

        public static void CloseAsync() {
            _shown?.Close();
            _shown = null;
        }
    }
}

namespace TriviaEngine.Controls {
    public class GlassButton : Button {
        public GlassButton() {
            Background = new LinearGradientBrush(Color.FromArgb(0xDD, 0xFF, 0xFF, 0xFF), Color.FromArgb(0x88, 0x90, 0xA0, 0xB0), 90.0);
        }
    }

    /// <summary>
    /// Animates a Brush from <see cref="From"/> to <see cref="To"/>: solid colours blend, other
    /// brushes switch halfway.
    /// </summary>
    public class BrushAnimation : AnimationTimeline {
        public static readonly DependencyProperty FromProperty = DependencyProperty.Register(nameof(From), typeof(Brush), typeof(BrushAnimation));
        public static readonly DependencyProperty ToProperty = DependencyProperty.Register(nameof(To), typeof(Brush), typeof(BrushAnimation));

        public Brush From {
            get => (Brush) GetValue(FromProperty);
            set => SetValue(FromProperty, value);
        }

        public Brush To {
            get => (Brush) GetValue(ToProperty);
            set => SetValue(ToProperty, value);
        }

        public override Type TargetPropertyType => typeof(Brush);

        protected override Freezable CreateInstanceCore() => new BrushAnimation();

        public override object GetCurrentValue(object defaultOriginValue, object defaultDestinationValue, AnimationClock animationClock) {
            var from = From ?? (Brush) defaultOriginValue;
            var to = To ?? (Brush) defaultDestinationValue;
            var progress = (float) (animationClock.CurrentProgress ?? 0.0);
            if (from is SolidColorBrush f && to is SolidColorBrush t) {
                return new SolidColorBrush(f.Color + (t.Color - f.Color) * progress);
            }
            return progress < 0.5f ? from : to;
        }
    }
}
