/*
 * Runs one sliding-tile puzzle whose Chip objects are cut from one picture or video, or from two
 * pictures shown front and back. The constructor picks the media and builds the chips, plus one
 * whole-grid cube that shows the assembled image. Update then drives the cycle Start, Scramble and
 * Play, with an optional ViewSolution, then Complete and Finish, and it passes input through a
 * tutorial gate first. Each frame it eases the gap between chips, handles input, tests for a
 * solved layout, updates chips, hint and selection corners, and rebuilds the selected and
 * unselected lists that PreDraw passes to two instancing drawers. Draw shows separate chips while
 * the grid is spread apart and the whole cube otherwise.
 */
using Microsoft.Xna.Framework.Graphics;
using Xen;
using Microsoft.Xna.Framework;
using System;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;
using System.Linq;
using GameEngine;
using Xen.Input.State;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Audio;
using GameEngine.GlobalComponents;

namespace PuzzleSimple
{
    /// <summary>
    /// The static gridSize, chipSize and chipPadding are shared by every Grid and overwritten by
    /// each new one, so only the latest grid's values exist at a time.
    /// </summary>
    public class Grid: GameObjectDrawable
    {
        private GridState _gridState;
        /// <summary>
        /// Every assignment, even of the same state, restarts the gap animation. The current
        /// padding becomes the start point and the counter goes back to zero. The target is
        /// chipPaddingDefault for Play, ViewSolution and Scramble and zero otherwise, so the chips
        /// spread apart during play and close into one image in the other states. The HUD is told
        /// whether the new state is anything other than ViewSolution.
        /// </summary>
        public GridState GridState
        {
            get { return _gridState; }
            set
            {
                _gridState = value; 
                // Starting from the live interpolated value rather than the old target keeps a
                // state change made mid-animation from jumping.
                oldChipPadding = chipPadding;
                paddingCounter = 0;
                if (_gridState == GridState.Play || _gridState == GridState.ViewSolution || _gridState == GridState.Scramble)
                    targetChipPadding = chipPaddingDefault;
                else targetChipPadding = Vector2.Zero;

                Core.GlobalManager.GamePadHud.UpdateShowingSolution(_gridState != GridState.ViewSolution);
            }

        }
        /// <summary>
        /// Static: written by the constructor and read by CreateChipList, the selection bounds and
        /// every position check.
        /// </summary>
        public static Point gridSize;
        /// <summary>
        /// Width and height of one chip: the standard chip size divided by the grid dimensions.
        /// </summary>
        public static Vector2 chipSize;
        /// <summary>
        /// Full 3D chip size; its Z is the standard depth divided by the larger grid dimension, so
        /// the chips stay proportionally thin.
        /// </summary>
        public Vector3 chipSize3D;
        /// <summary>
        /// Static gap between chips, recomputed every Update by updateChipScreenPadding from the
        /// animation fields below.
        /// </summary>
        public static Vector2 chipPadding;
        /// <summary>
        /// Padding at the last state change; the start point of the current ease.
        /// </summary>
        private Vector2 oldChipPadding;
        /// <summary>
        /// Padding the ease is heading toward, chosen by the GridState setter.
        /// </summary>
        private Vector2 targetChipPadding;
        private Vector2 chipPaddingDefault;
        /// <summary>
        /// Seconds since the last state change; it stops advancing once it passes paddingTime.
        /// </summary>
        private float paddingCounter;
        private float paddingStep;
        /// <summary>
        /// Set the first time Core.AllowInput is true, so the media providers are resumed only
        /// once.
        /// </summary>
        private bool orderedResumeMedia = false;
        private float percentageOfScreenCovered = 0.8f;
        /// <summary>
        /// Passed to SelectionCorners as its extra size fraction.
        /// </summary>
        private float maxExtraChipSizePercent = 0.05f;
        /// <summary>
        /// Seconds the padding ease takes from start to target.
        /// </summary>
        private float paddingTime = 0.9f;

        /// <summary>
        /// Provider for the front image. B is created only when the puzzle type is not Simple, and
        /// it is used only where doubleFaced is true.
        /// </summary>
        public MediaProvider2D mediaProviderA;
        public MediaProvider2D mediaProviderB;
        private Texture2D texA;
        private Texture2D texB;
        /// <summary>
        /// One cube covering the whole grid. It is drawn in place of the chips while the grid is
        /// closed and, scaled up, at the camera's solution position during ViewSolution.
        /// </summary>
        private CubeDTDrawer bigChip;

        /// <summary>
        /// Chips inside the current selection are drawn through cInstSelected and all others
        /// through cInstNotSelected; both draw with alpha and without depth testing.
        /// </summary>
        private CubeDTInstancingDrawer cInstSelected = new CubeDTInstancingDrawer();
        private CubeDTInstancingDrawer cInstNotSelected = new CubeDTInstancingDrawer();

        /// <summary>
        /// Recomputed every Update: true while any padding is present or targeted, or in Peek.
        /// </summary>
        public bool isGridDivided = false;
        public bool isViewingSolution = false;
        /// <summary>
        /// Rebuilt every Update by UpdateSelectionSplitLists and consumed by PreDraw.
        /// </summary>
        private List<Chip> selectedChipList;
        private List<Chip> notSelectedChipList;
        public List<Chip> chipList;
        /// <summary>
        /// Anchor of the selection block; the block extends from it toward higher X and lower Y.
        /// </summary>
        protected Chip selectedChip;
        public int chipCount
        {
            get { return gridSize.X * gridSize.Y; }
        }
        /// <summary>
        /// Enables the second media provider, the X side switch, right-stick flipping and the
        /// mirrored-solution count in getPuzzleCompletedPercentage.
        /// </summary>
        public bool doubleFaced = false;
        /// <summary>
        /// Set when a selection change or chip move passes its bounds check; reset before each
        /// frame's movement input.
        /// </summary>
        protected Boolean selectedChipMovedOK = false;

        private bool _hintActivated;
        /// <summary>
        /// Turning the hint on picks one chip and builds the two hint boxes for it, but only when
        /// the hint was off and the puzzle is not Complete. Turning it off only clears the flag;
        /// Draw and HintUpdate then ignore the old boxes. chipList must not be empty here. The
        /// target is the chip's correct position for whichever solution, plain or mirrored, more
        /// chips already match.
        /// </summary>
        bool ShowHint
        {
            get { return _hintActivated; }
            set
            {
                if (value && !_hintActivated && GridState != GridState.Complete)
                {
                    Chip chip;
                    int n = chipList.Count;
                    bool goOn;
                    do
                    {
                        goOn = false;
                        // Samples up to chipList.Count random chips and stops at the first one
                        // that matches neither solution; goOn stays true only if every sample was
                        // already in place.
                        chip = chipList[MyMathHelper.Random.Next(chipList.Count)];
                        n--;

                        if (chip.isCorrect || chip.isSymetricCorrect) goOn = true;

                        if (!goOn || n <= 0) break;
                    } while (true);

                    // When sampling failed, a linear scan takes the first chip that matches
                    // neither solution, if there is one.
                    if (goOn)
                    {
                        foreach (Chip hintChip in chipList)
                        {
                            if (!hintChip.isCorrect && !hintChip.isSymetricCorrect)
                            {
                                chip = hintChip;
                                goOn = false;
                                break;
                            }
                        }
                    }

                    // n1 counts chips in their plain place and n2 counts those only in their
                    // mirrored place; ties go to the plain solution. For example, 5 plain and 2
                    // mirrored chips out of 9 aim the hint at the plain layout.
                    int n1 = 0;
                    int n2 = 0;
                    foreach (Chip hintChip in chipList)
                        if (hintChip.isCorrect) n1++;
                        else if (hintChip.isSymetricCorrect) n2++;

                    bool isSimpleCorrect = n1 >= n2;

                    // Here every chip matches one solution or the other, so the hint targets a
                    // chip that breaks the chosen one. That is the first chip not plainly correct
                    // when aiming plain, otherwise the first chip that is plainly correct. If no
                    // such chip exists, the last random sample is kept.
                    if (goOn)
                    {
                        foreach (Chip hintChip in chipList)
                        {
                            if (!(hintChip.isCorrect == isSimpleCorrect))
                            {
                                chip = hintChip;
                                goOn = false;
                                break;
                            }
                        }
                    }

                    // The hint points at the cell the chip needs in the chosen solution.
                    var hintPosition = chip.correctGridPosition;
                    if (isSimpleCorrect == false) hintPosition = chip.correctSymetricGridPosition;

                    // Both boxes share the chip and target position and differ only in the boolean
                    // flag.
                    sourceHint = new HintBox(chip, hintPosition, this, true);
                    destinyHint = new HintBox(chip, hintPosition, this, false);
                }

                _hintActivated = value;
            }
        }
        private HintBox sourceHint;
        private HintBox destinyHint;
        /// <summary>
        /// Created once in Update when the grid is Complete and closed, then updated every frame.
        /// </summary>
        private CompleteBox completeBox;

        /// <summary>
        /// Outline drawn around the selection block; it follows selectedChip's target position and
        /// orientation.
        /// </summary>
        private SelectionCorners superSelectChip;

