using FentetorPlatform;
using Nito.AsyncEx;
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Schema;
using System.Xml.Serialization;
using TriviaEngine.Abstract;
using TriviaEngine.Models;
using TriviaEngine.Windows;
using TriviaEngine;
using Vlc.DotNet.Core.Interops.Signatures;
using Vlc.DotNet.Core;
using Vlc.DotNet.Forms;
using Vlc.DotNet.Wpf;
using Transceiver;
using EQL.Properties;
using EQL.Windows;

namespace EQL {
    public class Program : FentetorApp, System.Windows.Markup.IComponentConnector  {
        private static bool _wasPlaying = false;
        private static readonly AudiencePollModel _audiencePolling;
        private static readonly FileInfo _winner;
        private static DispatcherTimer _responseTimer;
        private static DispatcherTimer _roundTimer;
        private static readonly Vlc.DotNet.Wpf.VlcControl _mainParent;
        private static readonly Vlc.DotNet.Wpf.VlcControl _secondaryParent;
        private static readonly Task _timerTask;
        private static Task _mainMediaChangingTask;
        private static Task _secondaryMediaChangingTask;
        private static VisualBrush _gameFieldBrush;
        private static MediaEffectModel _mediaEffect;
        private static InvokableCommand _setCorrectResponse;
        private static readonly DispatcherTimer _repeatBonusOrPenaltyTimer;
        private static int _lastBonusOrPenalty = 0;
        private static TimeSpan _bonusRepeatTime = System.TimeSpan.Zero;
        private static readonly InvokableCommand _correct;
        private static readonly InvokableCommand _incorrect;
        private static readonly InvokableCommand _pass;
        private static readonly InvokableCommand _pollOrNext;
        private static readonly InvokableCommand _setName;
        private static readonly InvokableCommand _ringIn;
        private static readonly InvokableCommand _setScore;
        private static readonly InvokableCommand _editGameSettings;
        private static readonly InvokableCommand _editPlayerSettings;
        private static readonly InvokableCommand _resetNames;
        private static readonly InvokableCommand _toggleNames;
        private static readonly InvokableCommand _lock;
        private static readonly InvokableCommand _newGame;
        private static readonly InvokableCommand _quitGame;
        private static readonly InvokableCommand _selectPlayer;
        private static readonly InvokableCommand _callMediaEffect;

