using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DigiPlatform;
using System.Windows.Media;
using System.Windows;
using TriviaEngine.Models;
using Transceiver;
using TriviaEngine.Abstract;
using EQL.Properties;

using static System.Windows.Media.Colors;
using static TriviaEngine.Dialogues;
using static TriviaEngine.Extensions;
using static TriviaEngine.Windows.InputDialog;

namespace EQL
{
    /// <summary>
    /// Represents settings relating to how the game interface is displayed
    /// </summary>
    public class InterfaceProfile : XmlModel
    {
        /// <summary>
        /// Built once and shared as the template for every new or reset profile.
        /// </summary>
        static readonly XDocument _xdDefault =
            new XDocument(
                _XDocumentHeader,
                NewElement()
                );

        /// <summary>
        /// Built before SourceDirectory, SourceFiles and _fileModel, which follow in textual order.
        /// </summary>
        static readonly InterfaceProfile _instance = New();
        #region source catalouges

        /// <summary>
        /// Gets the directory that contains the source files.
        /// </summary>
        public static DirectoryInfo SourceDirectory { get; } = DigiApp.MyDocumentsDirectory.CreateSubdirectory("Interface Profiles");

        /// <summary>
        /// Gets the collection of source files.
        /// </summary>
        public static ObservableCollection<FileSystemInfo> SourceFiles { get; } = new ObservableCollection<FileSystemInfo>(SourceDirectory.GetFiles());

        #endregion

        /// <summary>
        /// Gets the handler that applies a newly selected source file to the instance.
        /// </summary>
        public static EventHandler<FileSystemInfo> SkinSourceChanged
        {
            get { return _sourceChanged; }
        }

        /// <summary>
        /// Passing something other than a FileInfo gives null, which leaves the current source
        /// unchanged.
        /// </summary>
        static readonly EventHandler<FileSystemInfo> _sourceChanged =
            (S, E) =>
            {
                _OnSourceChanged(E as FileInfo);
            };

        /// <summary>
        /// Declared after the instance, directory and file list it refers to; moving it above them
        /// would capture nulls.
        /// </summary>
        static readonly FileMenuItemModel _fileModel =
            new FileMenuItemModel()
            {
                CanCreateAndDelete = true,
                Descriptor = "Interface Profile",
                SourceDirectory = SourceDirectory,
                SourceFiles = SourceFiles,
                XmlModel = Instance
            };

        /// <summary>
        /// Depends on _fileModel for its descriptor, so it must stay below it.
        /// </summary>
        static readonly XmlMenuItemModel _menuModel =
            new XmlMenuItemModel()
            {
                CreateAction = _CreateInterfaceProfile,
                DescriptorText = _fileModel.Descriptor,
                EditAction = _EditInterfaceProfile,
                SourceDirectory = SourceDirectory,
                Items = SourceFiles
            };
        /// <summary>
        /// Gets the single instance of the <see cref="InterfaceProfile"/>.
        /// </summary>
        public static InterfaceProfile Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Gets the model used to create, or edit an <see cref="InterfaceProfile"/> object.
        /// </summary>
        public static FileMenuItemModel FileModel
        {
            get { return _fileModel; }
        }

        /// <summary>
        /// Gets the model used to assigned menu items to an <see cref="InterfaceProfile"/> object.
        /// </summary>
        public static XmlMenuItemModel MenuModel
        {
            get { return _menuModel; }
        }

        /// <summary>
        /// Gets the default <see cref="XDocument"/> used when creating or resetting a <see cref="InterfaceProfile"/> source object
        /// </summary>
        protected override XDocument Default
        {
            get { return _xdDefault; }
        }

        #region property Overrides

        /// <summary>
        /// Gets a <see cref="Action"/> that reads values from the initialized <see cref="Source"/>.
        /// </summary>
        public override Action ReadSource
        {
            get { return _ReadSource; }
        }

