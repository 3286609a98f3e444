// Stand-in for the maker's DigiPlatform file menu model (not shipped with this program).
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using TriviaEngine.Models;

namespace DigiPlatform {
    /// <summary>
    /// Describes a settings file that the user edits in a window of its own.
    /// </summary>
    public class FileMenuItemModel {
        public bool CanCreateAndDelete { get; set; }
        public string Descriptor { get; set; }
        public DirectoryInfo SourceDirectory { get; set; }
        public ObservableCollection<FileSystemInfo> SourceFiles { get; set; }
        public XmlModel XmlModel { get; set; }
        public Window Window { get; set; }

        /// <summary>
        /// Save closes the editor that holds these bindings with DialogResult true.
        /// </summary>
        public static CommandBinding[] Commands => new[] {
            new CommandBinding(ApplicationCommands.Save, (S, E) => Window.GetWindow((DependencyObject) S).DialogResult = true)
        };

        /// <summary>
        /// Edits the model as it stands in a dialog: OK saves it, anything else reloads it. Selecting
        /// an item has already loaded it, so what was changed since, such as an effect mapped during
        /// play, is kept.
        /// TWindow is a Window; the constraint doesn't say so, since a WPF type there would keep the
        /// settings that own these models from loading where WPF doesn't.
        /// </summary>
        public static void Edit<TWindow>(FileMenuItemModel fileModel, XmlMenuItemModel menuModel) where TWindow : new() {
            fileModel.Window = (Window) (object) new TWindow();
            fileModel.Window.DataContext = fileModel.XmlModel;
            fileModel.Window.Title = $"{fileModel.Descriptor} : {menuModel.SelectedItem?.Name}";
            if (fileModel.Window.ShowDialog() == true) {
                fileModel.XmlModel.Save();
            }
            else {
                fileModel.XmlModel.Load();
            }
        }
    }
}
