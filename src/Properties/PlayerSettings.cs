using System.Collections.Generic;
using System.Linq;
using DigiPlatform;
using System.Xml.Linq;
using Transceiver;
using TriviaEngine.Models;
using TriviaEngine.Abstract;
using System;
using static EQL.Program;

namespace EQL.Properties
{
    using static Extensions;

    /// <summary>
    /// User settings management for all settings within the context of the parent program.
    /// </summary>
    public class PlayerSettings : DigiPlatform.SettingsBase
    {
        /// <summary>
        /// Runs after the static field initializers, so Instance already exists when the file model
        /// captures it.
        /// </summary>
        static PlayerSettings()
        {
            _fileModel =
                new FileMenuItemModel()
                {
                    CanCreateAndDelete = false,
                    Descriptor = "Player Settings",
                    XmlModel = Instance
                };
        }

        static readonly XDocument _xdDefault =
            new XDocument(
                _XDocumentHeader,
                NewElement()
                );

        static readonly string _settingsName = "Players";
        static readonly FileMenuItemModel _fileModel;
        /// <summary>
        /// Must stay below _xdDefault and _settingsName, since the constructor may need them.
        /// </summary>
        static readonly PlayerSettings _instance = New();

        /// <summary>
        /// Gets the ONLY instance of the player settings.
        /// </summary>
        public static PlayerSettings Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Gets the settings for the player that belongs to the user's current remote.
        /// </summary>
        public static PlayerModel Player
        {
            // Remote numbers start at 1 and the list at 0, so remote 1 is InGame[0]; throws when
            // no player is current or the remote number is beyond Count.
            get { return Instance.InGame[GameStatus.Instance.CurrentPlayer.Remote - 1]; }
        }

        /// <summary>
        /// RoutesAs is likewise a 1-based remote number mapped to a list index.
        /// </summary>
        public static PlayerModel RoutedPlayer
        {
            get { return Instance.InGame[Player.RoutesAs - 1]; }
        }

        #region static game catalogoues

        public static IEnumerable<PlayerModel> CorrectPlayers
        {
            get
            {
                // Ordered by response time, so the fastest correct answer comes first.
                // A player with no answer (None, which every response has as a flag) never scores.
                return Instance.InGame.Where(P => P.LastResponse != Button.None && Program.AudiencePolling.CorrectResponse.HasFlag(P.LastResponse))
                                      .OrderBy(P => P.LastResponseTime);
            }
        }
        public static IEnumerable<PlayerModel> IncorrectPlayers
        {
            get
            {
                return Instance.InGame.Where(P => !Program.AudiencePolling.CorrectResponse.HasFlag(P.LastResponse));
            }
        }

        public static IEnumerable<PlayerModel> UnresponsivePlayers
        {
            get
            {
                // The players who gave no answer; the poll marks them Incorrect.
                return Instance.InGame.Where(P => P.LastResponse == Button.None);
            }
        }

        /// <summary>
        /// Returns null, not an empty list, when nobody has scored, so callers must check for null.
        /// </summary>
        public static IEnumerable<PlayerModel> Winners
        {
            get
            {
                // Up to three scorers, highest score first, with ties broken by the earlier score
                // time; with only two scorers both are returned.
                if (!Instance.InGame.Any(P => P.Score > 0))
                    return null;

                else return Instance.InGame.Where(P => P.Score > 0)
                                     .OrderByDescending(P => P.Score)
                                                .ThenBy(P => P.LastScoreTime)
                                                     .ToList()
                                                        .GetRange(0, Math.Min(3, Instance.InGame.Count(P => P.Score > 0)));
            }
        }

        #endregion static game catalogoues

        /// <summary>
        /// Gets the model used to create, edit, or remove a <see cref="PlayerSettings"/> file.
        /// </summary>
        public static FileMenuItemModel FileModel
        {
            get { return _fileModel; }
        }

        #region property overrides

        /// <summary>
        /// Gets the default <see cref="XDocument"/> set to be the source of an instance
        /// when this <see cref="PlayerSettings"/> is created or reset.
        /// </summary>
        protected override XDocument Default
        {
            get { return _xdDefault; }
        }