        /// <summary>
        /// Call counter for gradualScrambling, which ends scrambling after 220 calls.
        /// </summary>
        protected int scrambleCount;
        /// <summary>
        /// Baseline of two moves per chip against which getPuzzleCompletedPercentage measures
        /// progress.
        /// </summary>
        public float totalMovements;

        /// <summary>
        /// Steps that UpdateTutorialAllowInput walks through; None means no tutorial is running.
        /// </summary>
        private enum TutorialState
        {
            None,
            Start,
            Flip,
            WaitScramble,
            Scramble,
            Move,
            Hold,
            FlipHorizontally,
            FlipVertically,
            ShowSolution,
            HideSolution,
            Hint,
            IncreaseSize,
            DecreaseSize,
            Remember,
            Finished
        }

        /// <summary>
        /// Must be assigned from outside before the first Update; the selection checks, input
        /// handling and solution view all read it.
        /// </summary>
        public CameraHelper cameraHelper;

        /// <summary>
        /// Static switch that each constructor resets to false. While it is false,
        /// flipSelectedChips does nothing and doScrambling does not flip chips.
        /// </summary>
        public static bool allowFlipChips = false;

        private GameEngine.GlobalComponents.HudAnnounce _hudAnnounce;
        private Vector3 bigChipSize;

        /// <summary>
        /// Starts at Start, so a player who has not seen the tutorial gets its opening prompt on
        /// the first input frame.
        /// </summary>
        private TutorialState _tutorialState = TutorialState.Start;
        private GameEngine.GlobalComponents.HudAnnounce _tutorialHudAnnounce;
        private GameEngine.GlobalComponents.HudAnnounce _continueAnnounce;
        private GameEngine.GlobalComponents.HudAnnounce _scrambleAnnounce;

        private SoundEffectInstance _puzzleCompleteSound = null;
        /// <summary>
        /// Keeps the completion sound from restarting on every frame in which handleInput sees the
        /// Complete state.
        /// </summary>
        private bool _puzzleCompleteSoundPlayed = false;
        /// <summary>
        /// Each author credit is announced at most once per grid.
        /// </summary>
        private bool _hasSeenAuthorA = false;
        private bool _hasSeenAuthorB = false;
        /// <summary>
        /// Latest author credit; it fades when scrambling starts or when the camera returns to the
        /// front.
        /// </summary>
        private GameEngine.GlobalComponents.HudAnnounce _announceAuthor = null;
        private GameEngine.GlobalComponents.HudAnnounce _tutorialCanceledHudAnnounce = null;
        /// <summary>
        /// Background colours of each media item. Update sets the theme colour to whichever side
        /// currently faces the camera.
        /// </summary>
        private Color _mediaAColor;
        private Color _mediaBColor;
        /// <summary>
        /// Width and height of the selection block in chips; the two always grow and shrink
        /// together.
        /// </summary>
        private Point selectionSize = new Point(1, 1);

        #region Basic operations

        /// <summary>
        /// The standard chip size is split evenly over the grid. For example, a 4 by 2 grid with a
        /// standard size of (8, 4, 2) gives chips of (2, 2, 0.5), and chipPaddingDefault becomes 5%
        /// of the chip height, 0.1.
        /// </summary>
        public Grid(Point gridSize_)
        {
            // Runs the setter first, which also notifies the HUD; Start targets zero padding, so
            // the grid begins closed.
            GridState = GridState.Start;

            allowFlipChips = false;

            gridSize = gridSize_;
            var stdSize = Core.GraphicsEngine.ChipSizeStd;
            stdSize.X /= gridSize.X;
            stdSize.Y /= gridSize.Y;
            stdSize.Z /= MathHelper.Max(gridSize.X, gridSize.Y);

            chipSize = new Vector2(stdSize.X, stdSize.Y);

            chipSize3D = stdSize;
            chipPaddingDefault = new Vector2(chipSize.Y * .05f);
            chipPadding = Vector2.Zero;

            oldChipPadding = Vector2.Zero;
            targetChipPadding = Vector2.Zero;
            paddingCounter = 0;



            // Clears the record of used textures before any provider is created below.
            MediaProvider.ClearUsedTextures();

            //Checks to see if we are in trial mode and replaces the media lists with the trial media lists
            if (Guide.IsTrialMode)
            {
                // Trial mode draws media only from the trial id list. For the Simple type the
                // gallery choice wins, then a one-item restart list. Otherwise the first trial
                // item is used until the player has performed any move, after which a random trial
                // item is chosen.
                var trialMediaIdList = TrialTimeComponent.TrialMediaIdList;
                var trialFirstMediaId = TrialTimeComponent.TrialFirstMediaId;
                if (Core.MatchManager.Configuration.puzzleType == PuzzleType.Simple)
                {
                    var index = trialFirstMediaId;
                    
                    if (Core.MatchManager.Configuration.PlayFromGallery)
                    {
                        index = Core.MatchManager.Configuration.ForcedMediaID;
                    }
                    else if (Core.MatchManager.Configuration.RestartMediaIdList != null &&
                        Core.MatchManager.Configuration.RestartMediaIdList.Count == 1)
                    {
                        index = Core.MatchManager.Configuration.RestartMediaIdList[0];
                    }
                    else
                    {
                        index = trialFirstMediaId;
                        int r = MyMathHelper.Random.Next(trialMediaIdList.Count);
                        if (Core.MenuManager.ActivePlayer.ScoreInformation.MovesPerformed != 0)
                            index = trialMediaIdList[r];
                    }

                    mediaProviderA = new MediaProvider2D(index);
                }
                else
                {
                    // Reading items 0 and 1 requires at least two trial ids. A two-item restart
                    // list replaces them; otherwise two distinct random ids are drawn, with the
                    // inner loop redrawing B until it differs from A.
                    var A = trialMediaIdList[0];
                    var B = trialMediaIdList[1];

                    if (Core.MatchManager.Configuration.RestartMediaIdList != null &&
                        Core.MatchManager.Configuration.RestartMediaIdList.Count == 2)
                    {
                        A = Core.MatchManager.Configuration.RestartMediaIdList[0];
                        B = Core.MatchManager.Configuration.RestartMediaIdList[1];
                    }
                    else
                    {
                        int randomA = MyMathHelper.Random.Next(trialMediaIdList.Count);
                        var randomB = 0;
                        do
                        {
                            randomB = MyMathHelper.Random.Next(trialMediaIdList.Count);
                        } while (randomB == randomA);
                        A = trialMediaIdList[randomA];
                        B = trialMediaIdList[randomB];
                    }
                    mediaProviderA = new MediaProvider2D(A);
                    mediaProviderB = new MediaProvider2D(B);
                }
            }
            else //Checks to see if the media was provided by the gallery or if we restarted, otherwise use the standard media provider
            {
                // Outside trial mode the Simple type takes the gallery's forced id, then a
                // one-item restart list, and otherwise a theme-based pick of a picture or video,
                // given the player's solved id list.
                if (Core.MatchManager.Configuration.puzzleType == PuzzleType.Simple)
                {
                    if (Core.MatchManager.Configuration.PlayFromGallery)
                    {
                        mediaProviderA = new MediaProvider2D(Core.MatchManager.Configuration.ForcedMediaID);
                    }
                    else if (Core.MatchManager.Configuration.RestartMediaIdList != null &&
                        Core.MatchManager.Configuration.RestartMediaIdList.Count == 1)
                    {
                        var index = Core.MatchManager.Configuration.RestartMediaIdList[0];
                        mediaProviderA = new MediaProvider2D(index);
                    }
                    else
                    {
                        mediaProviderA = new MediaProvider2D(Core.MatchManager.Configuration.puzzleTheme, new List<MediaType>()
                                {
                                    MediaType.Picture, MediaType.Video
                                }, false, Core.MenuManager.ActivePlayer.ScoreInformation.SolvedMediaIDList);
                    }

                }
                else
                {
                    // The other puzzle type needs two providers. A two-item restart list gives
                    // both ids; otherwise each comes from the theme, pictures only.
                    if (Core.MatchManager.Configuration.RestartMediaIdList != null &&
                        Core.MatchManager.Configuration.RestartMediaIdList.Count == 2)
                    {
                        var A = Core.MatchManager.Configuration.RestartMediaIdList[0];
                        var B = Core.MatchManager.Configuration.RestartMediaIdList[1];
                        mediaProviderA = new MediaProvider2D(A);
                        mediaProviderB = new MediaProvider2D(B);
                    }
                    else
                    {
                        mediaProviderA = new MediaProvider2D(Core.MatchManager.Configuration.puzzleTheme,
                            new List<MediaType>()
                            {
                                MediaType.Picture
                            },
                            false, Core.MenuManager.ActivePlayer.ScoreInformation.SolvedMediaIDList);

                        mediaProviderB = new MediaProvider2D(Core.MatchManager.Configuration.puzzleTheme,
                            new List<MediaType>()
                            {
                                MediaType.Picture
                            },
                            false, Core.MenuManager.ActivePlayer.ScoreInformation.SolvedMediaIDList);
                    }
                }
            }
            // Cleared so that a restart choice applies only to this grid and not to the next one
            // built.
            Core.MatchManager.Configuration.RestartMediaIdList = null;
            // Only A's colour is set as the theme here; Update switches to B's colour when B faces
            // the camera.
            _mediaAColor = mediaProviderA.GetOwnMediaContentDescription().BackgroundColor;
            if (mediaProviderB != null)
                _mediaBColor = mediaProviderB.GetOwnMediaContentDescription().BackgroundColor;
            Core.GraphicsEngine.ColorTheme.SetThemeBaseColor(_mediaAColor);

            // Needs the providers assigned first, since each Chip is given them.
            CreateChipList();

            // Anchors the selection at X 0 and the largest Y, which is the block's top row since
            // the block extends toward lower Y.
            selectedChip = getChipByGridPosition(new Point(0, gridSize.Y - 1));

            superSelectChip = new SelectionCorners(Vector3.One, maxExtraChipSizePercent);
            var sizeRelScale = stdSize / GameEngine.Core.GraphicsEngine.ChipSizeStd;


            // Scales the corners by this grid's chip size relative to the standard one, e.g.
            // (0.25, 0.5, 0.25) for a 4 by 2 grid.
            superSelectChip = new SelectionCorners(sizeRelScale, maxExtraChipSizePercent);



            // For example, sixteen chips give a baseline of 32 moves.
            totalMovements = chipList.Count * 2;
            scrambleCount = 0;

            CreateBigChip();
            isGridDivided = false;
            // The false branch of the setter only stores the flag, so no hint boxes exist yet.
            ShowHint = false;
            // Starts the timer that handleInput uses to pace the scramble prompt.
            GameEngine.Core.TimerManager.resetTime("GridStateStart");
        }

