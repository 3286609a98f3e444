/*
 * Holds the shared game state in two kinds of storage. Some values live as attributes on the XML
 * root, which is saved under the settings name "Game"; the rest live in plain fields that raise
 * change notifications through SetValue. The root-attribute properties pass no attribute name to
 * GetFromRootAttribute or SetToRootAttribute, and NewElement creates one attribute named after
 * each of them. Other code reads and sets Instance directly; for example, the interface-profile
 * editor records WasGamePaused before it toggles the remote lock.
 */
using DigiPlatform;
using System;
using System.IO;
using System.Windows.Input;
using System.Xml.Linq;
using Transceiver;
using TriviaEngine.Abstract;
using TriviaEngine.Models;
using static EQL.InterfaceProfile;

namespace EQL.Properties
{
    /// <summary>
    /// Represents current information relating to how the program behaves based on what point the user is in the game.
    /// </summary>
    public class GameStatus : SettingsBase
    {
        static readonly XDocument _xdDefault =
            new XDocument(
                _XDocumentHeader,
                NewElement()
                );

        static readonly string _fileName = "Game";
        /// <summary>
        /// Static initializers run in textual order, so this line must stay below _xdDefault. That
        /// way the default document already exists when the instance is constructed.
        /// </summary>
        static readonly GameStatus _instance = new GameStatus();

        /// <summary>
        /// Gets the ONLY instance of the game settings.
        /// </summary>
        public static GameStatus Instance
        {
            get { return _instance; }
        }

        #region property overrides

        /// <summary>
        /// Gets the default <see cref="XDocument"/> used when creating or resetting a <see cref="GameStatus"/> file.
        /// </summary>
        protected override XDocument Default
        {
            get { return _xdDefault; }
        }

        /// <summary>
        /// Gets the name for which application settings are written.
        /// </summary>
        protected override string SettingsFileName
        {
            get { return _fileName; }
        }
        
        #endregion Property Overrides

        /// <summary>
        /// Initializes a new instance of the <see cref="GameStatus"/> class.
        /// </summary>
        public GameStatus() : base() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="GameStatus"/> class.
        /// </summary>
        /// <param name="source">
        /// An <see cref="XElement"/> to serve as the <see cref="Source"/> for this <see cref="GameStatus"/>.
        /// </param>
        public GameStatus(XElement source) : base(source) { }
        
        #region Instance Status

        public bool IsGameRunning
        {
            get { return GetFromRootAttribute<bool>(); }
            set { SetToRootAttribute(value); }
        }

        public TimeSpan TimeInRound
        {
            get { return GetFromRootAttribute<TimeSpan>(); }
            set { SetToRootAttribute(value); }
        }

        public FileInfo CurrentSkinSource
        {
            // Only the file name is stored, and the getter rejoins it to the interface-profile
            // directory. With the default value, this gives a FileInfo for a file named DEFAULT in
            // that directory, whether or not such a file exists.
            get { return new FileInfo(Path.Combine(InterfaceProfile.SourceDirectory.FullName, GetFromRootAttribute<string>())); }
            // Any directory part of the assigned path is dropped, so a file outside the
            // interface-profile directory would read back as a same-named file inside it.
            set { SetToRootAttribute(value.Name); }
        }

        public FileInfo CurrentMapSource
        {
            // This uses the same name-only scheme as CurrentSkinSource, rooted at
            // MediaEffectMap.SourceDirectory instead.
            get { return new FileInfo(Path.Combine(MediaEffectMap.SourceDirectory.FullName, GetFromRootAttribute<string>())); }
            set { SetToRootAttribute(value.Name); }
        }

        /// <summary>
        /// This flag and the ones that follow are kept in fields rather than root attributes, so
        /// the default document holds no values for them.
        /// </summary>
        bool _arePollsIn;

        public bool ArePollsIn
        {
            get { return _arePollsIn; }
            set { SetValue(ref _arePollsIn, value); }
        }
        bool _isPollingComplete;

        public bool IsPollingComplete
        {
            get { return _isPollingComplete; }
            set { SetValue(ref _isPollingComplete, value); }
        }
        bool _isPollTimerStarted;

        public bool IsPollTimerStarted
        {
            get { return _isPollTimerStarted; }
            set { SetValue(ref _isPollTimerStarted, value); }
        }
        bool _isGamePaused;
        TimeSpan _timeToAnswer = TimeSpan.Zero;

        public bool IsGamePaused
        {
            get { return _isGamePaused; }
            set { SetValue(ref _isGamePaused, value); }
        }

        public bool IsPlayerActive
        {
            // This value is derived from the current player rather than stored, which is why the
            // CurrentPlayer setter raises its change notification by hand.
            get { return _currentPlayer != null; }
        }
        bool _isQuestionComplete;

        public bool IsQuestionComplete
        {
            get { return _isQuestionComplete; }
            set { SetValue(ref _isQuestionComplete, value); }
        }
        bool _isWinnerDeclared;

        public bool IsWinnerDeclared
        {
            get { return _isWinnerDeclared; }
            set { SetValue(ref _isWinnerDeclared, value); }
        }
        bool _wasGamePaused;

        /// <summary>
        /// The interface-profile editor sets this to whether the remotes were locked or the game
        /// paused. It toggles the lock before and after editing only when this is false and a game
        /// is running.
        /// </summary>
        public bool WasGamePaused
        {
            get { return _wasGamePaused; }
            set { SetValue(ref _wasGamePaused, value); }
        }
        RemoteEventArgs _currentPlayer;

        public RemoteEventArgs CurrentPlayer
        {
            get { return _currentPlayer; }
            set
            {
                SetValue(ref _currentPlayer, value);
                OnPropertyChanged(nameof(IsPlayerActive));
                // This asks WPF to re-check every command's CanExecute, so commands that depend on
                // the current player update their enabled state.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        public TimeSpan TimeToAnswer
        {
            get { return _timeToAnswer; }
            set { SetValue(ref _timeToAnswer, value); }
        }

        #endregion Instance Status

        public static XElement NewElement()
        {
            return new XElement("Gameplay",
                                new XAttribute("IsGameRunning", bool.FalseString),
                                new XAttribute("TimeInRound", TimeSpan.Zero.Ticks.ToBase64String()),
                                new XAttribute("CurrentSkinSource", "DEFAULT"),
                                new XAttribute("CurrentMapSource", "DEFAULT"));
        }

        public static GameStatus New()
        {
            return new GameStatus();
        }

        public static GameStatus New(XElement source)
        {
            return new GameStatus(source);
        }
    }
}
