// Stand-in for the maker's TriviaEngine game models (not shipped with this program),
// written from what this program calls.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Xml.Linq;
using DigiPlatform;
using Transceiver;
using TriviaEngine.Abstract;

namespace TriviaEngine.Models {
    /// <summary>
    /// The player panel's names stand for the program's: Reading for Idle, Waiting for Incorrect
    /// and Ignored for Locked.
    /// </summary>
    public enum PlayerState {
        Idle,
        Reading = Idle,
        Active,
        Correct,
        Incorrect,
        Waiting = Incorrect,
        Locked,
        Ignored = Locked
    }

    public enum GameMode {
        Regular,
        Audience,
        WipingOut
    }

    /// <summary>
    /// The answers that an audience poll takes, and the one that is correct.
    /// </summary>
    public class AudiencePollModel : INotifyPropertyChanged {
        Button _validResponses = Button.A | Button.B | Button.C | Button.D;
        Button _correctResponse = Button.None;

        public event PropertyChangedEventHandler PropertyChanged;

        public Button ValidResponses {
            get => _validResponses;
            set => _SetValue(ref _validResponses, value);
        }

        public Button CorrectResponse {
            get => _correctResponse;
            set => _SetValue(ref _correctResponse, value);
        }

        void _SetValue(ref Button field, Button value, [CallerMemberName] string propertyName = null) {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// A player: the name, score and remote routing are kept; the rest lives for the session.
    /// </summary>
    public class PlayerModel : XmlModel {
        static readonly XDocument _default = new XDocument(NewElement(1));
        PlayerState _state;
        Button _lastResponse;
        DateTime _lastResponseTime;
        DateTime _lastScoreTime;

        public PlayerModel(XElement source) : base(source) { }

        protected override XDocument Default => _default;

        /// <summary>
        /// Whether players' sounds are played.
        /// </summary>
        public static bool UsesSoundModel { get; set; }

        public string Name {
            get => GetFromRootAttribute<string>();
            set => SetToRootAttribute(value);
        }

        /// <summary>
        /// Every change stamps <see cref="LastScoreTime"/>; setting the same score changes nothing.
        /// </summary>
        public int Score {
            get => GetFromRootAttribute<int>();
            set {
                if (value != Score) {
                    SetToRootAttribute(value);
                    LastScoreTime = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// The 1-based number of the player whose remote this player's remote acts as.
        /// </summary>
        public int RoutesAs {
            get => GetFromRootAttribute<int>();
            set => SetToRootAttribute(value);
        }

        public PlayerState State {
            get => _state;
            set => SetValue(ref _state, value);
        }

        /// <summary>
        /// Every change stamps <see cref="LastResponseTime"/>; setting the same answer changes nothing.
        /// </summary>
        public Button LastResponse {
            get => _lastResponse;
            set {
                if (value != _lastResponse) {
                    SetValue(ref _lastResponse, value);
                    LastResponseTime = DateTime.Now;
                }
            }
        }

        public DateTime LastResponseTime {
            get => _lastResponseTime;
            private set => SetValue(ref _lastResponseTime, value);
        }

        public DateTime LastScoreTime {
            get => _lastScoreTime;
            private set => SetValue(ref _lastScoreTime, value);
        }

        public PlayerSoundModel Sounds => PlayerSoundModel.DefaultSounds;

        public Task WSyncName(int index) => Wireless.CallCommand("SetName", index.ToString(), Name);

        public Task WSyncScore(int index) => Wireless.CallCommand("SetScore", index.ToString(), Score.ToString());

        public async Task WSyncAll(int index) {
            await WSyncName(index);
            await WSyncScore(index);
        }

        public static XElement NewElement(int number) =>
            new XElement("Player",
                new XAttribute(nameof(Name), $"Player {number}"),
                new XAttribute(nameof(Score), 0.ToBase64String()),
                new XAttribute(nameof(RoutesAs), number.ToBase64String()));
    }

    /// <summary>
    /// The players' sounds by name: RingIn, Correct, Incorrect and TimeOver.
    /// </summary>
    public class PlayerSoundModel : SoundModelBase {
        static readonly XDocument _default = new XDocument(NewElement());

        public PlayerSoundModel() : base() { }

        public PlayerSoundModel(XElement source) : base(source) { }

        public static PlayerSoundModel DefaultSounds { get; } = new PlayerSoundModel();

        protected override XDocument Default => _default;

        public override FileInfo this[string name] {
            get => new FileInfo(Path.Combine(SoundPath.FullName, Source.Attribute(name).Value));
            set {
                Source.SetAttributeValue(name, value.FullName);
                OnPropertyChanged("Item[]");
            }
        }

        public void PlaySound(string name) {
            if (PlayerModel.UsesSoundModel) {
                PlaySound(this[name]);
            }
        }

        public static XElement NewElement() =>
            new XElement("Sounds",
                new[] { "RingIn", "Correct", "Incorrect", "TimeOver" }.Select(name => new XAttribute(name, name + ".wav")));
    }

    public class ScoreSettings : XmlModel {
        static readonly XDocument _default = new XDocument(NewElement(nameof(ScoreSettings)));

        public ScoreSettings(XElement source) : base(source) { }

        protected override XDocument Default => _default;

        public GameMode GameMode {
            get => GetFromRootAttribute<GameMode>();
            set => SetToRootAttribute(value);
        }

        public TimeSpan ResponseTime {
            get => GetFromRootAttribute<TimeSpan>();
            set => SetToRootAttribute(value);
        }

        public int PointsPerAnswer {
            get => GetFromRootAttribute<int>();
            set => SetToRootAttribute(value);
        }

        public bool PenalizeTimeOver {
            get => GetFromRootAttribute<bool>();
            set => SetToRootAttribute(value);
        }

        public bool PenalizeWrongAnswers {
            get => GetFromRootAttribute<bool>();
            set => SetToRootAttribute(value);
        }

        public bool UseTelescopicScoring {
            get => GetFromRootAttribute<bool>();
            set => SetToRootAttribute(value);
        }

        public int PointsPerRung {
            get => GetFromRootAttribute<int>();
            set => SetToRootAttribute(value);
        }

        public int LastRungValue {
            get => GetFromRootAttribute<int>();
            set => SetToRootAttribute(value);
        }

        public int PointsToWin {
            get => GetFromRootAttribute<int>();
            set => SetToRootAttribute(value);
        }

        public static XElement NewElement(string name) =>
            new XElement(name,
                new XAttribute(nameof(GameMode), GameMode.Regular),
                new XAttribute(nameof(ResponseTime), TimeSpan.FromSeconds(10).Ticks.ToBase64String()),
                new XAttribute(nameof(PointsPerAnswer), 10.ToBase64String()),
                new XAttribute(nameof(PenalizeTimeOver), bool.FalseString),
                new XAttribute(nameof(PenalizeWrongAnswers), bool.FalseString),
                new XAttribute(nameof(UseTelescopicScoring), bool.FalseString),
                new XAttribute(nameof(PointsPerRung), 2.ToBase64String()),
                new XAttribute(nameof(LastRungValue), 2.ToBase64String()),
                new XAttribute(nameof(PointsToWin), 0.ToBase64String()));
    }

    /// <summary>
    /// The remotes' light for each moment of play.
    /// </summary>
    public class LEDModel : XmlModel {
        static readonly XDocument _default = new XDocument(NewElement());

        public LEDModel(XElement source) : base(source) { }

        protected override XDocument Default => _default;

        public LEDState Idle {
            get => GetFromRootAttribute<LEDState>();
            set => SetToRootAttribute(value);
        }

        public LEDState Active {
            get => GetFromRootAttribute<LEDState>();
            set => SetToRootAttribute(value);
        }

        public LEDState Correct {
            get => GetFromRootAttribute<LEDState>();
            set => SetToRootAttribute(value);
        }

        public LEDState Incorrect {
            get => GetFromRootAttribute<LEDState>();
            set => SetToRootAttribute(value);
        }

        public static XElement NewElement() =>
            new XElement("LEDSettings",
                new XAttribute(nameof(Idle), LEDState.Blue),
                new XAttribute(nameof(Active), LEDState.Yellow),
                new XAttribute(nameof(Correct), LEDState.Green),
                new XAttribute(nameof(Incorrect), LEDState.Red));
    }

    /// <summary>
    /// A menu of the source files in a directory; selecting one hands it to the model's handler.
    /// </summary>
    public class XmlMenuItemModel : INotifyPropertyChanged {
        EventHandler<FileSystemInfo> _sourceChanged;
        XmlModel _model;
        FileSystemInfo _selectedItem;

        public event PropertyChangedEventHandler PropertyChanged;

        public Action CreateAction { get; set; }
        public Action EditAction { get; set; }
        public string DescriptorText { get; set; }
        public DirectoryInfo SourceDirectory { get; set; }
        public ObservableCollection<FileSystemInfo> Items { get; set; }

        public FileSystemInfo SelectedItem {
            get => _selectedItem;
            set {
                _selectedItem = value;
                _sourceChanged?.Invoke(_model, value);
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedItem)));
            }
        }

        /// <summary>
        /// Selects the item of that name, or that file in the source directory where there is none,
        /// so the model always has a source file.
        /// </summary>
        public static void InitializeModel(XmlMenuItemModel menu, EventHandler<FileSystemInfo> sourceChanged, XmlModel model, string currentName) {
            menu._sourceChanged = sourceChanged;
            menu._model = model;
            var item = menu.Items.FirstOrDefault(i => i.Name == currentName);
            if (item == null) {
                menu.Items.Add(item = new FileInfo(Path.Combine(menu.SourceDirectory.FullName, currentName)));
            }
            menu.SelectedItem = item;
        }
    }
}