        /// <summary>
        /// Chip i starts at (i / gridSize.Y, i % gridSize.Y), which fills the grid column by
        /// column; in a 3 by 2 grid, chip 4 sits at (2, 0). The lists are sized to chipCount up
        /// front.
        /// </summary>
        private void CreateChipList()
        {

            chipList = new List<Chip>(chipCount);
            selectedChipList = new List<Chip>(chipCount);
            notSelectedChipList = new List<Chip>(chipCount);

            for (int i = 0; i < chipCount; i++)
            {
                Point chipGridPosition = new Point(i / gridSize.Y, i % gridSize.Y);
                chipList.Add(new Chip(this, i, chipGridPosition, chipSize3D, mediaProviderA, mediaProviderB));
            }

            // texA and texB are still unset here; PreDraw fetches the current textures and passes
            // them again each frame.
            cInstSelected.SetBothTextures(ref texA, ref texB);
            cInstNotSelected.SetBothTextures(ref texA, ref texB);

            cInstSelected.AlphaEnabled = true;
            cInstNotSelected.AlphaEnabled = true;

            // With depth testing off, draw order decides overlap, which is why Draw draws
            // unselected chips before selected ones.
            cInstSelected.DepthTestEnabled = false;
            cInstNotSelected.DepthTestEnabled = false;
        }

        /// <summary>
        /// Order matters here. Padding runs first so isGridDivided is current for the scramble and
        /// completion checks. Input runs before checkAllSolved so a finishing move is detected in
        /// the same frame.
        /// </summary>
        public override UpdateFrequency Update(UpdateState state)
        {
            updateChipScreenPadding(state);
            if (GameEngine.Core.GameStateManager.CurrentGameState == GameEngine.GameState.Play)
            {
                // While playing, an open system guide or a disconnected controller pauses the
                // match; a signed-out player is also sent back to the main menu.
                var index = Core.MenuManager.CurrentScreen.activePlayer.PlayerIndex;
                if (Guide.IsVisible || state.PlayerInput[index].InputState.IsConnected == false)
                {
                    Core.MatchManager.PauseMatch();
                }
                else if (Core.MenuManager.CurrentScreen.activePlayer.IsSignedIn == false)
                {
                    Core.MatchManager.PauseMatch();
                    Core.MenuManager.TransitionToMenu(AllMenus.MainMenu, null);
                }
            }

            if (GridState == GridState.Scramble)
            {
                // Scramble targets a non-zero padding, so the first padding step after scrambling
                // already reports the grid as divided. Scramble therefore lasts about one frame
                // before Play, and that assignment restarts the padding ease.
                if (isGridDivided)
                {
                    GridState = GridState.Play;
                }
            }

            if (Core.AllowInput)
            {
                // Media stays paused until input is first allowed, and is then resumed once.
                if (!orderedResumeMedia)
                {
                    mediaProviderA.Resume();
                    if (doubleFaced) mediaProviderB.Resume();
                    orderedResumeMedia = true;
                }
                handleInput(state);
            }
            checkAllSolved();
            // The completion box appears only after the padding has closed the grid. It is sized
            // to the whole grid plus a margin of 3% of a chip's height on each axis: chips of
            // scale (2, 2, 0.5) in a 4 by 3 grid give (8.06, 6.06, 0.56).
            if (GridState == GridState.Complete && completeBox == null && !isGridDivided)
            {
                Vector3 scale = new Vector3(selectedChip.Scale.X * gridSize.X, selectedChip.Scale.Y * gridSize.Y, selectedChip.Scale.Z)
                        + new Vector3(selectedChip.Scale.Y * .03f);
                completeBox = new CompleteBox(scale, Vector3.Zero);
                completeBox.Update(state);

                // The completion sound starts 0.11 seconds after the box appears.
                Core.Helpers.Invoker.DelayedInvoke(0.11f, PlayCompleteSound);
            }
            else if (completeBox != null)
            {
                completeBox.Update(state);
            }

            int numFlipped = 0;

            foreach (Chip chip in chipList)
            {
                chip.Update(state);
                if (chip.IsChipFlipped) numFlipped++;
            }

            // More than half the chips must be flipped: with 9 chips, 9 / 2 is 4, so 5 flips turn
            // the solution cube to show its back. The orientation is reset every frame, which
            // ViewSolutionUpdate relies on.
            _solutionIsFlipped = numFlipped > chipList.Count / 2;
            bigChip.Orientation = Quaternion.CreateFromYawPitchRoll(_solutionIsFlipped ? MyMathHelper.Pi : 0, 0, 0);

            ViewSolutionUpdate(state);

            HintUpdate(state);


            superSelectChip.setSelectionSize(selectionSize);
            superSelectChip.setTargetPosition(selectedChip.targetPosition);
            superSelectChip.Orientation = selectedChip.Orientation;
            superSelectChip.Update(state);
            // Corners show only in Play or ViewSolution, and are hidden while the anchor chip is
            // mid-flip.
            if ((GridState == GridState.Play || GridState == GridState.ViewSolution) && !selectedChip.isFlipping)
                superSelectChip.isEnable = true;
            else
                superSelectChip.isEnable = false;
            // Rebuilt after input so that PreDraw uses this frame's selection.
            UpdateSelectionSplitLists();
            // When exactly one of a switched camera and a flipped solution holds, side B faces the
            // viewer, so its colour becomes the theme.
            Core.GraphicsEngine.ColorTheme.SetThemeBaseColor(cameraHelper.isSwitched ^ _solutionIsFlipped ? _mediaBColor : _mediaAColor);


            return base.Update(state);
        }

        /// <summary>
        /// Set each Update when more than half the chips are flipped; it decides the big cube's
        /// facing and the theme colour.
        /// </summary>
        private bool _solutionIsFlipped;

        /// <summary>
        /// Called through the delayed invoke in Update once the completion box appears.
        /// </summary>
        public void PlayCompleteSound()
        {
            Core.SoundEngine.PlaySound("Complete");
        }

        /// <summary>
        /// Media providers are prepared and their textures fetched every frame, then passed to both
        /// drawers and the big chip.
        /// </summary>
        public override void PreDraw(FrameState state)
        {
            mediaProviderA.PreDraw(state);
            if (doubleFaced)
            {
                mediaProviderB.PreDraw(state);
            }
            texA = mediaProviderA.GetTexture();
            if (doubleFaced)
            {
                texB = mediaProviderB.GetTexture();
            }
            // Only while chips are visible, each chip in the selection is moved into cInstSelected
            // and every other chip into cInstNotSelected, so a chip changes drawer as the
            // selection moves.
            if (isGridDivided || GridState == GridState.Scramble)
            {
                foreach (Chip chip in selectedChipList)
                {
                    cInstNotSelected.RemoveInstance(chip);
                    cInstSelected.AddInstance(chip);
                }
                foreach (Chip chip in notSelectedChipList)
                {
                    cInstSelected.RemoveInstance(chip);
                    cInstNotSelected.AddInstance(chip);
                }
                cInstSelected.PreDraw(state);
                cInstNotSelected.PreDraw(state);
                cInstSelected.SetBothTextures(ref texA, ref texB);
                cInstNotSelected.SetBothTextures(ref texA, ref texB);

                superSelectChip.PreDraw(state);
            }

            // The big chip receives textures every frame even while hidden, so it has them
            // whenever the grid closes or the solution is shown.
            bigChip.SetBothTextures(ref texA, ref texB);
        }