        static Program() {
            try {
                _audiencePolling =
                    new AudiencePollModel();
                _timerTask = Task.Run(() => {
                    _roundTimer = new DispatcherTimer(
                        TimeSpan.FromSeconds(1),
                        DispatcherPriority.Normal,
                        (S, E) => {
                            if (GameStatus.Instance.TimeInRound > TimeSpan.Zero) {
                                GameStatus.Instance.TimeInRound -= _roundTimer.Interval;
                            }
                            else {
                                _roundTimer.Stop();
                                _responseTimer.Stop();
                            }
                        },
                        Dispatcher.CurrentDispatcher
                    ) {
                        IsEnabled = false
                    };

                    _responseTimer = new DispatcherTimer(
                        TimeSpan.FromMilliseconds(100),
                        DispatcherPriority.Normal,
                        async (S, E) => {
                            if (GameStatus.Instance.TimeToAnswer > TimeSpan.Zero) {
                                GameStatus.Instance.TimeToAnswer -= _responseTimer.Interval;
                            }
                            else {
                                _responseTimer.Stop();
                                if (GameSettings.Instance.Scoring.GameMode == GameMode.Regular) {
                                    await FentetorApp.Current.Invoke(_Incorrect, true);
                                }
                                else {
                                    GameStatus.Instance.ArePollsIn = true;
                                }
                            }
                        },
                        Dispatcher.CurrentDispatcher
                    ) {
                        IsEnabled = false
                    };

                    Dispatcher.Run();
                });
                _mainParent =
                    new Vlc.DotNet.Wpf.VlcControl {
                        Visibility = Visibility.Hidden
                    };
                _secondaryParent =
                    new Vlc.DotNet.Wpf.VlcControl() {
                        Visibility = Visibility.Hidden
                    };
                _repeatBonusOrPenaltyTimer = new DispatcherTimer(
                    TimeSpan.FromMilliseconds(100),
                    DispatcherPriority.Normal,
                    async (S, E) => await FentetorApp.Current.Invoke(
                        () => BonusRepeatTime -= RepeatBonusOrPenaltyTimer.Interval
                    ),
                    Dispatcher.CurrentDispatcher
                ) {
                    IsEnabled = false
                };
                _winner = new FileInfo(
                    Path.Combine(
                        SoundModelBase.SoundPath.FullName, "winner.wav"
                    )
                );

                _lock = new InvokableCommand(_ToggleLock);
                _lock.CanRun += _CanLock;
                _lock.AddKeyBinding(Key.L);

                _newGame = new InvokableCommand(_ConfirmNewGame);
                _newGame.CanRun += _CanStartNewGame;
                _newGame.AddKeyBinding(Key.G);

                _quitGame = new InvokableCommand(_QuitGame);
                _quitGame.AddKeyBinding(Key.Q);

                _selectPlayer = new InvokableCommand(args => _SelectPlayer((int)args));

                for (int i = 1; i <= 9; i++) {
                    _selectPlayer.AddKeyBinding(Key.D0 + i, i);
                    _selectPlayer.AddKeyBinding(Key.NumPad0 + i, i);
                }
                _selectPlayer.AddKeyBinding(Key.D0, 10);
                _selectPlayer.AddKeyBinding(Key.NumPad0, 10);

                _callMediaEffect = new InvokableCommand(args => _CallMediaEffect((Key)args));

                foreach (Key key in Enum.GetValues(typeof(Key)).Cast<Key>()) {
                    if (!MediaEffectMap.ReservedKeys.Contains(key)) {
                        _callMediaEffect.AddKeyBinding(key, key);
                    }
                }

                _correct = new InvokableCommand(_Correct);
                _correct.AddKeyBinding(Key.Y);
                _correct.CanRun += _CanMarkPlayerResponse;

                _incorrect = new InvokableCommand(args => _Incorrect((bool) args));
                _incorrect.AddKeyBinding(Key.N, false);
                _incorrect.CanRun += _CanMarkPlayerResponse;

                _pass = new InvokableCommand(_Pass);
                _pass.AddKeyBinding(Key.P);
                _pass.CanRun += _CanMarkPlayerResponse;

                _setCorrectResponse =
                    new InvokableCommand(args => _SetCorrectResponse((Button) args));

                for (char c = 'A'; c <= 'D'; c++) {
                    _setCorrectResponse.AddKeyBinding(
                        (Key) Enum.Parse(typeof(Key), c.ToString()),
                        (Button) Enum.Parse(typeof(Button), c.ToString())
                    );
                }

                _pollOrNext = new InvokableCommand(_PollOrNext);
                _pollOrNext.CanRun += _CanPollOrNext;
                _pollOrNext.AddKeyBinding(Key.X);

                _ringIn = new InvokableCommand(args =>
                     _RingIn(
                         (args as object[]).First() as PlayerModel,
                         (Button) (args as object[]).Last()
                     )
                );

                _setName = new InvokableCommand(
                    args => _SetName(args as PlayerModel)
                );
                _setScore = new InvokableCommand(
                    args => _SetScore(args as PlayerModel)
                );
                _resetNames = new InvokableCommand(_ResetNames);
                _toggleNames = new InvokableCommand(_ToggleNames);
                _editPlayerSettings = new InvokableCommand(_EditPlayerSettings);
                _editGameSettings = new InvokableCommand(_EditGameSettings);

                MainPlayer.VlcLibDirectoryNeeded += (S, E) =>
                    E.VlcLibDirectory = new DirectoryInfo(Path.Combine(
                        Environment.GetFolderPath(Environment.Is64BitOperatingSystem ? Environment.SpecialFolder.CommonProgramFilesX86 : Environment.SpecialFolder.CommonProgramFiles),
                        @"MelleLix\Vlc\x86"
                    ));
                SecondaryPlayer.VlcLibDirectoryNeeded += (S, E) =>
                    E.VlcLibDirectory = new DirectoryInfo(Path.Combine(
                        Environment.GetFolderPath(Environment.Is64BitOperatingSystem ? Environment.SpecialFolder.CommonProgramFilesX86 : Environment.SpecialFolder.CommonProgramFiles),
                        @"MelleLix\Vlc\x86"
                    ));

                MainPlayer.TimeChanged += async (S, E) => await FentetorApp.Current.Invoke(() => {
                    if (MediaPosition < MediaEffect.StartPosition) {
                        MediaPosition = MediaEffect.StartPosition;
                    }
                    else if (MediaPosition >= MediaEffect.EndPosition) {
                        _StopMedia();
                    }
                });
                MainPlayer.MediaChanged += (S, E) => _mainMediaChangingTask = _MainMediaChanged();
                SecondaryPlayer.MediaChanged += (S, E) => _secondaryMediaChangingTask = _SecondaryMediaChanged();

                MainPlayer.EndInit();
                SecondaryPlayer.EndInit();

                Wireless.ButtonPressed += async E => await FentetorApp.Current.Invoke(async e => {
                    if (PlayerSettings.Instance.Players[e.Remote - 1].RoutesAs > PlayerSettings.Instance.Count) {
                        return;
                    }
                    else if (Wireless.IsLocked(PlayerSettings.Instance.Players[e.Remote - 1].RoutesAs)) {
                        _LockedFeedbackResponse(e);
                        return;
                    }
                    else if (GameStatus.Instance.IsGameRunning && !GameStatus.Instance.IsGamePaused) {
                        if (GameSettings.Instance.Scoring.GameMode == GameMode.Audience || (!GameStatus.Instance.IsQuestionComplete && !GameStatus.Instance.IsPlayerActive)) {
                            switch (GameSettings.Instance.Scoring.GameMode) {
                                case GameMode.Regular: {
                                    if (_wasPlaying) {
                                        _PauseMedia();
                                    }

                                    GameStatus.Instance.CurrentPlayer = e;
                                    Wireless.AreRemotesLocked = true;
                                    PlayerSettings.RoutedPlayer.State = PlayerState.Active;
                                    PlayerSettings.Player.Sounds.PlaySound("RingIn");
                                    await Task.Delay(50);
                                    await Wireless.CallCommand("RingIn", (PlayerSettings.Player.RoutesAs - 1).ToString(), e.Button.ToString());
                                    _responseTimer.IsEnabled =
                                        (GameStatus.Instance.TimeToAnswer = GameSettings.Instance.Scoring.ResponseTime) > TimeSpan.Zero;
                                    break;
                                }
                                case GameMode.Audience: {
                                    if (AudiencePolling.ValidResponses.HasFlag(e.Button)) {
                                        if (!GameStatus.Instance.IsPollTimerStarted && !_responseTimer.IsEnabled) {
                                            if ((GameStatus.Instance.TimeToAnswer =
                                                    GameSettings.Instance.Scoring.ResponseTime
                                            ) > TimeSpan.Zero) {
                                                _responseTimer.IsEnabled =
                                                    GameStatus.Instance.IsPollTimerStarted = true;
                                            }
                                        }
                                        if (GameSettings.Instance.Scoring.ResponseTime == TimeSpan.Zero || GameStatus.Instance.TimeToAnswer > TimeSpan.Zero) {
                                            var P = PlayerSettings.Instance.InGame[
                                                PlayerSettings.Instance.InGame[e.Remote - 1].RoutesAs - 1
                                            ];

                                            await Wireless.CallCommand(
                                                "RingIn",
                                                (PlayerSettings.Instance.InGame[e.Remote - 1].RoutesAs - 1).ToString(),
                                                e.Button.ToString()
                                            );
                                            P.LastResponse = P.LastResponse == Button.None ?
                                                e.Button : P.LastResponse;
                                            P.State = PlayerState.Active;
                                        }
                                        GameStatus.Instance.ArePollsIn = PlayerSettings.Instance.InGame.All(
                                            p => p.LastResponse != Button.None
                                        );

                                        if (GameStatus.Instance.ArePollsIn && _wasPlaying) {
                                            _StopMedia();
                                        }
                                    }
                                    break;
                                }
                            }
                            await Wireless.SetLED(GameSettings.Instance.LEDSettings.Active, e.Remote);
                        }
                        else {
                            _LockedFeedbackResponse(e);
                        }
                    }
                    else if (!GameStatus.Instance.IsGamePaused) {
                        _LockedFeedbackResponse(e);
                    }
                }, E);
                Wireless.LockedFeedback += async E =>
                    await FentetorApp.Current.Invoke(_LockedFeedbackResponse, E);
                XmlMenuItemModel.InitializeModel(
                    InterfaceProfile.MenuModel,
                    InterfaceProfile.SkinSourceChanged,
                    InterfaceProfile.Instance,
                    GameStatus.Instance.CurrentSkinSource.Name
                );
                XmlMenuItemModel.InitializeModel(
                    MediaEffectMap.MenuModel,
                    MediaEffectMap.MediaEffectsSourceChanged,
                    MediaEffectMap.Instance,
                    GameStatus.Instance.CurrentMapSource.Name
                );

                var editMediaEffects = MediaEffectMap.MenuModel.EditAction;
                MediaEffectMap.MenuModel.EditAction = () => {
                    GameStatus.Instance.WasGamePaused = Wireless.AreRemotesLocked || GameStatus.Instance.IsGamePaused;

                    if (!GameStatus.Instance.WasGamePaused && GameStatus.Instance.IsGameRunning) {
                        _ToggleLock();
                    }
                    editMediaEffects();
                    if (!GameStatus.Instance.WasGamePaused && GameStatus.Instance.IsGameRunning) {
                        _ToggleLock();
                    }
                };
            }
            catch (Exception E) { Exceptions.LogCrash(E); }
        }

