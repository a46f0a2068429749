/*
 * Runs a twisty-puzzle game in a Windows Forms window: it builds a Puzzle of the chosen size and
 * face mode, hands its meshes to a GDI renderer that views them through a camera, and paints each
 * frame into an off-screen bitmap before copying it to the screen. A mouse drag either orbits the
 * camera or, when the press landed on a face, picks one layer on the first drag and turns it live,
 * then snaps it to a whole step on release and counts a move. A stack of DisplayState records
 * decides which text overlay is drawn and what the second top-level menu item says, while the
 * high-score panel and help text box are shown alongside it. The timer, pause, solved flags and
 * per-puzzle high scores live in GameSettings, which is loaded in the constructor and saved on
 * close and whenever a new high score is earned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Threading;

using BridaLor.Graphics3D;
using Matrix = BridaLor.Graphics3D.Matrix;

namespace BridaLor.CuberPC
{
    /// <summary>
    /// Owns all game state and is also the only event sink: menu clicks, mouse events, activation
    /// and resize all end here, and most handlers finish with Invalidate so the next OnPaint shows
    /// the change.
    /// </summary>
    public class MainForm : System.Windows.Forms.Form
    {
        // App Info
        public const string AppName = "Cuber PC";
        public const string AppVersion = "v1.0";
        public const string AppBuildDate = "2 Jan 2011";

        // Enums
        private enum PuzzleTypes
        {
            /// <summary>
            /// The numeric value of each member is used as an index: into puzzleMenus, into the
            /// flat high-score array in blocks of HighScoreCount, and as a bit position in the
            /// solved flags. Reordering members changes which saved scores and flags belong to
            /// which puzzle.
            /// </summary>
            Cube_2x2x2,
            Cube_3x3x3,
            Cube_4x4x4,
            Cube_5x5x5,
            Odd_2x2x4,
            Odd_2x3x3,
            Odd_2x2x3,
            Special_HalfSpace1,
            Special_HalfSpace2,
            Special_NoCorners,
            Special_NoEdges,
            Special_NoCenters
        }
        /// <summary>
        /// Must equal the number of PuzzleTypes members. It sizes the puzzle menu array and the
        /// high-score array, bounds the saved index check, limits the solved-flag bit loop, and is
        /// the denominator in the "Solved: n/12" status line.
        /// </summary>
        private const int PuzzleTypeCount = 12; // Always Keep In Sync!!!


        // User Setup Strings
        private string[] splashStrings_AppStartup = new string[] { AppName + " " + AppVersion, "Created by Alex Morgan" };
        private string[] splashStrings_AppAbout = new string[] { AppName + " " + AppVersion, AppBuildDate };
        /// <summary>
        /// Slots 1 to 3 are placeholders that PauseGame overwrites just before showing the pause
        /// overlay. The same array instance is given to displayStatePaused, so writes here appear
        /// on screen without rebuilding the state.
        /// </summary>
        private string[] splashStrings_Pause = new string[] { "::" + AppName + "::", "<Puzzle>", "<Time>", "<Moves>", "::Paused::" };
        /// <summary>
        /// Slots 1 to 3 are overwritten with puzzle name, time and moves when a scrambled puzzle is
        /// solved without reaching the high-score table.
        /// </summary>
        private string[] splashStrings_Win = new string[] { "Puzzle Solved!", "<Puzzle>", "<Time>", "<Moves>" };
        /// <summary>
        /// Same as the plain win lines plus slot 4, which receives the "High Score #n" text
        /// computed from the rank CheckHighScore returns.
        /// </summary>
        private string[] splashStrings_WinScore = new string[] { "Puzzle Solved!", "<Puzzle>", "<Time>", "<Moves>", "<Score>" };

        // User Menu Setup
        private const string MenuText_Back = "Back";
        private const string MenuText_Clear = "Clear";
        private const string MenuText_Pause = "Pause";
        private const string MenuText_Resume = "Resume";
        /// <summary>
        /// One entry of the overlay stack. When labelLines is null nothing is drawn over the puzzle
        /// and only the menu text changes; auxMenuText becomes the text of the second top-level
        /// menu item, and because Menu_Click dispatches on item text, that text also chooses what a
        /// click on the item does.
        /// </summary>
        private class DisplayState
        {
            public string[] labelLines;
            public Color labelBackColor;
            public Color labelForeColor;
            public Color labelBorderColor;
            public string auxMenuText;
            public DisplayState(string[] labelLines, Color labelBackColor, Color labelForeColor, Color labelBorderColor, string auxMenuText)
            {
                this.labelLines = labelLines;
                this.labelBackColor = labelBackColor;
                this.labelForeColor = labelForeColor;
                this.labelBorderColor = labelBorderColor;
                this.auxMenuText = auxMenuText;
            }
        }

        // High Scores
        private const int HighScoreCount = 5;
        /// <summary>
        /// Absolute index into the flat high-score array (puzzle index times HighScoreCount plus
        /// rank) of the score just earned, or -1 for none. SetHighScoresDisplay wraps that row in
        /// stars; new puzzles, scrambles and the Clear item reset it.
        /// </summary>
        private int newHighScoreIndex = -1;

        // Renderer
        private RendererGDI renderer;
        private Camera camera;

        // Colors & drawing tools
        private Color backColorSolved = Color.Silver;
        private Color backColorScrambled = Color.Gray;
        private Pen borderPen = new Pen(Color.CornflowerBlue, 3f);
        private Brush brushMoveCount = new SolidBrush(Color.Black);

        // Puzzle
        private Puzzle puzzle;
        /// <summary>
        /// Counts committed layer turns only; a drag that snaps back to zero is not counted, and a
        /// turn of two or more steps still counts as one move.
        /// </summary>
        private int moveCount;
        /// <summary>
        /// Start of the running game. While paused it is not used; ResumeGame moves it back by the
        /// paused elapsed time so the clock continues from where it stopped.
        /// </summary>
        private DateTime timeBegin;
        private TimeSpan timeElapsed;
        /// <summary>
        /// True only from a scramble until the puzzle is solved or replaced. Pause, the border, the
        /// timer and the win path all require it, so solving an unscrambled puzzle records nothing.
        /// </summary>
        private bool isScrambled;
        private bool isPaused;
        /// <summary>
        /// Set while paused and while the win overlay is up; mouse down and mouse move return
        /// early, which also stops orbiting and layer turns.
        /// </summary>
        private bool disableMouse;

        // Mouse picking
        private Point mouseStart;
        /// <summary>
        /// Position of the previous mouse event, so camera orbiting uses per-event deltas instead
        /// of the total since the press.
        /// </summary>
        private Point mouseLast;
        /// <summary>
        /// Face hit on the last left press, cleared on release. While set, a drag works on a puzzle
        /// layer instead of orbiting the camera, and the face can be highlighted.
        /// </summary>
        private HitTestArgs lastPickObj;
        /// <summary>
        /// Unit screen direction of the face edge chosen when the layer was selected; later drags
        /// are projected onto it to get a signed distance.
        /// </summary>
        private Vector2 activeLayerScreenDirection;
        /// <summary>
        /// Angle of one step for the selected layer, as returned by SetRotationLayer; OnMouseUp
        /// snaps the released angle to a multiple of it.
        /// </summary>
        private float currLayerRotationAngle;
        /// <summary>
        /// Reused scratch arrays so painting and dragging do not allocate each event. The four-slot
        /// highlight array also limits face highlighting to faces with exactly four vertex indices.
        /// </summary>
        private Vector4[] highlightVerts = new Vector4[4];
        private Vector4[] edgeVerts = new Vector4[3];
        private Vector4[] screenPts = new Vector4[3];

        // Options
        private bool drawFaceHighlights;        // Display option
        /// <summary>
        /// Checked in OnDoubleClick; toggled from the options menu and saved on close like the
        /// other flags here.
        /// </summary>
        private bool enableDoubleClickZoom;     // Control option
        private bool showMoveCount;             // Display option
        private bool drawThickLines;            // Display option
        /// <summary>
        /// When set, deactivating the window pauses a running game.
        /// </summary>
        private bool autoPause;                 // Control option

        // Overlay screens
        private HighScorePanel highScoresDisplay;
        /// <summary>
        /// Read-only text box filled on first use from an embedded resource and shown full-window
        /// over the puzzle.
        /// </summary>
        private TextBox helpTextDisplay;

        // Splash
        private bool drawSplashInfo;
        /// <summary>
        /// Lines currently drawn by DrawSplashScreen. OnMouseDown compares this reference against
        /// the About array to tell whether the About overlay is showing.
        /// </summary>
        private string[] splashLabelStrings;
        private StringFormat splashLabelStringFormat;
        private SolidBrush splashLabelBackBrush = new SolidBrush(Color.White);
        private SolidBrush splashLabelForeBrush = new SolidBrush(Color.Black);
        private Pen splashLabelBorderPen = new Pen(Color.White, 4f);

        // UI Fonts
        private Font labelFontReg;
        private Font labelFontBold;

        // Menus
        private MainMenu gameMainMenu;
        private MenuItem menuItemAux;
        private MenuItem[] puzzleMenus;

        // App Settings
        private GameSettings settings;
        /// <summary>
        /// Becomes true during the first activation, so the startup splash runs once;
        /// SetSplashDisplay also reads it to choose startup or About lines.
        /// </summary>
        private bool formShown = false;

        // Designer
        private System.ComponentModel.IContainer components;

        public MainForm()
        {
            // The steps below depend on order: fonts before the splash, camera before the renderer
            // takes it, settings before the option flags, and flags before InitMenu reads them for
            // check marks.
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;

            // Platform setup
            Text = AppName;
            BackColor = backColorSolved;

            // Load fonts
            labelFontReg = new Font(Font.Name, 12f, FontStyle.Regular);
            labelFontBold = new Font(Font.Name, 12f, FontStyle.Bold);
            // The startup splash is drawn in the bold font; OnActivated switches the form to the
            // regular font once the splash has finished.
            Font = labelFontBold;

            // Setup camera
            camera = new Camera();
            // Gives the camera its default position and tilt before the renderer is handed it.
            ResetCameraView();

            // Setup renderer
            renderer = new RendererGDI();
            renderer.Camera = camera;
            // A fixed -10..10 view that BestFitView replaces once the puzzle meshes exist.
            renderer.SetViewSize(-10f, 10f, -10f, 10f);
            renderer.SetWindowSize(ClientSize.Width, ClientSize.Height);

            // App Settings
            settings = GameSettings.Load();
            drawFaceHighlights = settings.FlagDisplayFaceHighLight;
            enableDoubleClickZoom = settings.FlagEnableDoubleClickZoom;
            showMoveCount = settings.FlagDisplayMoves;
            drawThickLines = settings.FlagDisplayThickLines;
            autoPause = settings.FlagAutomaticPause;
            // Applies the loaded thick-lines flag to the renderer before the first paint.
            SetRendererLineThickness(drawThickLines);

            // Setup Puzzle
            PuzzleTypes puzzleType = PuzzleTypes.Cube_3x3x3;
            // A saved index outside the known types falls back to the 3x3x3 puzzle, and the
            // setting is corrected to match, since the menu, scores and solved flags read it.
            if (settings.PuzzleTypeIndex >= 0 && settings.PuzzleTypeIndex < PuzzleTypeCount)
            {
                // The saved value is an index into PuzzleTypes, so it is checked against both ends
                // before the cast.
                puzzleType = (PuzzleTypes)settings.PuzzleTypeIndex;
            }
            settings.PuzzleTypeIndex = (int)puzzleType;

            // Setup menu
            InitMenu();

            // High score display
            highScoresDisplay = new HighScorePanel();
            // The panel raises HighScoreButtonClick for its back and forward buttons, which cycle
            // through the status page and each puzzle's table.
            highScoresDisplay.HighScoreButtonClick += HighScoreButtonClick;
            highScoresDisplay.Dock = DockStyle.Fill;
            highScoresDisplay.Visible = false;
            // Setting Parent adds the panel to the form's controls; it stays hidden until the High
            // Scores or Status item shows it.
            highScoresDisplay.Parent = this;

            // Help display
            helpTextDisplay = new TextBox();
            helpTextDisplay.Font = labelFontReg;
            helpTextDisplay.Multiline = true;
            helpTextDisplay.WordWrap = true;
            helpTextDisplay.ScrollBars = ScrollBars.Vertical;
            helpTextDisplay.Dock = DockStyle.Fill;
            helpTextDisplay.ReadOnly = true;
            helpTextDisplay.Visible = false;
            helpTextDisplay.Parent = this;

            // Setup display states
            CreateDisplayStates();

            // Setup puzzle
            PuzzleCreate(puzzleType);
            renderer.Meshes = puzzle.GetMeshes();
            BestFitView();

        }// end constructor()


        protected override void OnClosed(EventArgs e)
        {
            // Copies the current option flags back before saving; the puzzle index, solved flags
            // and scores were written to settings when they changed.
            base.OnClosed(e);

            // App Settings
            settings.FlagDisplayFaceHighLight = drawFaceHighlights;
            settings.FlagEnableDoubleClickZoom = enableDoubleClickZoom;
            settings.FlagDisplayMoves = showMoveCount;
            settings.FlagDisplayThickLines = drawThickLines;
            settings.FlagAutomaticPause = autoPause;
            settings.Save();

        }// end OnClosed()


        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            // Check to see if the form has been activated before
            if (!formShown)
            {
                // Display splash animation once if first time running
                drawSplashInfo = true;
                // The original back color is kept so the black splash background can be undone
                // after the animation.
                Color backColorOrig = BackColor;
                BackColor = Color.Black;
                // Runs before formShown is set, so the startup lines are chosen instead of the
                // About lines.
                SetSplashDisplay();

                // Display splash animation & update state
                formShown = true;
                // Lets the form paint the black splash once before the half-second pause, which
                // blocks the UI thread.
                Application.DoEvents();
                Thread.Sleep(500);
                // Blocks for about 2.5 s spinning the camera; noRoll limits the spin to the X or Y
                // axis.
                ShowSplashAnim(true);

                // Undo splash changes
                drawSplashInfo = false;
                BackColor = backColorOrig;
                Font = labelFontReg;
            }

        }// end OnActivated()


        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);

            // Pause the game upon deactivation if enabled
            if (autoPause)
            {
                // PauseGame does nothing unless a scrambled game is running and not yet paused, so
                // repeated deactivation is harmless.
                PauseGame();
            }

        }// end OnDeactivate()


        private void PauseGame()
        {
            // Check if we're playing a game and not yet paused
            if (isScrambled && !isPaused)
            {
                isPaused = true;
                disableMouse = true; // Block mouse input while paused

                // Save elapsed time (stop timer)
                timeElapsed = DateTime.Now.Subtract(timeBegin);

                // Label setup for the pause runner
                PuzzleTypes puzzleType = (PuzzleTypes)settings.PuzzleTypeIndex;
                splashStrings_Pause[1] = PuzzleDisplayName(puzzleType);
                // TimeSpan's default text form is hours, minutes, seconds and fractional seconds,
                // for example "00:01:30.1234567".
                splashStrings_Pause[2] = String.Format("Time: {0}", timeElapsed);
                splashStrings_Pause[3] = String.Format("Moves: {0}", moveCount);

                // Display stuff
                PushDisplayState(displayStatePaused);
            }

        }// end PauseGame()


        private void ResumeGame()
        {
            // Check if we're playing a game and already paused
            if (isScrambled && isPaused)
            {
                isPaused = false;
                disableMouse = false; // Adjust mouse behavior for normal gameplay

                // Display stuff
                PopDisplayState();

                // Restart timer (start timer)
                timeBegin = DateTime.Now - timeElapsed;
            }

        }// end ResumeGame()


        private void SetSplashDisplay()
        {
            string[] labelLines = formShown ? splashStrings_AppAbout : splashStrings_AppStartup;
            // The About and startup lines share one Gainsboro color scheme; only the text differs.
            SetSplashDisplay(labelLines, Color.Gainsboro, Color.Black, Color.Gainsboro);

        }// end SetSplashDisplay()


        /// <summary>
        /// Spins the camera once around a random axis and direction over about 2.5 s, pumping
        /// messages so each frame paints, then restores the camera exactly.
        /// </summary>
        private void ShowSplashAnim(bool noRoll)
        {
            // Every frame restores this saved state and applies the total angle so far, rather
            // than adding a small increment, so rounding does not accumulate and the end position
            // matches the start.
            CameraState camState = camera.SaveState();

            Random rand = new Random();
            float dir = rand.Next(2) == 1 ? 1f : -1f;
            // Mode 0 turns about X, 1 about Y, 2 about Z; with noRoll only the first two are
            // possible.
            int mode = noRoll ? rand.Next(2) : rand.Next(3);
            int rollTimeMax = 2500;
            float cycleMax = (float)(2 * Math.PI);

            int tickCountBegin = Environment.TickCount;
            int rollTime = 0;
            while (rollTime < rollTimeMax)
            {
                // Maps elapsed time linearly to a full turn. Example: at 1250 ms of 2500 the angle
                // is pi, half a turn.
                float angle = ((float)rollTime / rollTimeMax) * cycleMax;

                camera.RestoreState(camState);
                if (mode == 0)
                {
                    camera.Transform(Matrix.RotateX(angle * dir));
                }
                else if(mode == 1)
                {
                    camera.Transform(Matrix.RotateY(angle * dir));
                }
                else
                {
                    camera.Transform(Matrix.RotateZ(angle* dir));
                }

                Invalidate();
                // This loop runs on the UI thread, so DoEvents is what lets the queued paint
                // happen between frames.
                Application.DoEvents();

                // Environment.TickCount is in milliseconds; the loop ends after the first frame at
                // or beyond 2500 ms.
                rollTime = Environment.TickCount - tickCountBegin;
            }

            // Restore camera state to original
            camera.RestoreState(camState);
            Invalidate();

        }// end ShowSplashAnim()


        private void SetBackColor(bool solved)
        {
            // Silver marks a solved puzzle and gray a scrambled one; callers pass the result of
            // the solved check.
            BackColor = solved ? backColorSolved : backColorScrambled;

        }// end SetBackColor()


        private void SetRendererLineThickness(bool thickLines)
        {
            // 2.0 for thick outlines, otherwise 0 for the renderer's default line weight.
            renderer.LineWeight = thickLines ? 2.0f : 0f;

        }// end SetRendererLineThickness()


        private void PuzzleCreate(PuzzleTypes type)
        {
            // Maps each puzzle type to dimensions and face mode. An unknown type falls to the
            // default branch and leaves the current puzzle untouched.
            switch (type)
            {
                case PuzzleTypes.Cube_2x2x2:
                    PuzzleCreate(2, 2, 2);
                    break;
                case PuzzleTypes.Cube_3x3x3:
                    PuzzleCreate(3, 3, 3);
                    break;
                case PuzzleTypes.Cube_4x4x4:
                    PuzzleCreate(4, 4, 4);
                    break;
                case PuzzleTypes.Cube_5x5x5:
                    PuzzleCreate(5, 5, 5);
                    break;
                case PuzzleTypes.Odd_2x2x4:
                    PuzzleCreate(2, 2, 4);
                    break;
                case PuzzleTypes.Odd_2x3x3:
                    PuzzleCreate(2, 3, 3);
                    break;
                case PuzzleTypes.Odd_2x2x3:
                    PuzzleCreate(2, 2, 3);
                    break;
                case PuzzleTypes.Special_HalfSpace1:
                    PuzzleCreate(2, 2, 2, Puzzle.PuzzleFaceMode.HalfSpace);
                    break;
                case PuzzleTypes.Special_HalfSpace2:
                    PuzzleCreate(3, 3, 3, Puzzle.PuzzleFaceMode.HalfSpace);
                    break;
                case PuzzleTypes.Special_NoCorners:
                    PuzzleCreate(3, 3, 3, Puzzle.PuzzleFaceMode.NoCorners);
                    break;
                case PuzzleTypes.Special_NoEdges:
                    PuzzleCreate(3, 3, 3, Puzzle.PuzzleFaceMode.NoEdges);
                    break;
                case PuzzleTypes.Special_NoCenters:
                    PuzzleCreate(3, 3, 3, Puzzle.PuzzleFaceMode.NoCenters);
                    break;
                default:
                    break;
            }

        }// end PuzzleCreate()


        private string PuzzleDisplayName(PuzzleTypes type)
        {
            switch(type)
            {
                case PuzzleTypes.Cube_2x2x2:
                    return "2x2x2";
                case PuzzleTypes.Cube_3x3x3:
                    return "3x3x3";
                case PuzzleTypes.Cube_4x4x4:
                    return "4x4x4";
                case PuzzleTypes.Cube_5x5x5:
                    return "5x5x5";
                case PuzzleTypes.Odd_2x2x4:
                    return "2x2x4";
                case PuzzleTypes.Odd_2x3x3:
                    return "2x3x3";
                case PuzzleTypes.Odd_2x2x3:
                    return "2x2x3";
                case PuzzleTypes.Special_HalfSpace1:
                    return "Half-Space 1";
                case PuzzleTypes.Special_HalfSpace2:
                    return "Half-Space 2";
                case PuzzleTypes.Special_NoCorners:
                    return "No Corners";
                case PuzzleTypes.Special_NoEdges:
                    return "No Edges";
                case PuzzleTypes.Special_NoCenters:
                    return "No Centers";
                default:
                    return "Invalid Puzzle";
            }

        }// end PuzzleDisplayName()


        private void PuzzleReset()
        {
            // Rebuilds a puzzle with the same dimensions and mode, which returns it to the solved
            // state and drops any running game; the Solve menu item uses this.
            PuzzleCreate(puzzle.SizeX, puzzle.SizeY, puzzle.SizeZ, puzzle.PuzzleMode);

        }// end PuzzleReset()


        private void PuzzleCreate(int sizeX, int sizeY, int sizeZ)
        {
            PuzzleCreate(sizeX, sizeY, sizeZ, Puzzle.PuzzleFaceMode.Default);

        }// end PuzzleCreate()


        private void PuzzleCreate(int sizeX, int sizeY, int sizeZ, Puzzle.PuzzleFaceMode mode)
        {
            // Replaces the whole puzzle; any layer selection and any running game on the old
            // object are discarded.
            puzzle = new Puzzle(sizeX, sizeY, sizeZ, mode);
            renderer.Meshes = puzzle.GetMeshes();
            // Fits the view to the new meshes, then resets the camera to the default angle.
            BestFitView();
            ResetCameraView();

            // Update state stuff
            SetBackColor(true);
            moveCount = 0;
            isScrambled = false;
            drawSplashInfo = false;
            isPaused = false;
            disableMouse = false; // Adjust mouse behavior for normal gameplay
            newHighScoreIndex = -1; // Kill highlight of most recent score earned

            // Clear display stuff
            ClearDisplayState();

        }// end PuzzleCreate()


        private void PuzzleScramble()
        {
            // Display stuff
            ClearDisplayState();
            SetBackColor(false);

            // Scramble puzzle once per defined iteration
            int scrambleCount = 10;
            // Ten passes, each asking the puzzle to scramble with a count of 10; Refresh paints
            // synchronously so each pass is visible.
            for (int i = 0; i < scrambleCount; i++)
            {
                puzzle.ScramblePuzzle(scrambleCount);
                Refresh();
            }
            
            // Update state stuff
            isScrambled = true;
            moveCount = 0;
            timeBegin = DateTime.Now; // Start timer
            // The play state carries no lines, only the Pause text for the aux menu item.
            PushDisplayState(displayStatePlay);
            isPaused = false; // Already in non-paused state, but updating for completeness
            disableMouse = false; // Adjust mouse behavior for normal gameplay
            drawSplashInfo = false;
            newHighScoreIndex = -1; // Kill highlight of most recent score earned

        }// end PuzzleScramble()


        private void ResetCameraView()
        {
            // Position camera
            camera.Position = new Vector3(0.0f, 0.0f, -10.0f);
            camera.Target = Vector3.Empty;
            camera.Up = Vector3.UnitY;

            // Tilts the view 22.5 degrees about X and turns it 45 degrees about Y, converted to
            // radians, so three faces of a cube are visible at start.
            Matrix rotMatrix = Matrix.RotateX(22.5f * (float)(Math.PI / 180.0f));
            rotMatrix *= Matrix.RotateY(45.0f * (float)(Math.PI / 180.0f));
            camera.Transform(rotMatrix);

        }// end ResetCameraView()


        /// <summary>
        /// Sets a square view just large enough for the diagonal of the meshes' bounding box, so
        /// the puzzle fits whatever its rotation.
        /// </summary>
        private void BestFitView()
        {
            if (renderer != null && renderer.Meshes != null)
            {
                // Get mesh cube boundaries
                Vector3 minVec = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                Vector3 maxVec = new Vector3(float.MinValue, float.MinValue, float.MinValue);
                for (int meshesIndex = 0; meshesIndex < renderer.Meshes.Length; meshesIndex++)
                {
                    for (int vertsIndex = 0; vertsIndex < renderer.Meshes[meshesIndex].Vertices.Length; vertsIndex++)
                    {
                        Vector4 vec = renderer.Meshes[meshesIndex].Vertices[vertsIndex];
                        if (vec.X < minVec.X) { minVec.X = vec.X; }
                        if (vec.Y < minVec.Y) { minVec.Y = vec.Y; }
                        if (vec.Z < minVec.Z) { minVec.Z = vec.Z; }
                        if (vec.X > maxVec.X) { maxVec.X = vec.X; }
                        if (vec.Y > maxVec.Y) { maxVec.Y = vec.Y; }
                        if (vec.Z > maxVec.Z) { maxVec.Z = vec.Z; }
                    }
                }

                // Find the hypotenuse of the cube
                Vector3 dist = maxVec - minVec;
                // Length of the box diagonal. Example: a box from -3 to 3 on every axis gives
                // sqrt(36+36+36) ≈ 10.39, so the view becomes about -5.2..5.2 in both directions.
                float hypotenuse = (float)Math.Sqrt(Vector3.Dot(dist, dist));
                // With no vertices the bounds stay at their extremes and the difference overflows
                // to infinity, so this check leaves the view unchanged.
                if (!float.IsNaN(hypotenuse) && !float.IsInfinity(hypotenuse))
                {
                    float distHalf = hypotenuse / 2.0f;
                    renderer.SetViewSize(-distHalf, distHalf, -distHalf, distHalf);
                }
            }

        }// end BestFitView()


        /// <summary>
        /// Zoom view by adjusting the view size
        /// </summary>
        /// <param name="adjustScale">scaling value to apply as % to current view size</param>
        private void ZoomView(float adjustScale)
        {
            // Scales the current view extent and keeps it centred on the origin. Example: a
            // 20-unit view times 0.8 becomes 16, so -8..8; a smaller view region makes the puzzle
            // look larger.
            float newViewWidth = renderer.ViewPort.ViewWidth * adjustScale;
            float newViewHeight = renderer.ViewPort.ViewHeight * adjustScale;
            renderer.SetViewSize(-newViewWidth / 2, newViewWidth / 2, -newViewHeight / 2, newViewHeight / 2);
            Invalidate();

        }// end ZoomView()


        /// <summary>
        /// Builds a cube mesh with each face given its own color from GetFaceColor, then moves it
        /// to the given position.
        /// </summary>
        private Mesh CreateColoredCube(float size, float x, float y, float z)
        {
            Mesh cube = Mesh.CreateCube(size);
            for (int i = 0; i < cube.Faces.Length; i++)
            {
                cube.Faces[i].FillColor = GetFaceColor(i);
            }
            cube.Transform(Matrix.Translate(x, y, z));
            return cube;

        }// end CreateColoredCube()


        private Color GetFaceColor(int faceIndex)
        {
            Color color = Color.Magenta;
            // Colors repeat every ten faces, so face 10 is yellow again. A negative index gives a
            // negative remainder, matches no case and stays magenta.
            switch (faceIndex % 10)
            {
                case 0:
                    color = Color.Yellow;
                    break;
                case 1:
                    color = Color.White;
                    break;
                case 2:
                    color = Color.Blue;
                    break;
                case 3:
                    color = Color.Green;
                    break;
                case 4:
                    color = Color.Red;
                    break;
                case 5:
                    color = Color.Orange;
                    break;
                case 6:
                    color = Color.Purple;
                    break;
                case 7:
                    color = Color.Maroon;
                    break;
                case 8:
                    color = Color.SeaGreen;
                    break;
                case 9:
                    color = Color.CadetBlue;
                    break;
            }

            return color;

        }// end GetFaceColor()


        protected override void OnResize(EventArgs e)
        {
            // Handle backbuffer
            BackBufferRelease();

            // Adjust for aspect ratio (keep to square viewport)
            if (renderer != null)
            {
                // Keeps the render viewport square and centred in the client area. Example: a 400
                // by 300 client gives a 300-pixel square at x 50, y 0.
                int windowSides = Math.Min(ClientSize.Width, ClientSize.Height);
                int x = (ClientSize.Width - windowSides) / 2;
                int y = (ClientSize.Height - windowSides) / 2;

                // Apply resize to viewport/window size
                renderer.ViewPort.WindowX = x;
                renderer.ViewPort.WindowY = y;
                renderer.SetWindowSize(windowSides, windowSides);
                Invalidate();
            }
            // Both panels are docked to fill, but their size is also set directly so they match
            // the client area at once.
            if (highScoresDisplay != null)
            {
                highScoresDisplay.Size = ClientSize;
            }

            if (helpTextDisplay != null)
            {
                helpTextDisplay.Size = ClientSize;
            }

        }// end OnResize()


        // Double-buffering
        private Bitmap _backBuffer;
        private Graphics _backBufferGraphics;
        private Bitmap BackBuffer
        {
            get
            {
                // Allocated lazily at the current client size on first use after creation or
                // release.
                if (_backBuffer == null)
                {
                    _backBuffer = new Bitmap(ClientSize.Width, ClientSize.Height);
                }
                return _backBuffer;
            }
        }
        private Graphics BackBufferGraphics
        {
            get
            {
                if (_backBufferGraphics == null)
                {
                    // Draws into BackBuffer; created lazily so it always belongs to the current
                    // bitmap.
                    _backBufferGraphics = Graphics.FromImage(BackBuffer);
                }
                return _backBufferGraphics;
            }
        }
        /// <summary>
        /// Disposes the Graphics before the bitmap it draws on, then clears both fields so the
        /// properties rebuild them.
        /// </summary>
        private void BackBufferRelease()
        {
            if (_backBufferGraphics != null)
            {
                _backBufferGraphics.Dispose();
                _backBufferGraphics = null;
            }
            if (_backBuffer != null)
            {
                _backBuffer.Dispose();
                _backBuffer = null;
            }
        }


        /// <summary>
        /// OnPaint fills the whole back buffer itself, so the default background erase would only
        /// add flicker.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Handled during paint.
            // No point triggering it repeatedly.
        }


        private void DrawPuzzle(Graphics grfx)
        {
            // Draw border
            if (isScrambled && !isPaused)
            {
                // Shrinks the rectangle by the pen width minus one, 2 pixels for the 3-pixel pen,
                // so the right and bottom edges of the stroke stay inside the client area.
                int borderSpacing = (int)borderPen.Width - 1;
                Rectangle borderSize = new Rectangle(
                    ClientRectangle.X, 
                    ClientRectangle.Y, 
                    this.ClientSize.Width - borderSpacing, 
                    this.ClientSize.Height - borderSpacing);
                grfx.DrawRectangle(borderPen, borderSize);
            }

            // Draw renderer output
            renderer.Draw(grfx);

            // Highlight face
            if (drawFaceHighlights && lastPickObj != null && highlightVerts.Length == lastPickObj.Face.Indices.Length && !puzzle.HasValidRotationLayer)
            {
                for (int i = 0; i < highlightVerts.Length; i++)
                {
                    // Copies the face's current vertex positions through its index list, in face
                    // order.
                    highlightVerts[i] = lastPickObj.Mesh.Vertices[lastPickObj.Face.Indices[i]];
                }
                renderer.DrawPolygonHighlight(grfx, highlightVerts, RendererGDI.HighlightStyle.Primary);
            }

        }// end DrawPuzzle


        protected override void OnPaint(PaintEventArgs e)
        {
            // Abort process if clipping rectangle is empty
            if (e.ClipRectangle.IsEmpty)
            {
                return;
            }

            // Prepare backbuffer
            Graphics grfx = BackBufferGraphics;

            // Paint background
            LinearGradientBrush brush = new LinearGradientBrush(
                new Point(0, -Height),
                new Point(0, Height),
                Color.White, BackColor);
            grfx.FillRectangle(brush, ClientRectangle);
            brush.Dispose();

            // Paint puzzle output
            DrawPuzzle(grfx);

            // Paint display counters
            if (showMoveCount && !isPaused)
            {
                string text = String.Format("Moves: {0}", moveCount);
                grfx.DrawString(text, Font, brushMoveCount, 10.0f, ClientSize.Height - 20.0f);
            }

            // Paint drop-in from anim
            if (drawSplashInfo)
            {
                DrawSplashScreen(grfx);
            }

            // Render to screen
            e.Graphics.DrawImage(BackBuffer, 0, 0);

        }// end OnPaint()


        private void SetSplashDisplay(string[] labels, Color backColor, Color foreColor, Color borderColor)
        {
            // Setup splash label lines
            splashLabelStrings = labels;

            // Setup splash formatting
            if (splashLabelStringFormat == null)
            {
                // Created on first call and reused; only the lines and colors change afterwards.
                splashLabelStringFormat = new StringFormat();
                splashLabelStringFormat.Alignment = StringAlignment.Center;
                splashLabelStringFormat.LineAlignment = StringAlignment.Center;
            }

            // Change label colors
            splashLabelBackBrush.Color = backColor;
            splashLabelForeBrush.Color = foreColor;
            splashLabelBorderPen.Color = borderColor;

        }// end SetSplashDisplay()


        private void DrawSplashScreen(Graphics grfx)
        {
            // Prepare metrics
            int width = ClientSize.Width;
            int height = ClientSize.Height;
            // The box is a square at 90% of the smaller client side, centred. Example: a 300 by
            // 300 client gives a 270-pixel square with 15 pixels of padding on each side.
            int squareLength = (int)(Math.Min(width, height) * 0.90f);
            int squarePadX = (width - squareLength) / 2;
            int squarePadY = (height- squareLength) / 2;

            // Draw border
            Rectangle wordBounds = new Rectangle(squarePadX, squarePadY, squareLength, squareLength);
            grfx.DrawRectangle(splashLabelBorderPen, wordBounds);

            // Setup
            int lines = splashLabelStrings.Length;
            int splashSpacing = 10;
            // Each text line is inset 10 pixels on both sides of the square.
            int splashBound = squareLength - splashSpacing * 2;
            int splashHeightSet = 22; // to match above text size + slight formatting adjust
            // Spreads lines evenly: the space left after the fixed 22-pixel line heights is split
            // into one more gap than there are lines. Example: square 270 with 4 lines gives (270
            // - 88) / 5 = 36, so line boxes start 36, 94, 152 and 210 pixels below the top.
            int strHeight = (squareLength - splashHeightSet * lines) / (lines + 1);
            int xPos = squarePadX + splashSpacing;
            int yPos = squarePadY + strHeight;

            // Iterate through lines and draw out
            for (int i = 0; i < lines; i++)
            {
                Rectangle textBounds = new Rectangle(xPos, yPos + (strHeight + splashHeightSet) * i, splashBound, splashHeightSet);
                // Each line gets its own filled band, then the text is centred in it.
                grfx.FillRectangle(splashLabelBackBrush, textBounds);
                grfx.DrawString(splashLabelStrings[i], Font, splashLabelForeBrush, textBounds, splashLabelStringFormat);
            }

        }// end DrawSplashScreen()


        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            // Zoom in/out by a factor of 10%
            float zoom = 1.0f;
            // A negative delta (wheel toward the user) widens the view by 10%, which zooms out;
            // otherwise the view shrinks by 10%.
            if (e.Delta < 0) { zoom += 0.1f; }
            else { zoom -= 0.1f; }
            ZoomView(zoom);

        }// end OnMouseWheel()


        /// <summary>
        /// Enable simple 2x screen tapping for zoom in/out
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {
            if (enableDoubleClickZoom)
            {
                // See where the mouse ended
                Point mouseCurr = PointToClient(MousePosition);

                // Require a very close double-click proximity
                if (Math.Abs(mouseCurr.Y - mouseStart.Y) < 5)
                {
                    // Restrict zoom to upper 25% and bottom 25% of the screen
                    int sliver = ClientSize.Height / 4;
                    if (mouseCurr.Y < sliver)
                    {
                        // Zoom in by a factor of 20%
                        ZoomView(0.8f);
                    }
                    else if (mouseCurr.Y > ClientSize.Height - sliver)
                    {
                        // Zoom out by a factor of 20%
                        ZoomView(1.2f);
                    }
                }
            }

        }// end OnDoubleClick()


        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Close splash display early if active
            if (drawSplashInfo && splashLabelStrings == splashStrings_AppAbout)
            {
                PopDisplayState();
            }

            // Play nice and exit early if we need to ignore stuff
            if (disableMouse)
            {
                return;
            }

            // Standard operation
            mouseStart = mouseLast = new Point(e.X, e.Y);
            if (e.Button == MouseButtons.Left)
            {
                // Do device hit-testing...
                HitTestArgs args = renderer.Pick(e.X, e.Y);
                if (args != null)
                {
                    // Hold object for possible drag operation
                    lastPickObj = args;
                    Invalidate();
                }
            }

        }// end OnMouseDown()


        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Play nice and exit early if we need to ignore stuff
            if (disableMouse)
            {
                return;
            }

            // Change since the previous mouse event, used for camera orbiting.
            Point mouseDelta = new Point(e.X - mouseLast.X, e.Y - mouseLast.Y);

            // Invalid stuffs
            if (mouseDelta.IsEmpty || e.Button == MouseButtons.None)
            {
                return;
            }

            // Hit left or right mouse button
            if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
            {
                // Basically, we need to decide if we are rotating the cube or just one layer

                // Check for live object
                if (lastPickObj == null)
                {
                    // Rotate Cube
                    float angleY = (float)((mouseDelta.X / (ClientSize.Width / 2.0f)) * Math.PI * 2.0f);
                    float angleX = (float)((mouseDelta.Y / (ClientSize.Height / 2.0f)) * Math.PI * 2.0f);
                    Matrix rotMatrix = Matrix.RotateY(angleY);
                    camera.Transform(rotMatrix);
                    rotMatrix = Matrix.RotateX(angleX);
                    camera.Transform(rotMatrix);
                }
                else // Live object state
                {
                    // See if we are already in a live layer state
                    if (!puzzle.HasValidRotationLayer)
                    {
                        // Gather offset vec
                        Point offset = new Point(e.X - mouseStart.X, e.Y - mouseStart.Y);
                        Vector2 offsetVec = new Vector2(offset.X, offset.Y);

                        // Ensure we meet some minimal threshold for layer movement
                        int offsetLength = (int)offsetVec.Length();
                        // Moves under 3 pixels are ignored so a click does not select a layer.
                        if (offsetLength < 3) { return; }

                        // Find closest matching operation vector for rotation
                        offsetVec.Normalize();
                        // Projects the first three face corners to screen space; edges 0→1 and 1→2
                        // give two screen directions along the face.
                        edgeVerts[0] = lastPickObj.Mesh.Vertices[lastPickObj.Face.Indices[0]];
                        edgeVerts[1] = lastPickObj.Mesh.Vertices[lastPickObj.Face.Indices[1]];
                        edgeVerts[2] = lastPickObj.Mesh.Vertices[lastPickObj.Face.Indices[2]];
                        renderer.Project(edgeVerts, ref screenPts);
                        Vector2 vec01 = new Vector2(screenPts[1].X - screenPts[0].X, screenPts[1].Y - screenPts[0].Y);
                        vec01.Normalize();
                        Vector2 vec12 = new Vector2(screenPts[2].X - screenPts[1].X, screenPts[2].Y - screenPts[1].Y);
                        vec12.Normalize();

                        // Dot products
                        float delta_01 = Vector2.Dot(vec01, offsetVec);
                        float delta_12 = Vector2.Dot(vec12, offsetVec);
                        Vector4 delta = Vector4.Empty;

                        // 0.2f is for deviation leeway
                        if ((Math.Abs(delta_01) + 0.2f) > 1.0f)
                        {
                            // The matching edge is taken in world space so the rotation axis can
                            // be computed from the 3D geometry.
                            delta = edgeVerts[1] - edgeVerts[0];
                            activeLayerScreenDirection = vec01;
                        }
                        else if ((Math.Abs(delta_12) + 0.2f) > 1.0f)
                        {
                            delta = edgeVerts[2] - edgeVerts[1];
                            activeLayerScreenDirection = vec12;
                        }

                        // Valid picks
                        if (delta != Vector4.Empty)
                        {
                            // Normalize for mathz
                            delta.Normalize();
                            Vector4 normal = lastPickObj.Face.Normal;
                            // The axis is perpendicular to both the face normal and the dragged
                            // edge, so the layer turns in the direction of the drag along the
                            // face.
                            Vector4 crossVec = Vector4.Cross(normal, delta);
                            crossVec.Normalize();

                            // Select the layer to rotate around the picked face
                            Vector4 firstPick = lastPickObj.Mesh.GetCentroid(lastPickObj.Face.Indices);
                            // Selects the layer through the centroid of the picked face; the
                            // returned step angle becomes the snap unit used in OnMouseUp.
                            currLayerRotationAngle = puzzle.SetRotationLayer(crossVec, firstPick);
                        }
                    }
                    else
                    {
                        // Gather offset vec
                        Point offset = new Point(e.X - mouseStart.X, e.Y - mouseStart.Y);
                        Vector2 offsetVec = new Vector2(offset.X, offset.Y);
                        
                        // Keep track of vec length so we can ignore tiny ones & prevent divide by zero below
                        float offsetLength = offsetVec.Length();
                        offsetVec.Normalize();

                        // Find project vector on basic plane
                        float dotProduct = Vector2.Dot(activeLayerScreenDirection, offsetVec);

                        // Compute magnitude along screen axis
                        float projectProduct = dotProduct * offsetLength;

                        // Compute conversion to radians for rotation
                        float scalarToRadians = (float)((Math.PI * 2.0f) / Math.Min(ClientSize.Width, ClientSize.Height));

                        // Compute angle matching magnitude along screen axis
                        float totalAngle = !offset.IsEmpty ? (projectProduct * scalarToRadians) : 0.0f;

                        // Apply visual rotation transform to selected layer
                        puzzle.SetRotationDisplay(totalAngle);
                    }
                }
            }

            // Track last mouse stop
            mouseLast = new Point(e.X, e.Y);

            // Force a redraw
            Invalidate();

        }// end OnMouseMove()


        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Clear tracking
            if (lastPickObj != null)
            {
                lastPickObj = null;
            }

            // Layer processing
            if (puzzle.HasValidRotationLayer)
            {
                // Compute stop angle

                // Gather offset vec
                Point offset = new Point(e.X - mouseStart.X, e.Y - mouseStart.Y);
                Vector2 offsetVec = new Vector2(offset.X, offset.Y);

                // Keep track of vec length so we can ignore tiny ones & prevent divide by zero below
                float offsetLength = offsetVec.Length();
                offsetVec.Normalize();

                // Find project vector on basic plane
                float dotProduct = Vector2.Dot(activeLayerScreenDirection, offsetVec);

                // Compute magnitude along screen axis
                float projectProduct = dotProduct * offsetLength;

                // Compute conversion to radians for rotation
                float scalarToRadians = (float)((Math.PI * 2.0f) / Math.Min(ClientSize.Width, ClientSize.Height));

                // Compute angle matching magnitude along screen axis
                float currAngle = !offset.IsEmpty ? (projectProduct * scalarToRadians) : 0.0f;

                // Check current angle per snap to face
                float snapAngle = currLayerRotationAngle;
                // Integer cast truncates toward zero and the remainder keeps the sign of the
                // angle. Example with step π/2 ≈ 1.571: 2.5 rad gives 1 step plus 0.93, which is
                // over half a step, so it rounds to 2 steps, π. At -0.5 rad it stays 0 and the
                // layer snaps back.
                int snapFaceGuess = (int)(currAngle / snapAngle);
                float snapFaceOffset = currAngle % snapAngle;
                if(Math.Abs(snapFaceOffset) > snapAngle / 2.0f)
                {
                    // Rounding goes away from zero in the direction of the remainder.
                    snapFaceGuess += snapFaceOffset > 0 ? +1 : -1;
                }

                // Now we cheat and animate it to where it needs to be before 
                float totalAngle = snapFaceGuess * snapAngle;

                // Animate current offset to match new offset...
                int maxDelta = 200;
                // Eases the layer linearly from the released angle to the snapped angle over about
                // 200 ms, repainting synchronously with Refresh each pass.
                float delta = totalAngle - currAngle;
                int tickCountBegin = Environment.TickCount;
                int tickCountCurrent = 0;
                while (tickCountCurrent < maxDelta)
                {
                    float angle = ((float)tickCountCurrent / maxDelta) * delta;
                    puzzle.SetRotationDisplay(currAngle + angle);
                    Refresh();
                    tickCountCurrent = Environment.TickCount - tickCountBegin;
                }

                // Finalize changes to puzzle layer (we don't want it to reset)
                bool validAnimOp = false;
                // Only a nonzero snapped angle changes the puzzle and counts a move; a turn of
                // several steps still adds one.
                if (totalAngle != 0.0f)
                {
                    validAnimOp = true;
                    moveCount++;
                    puzzle.RotateCurrentLayer(totalAngle);
                }

                // Reset cached selection state
                puzzle.ClearRotationLayer();

                // Updates
                if (validAnimOp)
                {
                    // Check if we solved it, and update some UI state if needed
                    bool isSolved = puzzle.CheckSolved();
                    // The background follows the solved check after every committed move, even
                    // outside a timed game.
                    SetBackColor(isSolved);
                    // A win is recorded only for a scrambled game; isScrambled is cleared at once
                    // so later moves on the solved puzzle do not win again.
                    if (isSolved && isScrambled)
                    {
                        // Finalize data
                        isScrambled = false;
                        timeElapsed = DateTime.Now - timeBegin; // Stop timer
                        Refresh();

                        // Let the puzzler know how they did:
                        int solvedFlag = (1 << settings.PuzzleTypeIndex);
                        settings.PuzzleTypesSolvedFlags |= solvedFlag;

                        // Create proper labels
                        int highScoreIndex = CheckHighScore(timeElapsed, moveCount);
                        string[] labelLines;
                        DisplayState displayState;
                        if (highScoreIndex < HighScoreCount)
                        {
                            labelLines = splashStrings_WinScore;
                            labelLines[4] = String.Format("* High Score #{0} *", highScoreIndex + 1);
                            displayState = displayStateWinScore;
                        }
                        else
                        {
                            labelLines = splashStrings_Win;
                            displayState = displayStateWin;
                        }
                        PuzzleTypes puzzleType = (PuzzleTypes)settings.PuzzleTypeIndex;
                        labelLines[1] = PuzzleDisplayName(puzzleType);
                        labelLines[2] = String.Format("Time: {0}", timeElapsed);
                        labelLines[3] = String.Format("Moves: {0}", moveCount);

                        // Prepare lines and display
                        stackDisplayState.Clear();
                        PushDisplayState(displayState);
                        // Input stays blocked until the Clear item pops the win state.
                        disableMouse = true; // Block mouse input
                        // Unlike the startup splash, the win spin may also roll about Z.
                        ShowSplashAnim(false);
                    }
                }
            }

            // Force a redraw
            Invalidate();

        }// end OnMouseUp()


        #region User Menu Stuffs

        DisplayState displayStateBack;
        DisplayState displayStatePlay;
        DisplayState displayStatePaused;
        DisplayState displayStateAbout;
        DisplayState displayStateWin;
        DisplayState displayStateWinScore;
        /// <summary>
        /// The top entry decides the overlay and the aux menu text; an empty stack means no overlay
        /// and a disabled aux item.
        /// </summary>
        Stack<DisplayState> stackDisplayState = new Stack<DisplayState>();

        // Remember the last high score display state
        int lastHighScoreGroupIndex;

        private void CreatePuzzleMenuItem(PuzzleTypes type, MenuItem menuParent)
        {
            MenuItem menuItem = new MenuItem();
            menuItem.Text = PuzzleDisplayName(type);
            menuItem.Checked = (int)type == settings.PuzzleTypeIndex;
            // Stored at the enum value's index so PuzzleMenu_Click can recover the type with
            // Array.IndexOf; separators are not in this array.
            puzzleMenus[(int)type] = menuItem;
            menuItem.Click += PuzzleMenu_Click;
            menuParent.MenuItems.Add(menuItem);
        }


        private void PuzzleMenu_Click(object sender, EventArgs e)
        {
            // Create a new puzzle type based on the menu selection index
            MenuItem menuItem = sender as MenuItem;
            // The item's position in puzzleMenus equals the PuzzleTypes value it was created for.
            int puzzleIndex = Array.IndexOf(puzzleMenus, menuItem);
            PuzzleTypes puzzleType = (PuzzleTypes)puzzleIndex;
            // Switching puzzles discards any running game, timer and move count without recording
            // them.
            PuzzleCreate(puzzleType);

            // Update settings
            settings.PuzzleTypeIndex = (int)puzzleType;

            // Update menu check states
            for (int i = 0; i < puzzleMenus.Length; i++)
            {
                puzzleMenus[i].Checked = false;
            }
            puzzleMenus[puzzleIndex].Checked = true;
            Invalidate();

        }// end PuzzleMenu_Click()


        private void CreateDisplayStates()
        {
            // Back and Play carry no lines; they only change the aux item text to Back or Pause.
            displayStateBack    = new DisplayState(null
                , Color.Black, Color.Black, Color.Black, MenuText_Back);
            displayStatePlay    = new DisplayState(null
                , Color.Black, Color.Black, Color.Black, MenuText_Pause);
            // Pause, About, Win and WinScore share their line arrays with the fields above, so
            // later edits to those arrays show up in these states.
            displayStatePaused  = new DisplayState(splashStrings_Pause
                , Color.Black, Color.Gainsboro, Color.Maroon, MenuText_Resume);
            displayStateAbout   = new DisplayState(splashStrings_AppAbout
                , Color.Gainsboro, Color.Black, Color.Gainsboro, MenuText_Back);
            displayStateWin     = new DisplayState(splashStrings_Win
                , Color.Gainsboro, Color.Black, Color.Gainsboro, MenuText_Clear);
            displayStateWinScore= new DisplayState(splashStrings_WinScore
                , Color.Gainsboro, Color.Black, Color.CornflowerBlue, MenuText_Clear);

        }// end CreateDisplayStates()


        private void PushDisplayState(DisplayState displayState)
        {
            bool displayUpdate = false;
            // A visible panel was opened with one Back entry on the stack; hiding it removes that
            // entry before the new state goes on top.
            if (highScoresDisplay.Visible) 
            { 
                highScoresDisplay.Visible = false;
                stackDisplayState.Pop();
                displayUpdate = true;
            }

            if (helpTextDisplay.Visible)
            {
                helpTextDisplay.Visible = false;
                stackDisplayState.Pop();
                displayUpdate = true;
            }

            // The same state is not pushed twice when it is already on top.
            if (!IsDisplayStateActive(displayState))
            { 
                stackDisplayState.Push(displayState);
                displayUpdate = true;
            }

            // Repaints and updates the aux item only when something changed.
            if (displayUpdate) { RefreshDisplayState(); }

        }// end PushDisplayState()


        private void PopDisplayState()
        {
            // Stack.Pop throws on an empty stack, so this is only called while an entry is known
            // to be there.
            stackDisplayState.Pop();
            RefreshDisplayState();

        }// end PopDisplayState()


        private bool IsDisplayStateActive(DisplayState displayState)
        {
            return stackDisplayState.Count > 0 && stackDisplayState.Peek() == displayState;

        }// end IsDisplayStateActive()


        private void RefreshDisplayState()
        {
            DisplayState displayState = null;
            string auxText = null;
            // Cleared first so an empty stack also hides any overlay.
            drawSplashInfo = false;
            if (stackDisplayState.Count > 0)
            {
                displayState = stackDisplayState.Peek();
                auxText = displayState.auxMenuText;
                // States without lines, such as Play and Back, change only the menu text.
                drawSplashInfo = displayState.labelLines != null;
                if (drawSplashInfo)
                {
                    SetSplashDisplay(displayState.labelLines,
                        displayState.labelBackColor,
                        displayState.labelForeColor,
                        displayState.labelBorderColor);
                }
            }
            menuItemAux.Text = auxText;
            // The aux item is disabled whenever no text applies, so a click cannot reach
            // Menu_Click with an empty label.
            menuItemAux.Enabled = !String.IsNullOrEmpty(auxText);

            // Force a redraw
            Invalidate();

        }// end RefreshDisplayState()


        private void ClearDisplayState()
        {
            // Clears the stack directly instead of popping, then hides both panels, which
            // RefreshDisplayState does not touch.
            stackDisplayState.Clear();
            RefreshDisplayState();
            highScoresDisplay.Visible = false;
            helpTextDisplay.Visible = false;

        }// end ClearDisplayState()


        private void InitMenu()
        {
            // Create menu
            gameMainMenu = new MainMenu();
            // The menu bar has two top-level items: "Menu" with all commands and the aux item
            // whose text comes from the display state.
            this.Menu = gameMainMenu;

            // Top menu
            MenuItem menuItem, parent1, parent2;

            // Create overall menu
            parent1 = new MenuItem(); parent1.Text = "Menu";
            gameMainMenu.MenuItems.Add(parent1);

            // Create Auxilary menu
            menuItemAux = new MenuItem(); menuItemAux.Text = ""; menuItemAux.Enabled = false; menuItemAux.Click += Menu_Click;
            gameMainMenu.MenuItems.Add(menuItemAux);

            // Create "Puzzle" sub-menu
            parent2 = new MenuItem(); parent2.Text = "Puzzle";
            parent1.MenuItems.Add(parent2);

            // Create "Options" sub-menu
            parent2 = new MenuItem(); parent2.Text = "Options";
            parent1.MenuItems.Add(parent2);

                // Create "Show Move Count" sub-menu
                menuItem = new MenuItem(); menuItem.Text = "Show Move Count"; menuItem.Checked = showMoveCount; menuItem.Click += Menu_Click;
                parent2.MenuItems.Add(menuItem);

                // Create "Show Pick Face" sub-menu
                menuItem = new MenuItem(); menuItem.Text = "Show Pick Face"; menuItem.Checked = drawFaceHighlights; menuItem.Click += Menu_Click;
                parent2.MenuItems.Add(menuItem);

                // Create "Thick Lines" sub-menu
                menuItem = new MenuItem(); menuItem.Text = "Thick Lines"; menuItem.Checked = drawThickLines; menuItem.Click += Menu_Click;
                parent2.MenuItems.Add(menuItem);

                // Create "2x Tap Zoom In/Out" sub-menu
                menuItem = new MenuItem(); menuItem.Text = "2x Tap Zoom In/Out"; menuItem.Checked = enableDoubleClickZoom; menuItem.Click += Menu_Click;
                parent2.MenuItems.Add(menuItem);

                // Create "Automatic Pause" sub-menu
                menuItem = new MenuItem(); menuItem.Text = "Automatic Pause"; menuItem.Checked = autoPause; menuItem.Click += Menu_Click;
                parent2.MenuItems.Add(menuItem);

                // Create "-" sub-menu
                menuItem = new MenuItem(); menuItem.Text = "-";
                parent2.MenuItems.Add(menuItem);

                // Create "Draw Back Faces" sub-menu
                menuItem = new MenuItem(); menuItem.Text = "Draw Back Faces"; menuItem.Checked = true; menuItem.Click += Menu_Click;
                parent2.MenuItems.Add(menuItem);

                // Create "FPS" sub-menu
                menuItem = new MenuItem(); menuItem.Text = "FPS"; menuItem.Click += Menu_Click;
                parent2.MenuItems.Add(menuItem);

                // Create "-" sub-menu
                menuItem = new MenuItem(); menuItem.Text = "-";
                parent2.MenuItems.Add(menuItem);

                // Create "Reset High Scores" sub-menu
                menuItem = new MenuItem(); menuItem.Text = "Reset High Scores"; menuItem.Click += Menu_Click;
                parent2.MenuItems.Add(menuItem);

            // Create "View" sub-menu
            parent2 = new MenuItem(); parent2.Text = "View";
            parent1.MenuItems.Add(parent2);

                // Create "High Scores"
                menuItem = new MenuItem(); menuItem.Text = "High Scores"; menuItem.Click += Menu_Click;
                parent2.MenuItems.Add(menuItem);

                // Create "Status" sub-menu
                menuItem = new MenuItem(); menuItem.Text = "Status"; menuItem.Click += Menu_Click;
                parent2.MenuItems.Add(menuItem);

                // Create "-" sub-menu
                menuItem = new MenuItem(); menuItem.Text = "-";
                parent2.MenuItems.Add(menuItem);

                // Create "Best-Fit View" sub-menu
                menuItem = new MenuItem(); menuItem.Text = "Best-Fit View"; menuItem.Click += Menu_Click;
                parent2.MenuItems.Add(menuItem);

                // Create "Zoom In" sub-menu
                menuItem = new MenuItem(); menuItem.Text = "Zoom In"; menuItem.Click += Menu_Click;
                parent2.MenuItems.Add(menuItem);

                // Create "Zoom Out" sub-menu
                menuItem = new MenuItem(); menuItem.Text = "Zoom Out"; menuItem.Click += Menu_Click;
                parent2.MenuItems.Add(menuItem);

            // Create "Help" sub-menu
            parent2 = new MenuItem(); parent2.Text = "Help";
            parent1.MenuItems.Add(parent2);

            // Create puzzle sub-menus
            puzzleMenus = new MenuItem[PuzzleTypeCount];
            // Puzzle items are added after the other submenus are built, in groups of cubes, odd
            // shapes and special modes split by separators.
            CreatePuzzleMenuItem(PuzzleTypes.Cube_2x2x2, parent1.MenuItems[0]);
            CreatePuzzleMenuItem(PuzzleTypes.Cube_3x3x3, parent1.MenuItems[0]);
            CreatePuzzleMenuItem(PuzzleTypes.Cube_4x4x4, parent1.MenuItems[0]);
            CreatePuzzleMenuItem(PuzzleTypes.Cube_5x5x5, parent1.MenuItems[0]);
            menuItem = new MenuItem(); menuItem.Text = "-"; parent1.MenuItems[0].MenuItems.Add(menuItem);
            CreatePuzzleMenuItem(PuzzleTypes.Odd_2x2x4, parent1.MenuItems[0]);
            CreatePuzzleMenuItem(PuzzleTypes.Odd_2x3x3, parent1.MenuItems[0]);
            CreatePuzzleMenuItem(PuzzleTypes.Odd_2x2x3, parent1.MenuItems[0]);
            menuItem = new MenuItem(); menuItem.Text = "-"; parent1.MenuItems[0].MenuItems.Add(menuItem);
            CreatePuzzleMenuItem(PuzzleTypes.Special_HalfSpace1, parent1.MenuItems[0]);
            CreatePuzzleMenuItem(PuzzleTypes.Special_HalfSpace2, parent1.MenuItems[0]);
            CreatePuzzleMenuItem(PuzzleTypes.Special_NoCorners, parent1.MenuItems[0]);
            CreatePuzzleMenuItem(PuzzleTypes.Special_NoEdges, parent1.MenuItems[0]);
            CreatePuzzleMenuItem(PuzzleTypes.Special_NoCenters, parent1.MenuItems[0]);
            menuItem = new MenuItem(); menuItem.Text = "-"; parent1.MenuItems.Add(menuItem);

            // Create "Scramble" sub-menu
            menuItem = new MenuItem(); menuItem.Text = "Scramble"; menuItem.Click += Menu_Click;
            parent1.MenuItems.Add(menuItem);

            // Create "Solve" sub-menu
            menuItem = new MenuItem(); menuItem.Text = "Solve"; menuItem.Click += Menu_Click;
            parent1.MenuItems.Add(menuItem);

            // Create Help sub-menus
            menuItem = new MenuItem(); menuItem.Text = "How to Play"; menuItem.Click += Menu_Click;
            parent2.MenuItems.Add(menuItem);
            menuItem = new MenuItem(); menuItem.Text = "About"; menuItem.Click += Menu_Click;
            parent2.MenuItems.Add(menuItem);

            // Create "-" sub-menu
            menuItem = new MenuItem(); menuItem.Text = "-";
            parent1.MenuItems.Add(menuItem);

            // Create "Exit" sub-menu
            menuItem = new MenuItem(); menuItem.Text = "Exit"; menuItem.Click += Menu_Click;
            parent1.MenuItems.Add(menuItem);

        }// end InitMenu()


        private void Menu_Click(object sender, EventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            // Dispatches on the clicked item's text, so every label set in InitMenu and each aux
            // text constant must match a case here exactly.
            switch (menuItem.Text)
            {
                case "Wireframe":
                    renderer.FillEnable = !renderer.FillEnable;
                    menuItem.Checked = !menuItem.Checked;
                    break;
                case "Edges":
                    renderer.LineEnable = !renderer.LineEnable;
                    menuItem.Checked = !menuItem.Checked;
                    break;

                // Toggle options
                case "Show Move Count":
                    // Each option toggles its field and the check mark together so the two never
                    // disagree; the fields are saved on close.
                    showMoveCount = !showMoveCount;
                    menuItem.Checked = !menuItem.Checked;
                    break;
                case "2x Tap Zoom In/Out":
                    enableDoubleClickZoom = !enableDoubleClickZoom;
                    menuItem.Checked = !menuItem.Checked;
                    break;
                case "Draw Back Faces":
                    renderer.DrawBackFaces = !renderer.DrawBackFaces;
                    menuItem.Checked = !menuItem.Checked;
                    break;
                case "Shade Back Faces":
                    renderer.ShadeBackFaces = !renderer.ShadeBackFaces;
                    menuItem.Checked = !menuItem.Checked;
                    break;
                case "Thick Lines":
                    drawThickLines = !drawThickLines;
                    menuItem.Checked = !menuItem.Checked;
                    SetRendererLineThickness(drawThickLines);
                    break;
                case "Automatic Pause":
                    autoPause = !autoPause;
                    menuItem.Checked = !menuItem.Checked;
                    break;
                case "Show Pick Face":
                    drawFaceHighlights = !drawFaceHighlights;
                    menuItem.Checked = !menuItem.Checked;
                    break;
                case "FPS":
                    renderer.DisplayFrameRenderTime = !renderer.DisplayFrameRenderTime;
                    menuItem.Checked = !menuItem.Checked;
                    break;

                // High Score Processing
                case "Reset High Scores":
                    DialogResult result = MessageBox.Show(
                        "Are you sure want to reset the saved high scores and puzzler status?",
                        "Confirm High Score Reset",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                    if (result == DialogResult.Yes)
                    {
                        // Nulling the scores makes the next display or score check rebuild a fresh
                        // table through GenerateHighScores.
                        settings.HighScores = null;
                        settings.PuzzleTypesSolvedFlags = 0;
                    }
                    break;

                // View Changes
                case "Best-Fit View":
                    BestFitView();
                    break;
                case "Zoom In":
                    ZoomView(0.8f);
                    break;
                case "Zoom Out":
                    ZoomView(1.2f);
                    break;

                // Geometry Options:
                case "Octahedron":
                    renderer.Meshes = new Mesh[] { Mesh.CreateOctahedron(10f) };
                    BestFitView();
                    break;
                case "Icosahedron":
                    renderer.Meshes = new Mesh[] { Mesh.CreateIcosahedron(10f) };
                    BestFitView();
                    break;
                case "Cube":
                    renderer.Meshes = new Mesh[] { Mesh.CreateCube(10f) };
                    renderer.Meshes = new Mesh[] { CreateColoredCube(10f, 0f, 0f, 0f) };
                    BestFitView();
                    break;
                case "Teapot":
                    renderer.Meshes = Mesh.Teapot(1.0f, 1);
                    BestFitView();
                    break;

                // Primary Options:
                case "Scramble":
                    PuzzleScramble();
                    break;
                case "Solve":
                    PuzzleReset();
                    break;
                case "High Scores":
                    // Opening pauses any running game, shows the current puzzle's table and pushes
                    // Back. If the panel is already showing the status page, the click switches to
                    // the table instead of closing it.
                    bool showHighScores = !highScoresDisplay.Visible;
                    if (showHighScores)
                    {
                        PauseGame();
                        SetHighScoresDisplay(settings.PuzzleTypeIndex);
                        PushDisplayState(displayStateBack);
                    }
                    else
                    {
                        // See if we want to override it, or return to normal
                        if (lastHighScoreGroupIndex == -1)
                        {
                            SetHighScoresDisplay(settings.PuzzleTypeIndex);
                            showHighScores = true;
                        }
                        else
                        {
                            PopDisplayState();
                        }
                    }
                    highScoresDisplay.Visible = showHighScores;
                    break;
                case "Status":
                    // Mirrors High Scores: opens the status page, or switches to it when a table
                    // is showing, and closes only when the status page is already shown.
                    bool showStatus = !highScoresDisplay.Visible;
                    if (showStatus)
                    {
                        PauseGame();
                        SetHighScoresDisplay(-1);
                        PushDisplayState(displayStateBack);
                    }
                    else
                    {
                        // See if we want to override it, or return to normal
                        if (lastHighScoreGroupIndex != -1)
                        {
                            SetHighScoresDisplay(-1);
                            showStatus = true;
                        }
                        else
                        {
                            PopDisplayState();
                        }
                    }
                    highScoresDisplay.Visible = showStatus;
                    break;
                case "How to Play":
                    bool showHelpText = !helpTextDisplay.Visible;
                    if (showHelpText)
                    {
                        // The help text is read from the embedded resource only the first time;
                        // later opens reuse the text box contents.
                        if (helpTextDisplay.Text.Length == 0)
                        {
                            // Load help text from resource file
                            Stream stream = this.GetType().Assembly.GetManifestResourceStream("BridaLor.CuberPC.Text.HelpText.txt");
                            StreamReader reader = new StreamReader(stream);
                            helpTextDisplay.Text = reader.ReadToEnd();
                            stream.Close();
                            reader.Close();
                        }
                        PauseGame();
                        PushDisplayState(displayStateBack);
                    }
                    else
                    {
                        PopDisplayState();
                    }
                    // The push or pop above ran while the box was still hidden, so it becomes
                    // visible only after the stack is updated.
                    helpTextDisplay.Visible = showHelpText;

                    break;
                case "About":
                    // Toggles About; pushing pauses a running game first so its timer stops while
                    // the box is shown.
                    if (!IsDisplayStateActive(displayStateAbout))
                    {
                        PauseGame();
                        PushDisplayState(displayStateAbout);
                    }
                    else
                    {
                        PopDisplayState();
                    }
                    break;

                // Special Processing
                case MenuText_Clear:
                    // Removes the win overlay, re-enables the mouse and drops the star on the new
                    // score.
                    PopDisplayState();
                    disableMouse = false;
                    newHighScoreIndex = -1;
                    break;
                case MenuText_Back:
                    // Hides both panels before popping, since PopDisplayState does not hide them
                    // itself.
                    highScoresDisplay.Visible = false;
                    helpTextDisplay.Visible = false;
                    PopDisplayState();
                    break;
                case MenuText_Pause:
                    // Pause and Resume each check the game state themselves, so a stale click does
                    // nothing.
                    PauseGame();
                    break;
                case MenuText_Resume:
                    ResumeGame();
                    break;

                // Exit
                case "Exit":
                    Close();
                    break;

                default:
                    break;
            }

            // Force a redraw
            Invalidate();

        }// end Menu_Click()


        private void HighScoreButtonClick(object sender, HighScoreButtonClickType clickType)
        {
            // Steps from the page currently shown; -1 is the status page, 0 to 11 the puzzle
            // tables.
            int puzzleTypeIndex = lastHighScoreGroupIndex;
            if (clickType == HighScoreButtonClickType.Backward) { puzzleTypeIndex--; }
            else if (clickType == HighScoreButtonClickType.Forward) { puzzleTypeIndex++; }

            // Handle wrapping checks
            if (puzzleTypeIndex < -1) { puzzleTypeIndex = PuzzleTypeCount - 1; }
            else if (puzzleTypeIndex >= PuzzleTypeCount) { puzzleTypeIndex = -1; }

            // Update the display contents to match new mode
            SuspendLayout();
            SetHighScoresDisplay(puzzleTypeIndex);
            ResumeLayout();

        }// end HighScoreButtonClick()


        #endregion User Menu Stuffs


        #region High Score Processing

        private void SetHighScoresDisplay(int puzzleTypeIndex)
        {
            // Remembered so the menu items and panel buttons know which page is showing.
            lastHighScoreGroupIndex = puzzleTypeIndex;

            // See if we are displaying the generic overview
            if (puzzleTypeIndex == -1)
            {
                highScoresDisplay.SetTitle(String.Empty);
                // Row 0 is a header; the status page uses rows 1 to 5 for the solved count and
                // rank.
                highScoresDisplay.SetScore(0, "::Puzzler Status::");

                // Solved puzzle info
                int solvedCount = GetPuzzleSolvedCount();
                int solvedCountMax = PuzzleTypeCount;
                string rank = GetPuzzlerRank(solvedCount);
                highScoresDisplay.SetScore(1, String.Format("Solved: {0}/{1}", solvedCount, solvedCountMax));
                highScoresDisplay.SetScore(2, String.Empty);
                highScoresDisplay.SetScore(3, "Rank:");
                highScoresDisplay.SetScore(4, rank);
                highScoresDisplay.SetScore(5, String.Empty);
            }
            else
            {
                PuzzleTypes puzzleType = (PuzzleTypes)puzzleTypeIndex;
                highScoresDisplay.SetTitle(PuzzleDisplayName(puzzleType));
                highScoresDisplay.SetScore(0, "::High Scores::");

                // Check for empty scores
                if (settings.HighScores == null)
                {
                    // Scores are built lazily, so a fresh install or a reset shows default entries
                    // instead of failing.
                    GenerateHighScores();
                }

                // Display scores
                int scoreGroupIndex = puzzleTypeIndex * HighScoreCount;
                for (int i = 0; i < HighScoreCount; i++)
                {
                    string highScoreDisplay = settings.HighScores[scoreGroupIndex + i].ToString();
                    string highScoreLine = String.Format("{0}. {1}", i + 1, highScoreDisplay);
                    if (scoreGroupIndex + i == newHighScoreIndex) // Highlight a newly added score in the list
                    {
                        highScoreLine = "* " + highScoreLine + " *";
                    }
                    highScoresDisplay.SetScore(i + 1, highScoreLine);
                }
            }

        }// end SetHighScoresDisplay()


        private void GenerateHighScores()
        {
            // One default entry for every slot of every puzzle: 12 × 5 = 60 entries.
            settings.HighScores = new HighScore[PuzzleTypeCount * HighScoreCount];
            for (int g = 0; g < PuzzleTypeCount; g++)
            {
                for (int s = 0; s < HighScoreCount; s++)
                {
                    settings.HighScores[g * HighScoreCount + s] = new HighScore();
                }
            }

        }// end GenerateHighScores()


        private int CheckHighScore(TimeSpan time, int moves)
        {
            // Track latest score
            HighScore score = new HighScore(time.Ticks, moves);

            // Check for empty scores
            if (settings.HighScores == null)
            {
                GenerateHighScores();
            }

            // Get current puzzle high scores
            List<HighScore> scores = new List<HighScore>(HighScoreCount + 1);
            int groupIndex = settings.PuzzleTypeIndex * HighScoreCount;
            for (int i = 0; i < HighScoreCount; i++)
            {
                scores.Add(settings.HighScores[groupIndex + i]);
            }

            // Insert and sort
            scores.Add(score);
            scores.Sort();
            int rank = scores.IndexOf(score);

            // Save changes if scored
            if (rank < HighScoreCount)
            {
                // The first five sorted entries go back, pushing the old fifth place out. Example:
                // a score sorting to position 2 keeps entries 0 to 4, is shown as "#3", and sets
                // newHighScoreIndex to block start plus 2.
                for (int i = 0; i < HighScoreCount; i++)
                {
                    settings.HighScores[groupIndex + i] = scores[i];
                }
                // Saved immediately so a new score survives even if the app does not close
                // normally.
                settings.Save();
                newHighScoreIndex = groupIndex + rank;
            }

            return rank;

        }// end CheckHighScore()


        private int GetPuzzleSolvedCount()
        {
            int count = 0;
            int flags = settings.PuzzleTypesSolvedFlags;
            // Counts set bits in the low PuzzleTypeCount bits by shifting right once per type.
            // Example: flags 0b101 gives 2.
            for (int i = 0; i < PuzzleTypeCount; i++)
            {
                count += flags & 1;
                flags = flags >> 1;
            }
            // Any bit left above the known types makes the result -1, which GetPuzzlerRank maps to
            // its default title.
            return flags == 0 ? count : -1;

        }// end GetPuzzleSolvedCount()


        private string GetPuzzlerRank(int solvedCount)
        {
            switch (solvedCount)
            {
                // The default case handles every count not listed, including -1 from
                // GetPuzzleSolvedCount.
                default:
                    return "Sticker Remover";
                case 12:
                    return "Cuber Master";
                case 11:
                    return "Ace of Cubes";
                case 10:
                    return "Hotshot Cuber";
                case 9:
                    return "Crack Puzzler";
                case 8:
                    return "Noble Puzzler";
                case 7: case 6:
                    return "Expert";
                case 5: case 4:
                    return "Cube Whiz";
                case 3: case 2:
                    return "Enthusiast";
                case 1:
                    return "Hobbyist";
                case 0:
                    return "Novice";
            }

        }// end GetPuzzlerRank()


        #endregion High Score Processing


        #region Windows Form Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                // Disposes designer components; the fonts, pens, brushes and back buffer created
                // in this class are not part of this container.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Name = "MainForm";
            this.Text = "Form1";
            this.ResumeLayout(false);
        }

        #endregion Windows Form Designer
    }
}