        public override void Draw(DrawState state)
        {

            // Separate chips are drawn while the grid is spread apart or scrambling. Unselected
            // chips go first, so the selection, drawn without depth testing, lands on top.
            if (isGridDivided || GridState == GridState.Scramble)
            {
                cInstNotSelected.Draw(state);
                cInstSelected.Draw(state);
                if (superSelectChip.CullTest(state)) superSelectChip.Draw(state);

                // Hint boxes are drawn only while the hint flag is on; HintUpdate clears the flag
                // once both boxes have faded.
                if (ShowHint)
                {
                    if (sourceHint.CullTest(state)) sourceHint.Draw(state);
                    if (destinyHint.CullTest(state)) destinyHint.Draw(state);
                }
            }

            // The whole cube is drawn when the grid is closed, or during ViewSolution alongside
            // the chips at its solution position, but never while scrambling.
            if ((!isGridDivided || isViewingSolution) && GridState != GridState.Scramble)
            {
                if (bigChip.CullTest(state))
                {
                    bigChip.Draw(state);
                }
            }

            if (completeBox != null)
            {
                if (completeBox.IsVisible)
                {
                    completeBox.Draw(state);
                }
            }
        }

        /// <summary>
        /// In ViewSolution the big chip moves to the camera's solution position and the camera is
        /// told to look at it; otherwise the chip returns to the origin. While viewed, the cube
        /// turns about Up by the angle between Backward and the camera-to-cube vector. That angle
        /// is signed by the camera side, with half a turn added when switched, and the cube is
        /// shown at 1.3 times the standard chip size. Update resets the orientation each frame, so
        /// this rotation does not accumulate.
        /// </summary>
        private void ViewSolutionUpdate(UpdateState state)
        {
            if (GridState == GridState.ViewSolution)
            {
                bigChip.Position = cameraHelper.SolutionPosition;
                cameraHelper.LookAtSolution = true;
                isViewingSolution = true;
            }
            else
            {
                cameraHelper.LookAtSolution = false;
                if (cameraHelper.LookAtSolution == false)
                {
                    bigChip.Position = Vector3.Zero;
                    isViewingSolution = false;
                }
            }
            if (isViewingSolution)
            {
                Vector3 axis = (cameraHelper.Position - bigChip.Position);

                bigChip.Orientation *= Quaternion.CreateFromAxisAngle(Vector3.Up,
                    (cameraHelper.isSwitched ? 1f : -1f) * (float)MyMathHelper.GetAngleBetweenVectors(Vector3.Backward, cameraHelper.Position - bigChip.Position)
                    + (cameraHelper.isSwitched ? MathHelper.Pi : 0));
                bigChip.Scale = Core.GraphicsEngine.ChipSizeStd * 1.3f;
            }
            else
            {
                // Outside the solution view the cube returns to the whole-grid size set in
                // CreateBigChip.
                bigChip.Scale = bigChipSize;
            }
        }

        /// <summary>
        /// Once the puzzle is Complete, both boxes are forced to fade. When neither is visible the
        /// hint flag is cleared, which lets Y request a new hint.
        /// </summary>
        private void HintUpdate(UpdateState state)
        {
            if (!ShowHint) return;

            if (GridState == GridState.Complete)
            {
                sourceHint.ForceFadeOut();
                destinyHint.ForceFadeOut();
            }

            sourceHint.Update(state);
            destinyHint.Update(state);

            if (!sourceHint.IsVisible && !destinyHint.IsVisible)
            {
                ShowHint = false;
            }
        }

        /// <summary>
        /// The cube spans the whole grid: chip size times grid size in X and Y, and one chip deep.
        /// Its PositiveZ and NegativeZ faces take the full texture with different flags and have
        /// their face colours disabled. The remaining faces are light grey.
        /// </summary>
        private void CreateBigChip()
        {
            bigChipSize = chipSize3D * new Vector3(gridSize.X, gridSize.Y, 1f);
            bigChip = new CubeDTDrawer(bigChipSize);

            bigChip.EnableFaceTexture(CubeMapFace.PositiveZ, true, false);
            bigChip.EnableFaceTexture(CubeMapFace.NegativeZ, false, true);
            bigChip.DisableFaceColor(CubeMapFace.PositiveZ);
            bigChip.DisableFaceColor(CubeMapFace.NegativeZ);

            Vector2 texStart = Vector2.Zero;
            Vector2 texEnd = Vector2.One;
            bigChip.SetTextureCoordinates(CubeMapFace.PositiveZ, texStart, texEnd);
            bigChip.SetTextureCoordinates(CubeMapFace.NegativeZ, texStart, texEnd);

            bigChip.SetAllFacesColor(Color.LightGray);
        }

        /// <summary>
        /// The counter advances until it passes paddingTime, and the step is clamped to 0..1, so
        /// the ease stops at the target. At 0.45 of 0.9 seconds the step is 0.5, and SmoothStep
        /// gives the midpoint.
        /// </summary>
        private void updateChipScreenPadding(UpdateState state)
        {
            if (paddingCounter <= paddingTime)
            {
                paddingCounter += state.DeltaTimeSeconds;
            }
            paddingStep = MathHelper.Clamp(paddingCounter / paddingTime, 0f, 1f);
            Vector2.SmoothStep(ref oldChipPadding, ref targetChipPadding, paddingStep, out chipPadding);

            // The grid counts as closed only when the padding is practically zero and also
            // targeted at zero, so it stays divided for the whole of a closing ease.
            if (chipPadding.LengthSquared() < 1e-10f && targetChipPadding.Length() == 0)
            {
                isGridDivided = false;
            }
            else
            {
                isGridDivided = true;
            }

            // Peek keeps the chips separate even though its target padding is zero.
            if (GridState == GridState.Peek)
            {
                isGridDivided = true;
            }
        }

        /// <summary>
        /// Swings the padding between zero and 10% of the chip width, as 5% times (1 + sin 2t),
        /// once every pi seconds.
        /// </summary>
        private void waveChipScreenPadding(UpdateState state)
        {
            Vector2 paddingMaxChipSize = new Vector2(chipSize.X * 0.05f);

            chipPadding = paddingMaxChipSize * (1 + 1 * (float)(Math.Sin(2 * state.TotalTimeSeconds)));
        }

        /// <summary>
        /// Each pass makes two rounds over every chip and tries three random swaps per chip per
        /// round, six per chip in all; 16 chips give 96 attempted swaps per pass. moveChip ignores
        /// swaps off the edge. Passes repeat while completion stays above 13%, up to 13 passes.
        /// Chips are also flipped at random when flipping is allowed.
        /// </summary>
        private void doScrambling()
        {
            GridState old = GridState;

            int l = 2;
            int n = 3;
            int limit = 0;
            do
            {
                limit++;

                for (int i = 0; i < l; i++)
                    foreach (Chip c in chipList)
                    {
                        for (int j = 0; j < n; j++)
                        {
                            var r = (DirectionEnum)MyMathHelper.Random.Next(4);
                            moveChip(c, r);
                            if (allowFlipChips)
                            {
                                if (MyMathHelper.GetRandBool()) c.flipChip(DirectionEnum.Up);
                                if (MyMathHelper.GetRandBool()) c.flipChip(DirectionEnum.Right);
                            }
                        }
                    }

            } while (getPuzzleCompletedPercentage() > 0.13f && limit < 13);
        }

        /// <summary>
        /// Acts only in Scramble. Each call gives every chip a 1 in 60 chance of one random swap.
        /// On the 221st call the anchor returns to X 0 and the largest Y, and play begins.
        /// </summary>
        private void gradualScrambling()
        {
            if (GridState != GridState.Scramble) return;

            int speed = 1;
            int percentageKnockedOff = 1;
            for (int i = 0; i < speed; i++)
                foreach (Chip c in chipList)
                {
                    for (int j = 0; j < percentageKnockedOff; j++)
                    {
                        if (MyMathHelper.Random.Next(60) == 0)
                        {
                            var r = (DirectionEnum)MyMathHelper.Random.Next(4);
                            moveChip(c, r);
                        }
                    }
                }

            scrambleCount++;
            if (scrambleCount > 220)
            {
                selectedChip = getChipByGridPosition(new Point(0, gridSize.Y - 1));
                GridState = GridState.Play;
            }
        }

        /// <summary>
        /// Checked only in Play. The puzzle is solved when every chip is in its plain place or
        /// every chip is in its mirrored place; a mix of both does not count. Completion is
        /// announced after 0.6 seconds, and the timer that paces the continue prompt restarts.
        /// </summary>
        private void checkAllSolved()
        {
            if (GridState != GridState.Play)
                return;

            bool allSimpleSolved = true;
            foreach (Chip chip in chipList)
            {
                if (chip.isCorrect == false)
                {
                    allSimpleSolved = false;
                    break;
                }
            }

            bool allSymetricSolved = true;
            foreach (Chip chip in chipList)
            {
                if (chip.isSymetricCorrect == false)
                {
                    allSymetricSolved = false;
                    break;
                }
            }

            if (allSimpleSolved || allSymetricSolved)
            {
                GridState = GridState.Complete;
                Core.Helpers.Invoker.DelayedInvoke(0.6f, AnnounceComplete);

                GameEngine.Core.TimerManager.resetTime("GridStateComplete");
            }
        }

        #endregion

        #region Movements

        /// <summary>
        /// Moves the anchor one cell, mirrored left and right when the camera is switched; if the
        /// whole selection block would no longer fit, the anchor stays put.
        /// </summary>
        private void selectNewChip(DirectionEnum dir_)
        {
            DirectionEnum dir = correctDirOrientation(dir_);
            Point newGridPosition = getPointMovedInDirection(selectedChip.gridPosition, dir);
            selectChipInPosition(newGridPosition);
        }