        private static async void _LockedFeedbackResponse(RemoteEventArgs e) {
            if (e.Remote <= PlayerSettings.Instance.Players.Count) {
                await FentetorApp.Current.Invoke(async () => {
                    var P = PlayerSettings.Instance.Players[PlayerSettings.Instance.Players[e.Remote - 1].RoutesAs - 1];
                    if (P.State != PlayerState.Locked) {
                        var lastState = P.State;
                        P.State = PlayerState.Locked;
                        await Task.Delay(1000);
                        P.State = lastState;
                    }
                });
            }
        }

        public static async void StartUp() {
            await Wireless.SetLED(GameSettings.Instance.LEDSettings.Idle);
            if (Wireless.Exists && !Wireless.IsR3) {
                Wireless.UseWirelessComs = MessageBox.Show(
                    Application.Current.MainWindow,
                    "Are you using a V-Station system with Trivia Studio running on it?",
                    "Enable R4 Wireless Communication?",
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question
                ) == MessageBoxResult.Yes;
            }
            await Wireless.CallCommand("WComs", bool.TrueString);
            if (GameStatus.Instance.IsGameRunning) {
                if (Dialogues.ConfirmYesNo("It seems a game in progress was interrupted.\r\nWould you like to resume it?", "Resume Game?")) {
                    foreach (var i in Enumerable.Range(0, PlayerSettings.Instance.Players.Count)) {
                        await PlayerSettings.Instance.Players[i].WSyncAll(i);
                    }
                }
                else {
                    GameStatus.Instance.IsGameRunning = false;
                    GameStatus.Instance.TimeInRound = TimeSpan.Zero;
                    PlayerSettings.Instance.Players.ForEach(async PM => {
                        PM.Score = 0;
                        await PM.WSyncName(PlayerSettings.Instance.Players.IndexOf(PM));
                    });
                    GameStatus.Instance.Save();
                    PlayerSettings.Instance.Save();
                }
            }
            else {
                foreach (var i in Enumerable.Range(0, PlayerSettings.Instance.Players.Count)) {
                    await PlayerSettings.Instance.Players[i].WSyncName(i);
                }
            }
        }

