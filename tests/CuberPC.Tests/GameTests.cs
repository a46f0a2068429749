/*
 * xUnit tests that drive the game window with menu clicks, mouse drags, wheel turns and focus
 * loss. They check the outcome through menu check marks, private fields read by name, the saved
 * GameSettings and screenshots. Screenshots are judged by counting pixels that pass a colour test
 * or differ between two shots, so most checks use thresholds rather than whole images. Most tests
 * open the window with TestForm.Start, some passing their own settings, and dispose it in a using
 * block. TurnAndTurnBack and Win are internal helpers for a turn that returns the puzzle to
 * solved.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace BridaLor.CuberPC.Tests
{
    /// <summary>
    /// One test for each thing the player does, through the window as the program builds it.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// Drags the middle column of the red side down a quarter turn, then back up.
        /// </summary>
        internal static void TurnAndTurnBack(TestForm form, Action between)
        {
            // The point is found once, in a shot taken before any drag, so both drags start from
            // the same spot and move 60 pixels in opposite directions.
            Point p = TestForm.Centre(form.Shot(), Color.Red);
            form.Drag(p, new Point(p.X, p.Y + 60));
            // Runs while the layer is out of place, so the caller can check or change the state of
            // a turned puzzle before it is turned back.
            between();
            form.Drag(p, new Point(p.X, p.Y - 60));
        }

        /// <summary>
        /// Solves a game that was one turn from solved when its clock started.
        /// </summary>
        internal static void Win(TestForm form)
        {
            TurnAndTurnBack(form, () =>
            {
                // Marking the game scrambled only after the first turn makes the turn back the one
                // that solves a running game. Setting timeBegin now starts its clock at that
                // point.
                form.SetField("isScrambled", true);
                form.SetField("timeBegin", DateTime.Now);
            });
        }

        /// <summary>
        /// Fails unless exactly one panel exists and it is visible. The label texts come back in
        /// control order, so callers index fixed rows such as [2].
        /// </summary>
        internal static string[] Lines(Form form)
        {
            HighScorePanel panel = form.Controls.OfType<HighScorePanel>().Single();
            Assert.True(panel.Visible);
            return panel.Controls.OfType<Label>().Select(l => l.Text).ToArray();
        }

        static void Step(Form form, string button)
        {
            // Single fails the test if the panel has no button with this text, or more than one.
            form.Controls.OfType<HighScorePanel>().Single().Controls.OfType<Button>().Single(b => b.Text == button).PerformClick();
        }

        static int Dark(Bitmap shot, Rectangle area)
        {
            // Counts pixels with every channel under 80 inside the area; the tests use this to
            // detect drawn text and lines.
            return TestForm.Count(shot, c => c.R < 80 && c.G < 80 && c.B < 80, area);
        }

        [Fact]
        public void StartShowsTheSolvedCube()
        {
            using (TestForm form = TestForm.Start())
            {
                // Silver is the backdrop while no game runs; ScrambleStartsAGame expects gray once
                // a game starts.
                Assert.Equal(Color.Silver, form.BackColor);
                Assert.True(string.IsNullOrEmpty(form.Aux.Text));
                Assert.False(form.Aux.Enabled);
                Assert.True(form.Item("Menu", "Puzzle", "3x3x3").Checked);
                Bitmap shot = form.Shot();
                // Each of the three visible sides must cover more than 1000 pixels of its exact
                // colour.
                foreach (Color side in new[] { Color.White, Color.Blue, Color.Red })
                    Assert.True(TestForm.Count(shot, TestForm.Exactly(side)) > 1000);
            }
        }

        [Fact]
        public void DraggingAStickerTurnsItsLayer()
        {
            using (TestForm form = TestForm.Start())
            {
                // The backdrop turns gray while the layer is out of place and returns to silver
                // once the turn back solves the puzzle.
                TurnAndTurnBack(form, () => Assert.Equal(Color.Gray, form.BackColor));
                Assert.Equal(Color.Silver, form.BackColor);
            }
        }

        [Fact]
        public void DraggingTheBackgroundTurnsThePuzzle()
        {
            using (TestForm form = TestForm.Start())
            {
                Bitmap before = form.Shot();
                // A right-button drag starting at (3, 3), a point off the puzzle, must change the
                // picture while the backdrop stays silver.
                form.Drag(new Point(3, 3), new Point(40, 3), MouseButtons.Right);
                Assert.True(TestForm.Differences(before, form.Shot()) > 1000);
                Assert.Equal(Color.Silver, form.BackColor);
            }
        }

        [Fact]
        public void ZoomChangesTheSizeAndBestFitRestoresIt()
        {
            using (TestForm form = TestForm.Start())
            {
                int start = TestForm.CountColoured(form.Shot());
                form.ClickMenu("Menu", "View", "Zoom In");
                // One Zoom In must grow the coloured area by over 30 percent. Two Zoom Outs then
                // bring it below the start, and Best-Fit View must restore the exact start count.
                Assert.True(TestForm.CountColoured(form.Shot()) > start * 1.3);
                form.ClickMenu("Menu", "View", "Zoom Out");
                form.ClickMenu("Menu", "View", "Zoom Out");
                Assert.True(TestForm.CountColoured(form.Shot()) < start);
                form.ClickMenu("Menu", "View", "Best-Fit View");
                Assert.Equal(start, TestForm.CountColoured(form.Shot()));
                // 120 is one wheel notch in Windows Forms; up zooms in and down zooms out, as the
                // menu items do.
                form.Wheel(120);
                Assert.True(TestForm.CountColoured(form.Shot()) > start);
                form.Wheel(-120);
                form.Wheel(-120);
                Assert.True(TestForm.CountColoured(form.Shot()) < start);
            }
        }

        [Fact]
        public void ChoosingAPuzzleShowsItAndMovesTheCheck()
        {
            using (TestForm form = TestForm.Start())
            {
                Bitmap before = form.Shot();
                form.ClickMenu("Menu", "Puzzle", "2x2x4");
                Puzzle puzzle = form.Field<Puzzle>("puzzle");
                // Sizes are compared in X, Y, Z order, so the 4 must be the Z size.
                Assert.Equal(new[] { 2, 2, 4 }, new[] { puzzle.SizeX, puzzle.SizeY, puzzle.SizeZ });
                Assert.True(TestForm.Differences(before, form.Shot()) > 1000);
                Assert.True(form.Item("Menu", "Puzzle", "2x2x4").Checked);
                Assert.False(form.Item("Menu", "Puzzle", "3x3x3").Checked);
            }
        }

        [Fact]
        public void ScrambleStartsAGame()
        {
            using (TestForm form = TestForm.Start())
            {
                form.ClickMenu("Menu", "Scramble");
                Assert.Equal(Color.Gray, form.BackColor);
                Assert.Equal("Pause", form.Aux.Text);
                Assert.False(form.Field<Puzzle>("puzzle").CheckSolved());
                Bitmap shot = form.Shot();
                // During a game the leftmost pixel at mid-height must be exactly cornflower blue.
                Assert.Equal(Color.CornflowerBlue.ToArgb(), shot.GetPixel(0, shot.Height / 2).ToArgb());
            }
        }

        [Fact]
        public void PauseShowsThePanelOverTheGameAndResumeGoesOn()
        {
            using (TestForm form = TestForm.Start())
            {
                form.ClickMenu("Menu", "Scramble");
                // Over 100 maroon pixels are expected while paused and none after resuming, so
                // maroon marks the pause panel in these shots.
                Func<Color, bool> maroon = TestForm.Exactly(Color.Maroon);
                form.Aux.PerformClick();
                Assert.Equal("Resume", form.Aux.Text);
                Assert.True(TestForm.Count(form.Shot(), maroon) > 100);
                form.Aux.PerformClick();
                Assert.Equal("Pause", form.Aux.Text);
                Assert.Equal(0, TestForm.Count(form.Shot(), maroon));
            }
        }

        [Fact]
        public void LosingFocusPausesAGame()
        {
            using (TestForm form = TestForm.Start())
            {
                // With no game running, losing focus leaves Aux disabled. During a scrambled game
                // it pauses, which turns Aux to Resume.
                form.LoseFocus();
                Assert.False(form.Aux.Enabled);
                form.ClickMenu("Menu", "Scramble");
                form.LoseFocus();
                Assert.Equal("Resume", form.Aux.Text);
            }
        }

        [Fact]
        public void SolveGivesAFreshSolvedPuzzle()
        {
            using (TestForm form = TestForm.Start())
            {
                Bitmap start = form.Shot();
                form.ClickMenu("Menu", "Scramble");
                form.ClickMenu("Menu", "Solve");
                Assert.Equal(Color.Silver, form.BackColor);
                Assert.False(form.Aux.Enabled);
                // Zero differing pixels: Solve must give the same picture as the fresh start, view
                // included.
                Assert.Equal(0, TestForm.Differences(start, form.Shot()));
            }
        }

        [Fact]
        public void WinningShowsAndSavesTheNewHighScore()
        {
            using (TestForm form = TestForm.Start())
            {
                Win(form);
                Assert.Equal("Clear", form.Aux.Text);
                Assert.Equal(Color.Silver, form.BackColor);
                GameSettings saved = GameSettings.Load();
                // After winning the default 3x3x3 puzzle, only bit 1 of the solved flags is set,
                // and HighScores[5] records 2 moves: the turn and the turn back.
                Assert.Equal(1 << 1, saved.PuzzleTypesSolvedFlags);
                Assert.Equal(2, saved.HighScores[5].Moves);

                form.ClickMenu("Menu", "View", "High Scores");
                // The new score's row is starred at both ends, and the row after it still shows an
                // empty score.
                Assert.StartsWith("* 1. ", Lines(form)[2]);
                Assert.EndsWith(" - 2 *", Lines(form)[2]);
                Assert.Equal("2. --:-- - 0000", Lines(form)[3]);
            }
        }

        [Fact]
        public void HighScoresStepThroughThePuzzlesAndStatus()
        {
            using (TestForm form = TestForm.Start())
            {
                form.ClickMenu("Menu", "View", "High Scores");
                // Rows begin with the puzzle name and the page title, and the first score row is
                // empty.
                Assert.Equal(new[] { "3x3x3", "::High Scores::", "1. --:-- - 0000" }, Lines(form).Take(3));
                Assert.Equal("Back", form.Aux.Text);
                Step(form, ">");
                Assert.Equal("4x4x4", Lines(form)[0]);
                Step(form, "<");
                // From 4x4x4, three < steps reach the Puzzler Status page and a fourth reaches No
                // Centers; one > step from there returns to the status page.
                Step(form, "<");
                Step(form, "<");
                Assert.Equal("::Puzzler Status::", Lines(form)[1]);
                Step(form, "<");
                Assert.Equal("No Centers", Lines(form)[0]);
                Step(form, ">");
                Assert.Equal("::Puzzler Status::", Lines(form)[1]);
                form.Aux.PerformClick();
                Assert.False(form.Controls.OfType<HighScorePanel>().Single().Visible);
                Assert.False(form.Aux.Enabled);
            }
        }

        [Fact]
        public void StatusCountsTheSolvedPuzzlesAndRanks()
        {
            // 0b1011 has three bits set, so the status page reads 3 of 12 solved and gives the
            // rank Enthusiast.
            using (TestForm form = TestForm.Start(new GameSettings { PuzzleTypesSolvedFlags = 0b1011 }))
            {
                form.ClickMenu("Menu", "View", "Status");
                Assert.Equal("Solved: 3/12", Lines(form)[2]);
                Assert.Equal("Enthusiast", Lines(form)[5]);
            }
        }

        [Fact]
        public void ResetHighScoresClearsOnlyWhenConfirmed()
        {
            GameSettings settings = new GameSettings { PuzzleTypesSolvedFlags = 0b11 };
            // Sixty high scores, each built with 9 as its second argument and zero as its first,
            // except slot 5.
            settings.HighScores = Enumerable.Range(0, 60).Select(i => new HighScore(i == 5 ? 1234567 : 0, 9)).ToArray();
            using (TestForm form = TestForm.Start(settings))
            {
                // Answer supplies the reply to the confirmation box the command shows. With No,
                // both solved flags must survive.
                TestForm.Answer(DialogResult.No, () => form.ClickMenu("Menu", "Options", "Reset High Scores"));
                form.ClickMenu("Menu", "View", "Status");
                Assert.Equal("Solved: 2/12", Lines(form)[2]);

                TestForm.Answer(DialogResult.Yes, () => form.ClickMenu("Menu", "Options", "Reset High Scores"));
                form.ClickMenu("Menu", "View", "High Scores");
                // After Yes, both the scores and the solved flags are cleared.
                Assert.Equal("1. --:-- - 0000", Lines(form)[2]);
                form.ClickMenu("Menu", "View", "Status");
                Assert.Equal("Solved: 0/12", Lines(form)[2]);
            }
        }

        [Fact]
        public void OptionsChangeWhatIsDrawnOrDone()
        {
            using (TestForm form = TestForm.Start())
            {
                Bitmap shot = form.Shot();
                // The move count is checked in a strip near the bottom-left and the FPS in a box
                // near the top-left. Each area starts with no dark pixels and must show over 20
                // once its option is on.
                Rectangle movesArea = new Rectangle(8, shot.Height - 22, 60, 20);
                Assert.Equal(0, Dark(shot, movesArea));
                form.ClickMenu("Menu", "Options", "Show Move Count");
                Assert.True(Dark(form.Shot(), movesArea) > 20);
                Assert.True(form.Item("Menu", "Options", "Show Move Count").Checked);

                Rectangle fpsArea = new Rectangle(8, 8, 40, 18);
                Assert.Equal(0, Dark(form.Shot(), fpsArea));
                form.ClickMenu("Menu", "Options", "FPS");
                Assert.True(Dark(form.Shot(), fpsArea) > 20);
                Assert.True(form.Item("Menu", "Options", "FPS").Checked);

                Rectangle all = new Rectangle(0, 0, shot.Width, shot.Height);
                int thick = Dark(form.Shot(), all);
                // Thick Lines starts checked. Turning it off must cut the dark pixels by more than
                // 20 percent.
                form.ClickMenu("Menu", "Options", "Thick Lines");
                Assert.True(Dark(form.Shot(), all) < thick * 0.8);
                Assert.False(form.Item("Menu", "Options", "Thick Lines").Checked);

                Point red = TestForm.Centre(shot, Color.Red);
                Func<Color, bool> cyan = TestForm.Exactly(Color.Cyan);
                // With Show Pick Face on, pressing a sticker draws over 50 exact cyan pixels. The
                // drag from red to red that follows ends the press with no movement.
                form.Press(red);
                Assert.True(TestForm.Count(form.Shot(), cyan) > 50);
                form.Drag(red, red);
                form.ClickMenu("Menu", "Options", "Show Pick Face");
                form.Press(red);
                Assert.Equal(0, TestForm.Count(form.Shot(), cyan));
                Assert.False(form.Item("Menu", "Options", "Show Pick Face").Checked);

                // Half way through a turn the far side of the puzzle shows through the gap.
                form.MoveTo(new Point(red.X, red.Y + 5));
                // The 5-pixel move starts the turn and the 30-pixel move leaves it part way, so
                // the shots with and without back faces can differ.
                form.MoveTo(new Point(red.X, red.Y + 30));
                Bitmap withBackFaces = form.Shot();
                form.ClickMenu("Menu", "Options", "Draw Back Faces");
                Assert.True(TestForm.Differences(withBackFaces, form.Shot()) > 100);
                Assert.False(form.Item("Menu", "Options", "Draw Back Faces").Checked);
                form.Drag(red, red);

                Point top = new Point(5, 5);
                int size = TestForm.CountColoured(form.Shot());
                // Before the option is turned on, a double click on the background leaves the size
                // unchanged; afterwards, the same double click must zoom in by over 30 percent.
                form.DoubleClickAt(top);
                Assert.Equal(size, TestForm.CountColoured(form.Shot()));
                form.ClickMenu("Menu", "Options", "2x Tap Zoom In/Out");
                form.DoubleClickAt(top);
                Assert.True(TestForm.CountColoured(form.Shot()) > size * 1.3);
                Assert.True(form.Item("Menu", "Options", "2x Tap Zoom In/Out").Checked);
            }
        }

        [Fact]
        public void HowToPlayShowsTheHelpText()
        {
            // MainForm itself, not TestForm: the help text is read from the assembly of GetType().
            System.IO.File.Delete(TestForm.SettingsPath);
            // The settings file is deleted just above, so this form is not started from earlier
            // saved settings.
            using (MainForm form = new MainForm())
            {
                form.Show();
                TestForm.Find(form, "Menu", "Help", "How to Play").PerformClick();
                TextBox help = form.Controls.OfType<TextBox>().Single();
                Assert.True(help.Visible);
                Assert.StartsWith("HOW TO PLAY", help.Text);
                // The second top-level menu item reads Back while the help shows and is disabled
                // once it is clicked.
                MenuItem aux = form.Menu.MenuItems[1];
                Assert.Equal("Back", aux.Text);
                aux.PerformClick();
                Assert.False(help.Visible);
                Assert.False(aux.Enabled);
            }
        }

        [Fact]
        public void AboutShowsNameVersionAndDate()
        {
            using (TestForm form = TestForm.Start())
            {
                Bitmap before = form.Shot();
                form.ClickMenu("Menu", "Help", "About");
                Assert.Equal("Back", form.Aux.Text);
                // splashLabelStrings is read by name to check the About text without reading
                // pixels.
                Assert.Equal(new[] { "Cuber PC v1.0", "2 Jan 2011" }, form.Field<string[]>("splashLabelStrings"));
                Assert.True(TestForm.Differences(before, form.Shot()) > 1000);
                form.Aux.PerformClick();
                // Back must restore exactly the picture from before About.
                Assert.Equal(0, TestForm.Differences(before, form.Shot()));
            }
        }

        [Fact]
        public void ExitSavesAndTheNextStartUsesIt()
        {
            using (TestForm form = TestForm.Start())
            {
                form.ClickMenu("Menu", "Puzzle", "2x2x2");
                form.ClickMenu("Menu", "Options", "Show Move Count");
                form.ClickMenu("Menu", "Exit");
            }
            GameSettings saved = GameSettings.Load();
            // Exit must have saved the choices: puzzle index 0 for 2x2x2, and the move-count flag.
            Assert.Equal(0, saved.PuzzleTypeIndex);
            Assert.True(saved.FlagDisplayMoves);
            // Built with new TestForm rather than Start, and the checks below expect it to take up
            // the saved choices.
            using (TestForm form = new TestForm())
            {
                Assert.True(form.Item("Menu", "Puzzle", "2x2x2").Checked);
                Assert.True(form.Item("Menu", "Options", "Show Move Count").Checked);
                // SizeZ of 2 shows that the 2x2x2 puzzle itself was built, not only its menu
                // check.
                Assert.Equal(2, form.Field<Puzzle>("puzzle").SizeZ);
            }
        }
    }
}