        private void selectChipInPosition(Point chipGridPosition)
        {
            if (checkValidGroupGridPosition(chipGridPosition) == false) return;
            selectedChipMovedOK = true;
            selectedChip = getChipByGridPosition(chipGridPosition);
        }

        /// <summary>
        /// Checks the selection block anchored at the target by testing two opposite corners, which
        /// covers the whole rectangle because validity is checked per axis. The far corner moves
        /// Down by selectionSize.Y - 1 and Right by selectionSize.X - 1. When the camera is
        /// switched, the near corner moves Right instead, which gives the same pair of X bounds.
        /// </summary>
        private bool checkValidGroupGridPosition(Point targetGridPosition)
        {
            Point topLeftChip = targetGridPosition;
            Point bottomRightChip = targetGridPosition;

            Direction.moveMore(ref bottomRightChip, DirectionEnum.Down, selectionSize.Y - 1);
            if (cameraHelper.isSwitched == false)
            {
                Direction.moveMore(ref bottomRightChip, DirectionEnum.Right, selectionSize.X - 1);
            }
            else if (cameraHelper.isSwitched == true)
            {
                Direction.moveMore(ref topLeftChip, DirectionEnum.Right, selectionSize.X - 1);
            }
            return checkValidGridPosition(topLeftChip) && checkValidGridPosition(bottomRightChip);
        }

        /// <summary>
        /// Swaps the chip with its neighbour in the given direction by exchanging their grid
        /// positions; a neighbour outside the grid leaves both unchanged. Scrambling uses it, so it
        /// counts no move.
        /// </summary>
        protected virtual void moveChip(Chip chip, DirectionEnum dir_)
        {
            DirectionEnum dir = correctDirOrientation(dir_);
            Point newGridPosition = getPointMovedInDirection(chip.gridPosition, dir);
            if (checkValidGridPosition(newGridPosition) == false) return;

            Chip chipInNewPosition = getChipByGridPosition(newGridPosition);
            chipInNewPosition.gridPosition = chip.gridPosition;
            chip.gridPosition = newGridPosition;
        }

        /// <summary>
        /// Shifts the whole selection one cell and counts one move, provided the block still fits
        /// afterwards. Each selected chip moves one step, and any unselected chip in its way jumps
        /// the opposite way by the block's width or height into the cells the block vacates. Moving
        /// a 2 by 2 block Right sends the two chips to its right two cells Left, into its old left
        /// column.
        /// </summary>
        protected virtual void moveSelectedChips(DirectionEnum dir_)
        {
            DirectionEnum dir = correctDirOrientation(dir_);
            Point newGridPosition = DirectionHelper.getPointMovedInDirection(selectedChip.gridPosition, dir);
            Point currentGridPosition = selectedChip.gridPosition;
            if (checkValidGroupGridPosition(newGridPosition) == false) return;
            selectedChipMovedOK = true;
            Core.ScoreEngine.MovesCounter++;
            List<Chip> list = getSelectedChips();
            foreach (Chip chip in list)
            {
                newGridPosition = Direction.getPointMovedInDirection(chip.gridPosition, dir);
                Chip chipInNewPosition = tryGetChipByGridPosition(newGridPosition);
                if (chipInNewPosition != null)
                {
                    if (list.Contains(chipInNewPosition)==false)
                    {
                        int moveDist = 0;
                        if (dir == DirectionEnum.Left || dir == DirectionEnum.Right)
                            moveDist = selectionSize.X;
                        else if (dir == DirectionEnum.Up || dir == DirectionEnum.Down)
                            moveDist = selectionSize.Y;
                        chipInNewPosition.gridPosition = Direction.getPointMovedInDirectionMore(chipInNewPosition.gridPosition, (Direction.getInvertedDirection(dir)), moveDist);
                    }
                }
                chip.gridPosition = newGridPosition;
            }

        }

        protected virtual void moveSelection(DirectionEnum dir_)
        {
            DirectionEnum dir = correctDirOrientation(dir_);
            if (!selectedChipMovedOK)
            {
            }
        }

        /// <summary>
        /// Does nothing unless flipping is allowed; otherwise it counts one move and flips every
        /// chip in the block.
        /// </summary>
        protected virtual void flipSelectedChips(DirectionEnum dir)
        {
            if (!allowFlipChips) return;
            Core.ScoreEngine.MovesCounter++;
            List<Chip> list = getSelectedChips();
            foreach (Chip c in list) c.flipChip(dir);
        }

        /// <summary>
        /// The block holds selectionSize.X columns from the anchor toward higher X and
        /// selectionSize.Y rows toward lower Y. Anchor (1, 3) with size 2 selects (1, 3), (1, 2),
        /// (2, 3) and (2, 2). getChipByGridPosition throws if the block leaves the grid, so the
        /// anchor must stay inside the selectable bounds.
        /// </summary>
        protected virtual void UpdateSelectionSplitLists()
        {
            selectedChipList.Clear();
            notSelectedChipList.Clear();
            notSelectedChipList.AddRange(chipList);

            Chip chip = null;
            Point currentGridPosition = selectedChip.gridPosition;
            Point chipGridPosition = currentGridPosition;

            for (int i = 0; i < selectionSize.X; i++)
            {
                for (int j = 0; j < selectionSize.Y; j++)
                {
                    chipGridPosition.X = currentGridPosition.X + i;
                    chipGridPosition.Y = currentGridPosition.Y - j;
                    chip = getChipByGridPosition(chipGridPosition);
                    selectedChipList.Add(chip);
                    notSelectedChipList.Remove(chip);
                }
            }
        }

        /// <summary>
        /// Same block as UpdateSelectionSplitLists, listed column by column; moveSelectedChips and
        /// flipSelectedChips act on it.
        /// </summary>
        protected virtual List<Chip> getSelectedChips()
        {
            List<Chip> list = new List<Chip>(selectionSize.X * selectionSize.Y);


            Point currentGridPosition = selectedChip.gridPosition;
            Point chipGridPosition = currentGridPosition;

            for (int i = 0; i < selectionSize.X; i++)
            {
                for (int j = 0; j < selectionSize.Y; j++)
                {
                    chipGridPosition.X = currentGridPosition.X + i;
                    chipGridPosition.Y = currentGridPosition.Y - j;
                    list.Add(getChipByGridPosition(chipGridPosition));
                }
            }

            return list;
        }

        /// <summary>
        /// From the switched, back-facing view, left and right are mirrored on the grid, while up
        /// and down are unchanged.
        /// </summary>
        public DirectionEnum correctDirOrientation(DirectionEnum dir_)
        {
            DirectionEnum dir = dir_;
            if (cameraHelper.isSwitched)
            {
                if (dir == DirectionEnum.Right) dir = DirectionEnum.Left;
                else if (dir == DirectionEnum.Left) dir = DirectionEnum.Right;
            }
            return dir;
        }

        #endregion

        /// <summary>
        /// Fades every announcement the grid may have open, for example when pausing.
        /// </summary>
        public void FadeOutAnnounces()
        {
            if (_scrambleAnnounce != null) _scrambleAnnounce.ForceFadeOut();
            if (_tutorialHudAnnounce != null) _tutorialHudAnnounce.ForceFadeOut();
            if (_tutorialCanceledHudAnnounce != null) _tutorialCanceledHudAnnounce.ForceFadeOut();
            if (_announceAuthor != null) _announceAuthor.ForceFadeOut();
            if (_continueAnnounce != null) _continueAnnounce.ForceFadeOut();
            if (_hudAnnounce != null) _hudAnnounce.ForceFadeOut();
        }

        #region InputManagment