        /// <summary>
        /// Gets a <see cref="Action"/> that writes values to the initialized <see cref="Source"/>.
        /// </summary>
        public override Action WriteSource
        {
            get { return _WriteSource; }
        }
        #endregion property overrides

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="InterfaceProfile"/> class.
        /// </summary>
        public InterfaceProfile() : base() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="InterfaceProfile"/> class.
        /// </summary>
        /// <param name="source">
        /// An <see cref="XElement"/> to serve as the <see cref="Source"/> for this <see cref="InterfaceProfile"/>.</param>
        public InterfaceProfile(XElement source) : base(source) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="InterfaceProfile"/> class.
        /// </summary>
        /// <param name="sourceFile">
        /// A <see cref="FileInfo"/> containing the source <see cref="XElement"/> for this <see cref="InterfaceProfile"/>.</param>
        public InterfaceProfile(FileInfo sourceFile) : base(sourceFile)
        {
            
        }

        #endregion Constructors
        private void _ReadSource()
        {
            #region Read

            Border = GetModelFromElement<BorderModel>(nameof(Border));
            Background = GetModelFromElement<BrushModel>(nameof(Background));
            Text = GetModelFromElement<TextModel>(nameof(Text));
            #endregion Read
        }

        private void _WriteSource()
        {
            #region Write

            SetModelToElement(Border, nameof(Border));
            SetModelToElement(Background, nameof(Background));
            SetModelToElement(Text, nameof(Text));

            #endregion write
        }

        BorderModel _borderSettings;

        public BorderModel Border
        {
            get { return _borderSettings; }
            private set { SetValue(ref _borderSettings, value); }
        }
        BrushModel _background;

        public BrushModel Background
        {
            get { return _background; }
            set { SetValue(ref _background, value); }
        }
        TextModel _textSettings;

        public TextModel Text
        {
            get { return _textSettings; }
            set { SetValue(ref _textSettings, value); }
        }

        internal static XElement NewElement()
        {
            return new XElement(
                        "InterfaceProfile",

                        BorderModel.NewElement(),

                        BrushModel.NewElement(
                            "Background",
                            new LinearGradientBrush(
                                    White,
                                    Black,
                                    new Point(0, 0),
                                    new Point(1, 1)
                                )
                            ),

                        TextModel.NewElement("Text")
                        );
        }

        internal static InterfaceProfile New()
        {
            return new InterfaceProfile();
        }

        internal static InterfaceProfile New(XElement source)
        {
            return new InterfaceProfile(source);
        }

        internal static InterfaceProfile New(FileInfo sourceFile)
        {
            return new InterfaceProfile(sourceFile);
        }

        /// <summary>
        /// A null source keeps the current file.
        /// </summary>
        internal static void _OnSourceChanged(FileInfo newSource)
        {
            Instance.SourceFile = newSource ?? Instance.SourceFile;
        }

        /// <summary>
        /// Records whether the game was already paused or the remotes locked, so the toggles before
        /// and after the editor run only when this method did the locking, and the game state ends
        /// as it began.
        /// </summary>
        private static void _EditInterfaceProfile()
        {
            GameStatus.Instance.WasGamePaused = Wireless.AreRemotesLocked || GameStatus.Instance.IsGamePaused;

            if (!GameStatus.Instance.WasGamePaused && GameStatus.Instance.IsGameRunning)
                Program._ToggleLock();

            FileMenuItemModel.Edit<InterfaceProfileEditor>(FileModel, MenuModel);

            if (!GameStatus.Instance.WasGamePaused && GameStatus.Instance.IsGameRunning)
                Program._ToggleLock();
        }

        /// <summary>
        /// A blank name cancels; a name whose file already exists reports an error and asks again
        /// by calling itself.
        /// </summary>
        private static void _CreateInterfaceProfile()
        {
            string name;
            if (string.IsNullOrEmpty(name = GetInput("New Interface Profile...", "Name New Interface Profile : ")))
            {
                Message("Interface Profile Creation Cancelled : Cancelled By User", "Operation Cancelled");
                return;
            }

            // The name is made file-safe before building the path, so the file name can differ
            // from what was typed.
            var file = new FileInfo(Path.Combine(SourceDirectory.FullName, name.ToFileSafeString()));

            if (file.Exists)
            {
                Error(string.Format("Error : Attempted to create {0};\r\nAn Interface Profile by that name already exists.", name), "Please Try Again...");
                _CreateInterfaceProfile();
                return;
            }

            // The new file is only listed and selected here; it is written to disk only if the
            // editor saves it.
            SourceFiles.Add(file);
            MenuModel.SelectedItem = file;
            _EditInterfaceProfile();
        }
    }
}