        public static AudiencePollModel AudiencePolling =>
            _audiencePolling;

        public new static Program Instance =>
            FentetorApp.Current as Program;
        public static MediaEffectModel MediaEffect {
            get => _mediaEffect;
            set => Instance.SetValue(ref _mediaEffect, value);
        }
        public static Vlc.DotNet.Wpf.VlcControl MainParent => _mainParent;
        public static Vlc.DotNet.Wpf.VlcControl SecondaryParent => _secondaryParent;
        public static Vlc.DotNet.Forms.VlcControl MainPlayer => MainParent.MediaPlayer;
        public static Vlc.DotNet.Forms.VlcControl SecondaryPlayer => SecondaryParent.MediaPlayer;
        public static double MediaPosition {
            get => Math.Max(0.0, MainPlayer.Position);
            set => MainPlayer.Position = (float) value;
        }
        public static VisualBrush GameFieldBrush {
            get => _gameFieldBrush;
            set => Instance.SetValue(ref _gameFieldBrush, value);
        }
        private static void _SetCorrectResponse(Button b) {
            if (AudiencePolling.ValidResponses.HasFlag(b)) {
                AudiencePolling.CorrectResponse ^= b;
            }
        }
        public static InvokableCommand SetCorrectResponse =>
            _setCorrectResponse;

        public static DispatcherTimer RepeatBonusOrPenaltyTimer =>
            _repeatBonusOrPenaltyTimer;

        public static int LastBonusOrPenalty {
            get => _lastBonusOrPenalty;
            set => Instance.SetValue(ref _lastBonusOrPenalty, value);
        }
        public static TimeSpan BonusRepeatTime {
            get => _bonusRepeatTime;
            set => Instance.SetValue(ref _bonusRepeatTime, value,
                () => RepeatBonusOrPenaltyTimer.IsEnabled = value > System.TimeSpan.Zero
            );
        }
        private static async void _Correct() {
            PlayerModel
                activePlayer = PlayerSettings.Player,
                routedPlayer = PlayerSettings.RoutedPlayer;

            int routedPlayerID =
                GameStatus.Instance.CurrentPlayer.Remote;

            GameStatus.Instance.CurrentPlayer = null;

            if (_wasPlaying) {
                _StopMedia();
            }
            _responseTimer.IsEnabled = false;
            GameStatus.Instance.TimeToAnswer = TimeSpan.Zero;
            activePlayer.Sounds.PlaySound("Correct");

            await Wireless.SetLED(GameSettings.Instance.LEDSettings.Correct, routedPlayerID);

            routedPlayer.State = PlayerState.Correct;
            routedPlayer.Score += GameSettings.Instance.Scoring.PointsPerAnswer;

            Task.Delay(50).Wait();
            await Wireless.CallCommand("Correct", (activePlayer.RoutesAs - 1).ToString(), routedPlayer.Score.ToString());

            Task.Run(async () => {
                await Task.Delay(TimeSpan.FromSeconds(2));
                Wireless.Unlock();
                await FentetorApp.Current.Invoke(_PollOrNext);
            });
        }
        private static async void _Incorrect(bool timeOver) {
            PlayerModel
                activePlayer = PlayerSettings.Player,
                routedPlayer = PlayerSettings.RoutedPlayer;
            var routedPlayerID = GameStatus.Instance.CurrentPlayer.Remote;
            GameStatus.Instance.CurrentPlayer = null;
            _responseTimer.IsEnabled = false;
            GameStatus.Instance.TimeToAnswer = TimeSpan.Zero;
            Wireless.Lock(activePlayer.RoutesAs);
            Wireless.AreRemotesLocked = false;

            var imposePenalty =
                timeOver && GameSettings.Instance.Scoring.PenalizeTimeOver ||
                !timeOver && GameSettings.Instance.Scoring.PenalizeWrongAnswers;

            activePlayer.Sounds.PlaySound(timeOver ? "TimeOver" : "Incorrect");
            await Wireless.SetLED(GameSettings.Instance.LEDSettings.Incorrect, routedPlayerID);

            routedPlayer.State = PlayerState.Incorrect;
            routedPlayer.Score -= imposePenalty ?
                GameSettings.Instance.Scoring.PointsPerAnswer : 0;

            Task.Delay(50).Wait();
            await Wireless.CallCommand("Incorrect", (activePlayer.RoutesAs - 1).ToString(), routedPlayer.Score.ToString());

            GameStatus.Instance.IsQuestionComplete =
                Wireless.LockedRemotes.Count == PlayerSettings.Instance.Count;

            if (_wasPlaying) {
                if (GameStatus.Instance.IsQuestionComplete) {
                    _StopMedia();
                }
                else {
                    _PlayMedia();
                }
            }
        }
        private static async void _Pass() {
            var activePlayer = PlayerSettings.Player;
            var routedPlayer = PlayerSettings.RoutedPlayer;
            var routedPlayerID = GameStatus.Instance.CurrentPlayer.Remote;
            GameStatus.Instance.CurrentPlayer = null;
            _responseTimer.IsEnabled = false;
            GameStatus.Instance.TimeToAnswer = TimeSpan.Zero;
            Wireless.AreRemotesLocked = false;
            await Wireless.SetLED(GameSettings.Instance.LEDSettings.Idle, routedPlayerID);
            routedPlayer.State = PlayerState.Idle;

            Task.Delay(50).Wait();
            await Wireless.CallCommand("Pass", (activePlayer.RoutesAs - 1).ToString());

            GameStatus.Instance.IsQuestionComplete =
                Wireless.LockedRemotes.Count == PlayerSettings.Instance.Count;

            if (_wasPlaying) {
                if (GameStatus.Instance.IsQuestionComplete) {
                    _StopMedia();
                }
                else {
                    _PlayMedia();
                }
            }
        }
        private static void _CanMarkPlayerResponse(
            object sender, CanExecuteRoutedEventArgs e
        ) => e.CanExecute = GameStatus.Instance.IsPlayerActive &&
            !GameStatus.Instance.IsQuestionComplete;