        /// <summary>
        /// Reads only the active player's controller.
        /// </summary>
        private void handleInput(UpdateState state)
        {
            var index = Core.MenuManager.CurrentScreen.activePlayer.PlayerIndex;
            var input = state.PlayerInput[index].InputState;


            // Start pauses the match in any state, and processing still continues for this frame.
            if (input.Buttons.Start.OnPressed)
            {
                Core.MatchManager.PauseMatch();
                FadeOutAnnounces();
                Core.SoundEngine.PlaySound("PuzzlePause");
            }

            // While the puzzle is Complete, the completion sound plays once, but the solved flag
            // and MatchComplete are applied on every frame. The continue prompt first appears 10.5
            // seconds after completion and then every 14.5 seconds, with its timer reset each
            // time. A moves the grid to Finish.
            if (GridState == GridState.Complete)
            {
                if (!_puzzleCompleteSoundPlayed)
                {
                    _puzzleCompleteSound = Core.SoundEngine.PlaySound("PuzzleComplete");
                    _puzzleCompleteSoundPlayed = true;
                }
                Core.ScoreEngine.puzzleSolved = true;
                Core.MatchManager.MatchComplete();

                if ((_continueAnnounce == null && Core.TimerManager.getTime("GridStateComplete") > 10.5f) ||
                    (_continueAnnounce != null && Core.TimerManager.getTime("GridStateComplete") > 14.5f))
                {
                    Core.TimerManager.resetTime("GridStateComplete");
                    _continueAnnounce = new HudAnnounce(new HudAnnounceConfig()
                    {
                        AnnounceText = "Press A to continue.",
                        AnnounceType = AnnounceType.MiscBottomLeft,
                        AnnounceTime = 5
                    });
                    Core.GlobalManager.AddGameObject(_continueAnnounce);
                }

                if (input.Buttons.A.OnPressed)
                {
                    GridState = GridState.Finish;
                    Core.MatchManager.MatchFinished();
                    if (_continueAnnounce != null) _continueAnnounce.ForceFadeOut();
                    if (_hudAnnounce != null)
                    {
                        _hudAnnounce.ForceFadeOut();
                        _hudAnnounce = null;
                    }
                    _puzzleCompleteSound = Core.SoundEngine.PlaySound("PuzzleCompleteContinue");
                }
            }

            // Only one direction is taken per frame, checked in the order Up, Down, Right, Left.
            // Each repeats every 0.33 seconds while held, from the D-pad or the left stick.
            DirectionEnum pressedDirection = DirectionEnum.None;
            if (input.Buttons.DpadUp.OnPressedRepeats(.33f, .33f) ||
                input.Buttons.LeftStickUp.OnPressedRepeats(.33f, .33f))
                pressedDirection = DirectionEnum.Up;
            else if (input.Buttons.DpadDown.OnPressedRepeats(.33f, .33f) ||
                input.Buttons.LeftStickDown.OnPressedRepeats(.33f, .33f))
                pressedDirection = DirectionEnum.Down;
            else if (input.Buttons.DpadRight.OnPressedRepeats(.33f, .33f) ||
                input.Buttons.LeftStickRight.OnPressedRepeats(.33f, .33f))
                pressedDirection = DirectionEnum.Right;
            else if (input.Buttons.DpadLeft.OnPressedRepeats(.33f, .33f) ||
                input.Buttons.LeftStickLeft.OnPressedRepeats(.33f, .33f))
                pressedDirection = DirectionEnum.Left;

            // A false result from the tutorial blocks all remaining input this frame, so only the
            // action being taught can take effect.
            if (!UpdateTutorialAllowInput(input, pressedDirection)) return;

            var xButton = input.Buttons.X;
            // X turns the camera to the other side, only on two-faced puzzles and never during the
            // solution view.
            if (xButton.OnPressed && !isViewingSolution && doubleFaced)
            {
                cameraHelper.switchSide();
                Core.SoundEngine.PlaySound("PuzzleFlip");
            }

            // In Start, A begins the match and scrambles at once. The anchor is then reset to the
            // chip now in the corner, since scrambling moved chips around.
            if (GridState == GridState.Start)
            {
                if (input.Buttons.A.OnPressed)
                {
                    Core.MatchManager.StartMatch();
                    GridState = GridState.Scramble;
                    doScrambling();
                    selectedChip = getChipByGridPosition(new Point(0, gridSize.Y - 1));
                    if (_scrambleAnnounce != null) _scrambleAnnounce.ForceFadeOut();
                    if (_announceAuthor != null) _announceAuthor.ForceFadeOut();
                    if (_tutorialCanceledHudAnnounce != null) _tutorialCanceledHudAnnounce.ForceFadeOut();
                    Core.SoundEngine.PlaySound("PuzzleScramble");
                }

                // The first Start frame credits the front media's author and the first switched
                // frame credits the back media's author; switching back to the front fades the
                // back credit.
                if (_hasSeenAuthorA == false)
                {
                    var authorsText = mediaProviderA.GetOwnMediaContentDescription();

                    string mediaTypeString = authorsText.Type == MediaType.Video ? "Video" : "Image";
                    var completeText = mediaTypeString + " by" + Environment.NewLine + authorsText.Author;

                    _announceAuthor = new HudAnnounce(new HudAnnounceConfig()
                    {
                        AnnounceText = completeText,
                        AnnounceType = AnnounceType.Image,
                        AnnounceTime = 5f
                    });
                    GameEngine.Core.GlobalManager.AddGameObject(_announceAuthor);
                    _hasSeenAuthorA = true;
                }

                if (_hasSeenAuthorB == false && cameraHelper.isSwitched)
                {
                    if (_announceAuthor != null) _announceAuthor.ForceFadeOut();
                    var authorsText = mediaProviderB.GetOwnMediaContentDescription();

                    string mediaTypeString = authorsText.Type == MediaType.Video ? "Video" : "Image";
                    var completeText = mediaTypeString + " by" + Environment.NewLine + authorsText.Author;

                    _announceAuthor = new HudAnnounce(new HudAnnounceConfig()
                    {
                        AnnounceText = completeText,
                        AnnounceType = AnnounceType.Image,
                        AnnounceTime = 5f
                    });
                    GameEngine.Core.GlobalManager.AddGameObject(_announceAuthor);
                    _hasSeenAuthorB = true;
                }

                // _announceAuthor is always set here, because _hasSeenAuthorB becomes true only
                // after the back credit is created.
                if (_hasSeenAuthorB && cameraHelper.isSwitched == false && !_announceAuthor.HasFadedOut)
                {
                    _announceAuthor.ForceFadeOut();
                }

                // The scramble prompt first shows 12.5 seconds into Start and then every 14.5
                // seconds, only when no tutorial is running.
                if (((_scrambleAnnounce == null && Core.TimerManager.getTime("GridStateStart") > 12.5f) ||
                    (_scrambleAnnounce != null && Core.TimerManager.getTime("GridStateStart") > 14.5f)) &&
                    _tutorialState == TutorialState.None)
                {
                    Core.TimerManager.resetTime("GridStateStart");
                    _scrambleAnnounce = new HudAnnounce(new HudAnnounceConfig()
                    {
                        AnnounceText = "Press A to scramble the puzzle",
                        AnnounceType = AnnounceType.MiscCenterLeft,
                        AnnounceTime = 5f
                    });
                    GameEngine.Core.GlobalManager.AddGameObject(_scrambleAnnounce);
                }
            }

            // B toggles the solution view, but it cannot open the view while the camera is
            // turning.
            var bButtton = input.Buttons.B;
            if (bButtton.OnPressed && GridState == GridState.Play && cameraHelper.isSwitching == false)
            {
                GridState = GridState.ViewSolution;
                Core.SoundEngine.PlaySound("PuzzleShowSolution");
            }
            else if (bButtton.OnPressed && GridState == GridState.ViewSolution)
            {
                GridState = GridState.Play;
                Core.SoundEngine.PlaySound("PuzzleHideSolution");
            }

            // Y requests a hint only in Play and only when no hint is showing; each request is
            // counted.
            if (input.Buttons.Y.OnPressed && GridState == GridState.Play && !ShowHint)
            {
                Core.ScoreEngine.hintsCounter++;
                ShowHint = true;
                Core.SoundEngine.PlaySound("PuzzleShowHint");
            }

            // Everything below runs only in Play.
            if (GridState != GridState.Play || GridState == GridState.ViewSolution) return;

            selectedChipMovedOK = false;

            // Without A held, directions move the selection; with A held, they carry the selected
            // chips. A sound plays only when the anchor actually changed, so blocked moves are
            // silent. The corners' hold tint weight is 0.8 while A is held and 0 otherwise.
            if (input.Buttons.A.IsDown == false)
            {
                if (pressedDirection != DirectionEnum.None)
                {
                    var prev = selectedChip;

                    selectNewChip(pressedDirection);

                    if (selectedChip != prev)
                    {
                        if (pressedDirection == DirectionEnum.Up || pressedDirection == DirectionEnum.Down)
                            Core.SoundEngine.PlaySound("PuzzleSelectionMoveVertical");
                        else Core.SoundEngine.PlaySound("PuzzleSelectionMoveHorizontal");
                    }
                }
                superSelectChip.holdChipColorModulationWeight = 0f;
            }
            else
            {
                if (pressedDirection != DirectionEnum.None)
                {
                    var prev = selectedChip.gridPosition;

                    moveSelectedChips(pressedDirection);

                    if (prev != selectedChip.gridPosition)
                    {
                        if (pressedDirection == DirectionEnum.Up || pressedDirection == DirectionEnum.Down)
                            Core.SoundEngine.PlaySound("PuzzleChipMoveVertical");
                        else Core.SoundEngine.PlaySound("PuzzleChipMoveHorizontal");
                    }
                }

                superSelectChip.holdChipColorModulationWeight = 0.8f;
            }

            if (pressedDirection != DirectionEnum.None)
            {
                moveSelection(pressedDirection);
            }

            // Right-stick flips, repeating every 0.57 seconds, are read only for two-faced
            // puzzles.
            if (doubleFaced)
            {
                if (input.Buttons.RightStickUp.OnPressedRepeats(.57f, .57f))
                {
                    flipSelectedChips(DirectionEnum.Up);
                    Core.SoundEngine.PlaySound("PuzzleChipFlipVertical");
                }
                else if (input.Buttons.RightStickDown.OnPressedRepeats(.57f, .57f))
                {
                    flipSelectedChips(DirectionEnum.Down);
                    Core.SoundEngine.PlaySound("PuzzleChipFlipVertical");
                }
                else if (input.Buttons.RightStickLeft.OnPressedRepeats(.57f, .57f))
                {
                    flipSelectedChips(DirectionEnum.Left);
                    Core.SoundEngine.PlaySound("PuzzleChipFlipHorizontal");
                }
                else if (input.Buttons.RightStickRight.OnPressedRepeats(.57f, .57f))
                {
                    flipSelectedChips(DirectionEnum.Right);
                    Core.SoundEngine.PlaySound("PuzzleChipFlipHorizontal");
                }
            }

            if (input.Buttons.RightShoulder.OnPressed)
            {
                increaseSelectionSize();
                Core.SoundEngine.PlaySound("PuzzleSizeIncrease");
            }
            else if (input.Buttons.LeftShoulder.OnPressed)
            {
                decreaseSelectionSize();
                Core.SoundEngine.PlaySound("PuzzleSizeDecrease");
            }
        }