        /// <summary>
        /// Gets the name for which the instance's <see cref="XDocument"/> source is saved.
        /// </summary>
        protected override string SettingsFileName
        {
            get { return _settingsName; }
        }

        /// <summary>
        /// Gets a <see cref="Action"/> that reads values from the initialized <see cref="XmlModel.Source"/>.
        /// </summary>
        public override Action ReadSource
        {
            get { return _ReadSource; }
        }

        /// <summary>
        /// Gets a <see cref="Action"/> that writes values to the initialized <see cref="XmlModel.Source"/>.
        /// </summary>
        public override Action WriteSource
        {
            get { return _WriteSource; }
        }

        #endregion property overrides

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerSettings"/> class.
        /// </summary>
        public PlayerSettings() : base()
        {
            // Subscribes this instance to the shared default sounds; the handler is never removed.
            PlayerSoundModel.DefaultSounds.Changed += _changed;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerSettings"/> class.
        /// </summary>
        /// <param name="source">
        /// An <see cref="XElement"/> to serve as the <see cref="XmlModel.Source"/> for this <see cref="PlayerSettings"/>.
        /// </param>
        public PlayerSettings(XElement source) : base(source)
        {
            PlayerSoundModel.DefaultSounds.Changed += _changed;
        }

        #endregion constructors

        private void _ReadSource()
        {
            // Each player model reads its own source right after the collection is built.
            Players = GetModelCollectionFromElement<PlayerModel>(nameof(Players)).ToList();
            Players.ForEach(Player => { Player.ReadSource?.Invoke(); });

            // Throws if the source has no Sounds element.
            PlayerSoundModel.DefaultSounds.ReadXml(_source.Root.Element("Sounds").CreateReader());
        }

        private void _WriteSource()
        {
            SetModelCollectionToElement(Players, nameof(Players));
            SetModelToElement(PlayerSoundModel.DefaultSounds, "Sounds");
        }

        #region Instance Settings

        #region WriteProperties

        public bool ShowButtons
        {
            get { return GetFromRootAttribute<bool>(); }
            set { SetToRootAttribute(value); }
        }
        /// <summary>
        /// Also announces InGame, since the in-game slice depends on Count.
        /// </summary>
        public int Count
        {
            get { return GetFromRootAttribute<int>(); }
            set
            {
                SetToRootAttribute(value);
                OnPropertyChanged(nameof(InGame));
            }
        }

        List<PlayerModel> _players;
        /// <summary>
        /// Gets the collection of settings for the available set of players
        /// </summary>
        public List<PlayerModel> Players
        {
            get { return _players; }

            // Moves the change handler from the old list to the new one so an old list no longer
            // reports changes; a null value throws.
            set
            {
                if (_players != null)
                {
                    foreach (var p in _players)
                    {
                        p.Changed -= _changed;
                    }
                }
                foreach (var np in value)
                {
                    np.Changed += _changed;
                }
                SetValue(ref _players, value);
            }
        }
        /// <summary>
        /// A fresh copy of the first Count players on every read; throws if Count exceeds the list
        /// size.
        /// </summary>
        public List<PlayerModel> InGame
        {
            get { return Players.GetRange(0, Count); }
        }

        #endregion WriteProperties

        #endregion instance settings

        private static XElement NewElement()
        {
            // Creates 50 player slots, of which the first five are in play by default; Count is
            // stored Base64-encoded.
            return new XElement("PlayerSettings",
                new XAttribute("ShowButtons", bool.FalseString),
                new XAttribute("Count", 5.ToBase64String()),
                PlayerSoundModel.NewElement(),
                new XElement("Players",
                    Enumerable.Range(1, 50)
                              .Select(PlayerModel.NewElement).ToArray()));
        }

        public static PlayerSettings New()
        {
            return new PlayerSettings();
        }

        public static PlayerSettings New(XElement source)
        {
            return new PlayerSettings(source);
        }
    }
}