        public static InvokableCommand Correct =>
            _correct;

        public static InvokableCommand Incorrect =>
            _incorrect;

        public static InvokableCommand Pass =>
            _pass;

        private static async void _PollOrNext() {
            if (GameSettings.Instance.Scoring.GameMode == GameMode.Regular || GameStatus.Instance.IsPollingComplete) {
                await Wireless.SetLED(GameSettings.Instance.LEDSettings.Idle);
                await Wireless.CallCommand("Next");
                Wireless.Unlock();
                foreach (var PM in PlayerSettings.Instance.Players) {
                    PM.State = PlayerState.Idle;
                    PM.LastResponse = Button.None;
                }
                if (GameSettings.Instance.Scoring.PointsToWin > 0 &&
                    PlayerSettings.Instance.Players.Any(
                        P => P.Score >= GameSettings.Instance.Scoring.PointsToWin
                    )
                ) {
                    GameStatus.Instance.IsGameRunning = false;
                    GameStatus.Instance.IsWinnerDeclared = true;
                    SoundModelBase.PlaySound(_winner);
                    await Wireless.CallCommand("CallWinner", PlayerSettings.Instance.Players.IndexOf(
                        PlayerSettings.Instance.Players.OrderByDescending(P => P.Score).ThenBy(P => P.LastScoreTime).First()
                    ).ToString());
                }
                GameStatus.Instance.IsPollTimerStarted = false;
                GameStatus.Instance.ArePollsIn = false;
                GameStatus.Instance.IsPollingComplete = false;
                GameStatus.Instance.IsQuestionComplete = false;
            }
            else {
                if (AudiencePolling.CorrectResponse == Button.None) {
                    Dialogues.ConfirmAction(
                        @"Whoops! Looks like you didn't set a correct answer. Was that on purpose?",
                        "Correct Answer Not Set...",
                        _Poll
                    );
                }
                else if (GameStatus.Instance.ArePollsIn) {
                    _Poll();
                }
                else {
                    Dialogues.ConfirmAction(
                        @"Whoops! Looks like some players haven't responded yet. They could be marked as 'Incorrect' if you proceed. Continue?",
                        "Some players haven't answered yet.",
                        _Poll
                    );
                }
            }
        }
        private static async void _Poll() {
            _responseTimer.Stop();
            GameStatus.Instance.TimeToAnswer = TimeSpan.Zero;
            int baseScore = GameSettings.Instance.Scoring.PointsPerAnswer;

            foreach (var P in PlayerSettings.CorrectPlayers) {
                P.Score += GameSettings.Instance.Scoring.UseTelescopicScoring ?
                    Math.Max(baseScore, GameSettings.Instance.Scoring.LastRungValue) : GameSettings.Instance.Scoring.PointsPerAnswer;
                P.State = PlayerState.Correct;
                baseScore -= GameSettings.Instance.Scoring.PointsPerRung;
                await Wireless.SetLED(GameSettings.Instance.LEDSettings.Correct, PlayerSettings.Instance.Players.IndexOf(P) + 1);
                await Task.Delay(50);
                await Wireless.CallCommand("Correct", PlayerSettings.Instance.Players.IndexOf(P).ToString(), P.Score.ToString());
                await Task.Delay(50);
                await P.WSyncScore(PlayerSettings.Instance.Players.IndexOf(P));
            }

            PlayerSettings.IncorrectPlayers.Concat(PlayerSettings.UnresponsivePlayers).ToList().ForEach(async P => {
                P.Score -= (P.LastResponse == Button.None && GameSettings.Instance.Scoring.PenalizeTimeOver) ||
                    (P.LastResponse != Button.None && GameSettings.Instance.Scoring.PenalizeWrongAnswers) ? GameSettings.Instance.Scoring.PointsPerAnswer : 0;
                P.State = PlayerState.Incorrect;
                await Wireless.SetLED(GameSettings.Instance.LEDSettings.Incorrect, PlayerSettings.Instance.Players.IndexOf(P) + 1);
                await Task.Delay(50);
                await Wireless.CallCommand("Incorrect", PlayerSettings.Instance.Players.IndexOf(P).ToString(), P.Score.ToString());
                await Task.Delay(50);
                await P.WSyncScore(PlayerSettings.Instance.Players.IndexOf(P));
            });
            GameStatus.Instance.IsPollingComplete = true;
            AudiencePolling.CorrectResponse = Button.None;
        }
        public static InvokableCommand PollOrNext =>
            _pollOrNext;