        /// <summary>
        /// Returns true when the rest of handleInput may run this frame. Players who have seen the
        /// tutorial, and the flip tutorial too for two-faced puzzles, skip it entirely. Everyone
        /// else walks through the TutorialState steps, where most steps block input until their own
        /// action is done and then let that action through.
        /// </summary>
        private bool UpdateTutorialAllowInput(InputState input, DirectionEnum dir)
        {
            bool hasSeeTutorial = Core.MenuManager.ActivePlayer.Options.HasSeenTutorial;
            bool hasSeenFlipTutorial = Core.MenuManager.ActivePlayer.Options.HasSeenFlipTutorial;

            if (hasSeeTutorial && (!doubleFaced || hasSeenFlipTutorial == true))
            {
                _tutorialState = TutorialState.None;
                return true;
            }

            var old = _tutorialState;
            var returnValue = true;
            switch (_tutorialState)
            {
                case TutorialState.None:
                    break;

                // Every input is blocked on this step, so the A that starts the tutorial does not
                // also scramble. B cancels the tutorial, marks both tutorials as seen and saves
                // the options.
                case TutorialState.Start:
                    returnValue = false;
                    if (input.Buttons.A.OnPressed)
                    {
                        if (doubleFaced) _tutorialState = TutorialState.Flip;
                        else _tutorialState = TutorialState.Scramble;
                    }
                    else if (input.Buttons.B.OnPressed)
                    {
                        _tutorialHudAnnounce.ForceFadeOut();
                        _tutorialState = TutorialState.None;
                        _tutorialCanceledHudAnnounce = new HudAnnounce(new HudAnnounceConfig()
                        {
                            AnnounceText = "Tutorial canceled.",
                            AnnounceType = AnnounceType.MiscCenterLeft,
                        });
                        GameEngine.Core.GlobalManager.AddGameObject(_tutorialCanceledHudAnnounce);
                        Core.MenuManager.ActivePlayer.Options.HasSeenTutorial = true;
                        Core.MenuManager.ActivePlayer.Options.HasSeenFlipTutorial = true;
                        Core.MenuManager.ActivePlayer.DelayedSaveOptions();
                    }
                    break;
                case TutorialState.Flip:
                    returnValue = false;
                    if (input.Buttons.X.OnPressed)
                    {
                        returnValue = true;
                        _tutorialState = TutorialState.Scramble;
                    }
                    break;
                case TutorialState.WaitScramble:
                    if (input.Buttons.A.OnPressed)
                    {
                        _tutorialState = TutorialState.FlipHorizontally;
                    }
                    break;
                // This step lets input through, so while the grid is in Start, the A that advances
                // it also scrambles the puzzle in handleInput.
                case TutorialState.Scramble:
                    if (input.Buttons.A.OnPressed)
                    {
                        if (doubleFaced && hasSeeTutorial) _tutorialState = TutorialState.FlipHorizontally;
                        else _tutorialState = TutorialState.Move;
                    }
                    break;
                case TutorialState.Move:
                    returnValue = false;
                    if (dir != DirectionEnum.None &&
                       !input.Buttons.A.IsDown &&
                       !input.Buttons.B.IsDown &&
                       !input.Buttons.Y.IsDown)
                    {
                        returnValue = true;
                        _tutorialState = TutorialState.Hold;
                    }
                    break;
                // Plain direction moves stay allowed here; a direction with A held, which is the
                // chip move being taught, advances the tutorial.
                case TutorialState.Hold:
                    returnValue = false;
                    if (dir != DirectionEnum.None &&
                      !input.Buttons.A.IsDown &&
                      !input.Buttons.B.IsDown &&
                      !input.Buttons.Y.IsDown)
                    {
                        returnValue = true;
                    }
                    else if (dir != DirectionEnum.None &&
                      input.Buttons.A.IsDown &&
                      !input.Buttons.B.IsDown &&
                      !input.Buttons.Y.IsDown)
                    {
                        returnValue = true;
                        if (doubleFaced) _tutorialState = TutorialState.FlipHorizontally;
                        else _tutorialState = TutorialState.ShowSolution;
                    }
                    break;
                case TutorialState.FlipHorizontally:
                    returnValue = false;
                    if (input.Buttons.RightStickRight.OnPressed ||
                        input.Buttons.RightStickLeft.OnPressed)
                    {
                        returnValue = true;
                        _tutorialState = TutorialState.FlipVertically;
                    }
                    break;
                case TutorialState.FlipVertically:
                    returnValue = false;
                    if (input.Buttons.RightStickUp.OnPressed ||
                        input.Buttons.RightStickDown.OnPressed)
                    {
                        returnValue = true;
                        if (hasSeeTutorial == false) _tutorialState = TutorialState.ShowSolution;
                        else _tutorialState = TutorialState.Remember;
                    }
                    break;


                // The B press passes through and opens the solution; the step also counts as done
                // if the solution is already showing. HideSolution mirrors this.
                case TutorialState.ShowSolution:
                    returnValue = false;
                    if (input.Buttons.B.OnPressed || isViewingSolution)
                    {
                        returnValue = true;
                        _tutorialState = TutorialState.HideSolution;
                    }
                    break;

                case TutorialState.HideSolution:
                    returnValue = false;
                    if (input.Buttons.B.OnPressed || isViewingSolution == false)
                    {
                        returnValue = true;
                        _tutorialState = TutorialState.Hint;
                    }
                    break;

                case TutorialState.Hint:
                    returnValue = false;
                    if (input.Buttons.Y.OnPressed)
                    {
                        returnValue = true;
                        _tutorialState = TutorialState.IncreaseSize;
                    }
                    break;

                case TutorialState.IncreaseSize:
                    returnValue = false;
                    if (input.Buttons.RightShoulder.OnPressed)
                    {
                        returnValue = true;
                        _tutorialState = TutorialState.DecreaseSize;
                    }
                    break;

                // Also completes when the selection is already 1 by 1, where there is nothing to
                // shrink.
                case TutorialState.DecreaseSize:
                    returnValue = false;
                    if (input.Buttons.LeftShoulder.OnPressed || selectionSize.X == 1)
                    {
                        returnValue = true;
                        _tutorialState = TutorialState.Remember;
                    }
                    break;

                // Waits for the six-second reminder to fade before finishing.
                case TutorialState.Remember:
                    if (_tutorialHudAnnounce.HasFadedOut) _tutorialState = TutorialState.Finished;
                    break;
                // Marks the tutorial as seen, and the flip tutorial too for two-faced puzzles,
                // then saves. The check at the top of this method then skips the tutorial from the
                // next frame on.
                case TutorialState.Finished:
                    Core.MenuManager.ActivePlayer.Options.HasSeenTutorial = true;
                    if (doubleFaced) Core.MenuManager.ActivePlayer.Options.HasSeenFlipTutorial = true;
                    Core.MenuManager.ActivePlayer.DelayedSaveOptions();
                    _tutorialState = TutorialState.None;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Step prompts last 365 seconds, so they stay until replaced; the closing messages
            // last 6 seconds.
            float time = 365;
            if (_tutorialState == TutorialState.Remember || _tutorialState == TutorialState.Finished)
            {
                time = 6;
            }
            var text = GetTutorialAnnounceText(_tutorialState);

            // A prompt is created when none exists or the last one has faded, and is replaced when
            // the step changed this frame. States with no text leave the current prompt alone.
            if (text != null)
            {
                if (_tutorialHudAnnounce == null || _tutorialHudAnnounce.HasFadedOut)
                {
                    _tutorialHudAnnounce = new HudAnnounce(new HudAnnounceConfig()
                    {
                        AnnounceText = text,
                        AnnounceType = AnnounceType.MiscCenterLeft,
                        AnnounceTime = time
                    });
                    GameEngine.Core.GlobalManager.AddGameObject(_tutorialHudAnnounce);
                }
                else if (_tutorialState != old)
                {
                    _tutorialHudAnnounce.ForceFadeOut();
                    _tutorialHudAnnounce = new HudAnnounce(new HudAnnounceConfig()
                    {
                        AnnounceText = text,
                        AnnounceType = AnnounceType.MiscCenterLeft,
                        AnnounceTime = time
                    });
                    GameEngine.Core.GlobalManager.AddGameObject(_tutorialHudAnnounce);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Maps each tutorial step to its prompt; None and WaitScramble have no text.
        /// </summary>
        private string GetTutorialAnnounceText(TutorialState tutorialState)
        {
            string text = null;

            switch (tutorialState)
            {
                case TutorialState.None:
                    break;

                case TutorialState.Start:
                    text = "Start Tutorial? Press A to start or B to cancel";
                    break;
                case TutorialState.Flip:
                    text = "Press X to flip the puzzle";
                    break;
                case TutorialState.WaitScramble:
                    break;
                case TutorialState.Scramble:
                    text = "Press A to scramble the puzzle";
                    break;
                case TutorialState.Move:
                    text = "Use Left Thumbstick/DPad to change selection";
                    break;
                case TutorialState.Hold:
                    text = "Hold A to select a piece and move it using Left ThumbStick/DPad";
                    break;
                case TutorialState.FlipHorizontally:
                    text = "Use Right ThumbStick to flip the piece Horizontally";
                    break;
                case TutorialState.FlipVertically:
                    text = "Use Right ThumbStick to flip the piece Vertically";
                    break;
                case TutorialState.ShowSolution:
                    text = "Press B to show the solution";
                    break;
                case TutorialState.HideSolution:
                    text = "Press B again to hide the solution";
                    break;
                case TutorialState.Hint:
                    text = "Press Y to view a hint";
                    break;
                case TutorialState.IncreaseSize:
                    text = "Use the Right Shoulder Button to increase selection size";
                    break;
                case TutorialState.DecreaseSize:
                    text = "Use the Left Shoulder button to decrease selection size";
                    break;
                case TutorialState.Remember:
                    text = "Remember the controls can be seen in the options menu";
                    break;
                case TutorialState.Finished:
                    text = "Well done, you have mastered the Tutorial. Have Fun!";
                    break;
                default:
                    throw new ArgumentOutOfRangeException("tutorialState");
            }

            return text;
        }


        /// <summary>
        /// Grows the square selection by one while it is smaller than the grid in both directions.
        /// On the switched side, selectNewChip mirrors Right, so the anchor first tries to step one
        /// cell toward lower X. The anchor is then clamped so that the larger block fits.
        /// </summary>
        private void increaseSelectionSize()
        {
            if (selectionSize.X < gridSize.X && selectionSize.Y < gridSize.Y)
            {
                selectionSize.X++;
                selectionSize.Y++;
                if (cameraHelper.isSwitched)
                {
                    selectNewChip(DirectionEnum.Right);
                }
                correctSelectedChipPosition();
            }
        }

        /// <summary>
        /// Shrinks the selection by one, down to 1 by 1; on the switched side the anchor steps one
        /// cell toward higher X. The smaller block always lies within the cells of the larger one,
        /// so no clamp is needed.
        /// </summary>
        private void decreaseSelectionSize()
        {
            if (selectionSize.X > 1 && selectionSize.Y > 1)
            {
                selectionSize.X--;
                selectionSize.Y--;
                if (cameraHelper.isSwitched)
                {
                    selectNewChip(DirectionEnum.Left);
                }
            }
        }

        //avoid getting out of grid when increasing/decreasing selectionsize
        private void correctSelectedChipPosition()
        {
            // Clamps the anchor to X in [0, gridSize.X - selectionSize.X] and Y in
            // [selectionSize.Y - 1, gridSize.Y - 1]. In a 4 by 4 grid with size 3, anchor (2, 1)
            // becomes (1, 2).
            Point p = selectedChip.gridPosition;
            int xMax = getSelectableMaxX();
            int xMin = getSelectableMinX();
            if (p.X > xMax) p.X = xMax;
            else if (p.X < xMin) p.X = xMin;
            int yMax = getSelectableMaxY();
            int yMin = getSelectableMinY();
            if (p.Y > yMax) p.Y = yMax;
            else if (p.Y < yMin) p.Y = yMin;

            selectChipInPosition(p);
        }

        /// <summary>
        /// Virtual bounds read only by correctSelectedChipPosition.
        /// </summary>
        protected virtual int getSelectableMaxX()
        {
            int val = gridSize.X - selectionSize.X;
            return val;
        }

        protected virtual int getSelectableMinX()
        {
            int val = 0;
            return val;
        }

        protected virtual int getSelectableMaxY()
        {
            return gridSize.Y - 1;
        }

        protected virtual int getSelectableMinY()
        {
            return selectionSize.Y - 1;
        }

        #endregion

        #region Helping functions

        /// <summary>
        /// Linear search over all chips by their current position; it throws when no chip is there,
        /// so callers must pass a cell inside the grid.
        /// </summary>
        public Chip getChipByGridPosition(Point gridPosition_)
        {
            foreach (Chip c in chipList)
                if (c.gridPosition == gridPosition_)
                    return c;
            throw new Exception("Chip was not found by position: " + gridPosition_);
        }

        /// <summary>
        /// Same search, but it returns null instead of throwing; moveSelectedChips uses it for
        /// cells that may lie outside the grid.
        /// </summary>
        public Chip tryGetChipByGridPosition(Point gridPosition_)
        {
            foreach (Chip c in chipList)
                if (c.gridPosition == gridPosition_)
                    return c;
            return null;
        }

        /// <summary>
        /// Finds a chip by the id it was created with, which stays fixed as positions change.
        /// </summary>
        public Chip getChipById(int id_)
        {
            foreach (Chip c in chipList)
                if (c.chipId == id_)
                    return c;
            throw new Exception("Chip was not found by id: " + id_);
        }

        /// <summary>
        /// Valid cells have X in [0, gridSize.X) and Y in [0, gridSize.Y).
        /// </summary>
        public bool checkValidGridPosition(Point gridPosition_)
        {
            if (gridPosition_.X >= gridSize.X || gridPosition_.Y >= gridSize.Y ||
                gridPosition_.X < 0 || gridPosition_.Y < 0)
                return false;
            return true;
        }

        /// <summary>
        /// Up is +Y, Down is -Y, Right is +X and Left is -X; any other value gives (0, 0).
        /// </summary>
        public static Point getPointFromDirection(DirectionEnum dir_)
        {
            Point result = Point.Zero;
            switch (dir_)
            {
                case DirectionEnum.Up: result.Y += 1; break;
                case DirectionEnum.Down: result.Y += -1; break;
                case DirectionEnum.Right: result.X += 1; break;
                case DirectionEnum.Left: result.X += -1; break;
            }
            return result;
        }

        public static Point getPointMovedInDirection(Point gridPosition_, DirectionEnum dir_)
        {
            Point dirPoint = getPointFromDirection(dir_);
            return new Point(dirPoint.X + gridPosition_.X, dirPoint.Y + gridPosition_.Y);
        }

        /// <summary>
        /// Lower bound on the moves left for the plain solution: each chip's Manhattan distance to
        /// its correct cell plus its pending flips. A chip at (0, 0) that belongs at (2, 1) with
        /// one flip adds 4.
        /// </summary>
        public int getMinimumMovementsLeft()
        {
            int result = 0;
            foreach (Chip c in chipList)
            {
                result += Math.Abs(c.correctGridPosition.X - c.gridPosition.X);
                result += Math.Abs(c.correctGridPosition.Y - c.gridPosition.Y);
                result += c.numberOfFlips;

            }
            return result;
        }

        /// <summary>
        /// Same bound, measured against the mirrored positions and flip counts.
        /// </summary>
        public int getMinimumSymetricMovementsLeft()
        {
            int result = 0;
            foreach (Chip c in chipList)
            {
                result += Math.Abs(c.correctSymetricGridPosition.X - c.gridPosition.X);
                result += Math.Abs(c.correctSymetricGridPosition.Y - c.gridPosition.Y);
                result += c.numberOfFlipsSymetric;
            }
            return result;
        }

        /// <summary>
        /// Progress is (totalMovements - movesLeft) / totalMovements, clamped to 0..1; two-faced
        /// puzzles use whichever solution is closer. With 16 chips and 8 moves left, (32 - 8) / 32
        /// gives 0.75; more than 32 moves left clamps to 0.
        /// </summary>
        public float getPuzzleCompletedPercentage()
        {
            float movementsLeft = getMinimumMovementsLeft();
            if (doubleFaced)
            {
                float oldMovesLeft = getMinimumSymetricMovementsLeft();
                if (movementsLeft > oldMovesLeft) movementsLeft = oldMovesLeft;
            }
            float movementsPerformed = totalMovements - movementsLeft;
            float percentage = movementsPerformed / totalMovements;


            return  MathHelper.Clamp(percentage, 0, 1);
        }

        #endregion

        /// <summary>
        /// Releases the corners, every chip, any hint boxes, the big cube, the media and both
        /// drawers; the second provider is released only for two-faced puzzles.
        /// </summary>
        public override void Dispose()
        {
            superSelectChip.Dispose();
            foreach (Chip c in chipList)
            {
                c.Dispose();
            }

            if (sourceHint != null) sourceHint.Dispose();
            if (destinyHint != null) destinyHint.Dispose();


            bigChip.Dispose();
            mediaProviderA.Dispose();
            if (doubleFaced)
            {
                mediaProviderB.Dispose();
            }
            cInstSelected.Dispose();
            cInstNotSelected.Dispose();
        }

        /// <summary>
        /// Runs 0.6 seconds after completion, and is kept in _hudAnnounce so that pressing A to
        /// continue can fade it.
        /// </summary>
        private void AnnounceComplete()
        {
            _hudAnnounce = new GameEngine.GlobalComponents.HudAnnounce(new GameEngine.GlobalComponents.HudAnnounceConfig()
            {
                AnnounceText = "Puzzle Completed",
                AnnounceType = AnnounceType.MiscBottomLeft
            });
            GameEngine.Core.GlobalManager.AddGameObject(_hudAnnounce);
        }
    }
}
