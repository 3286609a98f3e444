/*
 * Border that colours a panel by the State of the PlayerModel in its DataContext and takes score
 * bonuses and penalties. After load, it listens for State changes and repaints through
 * _SetBackground. It also listens to GameStatus for pauses: _GamePaused paints the panel red and
 * restores the state brush on resume. Dropping an int adds it to the score and opens a short
 * window in which a mouse button event applies the same amount again.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;
using System.Windows.Media.TextFormatting;
using System.Windows.Threading;
using System.Windows.Annotations;
using TriviaEngine;
using TriviaEngine.Controls;
using TriviaEngine.Models;

namespace EQL.UI {
    /// <summary>
    /// Interaction logic for PlayerPanel.xaml
    /// </summary>
    public partial class PlayerPanel : Border {
        static PlayerPanel() {
            // Brushes are built once and shared by every panel, all at 0.8 alpha: Active is a
            // diagonal green-yellow-red gradient, Correct green, Waiting red and Ignored yellow.
            _stateBrushes = new Dictionary<PlayerState, Brush> {
                { PlayerState.Active, new LinearGradientBrush(new GradientStopCollection(new List<GradientStop>(){
                        new GradientStop(Color.FromScRgb(0.8f, 0, 1, 0), 0.0),
                        new GradientStop(Color.FromScRgb(0.8f, 1, 1, 0), 0.5),
                        new GradientStop(Color.FromScRgb(0.8f, 1, 0, 0), 1.0),
                    }), new System.Windows.Point(0, 0), new System.Windows.Point(1, 1)) },
                { PlayerState.Correct, new SolidColorBrush(Color.FromScRgb(0.8f, 0, 1, 0)) },
                { PlayerState.Waiting, new SolidColorBrush(Color.FromScRgb(0.8f, 1, 0, 0)) },
                { PlayerState.Ignored, new SolidColorBrush(Color.FromScRgb(0.8f, 1, 1, 0)) }
            };
            // Shared pulse for Active in WipingOut mode: green to red in 0.5 s and back, a 1 s
            // cycle that never stops.
            _braActiveAnimation = new BrushAnimation(){
                From = new SolidColorBrush(Color.FromScRgb(0.8f, 0, 1, 0)),
                To = new SolidColorBrush(Color.FromScRgb(0.8f, 1, 0, 0)),
                Duration = new Duration(TimeSpan.FromSeconds(0.5)),
                RepeatBehavior = RepeatBehavior.Forever,
                AutoReverse = true,
            };
        }
        static readonly Dictionary<PlayerState, Brush> _stateBrushes;
        static readonly BrushAnimation _braActiveAnimation;

        public PlayerPanel() {
            InitializeComponent();
            if(!TriviaEngine.Extensions.IsInDesignMode) {
                Loaded+=(s,e)=> {
                    if(DataContext is PlayerModel) {
                        (DataContext as PlayerModel).PropertyChanged+=(S,E)=> {
                            // A panel the field has let go of no longer shows this player, and
                            // is left alone.
                            if(E.PropertyName=="State" && DataContext == S) {
                                // An animated Background outranks a value set in code, so any
                                // running pulse is removed first. Otherwise a player leaving
                                // Active in WipingOut mode would keep pulsing over the new brush.
                                BeginAnimation(BackgroundProperty, null);
                                _SetBackground(this,(DataContext as PlayerModel).State);
                            }
                        };
                    }
                };
                // Each panel adds its own handler to the shared GameStatus instance, so a pause
                // change reaches every panel built outside design mode.
                EQL.Properties.GameStatus.Instance.PropertyChanged+=(S,E)=> {
                    if(E.PropertyName=="IsGamePaused") {
                        _GamePaused(this, EQL.Properties.GameStatus.Instance.IsGamePaused);
                    }
                };
            }
        }
        static void _SetBackground(PlayerPanel p, PlayerState s) {
            // The profile brush is read on each call, so a changed profile shows on the next
            // repaint.
            if(s == PlayerState.Reading){ p.Background = InterfaceProfile.Instance.Background.Brush; return; }
            // In WipingOut mode, Active pulses instead of showing the gradient.
            if(s == PlayerState.Active && Properties.GameSettings.Instance.Scoring.GameMode == GameMode.WipingOut) {
                p.BeginAnimation(BackgroundProperty, _braActiveAnimation); return;
            }
            // Waiting and Ignored are Incorrect and Locked, so with Reading (Idle) above every
            // state has a brush.
            p.Background = _stateBrushes[s];
        }
        static void _GamePaused(PlayerPanel p, bool isPaused) {
            // Disabled panels keep their background through both pause and resume.
            if(!p.IsEnabled) return;
            if(isPaused) {
                // While paused, every enabled panel shows the Waiting red. Resuming restores the
                // brush for its player's state; a panel the field has let go of shows no player.
                p.Background = _stateBrushes[PlayerState.Waiting];
            } else if(p.DataContext is PlayerModel player) _SetBackground(p, player.State);
        }
        /// <summary>
        /// Ignored while the panel is disabled or no game is running. A dropped 10 on a score of 40
        /// becomes LastBonusOrPenalty, raises the score to 50 and opens a 5 s repeat window. The
        /// new score is then synced with the player's index.
        /// </summary>
        private async void ReceiveBonusOrPenalty(object sender, DragEventArgs e) {
            if(!this.IsEnabled || !Properties.GameStatus.Instance.IsGameRunning)
                return;
            Program.LastBonusOrPenalty = (int)e.Data.GetData(typeof(int));
            Program.BonusRepeatTime = TimeSpan.FromSeconds(5.0);
            (this.DataContext as TriviaEngine.Models.PlayerModel).Score += (int)e.Data.GetData(typeof(int));
            // IndexOf gives -1 for a player who is not in PlayerSettings.Players.
            await (this.DataContext as TriviaEngine.Models.PlayerModel).WSyncScore(Properties.PlayerSettings.Instance.Players.IndexOf(this.DataContext as TriviaEngine.Models.PlayerModel));
        }
        private async void ReceiveBonusOrPenalty(object sender, MouseButtonEventArgs e) {
            // Repeats the last dropped amount only while BonusRepeatTime is above zero, and resets
            // it to 5 s each time. After dropping -5, each further event inside the window takes
            // away 5 more points.
            if(Program.BonusRepeatTime>TimeSpan.Zero) {
                Program.BonusRepeatTime = TimeSpan.FromSeconds(5.0);
                (this.DataContext as TriviaEngine.Models.PlayerModel).Score += Program.LastBonusOrPenalty;
                await (this.DataContext as TriviaEngine.Models.PlayerModel).WSyncScore(Properties.PlayerSettings.Instance.Players.IndexOf(this.DataContext as TriviaEngine.Models.PlayerModel));
            }
        }
    }
}