        private static async void _SetName(PlayerModel p) {
            var s = InputDialog.GetInput("Player Name", "Enter Player Name");
            if (!string.IsNullOrEmpty(s)) {
                p.Name = s.ToString();
                await p.WSyncName(PlayerSettings.Instance.Players.IndexOf(p));
            }
        }
        private static void _RingIn(PlayerModel p, Button b) =>
            Wireless.FakeBuzzIn(PlayerSettings.Instance.Players.IndexOf(p) + 1, b);

        private static async void _SetScore(PlayerModel p) {
            if (InputDialog.GetInput("Player Score", "Enter Player Score") is object S &&
                int.TryParse(S.ToString(), out int value)
            ) {
                await Wireless.CallCommand(
                    "SetScore",
                    PlayerSettings.Instance.Players.IndexOf(p).ToString(),
                    value.ToString()
                );
                p.Score = value;
            }
        }
        public static InvokableCommand RingIn => _ringIn;
        public static InvokableCommand SetName => _setName;
        public static InvokableCommand SetScore => _setScore;
        [STAThread]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public static void Main() {
            FentetorPlatform.FentetorApp.AppWindowUri =
                new System.Uri("../../Windows/Main/Main.xaml", System.UriKind.Relative);
            DeregistrationFile = new FileInfo("EQLD.txt");
            IsBundle = false;
            IsFree = false;
            PurchaseUrl = "https://www.mellelix.example/trivia-software-games-c-4.html";
            SupportsDeregistration = false;
            _trialCount = 15;

            int returnValue = 0;
            try {
                returnValue = AsyncContext.Run(_Main);
            }
            catch (Exception E) {
                ManageCrash(E);
            }
            finally {
                GameSettings.Instance.Save();
                PlayerSettings.Instance.Save();
                MediaEffectMap.Instance.Save();
                InterfaceProfile.Instance.Save();
                GameStatus.Instance.CurrentMapSource =
                    MediaEffectMap.Instance.SourceFile;
                GameStatus.Instance.CurrentSkinSource =
                    InterfaceProfile.Instance.SourceFile;
                GameStatus.Instance.Save();
                Wireless.Close();
                Environment.Exit(returnValue);
            }
        }
        private static async Task<int> _Main() {
            var app = new Program();

            SimpleMessage.ShowAsync();
            app.InitializeComponent();
            PlayerModel.UsesSoundModel = true;
            Wireless.AreRemotesLocked = true;
            Wireless.Open();
            SimpleMessage.CloseAsync();

            int exitCode = await app.Run();
            await Wireless.SetLED(LEDState.OFF);
            await Wireless.CallCommand("WComs", bool.FalseString);

            return exitCode;
        }

        private static void _EditGameSettings() {
            GameStatus.Instance.WasGamePaused = Wireless.AreRemotesLocked || GameStatus.Instance.IsGamePaused;

            if (!GameStatus.Instance.WasGamePaused && GameStatus.Instance.IsGameRunning) {
                _ToggleLock();
            }

            GameSettings.Instance.Save();
            GameSettings.FileModel.Window = new GameSettingsEditor();
            if (GameSettings.FileModel.Window.ShowDialog() == true) {
                GameSettings.Instance.Save();
            }
            else {
                GameSettings.Instance.Load();
            }

            if (!GameStatus.Instance.WasGamePaused && GameStatus.Instance.IsGameRunning) {
                _ToggleLock();
            }
        }
        public static InvokableCommand EditGameSettings => _editGameSettings;
        public static CommandBinding[] GameSettingsCommandBindings => new[] { EditGameSettings }.GetCommandBindings().Concat(DigiPlatform.FileMenuItemModel.Commands).ToArray();
        private static async void _EditPlayerSettings() {
            GameStatus.Instance.WasGamePaused = Wireless.AreRemotesLocked || GameStatus.Instance.IsGamePaused;

            if (!GameStatus.Instance.WasGamePaused && GameStatus.Instance.IsGameRunning) {
                _ToggleLock();
            }

            PlayerSettings.Instance.Save();
            PlayerSettings.FileModel.Window = new PlayerSettingsEditor();
            if (PlayerSettings.FileModel.Window.ShowDialog() == true) {
                foreach (var i in Enumerable.Range(0, PlayerSettings.Instance.Players.Count)) {
                    await PlayerSettings.Instance.Players[i].WSyncName(i);
                }
                PlayerSettings.Instance.Save();
            }
            else {
                PlayerSettings.Instance.Load();
            }

            if (!GameStatus.Instance.WasGamePaused && GameStatus.Instance.IsGameRunning) {
                _ToggleLock();
            }
        }
        private static void _ResetNames() => PlayerSettings.Instance.Players.ForEach(PM =>
            PM.Name = $"Player {1 + PlayerSettings.Instance.Players.IndexOf(PM)}");

