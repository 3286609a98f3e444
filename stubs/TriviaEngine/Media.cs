// Stand-in for the maker's TriviaEngine media effects (not shipped with this program):
// a map from keys to media files, each played from a start to an end position.
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Xml.Linq;
using DigiPlatform;
using Microsoft.Win32;
using TriviaEngine.Windows;

namespace TriviaEngine.Models {
    public class MediaEffectModel : XmlModel {
        static readonly XDocument _default = new XDocument(NewElement(Key.None));
        static readonly string[] _audioExtensions = { ".mp3", ".wav", ".wma", ".ogg", ".flac", ".m4a", ".aac" };
        static readonly string[] _imageExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".tif", ".tiff" };

        public MediaEffectModel(XElement source) : base(source) { }

        protected override XDocument Default => _default;

        public Key Key {
            get => GetFromRootAttribute<Key>();
            set => SetToRootAttribute(value);
        }

        public FileInfo MediaFile {
            get => new FileInfo(GetFromRootAttribute<string>());
            set => SetToRootAttribute(value.FullName);
        }

        /// <summary>
        /// Where play starts, as a share of the media's length.
        /// </summary>
        public double StartPosition {
            get => GetFromRootAttribute<double>();
            set => SetToRootAttribute(value);
        }

        /// <summary>
        /// Where play stops, as a share of the media's length.
        /// </summary>
        public double EndPosition {
            get => GetFromRootAttribute<double>();
            set => SetToRootAttribute(value);
        }

        public bool IsAudioFile() => _audioExtensions.Contains(MediaFile.Extension.ToLowerInvariant());

        public bool IsImageFile() => _imageExtensions.Contains(MediaFile.Extension.ToLowerInvariant());

        public void SelectMediaFile() {
            var dialog = new OpenFileDialog { Title = $"Media For Key {Key}", Filter = "Media Files|*.*" };
            if (dialog.ShowDialog() == true) {
                MediaFile = new FileInfo(dialog.FileName);
            }
        }

