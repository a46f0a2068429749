/*
 * Checks how high scores are ordered, how a win with a full score table and unknown solved flags
 * show in the game window, and how settings load from and save to the XML file. The window tests
 * start a TestForm from saved settings and then read the menus and text it shows.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace BridaLor.CuberPC.Tests
{
    /// <summary>
    /// The high score table, the puzzler status and the settings file.
    /// </summary>
    public class ScoreTests
    {
        [Fact]
        public void ScoresSortByTimeThenMovesWithEmptyOnesLast()
        {
            List<HighScore> scores = new List<HighScore> {
                new HighScore(), new HighScore(50, 3), new HighScore(0, 5), new HighScore(50, 2), new HighScore(40, 9) };
            scores.Sort();
            Assert.Equal(new[] { "40/9", "50/2", "50/3" }, scores.Take(3).Select(s => s.Time + "/" + s.Moves));
            Assert.True(scores[3].IsEmpty && scores[4].IsEmpty);
            // Comparing with anything that is not a HighScore gives 0.
            Assert.Equal(0, new HighScore(1, 1).CompareTo("not a score"));
        }

        [Fact]
        public void AWinOutsideTheTopFiveLeavesTheTable()
        {
            GameSettings settings = new GameSettings();
            // Sixty scores, each with a time of 1 and one move, fill the table.
            settings.HighScores = Enumerable.Range(0, 60).Select(i => new HighScore(1, 1)).ToArray();
            using (TestForm form = TestForm.Start(settings))
            {
                GameTests.Win(form);
                Assert.Equal("Clear", form.Aux.Text);
                Assert.Equal(4, form.Field<string[]>("splashLabelStrings").Length);
                form.ClickMenu("Menu", "View", "High Scores");
                // The fifth row still holds one of the old scores, its time of 1 shown as a single
                // tick, with one move.
                Assert.Equal("5. 00:00:00.0000001 - 1", GameTests.Lines(form)[6]);
            }
        }

        [Fact]
        public void UnknownSolvedFlagsGiveTheLowestRank()
        {
            // Bit 12 lies outside the 12 puzzle types, and together with bit 0 it makes the status
            // show -1 solved and the lowest rank.
            using (TestForm form = TestForm.Start(new GameSettings { PuzzleTypesSolvedFlags = 1 << 12 | 1 }))
            {
                form.ClickMenu("Menu", "View", "Status");
                Assert.Equal("Solved: -1/12", GameTests.Lines(form)[2]);
                Assert.Equal("Sticker Remover", GameTests.Lines(form)[5]);
            }
        }

        [Fact]
        public void AMissingOrBrokenSettingsFileGivesTheDefaults()
        {
            File.Delete(TestForm.SettingsPath);
            GameSettings settings = GameSettings.Load();
            Assert.Equal(1, settings.PuzzleTypeIndex);
            Assert.Null(settings.HighScores);

            // The file is cut off mid-tag, so Load falls back to the same defaults as for a
            // missing file.
            File.WriteAllText(TestForm.SettingsPath, "<GameSettings><PuzzleTypeIndex>0</PuzzleType");
            settings = GameSettings.Load();
            Assert.Equal(1, settings.PuzzleTypeIndex);
            Assert.True(settings.FlagDisplayThickLines);

            settings.PuzzleTypeIndex = 0;
            settings.Save();
            // Save writes to the path Load reads from, so the changed value comes back.
            Assert.Equal(0, GameSettings.Load().PuzzleTypeIndex);
        }
    }
}