        private static void _ToggleNames() {
            bool toTeam = PlayerSettings.Instance.Players.Count(P => P.Name.StartsWith("Player")) >
                PlayerSettings.Instance.Players.Count(P => P.Name.StartsWith("Team"));

            PlayerSettings.Instance.Players.ForEach(PM =>
                PM.Name = $"{(toTeam ? "Team" : "Player")} {PlayerSettings.Instance.Players.IndexOf(PM) + 1}"
            );
        }
        public static InvokableCommand ToggleNames => _toggleNames;
        public static InvokableCommand ResetNames => _resetNames;
        public static InvokableCommand EditPlayerSettings => _editPlayerSettings;
        public static CommandBinding[] PlayerSettingsCommands => new[] { ToggleNames, ResetNames }.
            GetCommandBindings().
            Concat(DigiPlatform.FileMenuItemModel.Commands).
            Concat(TriviaEngine.Abstract.SoundModelBase.CommandBindings).
            ToArray();

        internal static void _ToggleLock() {
            Wireless.AreRemotesLocked = !Wireless.AreRemotesLocked;
            GameStatus.Instance.IsGamePaused = Wireless.AreRemotesLocked;
            _roundTimer.IsEnabled = !GameStatus.Instance.IsGamePaused && GameStatus.Instance.TimeInRound > TimeSpan.Zero;
            _responseTimer.IsEnabled = !GameStatus.Instance.IsGamePaused && GameStatus.Instance.TimeToAnswer > TimeSpan.Zero;

            if (_wasPlaying) {
                if (GameStatus.Instance.IsGamePaused) {
                    _PauseMedia();
                }
                else {
                    _PlayMedia();
                }
            }
        }
        private static void _ConfirmNewGame() {
            if (!GameStatus.Instance.IsGameRunning || ConfirmNewGame.Instance.ShowDialog() == true) {
                _NewGame();
            }
        }
        private static async void _NewGame() {
            var advancedResetMode = GameSettings.Instance.WinnerOnNewGame;
            if (GameStatus.Instance.IsGameRunning && advancedResetMode) {
                _roundTimer.IsEnabled = false;
                Wireless.AreRemotesLocked = true;
                GameStatus.Instance.TimeInRound = TimeSpan.Zero;
                GameStatus.Instance.IsGameRunning = false;
                if (PlayerSettings.Instance.Players.Any(P => P.Score > 0)) {
                    await Wireless.CallCommand("CallWinner", PlayerSettings.Instance.Players.IndexOf(
                        PlayerSettings.Instance.Players.OrderByDescending(P => P.Score).ThenBy(P => P.LastScoreTime).First()
                    ).ToString());
                    SoundModelBase.PlaySound(_winner);
                }
                else {
                    await Wireless.CallCommand("CallTie");
                }
                GameStatus.Instance.IsWinnerDeclared = true;
            }
            else {
                foreach (var PM in PlayerSettings.Instance.Players) {
                    PM.Score = 0;
                    PM.LastResponse = Button.None;
                    PM.State = PlayerState.Idle;
                }
                await Wireless.CallCommand("NewGame");
                SoundModelBase.Stop();
                GameStatus.Instance.CurrentPlayer = null;
                GameStatus.Instance.IsWinnerDeclared = false;
                GameStatus.Instance.IsQuestionComplete = false;
                GameStatus.Instance.ArePollsIn = false;
                GameStatus.Instance.IsGameRunning = true;
                Wireless.AreRemotesLocked = false;
                _roundTimer.IsEnabled =
                    (GameStatus.Instance.TimeInRound = GameSettings.Instance.RoundDuration) > TimeSpan.Zero;
            }
        }
        private static void _QuitGame() =>
            Dialogues.ConfirmAction("Are you sure you want to quit?", "Really quit?", () => {
                GameStatus.Instance.IsGameRunning = false;
                PlayerSettings.Instance.Players.ForEach(P => P.Score = 0);
                FentetorApp.Current.Shutdown();
            });
        private static void _SelectPlayer(int remote) =>
            Wireless.FakeBuzzIn(remote, Button.J);

        private static void _CanLock(object sender, CanExecuteRoutedEventArgs e) =>
            e.CanExecute = GameStatus.Instance.IsGameRunning && !GameStatus.Instance.IsPlayerActive;

        private static void _CanStartNewGame(object sender, CanExecuteRoutedEventArgs e) =>
            e.CanExecute = !GameStatus.Instance.IsPlayerActive;