        /// <summary>
        /// A new effect names a file in the maps' directory after its key, until one is chosen.
        /// </summary>
        public static XElement NewElement(Key key) =>
            new XElement("MediaEffect",
                new XAttribute(nameof(Key), key),
                new XAttribute(nameof(MediaFile), Path.Combine(MediaEffectMap.SourceDirectory.FullName, key.ToString())),
                new XAttribute(nameof(StartPosition), "0"),
                new XAttribute(nameof(EndPosition), "1"));
    }

    public class MediaEffectMap : XmlModel {
        static readonly XDocument _default = new XDocument(_XDocumentHeader, new XElement("MediaEffectMap", new XElement("Effects")));
        ObservableCollection<MediaEffectModel> _effects;

        public MediaEffectMap() : base() { }

        public static DirectoryInfo SourceDirectory { get; } = DigiApp.MyDocumentsDirectory.CreateSubdirectory("Media Effect Maps");
        public static ObservableCollection<FileSystemInfo> SourceFiles { get; } = new ObservableCollection<FileSystemInfo>(SourceDirectory.GetFiles());
        public static MediaEffectMap Instance { get; } = new MediaEffectMap();

        /// <summary>
        /// Loads a newly selected map; anything but a file keeps the current one.
        /// </summary>
        public static EventHandler<FileSystemInfo> MediaEffectsSourceChanged { get; } =
            (S, E) => Instance.SourceFile = E as FileInfo ?? Instance.SourceFile;

        public static FileMenuItemModel FileModel { get; } = new FileMenuItemModel {
            CanCreateAndDelete = true,
            Descriptor = "Media Effect Map",
            SourceDirectory = SourceDirectory,
            SourceFiles = SourceFiles,
            XmlModel = Instance
        };

        public static XmlMenuItemModel MenuModel { get; } = new XmlMenuItemModel {
            CreateAction = _Create,
            EditAction = () => FileMenuItemModel.Edit<MediaEffectEditor>(FileModel, MenuModel),
            DescriptorText = FileModel.Descriptor,
            SourceDirectory = SourceDirectory,
            Items = SourceFiles
        };

        /// <summary>
        /// The keys the program's own commands take, which no effect may use.
        /// </summary>
        public static Key[] ReservedKeys { get; } =
            new[] { Key.L, Key.G, Key.Q, Key.Y, Key.N, Key.P, Key.X, Key.A, Key.B, Key.C, Key.D }
                .Concat(Enumerable.Range(0, 10).SelectMany(i => new[] { Key.D0 + i, Key.NumPad0 + i }))
                .ToArray();

        protected override XDocument Default => _default;

        public override Action ReadSource => () =>
            Effects = new ObservableCollection<MediaEffectModel>(GetModelCollectionFromElement<MediaEffectModel>(nameof(Effects)));

        public override Action WriteSource => () => SetModelCollectionToElement(Effects, nameof(Effects));

        public ObservableCollection<MediaEffectModel> Effects {
            get => _effects;
            private set => SetValue(ref _effects, value);
        }

        /// <summary>
        /// The effect on that key; a key without one gets a new effect.
        /// </summary>
        public MediaEffectModel this[Key key] {
            get {
                var effect = Effects.FirstOrDefault(e => e.Key == key);
                if (effect == null) {
                    Effects.Add(effect = new MediaEffectModel(MediaEffectModel.NewElement(key)));
                }
                return effect;
            }
        }

        /// <summary>
        /// A blank name cancels; the new map is written only if its editor saves it.
        /// </summary>
        static void _Create() {
            var name = InputDialog.GetInput("New Media Effect Map...", "Name New Media Effect Map : ");
            if (string.IsNullOrEmpty(name)) {
                return;
            }
            var file = new FileInfo(Path.Combine(SourceDirectory.FullName, name.ToFileSafeString()));
            if (file.Exists) {
                Dialogues.Error($"A Media Effect Map named {name} already exists.", "Please Try Again...");
                return;
            }
            SourceFiles.Add(file);
            MenuModel.SelectedItem = file;
            MenuModel.EditAction();
        }
    }

    /// <summary>
    /// Edits the effects of a map: key, file, start and end.
    /// </summary>
    public class MediaEffectEditor : Window {
        public MediaEffectEditor() {
            Width = 640;
            Height = 400;
            var grid = new DataGrid { AutoGenerateColumns = false, CanUserAddRows = false };
            grid.SetBinding(ItemsControl.ItemsSourceProperty, nameof(MediaEffectMap.Effects));
            // A text column shows no Key: the binding engine finds no converter from Key to text.
            grid.Columns.Add(new DataGridComboBoxColumn { Header = "Key", ItemsSource = Enum.GetValues(typeof(Key)), SelectedItemBinding = new Binding(nameof(MediaEffectModel.Key)) });
            grid.Columns.Add(new DataGridTextColumn { Header = "File", Binding = new Binding("MediaFile.FullName"), IsReadOnly = true });
            grid.Columns.Add(new DataGridTextColumn { Header = "Start (0-1)", Binding = new Binding(nameof(MediaEffectModel.StartPosition)) });
            grid.Columns.Add(new DataGridTextColumn { Header = "End (0-1)", Binding = new Binding(nameof(MediaEffectModel.EndPosition)) });
            var choose = new Button { Content = "Choose File...", Margin = new Thickness(5) };
            choose.Click += (S, E) => (grid.SelectedItem as MediaEffectModel)?.SelectMediaFile();
            var buttons = new StackPanel {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right,
                Children = {
                    choose,
                    new Button { Content = "OK", Command = ApplicationCommands.Save, IsDefault = true, Margin = new Thickness(5), MinWidth = 70 },
                    new Button { Content = "Cancel", IsCancel = true, Margin = new Thickness(5), MinWidth = 70 }
                }
            };
            DockPanel.SetDock(buttons, Dock.Bottom);
            Content = new DockPanel { Children = { buttons, grid } };
            CommandBindings.AddRange(FileMenuItemModel.Commands);
        }
    }
}
