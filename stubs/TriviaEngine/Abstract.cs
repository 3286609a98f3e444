// Stand-in for the maker's TriviaEngine base classes (not shipped with this program).
using System;
using System.Globalization;
using System.IO;
using System.Media;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Xml.Linq;
using DigiPlatform;
using Microsoft.Win32;

namespace TriviaEngine.Abstract {
    /// <summary>
    /// A value converter and multi-value converter in one; each converter overrides what it does.
    /// </summary>
    public abstract class ConverterBase : IValueConverter, IMultiValueConverter {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException($"{GetType().Name} doesn't convert a single value.");

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException($"{GetType().Name} doesn't convert back.");

        public virtual object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException($"{GetType().Name} doesn't convert several values.");

        public virtual object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) =>
            throw new NotSupportedException($"{GetType().Name} doesn't convert back.");
    }

    /// <summary>
    /// Named sounds whose files lie in <see cref="SoundPath"/> unless a full path is chosen.
    /// </summary>
    public abstract class SoundModelBase : XmlModel {
        static SoundPlayer _player;

        protected SoundModelBase() : base() { }

        protected SoundModelBase(XElement source) : base(source) { }

        public static DirectoryInfo SoundPath { get; } = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sounds"));

        public abstract FileInfo this[string name] { get; set; }

        /// <summary>
        /// Open chooses the file of the sound named by the parameter, Play plays it; the model is the
        /// DataContext of the element that asks. Without a sound's name, such as from a command's own
        /// key gesture, neither runs.
        /// </summary>
        public static CommandBinding[] CommandBindings => new[] {
            new CommandBinding(ApplicationCommands.Open, (S, E) => {
                var dialog = new OpenFileDialog { Filter = "Sounds (*.wav)|*.wav", InitialDirectory = SoundPath.FullName };
                if (dialog.ShowDialog() == true) {
                    _Model(E)[(string) E.Parameter] = new FileInfo(dialog.FileName);
                }
            }, _NamesSound),
            new CommandBinding(MediaCommands.Play, (S, E) => PlaySound(_Model(E)[(string) E.Parameter]), _NamesSound)
        };

        static void _NamesSound(object sender, CanExecuteRoutedEventArgs e) => e.CanExecute = e.Parameter is string;

        static SoundModelBase _Model(ExecutedRoutedEventArgs e) =>
            (SoundModelBase) ((FrameworkElement) e.OriginalSource).DataContext;

        public static void PlaySound(FileInfo file) {
            Stop();
            if (file.Exists) {
                _player = new SoundPlayer(file.FullName);
                _player.Play();
            }
        }

        public static void Stop() => _player?.Stop();
    }
}