        private static void _CanPollOrNext(object sender, CanExecuteRoutedEventArgs e) =>
            e.CanExecute = GameStatus.Instance.IsGameRunning && !GameStatus.Instance.IsGamePaused && !GameStatus.Instance.IsPlayerActive;
        public static void _PlayMedia() {
            _wasPlaying = true;
            if (!MediaEffect.IsAudioFile()) {
                MainParent.Visibility = Visibility.Visible;
                if (Secondary.IsShowing) {
                    SecondaryParent.Visibility = Visibility.Visible;
                    SecondaryPlayer.Play();
                }
            }
            MainPlayer.Play();
        }
        public static void _PauseMedia() {
            if (MediaEffect.IsImageFile()) {
                MainPlayer.Stop();
                if (Secondary.IsShowing) {
                    SecondaryPlayer.Stop();
                }
            }
            else {
                MainPlayer.Pause();
                if (Secondary.IsShowing) {
                    SecondaryPlayer.Pause();
                }
            }
            MainParent.Visibility = Visibility.Hidden;
            if (Secondary.IsShowing) {
                SecondaryParent.Visibility = Visibility.Hidden;
            }
        }
        public static void _StopMedia() {
            _wasPlaying = false;
            MainParent.Visibility = Visibility.Hidden;
            MainPlayer.Stop();
            if (Secondary.IsShowing) {
                SecondaryParent.Visibility = Visibility.Hidden;
                SecondaryPlayer.Stop();
            }
        }
        private static async void _CallMediaEffect(Key key) {
            if (GameStatus.Instance.IsGamePaused || GameStatus.Instance.IsPlayerActive) { return; }

            if (MainPlayer.State == MediaStates.Playing) {
                _StopMedia();
            }
            else {
                MediaEffectModel media = MediaEffectMap.Instance[key];

                if (!media.MediaFile.Exists) {
                    Dialogues.Error($"Failed to open media file {media.MediaFile.Name} : {Environment.NewLine}File not found.", "FAILED.");

                    media.SelectMediaFile();

                    if (media.MediaFile.Exists) {
                        _CallMediaEffect(key);
                    }
                }
                else {
                    MediaEffect = media;

                    MainPlayer.SetMedia(media.MediaFile);
                    if (!media.IsAudioFile()) {
                        SecondaryPlayer.SetMedia(media.MediaFile);
                    }
                    await Task.WhenAll(
                        _mainMediaChangingTask ?? Task.Delay(10),
                        _secondaryMediaChangingTask ?? Task.Delay(10)
                    );
                    _secondaryMediaChangingTask = null;
                    _mainMediaChangingTask = null;
                    _PlayMedia();
                }
            }
        }

        private static async Task _MainMediaChanged() {
            MainPlayer.Play();

            while (true) {
                switch (MainPlayer.State) {
                    case MediaStates.NothingSpecial:
                    case MediaStates.Opening:
                    case MediaStates.Buffering:
                        await Task.Delay(10); // Delay between checks to ensure we don't over-prioritize the player's remaining tasks
                        break;
                    case MediaStates.Playing:
                        MainPlayer.Audio.IsMute = true;
                        MainPlayer.Pause();
                        await Task.Delay(10);
                        break;
                    case MediaStates.Paused:
                    default: // Stopped, Ended or Error: the media won't pause by itself
                        MainPlayer.Audio.IsMute = false;
                        return;
                }
            }
        }
        private static async Task _SecondaryMediaChanged() {
            SecondaryPlayer.Play();

            while (true) {
                switch (SecondaryPlayer.State) {
                    case MediaStates.NothingSpecial:
                    case MediaStates.Opening:
                    case MediaStates.Buffering:
                        await Task.Delay(10); // Delay between checks to ensure we don't over-prioritize the player's remaining tasks
                        break;
                    case MediaStates.Playing:
                        SecondaryPlayer.Audio.IsMute = true;
                        SecondaryPlayer.Pause();
                        await Task.Delay(10);
                        break;
                    case MediaStates.Paused:
                    default: // Stopped, Ended or Error: the media won't pause by itself
                        return;
                }
            }
        }
        public static InvokableCommand Lock => _lock;
        public static InvokableCommand NewGame => _newGame;
        public static InvokableCommand QuitGame => _quitGame;
        public static InvokableCommand SelectPlayer => _selectPlayer;
        public static InvokableCommand CallMediaEffect => _callMediaEffect;
        public static CommandBinding[] MainCommandBindings =>
            new InvokableCommand[] {
                Lock,
                NewGame,
                QuitGame,
                Correct,
                Incorrect,
                SetCorrectResponse,
                Pass,
                PollOrNext,
                EditPlayerSettings,
                EditGameSettings,
                SelectPlayer,
                SetName,
                RingIn,
                SetScore,
                CallMediaEffect,
                FentetorPlatform.FentetorApp.ShowHelpAbout
            }.
            GetCommandBindings().
            ToArray();

        public static InputBinding[] MainKeyBindings =>
            new [] {
                Lock,
                NewGame,
                QuitGame,
                Correct,
                Incorrect,
                Pass,
                SetCorrectResponse,
                PollOrNext,
                SelectPlayer,
                CallMediaEffect
            }.
            GetInputBindings().
            ToArray();

        private bool _contentLoaded;

        [System.Diagnostics.DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (this._contentLoaded) {
                return;
            }
            this._contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Extreme Quiz Lite;component/program/program.xaml", System.UriKind.Relative);

            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            this._contentLoaded = true;
        }
    }
}
