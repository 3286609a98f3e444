using System;
using DigiPlatform;
using System.Xml.Linq;
using TriviaEngine.Models;
using TriviaEngine;
using TriviaEngine.Abstract;
using System.Windows;

namespace EQL.Properties
{
    using static System.Xml.Linq.Extensions;

    /// <summary>
    /// User settings management for all settings within the context of the parent program.
    /// </summary>
    public class GameSettings : DigiPlatform.SettingsBase
    {
        /// <summary>
        /// Runs after the static field initializers below, so Instance is already built when the
        /// file model captures it.
        /// </summary>
        static GameSettings()
        {
            _fileModel =
                new FileMenuItemModel()
                {
                    CanCreateAndDelete = false,
                    Descriptor = "Game Settings",
                    XmlModel = Instance
                };
        }

        static readonly string _fileName = "Settings";
        static readonly FileMenuItemModel _fileModel;

        /// <summary>
        /// Built once and shared as the template for every new or reset settings file.
        /// </summary>
        static readonly XDocument _xdDefault =
            new XDocument(
                _XDocumentHeader,
                NewElement()
                );

        /// <summary>
        /// Declared after the fields it depends on; static initializers run in textual order, so
        /// moving it above _xdDefault would let the constructor see a null default.
        /// </summary>
        static readonly GameSettings _instance = new GameSettings();

        /// <summary>
        /// Gets the ONLY instance of the game settings.
        /// </summary>
        public static GameSettings Instance
        {
            get { return _instance; }
        }

        #region FileModel
        /// <summary>
        /// Gets the model used to create or edit a <see cref="GameSettings"/> file.
        /// </summary>
        public static FileMenuItemModel FileModel
        {
            get { return _fileModel; }
        }

        #endregion FileModel

        #region property overrides

        /// <summary>
        /// Gets the default <see cref="XDocument"/> used when creating or resetting a <see cref="GameSettings"/> file.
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

        #endregion Property Overrides

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GameSettings"/> class.
        /// </summary>
        public GameSettings() : base() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="GameSettings"/> class.
        /// </summary>
        /// <param name="source">
        /// An <see cref="XElement"/> to serve as the <see cref="Source"/> for this <see cref="GameSettings"/>.
        /// </param>
        public GameSettings(XElement source) : base(source) { }

        #endregion Constructors

        #region Instance Settings

        #region WriteProperties

        /// <summary>
        /// Each root-attribute property reads and writes the attribute named after the property
        /// itself, so the names here must match those in NewElement.
        /// </summary>
        public bool WinnerOnNewGame
        {
            get { return GetFromRootAttribute<bool>(); }
            set { SetToRootAttribute(value); }
        }

        /// <summary>
        /// Stored as a Base64 string of the tick count, not as readable text; the default is a
        /// zero-length round.
        /// </summary>
        public TimeSpan RoundDuration
        {
            get { return GetFromRootAttribute<TimeSpan>(); }
            set { SetToRootAttribute(value); }
        }

        LEDModel _ledSettings;

        public LEDModel LEDSettings
        {
            get { return _ledSettings; }
            private set { SetValue(ref _ledSettings, value); }
        }
        ScoreSettings _scoring;

        public ScoreSettings Scoring
        {
            get { return _scoring; }
            private set { SetValue(ref _scoring, value); }
        }

        #endregion WriteProperties

        #endregion

        /// <summary>
        /// Fills the child models from their elements; the element names must match NewElement or
        /// the lookups miss.
        /// </summary>
        private void _ReadSource()
        {
            LEDSettings = GetModelFromElement<LEDModel>(nameof(LEDSettings));
            Scoring = GetModelFromElement<ScoreSettings>(nameof(Scoring));
        }

        /// <summary>
        /// Writes the child models back under the same element names that reading uses.
        /// </summary>
        private void _WriteSource()
        {
            SetModelToElement(LEDSettings, nameof(LEDSettings));
            SetModelToElement(Scoring, nameof(Scoring));
        }

        /// <summary>
        /// Produces the default root; the RoundDuration attribute must use the same Base64 tick
        /// encoding the getter expects.
        /// </summary>
        internal static XElement NewElement()
        {
            return new XElement("GameSettings",
                                new XAttribute("WinnerOnNewGame", bool.TrueString),
                                new XAttribute("RoundDuration", TimeSpan.FromMinutes(0).Ticks.ToBase64String()),
                                LEDModel.NewElement(),
                                ScoreSettings.NewElement("Scoring")
                                );
        }

        public static GameSettings New()
        {
            return new GameSettings();
        }

        public static GameSettings New(XElement source)
        {
            return new GameSettings(source);
        }
    }
}
