/*
 * Round-trip tests for the settings singletons: each test changes GameSettings, GameStatus or
 * PlayerSettings through its shared Instance, calls Save and Load, and checks what comes back from
 * the XML files under My Documents. Every test in a class works on the same singleton and the same
 * files, so state carries from one test to the next. Each test therefore sets or clears what it
 * asserts on instead of relying on what an earlier test left behind.
 */
using System;
using System.IO;
using System.Linq;
using DigiPlatform;
using EQL.Properties;
using TriviaEngine.Models;
using Xunit;

namespace EQL.Tests {
    public class GameSettingsTests {
        [Fact]
        public void ANewSettingsFileTakesTheDefaults() {
            // Deleting the file first means Load finds no saved settings, so these assertions
            // check the defaults rather than values an earlier test saved.
            File.Delete(Path.Combine(DigiApp.MyDocumentsDirectory.FullName, "Settings.xml"));
            GameSettings.Instance.Load();

            Assert.True(GameSettings.Instance.WinnerOnNewGame);
            Assert.Equal(TimeSpan.Zero, GameSettings.Instance.RoundDuration);
            Assert.Equal(GameMode.Regular, GameSettings.Instance.Scoring.GameMode);
        }

        [Fact]
        public void SavedChangesSurviveALoad() {
            // One top-level value and one inside the nested Scoring settings are changed, so the
            // round trip covers both levels.
            GameSettings.Instance.RoundDuration = TimeSpan.FromSeconds(90);
            GameSettings.Instance.Scoring.PointsPerAnswer = 25;
            GameSettings.Instance.Save();

            GameSettings.Instance.Load();

            Assert.Equal(TimeSpan.FromSeconds(90), GameSettings.Instance.RoundDuration);
            Assert.Equal(25, GameSettings.Instance.Scoring.PointsPerAnswer);
        }

        [Fact]
        public void LoadDropsAnUnsavedChange() {
            GameSettings.Instance.RoundDuration = TimeSpan.FromMinutes(3);
            GameSettings.Instance.Save();
            // Both changes come after Save, so Load is expected to bring back 3 minutes. Flipping
            // the telescopic flag, rather than setting a fixed value, keeps the test valid
            // whichever value earlier tests left saved.
            GameSettings.Instance.RoundDuration = TimeSpan.FromMinutes(7);
            GameSettings.Instance.Scoring.UseTelescopicScoring = !GameSettings.Instance.Scoring.UseTelescopicScoring;
            var telescopic = GameSettings.Instance.Scoring.UseTelescopicScoring;

            GameSettings.Instance.Load();

            Assert.Equal(TimeSpan.FromMinutes(3), GameSettings.Instance.RoundDuration);
            Assert.NotEqual(telescopic, GameSettings.Instance.Scoring.UseTelescopicScoring);
        }
    }

    public class GameStatusTests {
        [Fact]
        public void ARunningGameAndItsTimeSurviveAReload() {
            GameStatus.Instance.IsGameRunning = true;
            GameStatus.Instance.TimeInRound = TimeSpan.FromSeconds(42);
            GameStatus.Instance.Save();

            // Clearing the flag before Load means the assertion passes only if Load restores true
            // from the file.
            GameStatus.Instance.IsGameRunning = false;
            GameStatus.Instance.Load();

            Assert.True(GameStatus.Instance.IsGameRunning);
            Assert.Equal(TimeSpan.FromSeconds(42), GameStatus.Instance.TimeInRound);
        }
    }

    public class PlayerSettingsTests {
        static PlayerSettings Players => PlayerSettings.Instance;

        /// <summary>
        /// A player already at 0 is skipped by the Score setter, which ignores equal values, so
        /// that player's LastScoreTime is not restamped.
        /// </summary>
        static void _ClearScores() => Players.Players.ForEach(P => P.Score = 0);

        [Fact]
        public void ANewFileHasFiftyPlayersWithFiveInGameAndInGameFollowsCount() {
            File.Delete(Path.Combine(DigiApp.MyDocumentsDirectory.FullName, "Players.xml"));
            Players.Load();

            Assert.Equal(50, Players.Players.Count);
            // InGame is expected to be the first Count players: 5 on a new file, then 7 once Count
            // is 7.
            Assert.Equal(Players.Players.Take(5), Players.InGame);

            Players.Count = 7;

            Assert.Equal(Players.Players.Take(7), Players.InGame);
        }

        [Fact]
        public void NamesAndScoresSurviveSaveThenLoad() {
            Players.Players[2].Name = "Team Blue";
            Players.Players[2].Score = 17;
            Players.Save();
            // The rename after Save must be undone by Load. Index 0 is left untouched and should
            // keep the name "Player 1".
            Players.Players[2].Name = "changed";

            Players.Load();

            Assert.Equal("Team Blue", Players.Players[2].Name);
            Assert.Equal(17, Players.Players[2].Score);
            Assert.Equal("Player 1", Players.Players[0].Name);
        }

        [Fact]
        public void TheDefaultSoundsAreSavedWithThePlayersAndACancelReloadsThem() {
            // DefaultSounds is one static instance, and the test expects PlayerSettings to save
            // and restore it. The indexer stores FullName, and Path.Combine returns an absolute
            // second path unchanged, so the chosen path comes back as it was.
            var chosen = new FileInfo(Path.Combine(Path.GetTempPath(), "chosen.wav"));
            PlayerSoundModel.DefaultSounds["RingIn"] = chosen;
            Players.Save();
            PlayerSoundModel.DefaultSounds["RingIn"] = new FileInfo(Path.Combine(Path.GetTempPath(), "unsaved.wav"));

            Players.Load();

            Assert.Equal(chosen.FullName, PlayerSoundModel.DefaultSounds["RingIn"].FullName);
        }

        [Fact]
        public void NoWinnersWhileNobodyHasScored() {
            _ClearScores();

            // With every score at 0, Winners is expected to be null, not an empty sequence.
            Assert.Null(PlayerSettings.Winners);
        }

        [Fact]
        public void AtMostThreeWinnersHighestFirstAndTheEarlierScoreWinsATie() {
            Players.Count = 5;
            _ClearScores();
            Players.Players[4].Score = 20;
            // The sleeps keep LastScoreTime stamps apart, so the tie between players 4 and 3 at 20
            // points is decided by who scored first.
            System.Threading.Thread.Sleep(20);
            Players.Players[1].Score = 30;
            System.Threading.Thread.Sleep(20);
            Players.Players[3].Score = 20;
            System.Threading.Thread.Sleep(20);
            Players.Players[0].Score = 5;
            System.Threading.Thread.Sleep(20);
            // A wrong answer that costs nothing keeps the earlier score's time.
            Players.Players[4].Score -= 0;

            // The scores are 5, 30, 0, 20 and 20. The expected winners are player 1 (30), then
            // player 4 (20, scored earlier), then player 3 (20, later). Player 0, with 5 points,
            // is fourth and falls outside the three.
            Assert.Equal(
                new[] { Players.Players[1], Players.Players[4], Players.Players[3] },
                PlayerSettings.Winners
            );
        }
    }
}
