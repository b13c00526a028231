/*
 * Shows the player's unlocked media as a grid of chips that a camera flies over, and lets the
 * player browse by theme, zoom onto one item, run a slide show, or start a match with the selected
 * item. The constructor filters unlocked IDs into the current theme list, lays out chips and aims
 * the camera at the selected chip. Each Update removes disposed chips, reads input, feeds textures
 * from per-ID MediaProvider2D objects into chips, eases the camera and derives zoom states. Draw
 * and input use those zoom states to choose between the chip grid and the slide show. The
 * selection lives in the chips' IsSelected flags, and most methods expect exactly one chip to
 * carry it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xen;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using GameEngine.GlobalComponents;
using GameEngine.HUD;
using GameEngine.HUD.Effects;
using GameEngine.LOGiC.Gallery;


namespace GameEngine.LOGiC
{    public class MediaGallery : GameObjectDrawable
    {
        /// <summary>
        /// Static, so the choice carries over to later gallery instances; the right trigger flips
        /// it in full screen, and A flips it while a media info announcement is still showing.
        /// </summary>
        public static bool ShowTimeScores=true;

        /// <summary>
        /// Scale applied in X and Y to the selected chip while a zoom is in progress; the
        /// normal-resolution grid layout also uses it as the horizontal spacing between columns.
        /// </summary>
        private const float _chipSizeBoost = 1.4f;
        /// <summary>
        /// Seconds a direction must be held before it starts repeating, passed to OnPressedRepeats
        /// together with repeatLoop, the interval between repeats.
        /// </summary>
        private const float repeatStart = 0.4f;
        private const float repeatLoop = 0.5f;
        /// <summary>
        /// X at which freshly laid out chips are placed when avoidOverflow is set, so the grid
        /// restarts left of the origin instead of drifting further right.
        /// </summary>
        private const float avoidOverflowOffset = 1500f;

        /// <summary>
        /// Gallery lifecycle: PreparingToEnter lasts one Update, Gallering is normal browsing,
        /// InputCancel sets PreparingToExit, and Update moves to Exiting once every provider has
        /// finished loading and ExitGallery has run.
        /// </summary>
        private enum GalleryState
        {
            PreparingToEnter,
            Gallering,
            PreparingToExit,
            Exiting
        }


        private GalleryState _galleryState;
        private MediaTheme _selectedMediaTheme;
        private float _galleryEmptyAnnounceTimer;

        /// <summary>
        /// ShowHud as it was when the slide show started, restored when ToggleSlideShow turns the
        /// slide show off.
        /// </summary>
        private bool lastShowHudState;

        private GallerySlideShow slideShow;
        private FancyBackground background;

        /// <summary>
        /// The list passed to the constructor, kept by reference and filtered again on every theme
        /// change.
        /// </summary>
        private List<uint> _unlockedMediaList;
        private List<GalleryChip> _chipList;
        /// <summary>
        /// Media IDs of the current theme in unlocked order; GetGridOrderList then appends
        /// InvalidMediaID entries until the list reaches the theme's total size.
        /// </summary>
        private List<uint> _mediaList;
        /// <summary>
        /// One provider per unlocked ID, so any lookup by a chip's MediaID needs a real ID;
        /// placeholder chips must be skipped before indexing.
        /// </summary>
        private Dictionary<uint,MediaProvider2D> _mediaProviderDic;
        private List<MediaProvider2D> _movieMediaProviderList;
        /// <summary>
        /// Chips told to fade out and not yet removed by CleanChipList; theme changes are refused
        /// while it is non-zero, so two fade-out waves cannot overlap.
        /// </summary>
        private uint _chipsToFadeOut;

        private HudAnnounce mediaInfoAnnounce;
        private HudAnnounce emptyGalleryAnnounce;

        /// <summary>
        /// Camera points come in sets: Default is computed once at start, Last is where the current
        /// zoom blend began, Target is where it is heading and Current is what is shown this frame.
        /// </summary>
        private Xen.Camera.Camera3D camera;
        private Vector3 cameraDefaultPos;
        private Vector3 cameraLastPos;
        private Vector3 _cameraTargetPos;
        private Vector3 cameraCurrentPos;
        private Vector3 cameraDefaultLookAt;
        private Vector3 cameraLastLookAt;
        private Vector3 _cameraTargetLookAt;
        private Vector3 cameraCurrentLookAt;
        /// <summary>
        /// How many chip widths or heights the view should span: awayVisibleChipPercent for the
        /// grid view, nearVisibleChipPercent for full screen.
        /// </summary>
        private float targetVisibleChipPercentage;
        /// <summary>
        /// When set, the next UpdateSlideShowControls hands the selected chip's provider to the
        /// slide show and clears the flag.
        /// </summary>
        private bool _slideShowContentDirty;

        private HudAnnounce _firstVisitAnnounce;
        private HudAnnounce _slideShowStartedAnnounce;
        /// <summary>
        /// Grid index to chip for the live layout; ProcessNewMediaList rebuilds it from
        /// _nextGridIdxMapsChip, and only chips in it can be selected by navigation.
        /// </summary>
        private Dictionary<int, GalleryChip> _gridIdxMapsChip;
        private Dictionary<int, GalleryChip> _nextGridIdxMapsChip;
        /// <summary>
        /// Grid index to media ID for the live layout, padded with invalid IDs up to the theme
        /// total.
        /// </summary>
        private Dictionary<int, uint> _galleryIdxMapsMediaID;
        private HudTextComponent _themeProgressHud;
        private HudTextComponent _totalProgressHud;
        private Vector4 _progressInfoColor;

        /// <summary>
        /// Linear scan that returns the first selected chip, or null when none is selected; every
        /// call scans again, so code that needs the chip several times pays for each read.
        /// </summary>
        private GalleryChip SelectedChip
        {
            get
            {
                foreach (var chip in _chipList)
                    if (chip.IsSelected)
                        return chip;
                return null;
            }
        }

        /// <summary>
        /// Starts true, so the first layout is placed at -avoidOverflowOffset and the first
        /// UpdateCamera moves the camera there at once instead of easing; UpdateCamera clears it
        /// after handling.
        /// </summary>
        private bool avoidOverflow = true;
        /// <summary>
        /// Used as the AnnounceTime of the empty-gallery announcement, which is recreated each time
        /// the previous one has faded out.
        /// </summary>
        private float galleryEmptyAnnounceTimerTreshold = 13.0f;
        /// <summary>
        /// Seconds each item stays on screen in slide show mode before SelectNextChip(1, true) is
        /// called.
        /// </summary>
        private float slideShowDisplayTime = 5.853f;
        private float slideShowTimer = 0;
        /// <summary>
        /// Multiplied by the frame time to get the SmoothStep amount for the camera's X; at 60
        /// frames per second that is 13 × 0.0167 ≈ 0.22 of the remaining distance each frame, and
        /// the amount reaches 1 when a frame lasts 1/13 s or longer.
        /// </summary>
        private float translationSpeed = 13.0f;
        private Curve cameraCurve;
        /// <summary>
        /// Capacity factor only: the chip and grid collections are pre-sized to this many times the
        /// unlocked count.
        /// </summary>
        private int listSizeMultiplier = 5;
        private Vector3 cameraUp = Vector3.UnitY;
        private float cameraTimeSpent = 0.0f;
        /// <summary>
        /// Seconds over which cameraTimeSpent runs from 0 to 1 for the Y and Z blend of a zoom.
        /// </summary>
        private float zoomDuration = 2.0f;
        private Vector3 chipSize = Core.GraphicsEngine.ChipSizeStd;
        private float awayVisibleChipPercent = 5.0f;
        private float nearVisibleChipPercent = 1.0f;
        /// <summary>
        /// Tolerance used to decide whether the camera is still moving in Z and whether the target
        /// percentage equals the near value.
        /// </summary>
        private float camDeltaAcceptance = 0.0001f;

        private bool doSlideShow = false;
        private float timeSinceLastChange = 0f;
        /// <summary>
        /// Minimum seconds between selection changes while in full screen; the constructor and the
        /// slide show toggles overwrite it with the slide show's swingTime plus 0.2.
        /// </summary>
        private float minimumTimeBetweenChanges = 0.62f;
        /// <summary>
        /// Zero offset and unit size, handed to SetTextureCoordinates for every chip.
        /// </summary>
        private Vector2 cropOffset = Vector2.Zero;
        private Vector2 cropSize = Vector2.One;
        /// <summary>
        /// Starting value for JumpTheme, which adds ±1 and takes it modulo MediaTheme.NumOfThemes
        /// to pick the next theme.
        /// </summary>
        private int themeIdx = 6;
        private HudAnnounce _announceNotTrialMedia = null;
        private bool _isFullScreen = false;
        /// <summary>
        /// Only Y is read: the number of chips per column; grid indices fill each column top to
        /// bottom, then move one column right.
        /// </summary>
        private Point _gridFormat = new Point(3, 3);
        private Vector2 _themeProgPosition = new Vector2(0.06f, 0.95f);
        private string _themeProgressStringPart1 = "theme ";
        private string _themeProgressStringPart2 = " progress: ";
        private string _themeAllProgressString = "all themes";
        private string _themeVideoProgressString = "videos";
        private Vector2 _totalProgPosition = new Vector2(0.94f, 0.95f);
        private string _totalProgressString = "total progress: ";
        /// <summary>
        /// Keeps alpha and halves RGB of the theme back color to get the progress text color.
        /// </summary>
        private Vector4 _colorMultiplier = new Vector4(0.5f, 0.5f, 0.5f, 1f);


        #region State Machine

        private ZoomStaticState zoomStaticState = ZoomStaticState.WideLens;
        private ZoomDynamicState zoomDynamicState = ZoomDynamicState.Stopped;

        /// <summary>
        /// Derives the zoom states from the camera each frame. Z still differs from its target
        /// means a zoom is moving, and its direction comes from which percentage is targeted. While
        /// moving, the static state is bucketed by current Z against the default Z: with a default
        /// Z of 10, Z 8 gives NearWideLens, Z 6 MiddleZoom and Z 3 NearFullScreen. When stopped,
        /// the static state is FullScreen if the near percentage is targeted, otherwise WideLens.
        /// _isFullScreen is also true during a zoom-in, so input and camera targeting act as full
        /// screen as soon as the zoom starts.
        /// </summary>
        private void UpdateCameraZoomState()
        {
            bool changingState = MathHelper.Distance(cameraCurrentPos.Z, _cameraTargetPos.Z) > camDeltaAcceptance;
            bool reachedNearState = MathHelper.Distance(targetVisibleChipPercentage, nearVisibleChipPercent) < camDeltaAcceptance;
            if (changingState)
            {
                zoomDynamicState = reachedNearState ? ZoomDynamicState.ZoomingIn : ZoomDynamicState.ZoomingOut;
            }
            else
            {
                zoomDynamicState = ZoomDynamicState.Stopped;
            }

            if (changingState)
            {
                if (cameraCurrentPos.Z > 0.7f * cameraDefaultPos.Z)
                {
                    zoomStaticState = ZoomStaticState.NearWideLens;
                }
                else if (cameraCurrentPos.Z > 0.4f * cameraDefaultPos.Z)
                {
                    zoomStaticState = ZoomStaticState.MiddleZoom;
                }
                else
                {
                    zoomStaticState = ZoomStaticState.NearFullScreen;
                }
            }
            else
            {
                zoomStaticState = (reachedNearState) ? ZoomStaticState.FullScreen : ZoomStaticState.WideLens;
            }

            _isFullScreen = zoomStaticState == ZoomStaticState.FullScreen || zoomDynamicState == ZoomDynamicState.ZoomingIn;
        }

        /// <summary>
        /// Sets each chip's target scale: the selected chip gets 1.4 in X and Y while a zoom is
        /// moving and the view is not yet near full screen, every other case gets 1; Z is never
        /// scaled.
        /// </summary>
        private void UpdateChipsSize()
        {
            foreach (var chip in _chipList)
            {
                float sizeMultiplier;
                if (chip.IsSelected && zoomDynamicState != ZoomDynamicState.Stopped &&
                   (zoomStaticState == ZoomStaticState.WideLens || zoomStaticState == ZoomStaticState.NearWideLens ||
                    zoomStaticState == ZoomStaticState.MiddleZoom))
                {
                    sizeMultiplier = _chipSizeBoost;
                }
                else
                {
                    sizeMultiplier = 1f;
                }


                Vector3 vectMul = new Vector3(sizeMultiplier, sizeMultiplier, 1f);

                chip.targetScale = chipSize * vectMul;
            }
        }

        #endregion

        private enum ZoomDynamicState
        {
            ZoomingIn,
            ZoomingOut,
            Stopped
        }

        private enum ZoomStaticState
        {
            WideLens,
            NearWideLens,
            MiddleZoom,
            NearFullScreen,
            FullScreen
        }

        /// <summary>
        /// Denominator for the progress text and the length GetGridOrderList pads the grid to: the
        /// video count for Videos, the whole library for Random, otherwise the count for that
        /// theme.
        /// </summary>
        private static int GetTotalMediaCount(MediaTheme nextTheme)
        {
            if (nextTheme == MediaTheme.Videos)
            {
                return MediaProvider.SizeOfMediaLibraryByType(MediaType.Video);
            }
            else if (nextTheme == MediaTheme.Random)
            {
                return MediaProvider.SizeOfMediaLibrary;
            }
            else
            {
                return MediaProvider.SizeOfMediaLibraryByTheme(nextTheme);
            }

        }

        #region Creation and Initialization

        /// <summary>
        /// Setup order matters. HUD and providers are built first, the theme list and chip layout
        /// come next, and the camera is initialised last, because SetCameraTargets needs both the
        /// camera and a selected chip. With no unlocked media, no theme, chips or camera targets
        /// are set, and the static empty flag steers Update, Draw and input.
        /// </summary>
        public MediaGallery(List<uint> reviewMediaList)
        {
            _unlockedMediaList = reviewMediaList;
            _gridIdxMapsChip = new Dictionary<int, GalleryChip>();
            _nextGridIdxMapsChip = new Dictionary<int, GalleryChip>(_unlockedMediaList.Count * listSizeMultiplier);
            _galleryIdxMapsMediaID = new Dictionary<int, uint>(_unlockedMediaList.Count * listSizeMultiplier);
            _chipList = new List<GalleryChip>(_unlockedMediaList.Count * listSizeMultiplier);

            _progressInfoColor = Core.GraphicsEngine.ColorTheme.FancyBackColor.ToVector4() * _colorMultiplier;
            _themeProgressHud = new HudTextComponent(_themeProgPosition, 0, AnchorPoint.TopLeft, MenuStringManager.StringProcess(_themeAllProgressString), _progressInfoColor);
            // Total progress counts unlocked IDs against the whole library, e.g. 12 unlocked of 40
            // gives "total progress: 12/40"; this text is not refreshed later.
            _totalProgressHud = new HudTextComponent(_totalProgPosition, 0, AnchorPoint.TopRight, MenuStringManager.StringProcess(_totalProgressString+_unlockedMediaList.Count+"/"+MediaProvider.SizeOfMediaLibrary), _progressInfoColor);
            // Static flag shared through GalleryStaticInfo; most branches in Update, Draw and
            // HandleInput test it.
            GalleryStaticInfo.isGalleryEmpty = _unlockedMediaList.Count == 0;


            background = new FancyBackground(Core.GameEngine.Content);
            background.useAutoOffset = true;

            _galleryState = GalleryState.PreparingToEnter;
            GalleryStaticInfo.ShowHud = true;
            lastShowHudState = GalleryStaticInfo.ShowHud;

            _mediaList = new List<uint>();
            _mediaProviderDic = new Dictionary<uint, MediaProvider2D>(reviewMediaList.Count);
            _movieMediaProviderList = new List<MediaProvider2D>(GetTotalMediaCount(MediaTheme.Videos));
            foreach (uint medID in reviewMediaList)
            {
                MediaProvider2D medProv = new MediaProvider2D(medID);
                // Dictionary.Add throws on a repeated key, so the ID list must not contain
                // duplicates.
                _mediaProviderDic.Add(medID, medProv);
                if (medProv.GetOwnMediaContentDescription().Type == MediaType.Video)
                {
                    _movieMediaProviderList.Add(medProv);
                    // Video providers get a one-time pre-draw request at construction; pictures
                    // are only pre-drawn when selected.
                    Core.GlobalManager.RequestPreDrawOnce(medProv);
                }
            }

            slideShow = new GallerySlideShow();

            if (!GalleryStaticInfo.isGalleryEmpty)
            {
                _selectedMediaTheme = MediaTheme.Random;
            
                // Random with both media types accepts every unlocked ID.
                SetMediaTheme(_selectedMediaTheme, new List<MediaType>() { MediaType.Video , MediaType.Picture});
                SetMediaThemeProgress();

                ProcessNewMediaList();

                UpdateMediaProviders();
                // Resumes the selected media after a three-second delay, counted by
                // _resumeMediaCounter like every other resume.
                ResumeMedia(3f);

                minimumTimeBetweenChanges = slideShow.swingTime + 0.2f;
                _slideShowContentDirty = true;
            }
            
            // Loads the camera curve before InitializeCamera, which falls back to an empty Curve
            // only if nothing was loaded.
            Core.LoaderManager.SynchronousLoadContent(this, Core.GameEngine.Content);
            InitializeCamera();

        }


        public override void LoadContent(ContentState state)
        {
            // Maps the linear zoom time fraction (0 to 1) to the blend amount used for the
            // camera's Y and Z.
            cameraCurve = state.Load<Curve>("Menus/GalleryCameraSpeed");
        }

        public override void Dispose()
        {
            background.Dispose();
            slideShow.Dispose();
        }

        #endregion

        #region PreDraw and Draw

        /// <summary>
        /// Only the selected item's provider is pre-drawn each frame, plus the background and both
        /// progress texts.
        /// </summary>
        public override void PreDraw(FrameState state)
        {
            background.PreDraw(state);
            if (SelectedChip != null)
            {
                _mediaProviderDic[SelectedChip.MediaID].PreDraw(state);
            }


            _totalProgressHud.PreDraw(state);
            _themeProgressHud.PreDraw(state);
        }

        /// <summary>
        /// In full screen the slide show replaces the whole grid; otherwise the background and each
        /// chip passing its cull test are drawn through the gallery camera, pushed and popped so
        /// later drawing keeps the caller's camera. Progress texts appear only in the fully
        /// zoomed-out view of a non-empty gallery.
        /// </summary>
        public override void Draw(DrawState state)
        {
            if (zoomStaticState != ZoomStaticState.FullScreen)
            {
                state.Camera.Push(camera);
                background.Draw(state);

                foreach (var chip in _chipList)
                {
                    if (chip.CullTest(state))
                    {
                        chip.Draw(state);
                    }
                }

                state.Camera.Pop();
            }
            else
            {
                slideShow.Draw(state);
            } 

            if ((zoomStaticState == ZoomStaticState.WideLens) && !GalleryStaticInfo.isGalleryEmpty)
            {
                _totalProgressHud.Draw(state);
                _themeProgressHud.Draw(state);
            }
        }
        #endregion

        #region Update

        /// <summary>
        /// Per-frame driver. Chips that finished fading are removed before input, so navigation
        /// sees only live chips. Exit waits, possibly over several frames, until every provider has
        /// finished loading. Media, chips, camera and slide show are updated only when the gallery
        /// has content. ShowHud is recomputed at the end from the zoom state, so any value set
        /// elsewhere lasts only until the end of the next Update.
        /// </summary>
        public override UpdateFrequency Update(UpdateState state)
        {
            background.Update(state);

            // The counter stops growing once it passes the minimum, which keeps the full-screen
            // change gate open without the value growing without bound.
            if (timeSinceLastChange < minimumTimeBetweenChanges)
                timeSinceLastChange += state.DeltaTimeSeconds;

            // PreparingToEnter lasts exactly one Update.
            if (_galleryState == GalleryState.PreparingToEnter)
            {
                if (!GalleryStaticInfo.isGalleryEmpty)
                {
                    ShoutThemeAnnounce(MediaTheme.Random);
                }
                _galleryState = GalleryState.Gallering;
            }

            CleanChipList();

            // Handle input
            if (Core.AllowInput)
            {
                HandleInput(state);
            }

            //Shuting down
            if (_galleryState == GalleryState.PreparingToExit && AllLoadsCompleted())
            {
                ExitGallery();
                _galleryState = GalleryState.Exiting;
            }

            if (GalleryStaticInfo.isGalleryEmpty)
            {
                
                ShoutAnnounceEmptyGallery(state);

                // The first visit is recorded and saved whether or not there is content; only a
                // non-empty gallery shows the first-visit announcement.
                if (Core.MenuManager.ActivePlayer!=null && !Core.MenuManager.ActivePlayer.Options.HasSeenGallery)
                {
                    Core.MenuManager.ActivePlayer.Options.HasSeenGallery = true;
                    Core.MenuManager.ActivePlayer.DelayedSaveOptions();
                }
            }
            else
            {
                if (Core.MenuManager.ActivePlayer!=null && !Core.MenuManager.ActivePlayer.Options.HasSeenGallery)
                {
                    ShoutFirstGalleryVisit();
                    Core.MenuManager.ActivePlayer.Options.HasSeenGallery = true;
                    Core.MenuManager.ActivePlayer.DelayedSaveOptions();
                }

                // Providers are not polled once the state reaches Exiting.
                if (_galleryState == GalleryState.Gallering || _galleryState == GalleryState.PreparingToExit)
                {
                    UpdateMediaProviders();
                }

                UpdateChipsSize();

                foreach (var chip in _chipList)
                {
                    chip.Update(state);
                }

                UpdateCamera(state);
                UpdateSlideShowControls(state);
                slideShow.Update(state);

            }
            _totalProgressHud.Update(state);
            _themeProgressHud.Update(state);

            GalleryStaticInfo.ShowHud = zoomStaticState == ZoomStaticState.WideLens;

            return base.Update(state);
        }

        /// <summary>
        /// Checks every provider with no early exit; an empty dictionary counts as complete.
        /// </summary>
        private bool AllLoadsCompleted()
        {
            bool allCompleted = true;

            foreach (KeyValuePair<uint, MediaProvider2D> kvp in _mediaProviderDic)
            {
                if (!kvp.Value.isLoadingComplete())
                {
                    allCompleted = false;
                }
            }

            return allCompleted;
        }

        /// <summary>
        /// Pauses the selected media and fades announcements before the match manager is told the
        /// gallery is done.
        /// </summary>
        private void ExitGallery()
        {            
            PauseMedia();
            FadeOutAllAnnounces();            
            Core.MatchManager.MatchFinished();
        }

        /// <summary>
        /// Removes chips that reached Disposable. Stepping i back one revisits the slot the next
        /// chip shifted into. Their grid keys are negative (ProcessNewMediaList renumbers removed
        /// chips), so the Remove call does not hit a live entry.
        /// </summary>
        private void CleanChipList()
        {
            for (int i = 0; i < _chipList.Count; i++)
            {
                if (_chipList[i].ChipState == GChipStateEnum.Disposable)
                {
                    _gridIdxMapsChip.Remove(_chipList[i].GalleryIndex);
                    _chipList.RemoveAt(i);
                    _chipsToFadeOut -= 1;
                    i -= 1;
                }
            }
        }

        /// <summary>
        /// Placeholder chips are marked ready without a provider lookup so they can fade in and
        /// out. Real chips report their provider's load state and receive the texture once when
        /// they leave WaitingForContent. The selected chip is re-textured every frame while it
        /// displays content, so it follows whatever texture its provider currently returns.
        /// </summary>
        private void UpdateMediaProviders()
        {
            foreach (var chip in _chipList)
            {
                 if (chip.MediaID==MediaProvider.invalidDescription.MediaID)
                {
                    //it's an invalid chip waiting for texture(not ready to be changed and you don't really need content, so allow chip to fade in or out)
                    chip.isContentReady = true;
                    continue;
                }


                MediaProvider2D mProv= _mediaProviderDic[chip.MediaID];
                chip.isContentReady = mProv.isLoadingComplete();


                if (chip.ChipState == GChipStateEnum.WaitingForContent && chip.isContentReady)
                {
                    Texture2D tex= mProv.GetTexture();
                    chip.SetTextureA(ref tex);
                }

            }


            if (SelectedChip != null)
            {
                if (SelectedChip.ChipState == GChipStateEnum.DisplayigContent)
                {
                    Texture2D tex = _mediaProviderDic[SelectedChip.MediaID].GetTexture();
                    SelectedChip.SetTextureA(ref tex);
                }   
            }
        }

        /// <summary>
        /// A dirty flag needs a selected chip, because its provider goes to the slide show. If
        /// SelectNextChip refuses the change (zooming in, or inside the minimum change interval),
        /// the timer is not reset and the change is tried again next frame.
        /// </summary>
        private void UpdateSlideShowControls(UpdateState state)
        {
            if (_slideShowContentDirty)
            {
                slideShow.SetNextMediaProvider(_mediaProviderDic[SelectedChip.MediaID]);
                _slideShowContentDirty = false;
            }

            if (doSlideShow)
            {
                slideShowTimer += state.DeltaTimeSeconds;
                if (slideShowTimer >= slideShowDisplayTime)
                {
                    SelectNextChip(1,true);
                }
            }

        }

        /// <summary>
        /// A new announcement is created only when the previous one has faded out and the gallery
        /// is browsing, so it repeats roughly every AnnounceTime plus fade-out.
        /// </summary>
        private void ShoutAnnounceEmptyGallery(UpdateState state)
        {
            if ((emptyGalleryAnnounce == null || emptyGalleryAnnounce.HasFadedOut) && _galleryState == GalleryState.Gallering)
            {
                emptyGalleryAnnounce = new HudAnnounce(new HudAnnounceConfig()
                {
                    AnnounceText = "Completed puzzles will appear here",
                    AnnounceType = AnnounceType.MiscCenterLeft,
                    FadeOutTime = 0.75f,
                    AnnounceTime = galleryEmptyAnnounceTimerTreshold
                });
                Core.GlobalManager.AddGameObject(emptyGalleryAnnounce);
                _galleryEmptyAnnounceTimer = 0f;
            }
        }

        /// <summary>
        /// Created at most once per gallery instance.
        /// </summary>
        private void ShoutFirstGalleryVisit()
        {
            if (_firstVisitAnnounce == null)
            {
                _firstVisitAnnounce = new HudAnnounce(new HudAnnounceConfig()
                {
                    AnnounceText = "Completed puzzles will appear here",
                    AnnounceType = AnnounceType.MiscBottomLeft
                });
                Core.GlobalManager.AddGameObject(_firstVisitAnnounce);
            }
        }

        /// <summary>
        /// Announces the media ID as text with the image-and-score layout, the same announcement
        /// ShowMediaInfo builds.
        /// </summary>
        private void ShoutAnnounce(MediaContentDescription mcd)
        {
            mediaInfoAnnounce = new HudAnnounce(new HudAnnounceConfig()
            {
                AnnounceText = mcd.MediaID.ToString(),
                AnnounceType = AnnounceType.ImageAndScore
            });

            Core.GlobalManager.AddGameObject(mediaInfoAnnounce);
        }

        private void ShoutThemeAnnounce(MediaTheme theme)
        {
        }

        /// <summary>
        /// Fades out the empty-gallery, media info and slide show announcements when they exist.
        /// </summary>
        private void FadeOutAllAnnounces()
        {
            FadeOutGalleryEmptyAnnounce();
            FadeOutMediaAnnounce();
            FadeOutSlideShowStartedAnnounce();
        }

        /// <summary>
        /// Builds a chip for a grid index and ID, starts its fade-in and adds it to _chipList; its
        /// position is set by the caller.
        /// </summary>
        private GalleryChip CreateNewChip(int gridIdx, uint mediaID)
        {
            GalleryChip chip = new GalleryChip(this.chipSize);
            chip.ContentReleased += new EventHandler(ChipContentReleased);
            chip.MediaID = mediaID;
            chip.GalleryIndex = gridIdx;
            chip.SetTextureCoordinates(CubeMapFace.NegativeZ, cropOffset, cropSize);
            chip.FadeIn();
            _chipList.Add(chip);

            return chip;
        }

        private void ChipContentReleased(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Reuses a live chip for a new index and ID without moving it, so it stays on screen while
        /// its content is exchanged.
        /// </summary>
        private void RecycleChip(GalleryChip gChip, int newGridIdx, uint newMediaID)
        {
            gChip.MediaID = newMediaID;
            gChip.GalleryIndex = newGridIdx;
            gChip.SetTextureCoordinates(CubeMapFace.NegativeZ, cropOffset, cropSize);
            gChip.RecycleChip();
        }

        /// <summary>
        /// Counted in _chipsToFadeOut until CleanChipList removes it after fading.
        /// </summary>
        private void RemoveChip(GalleryChip gChip)
        {
            _chipsToFadeOut += 1;
            gChip.FadeOut();
        }

        /// <summary>
        /// Must run before ProcessNewMediaList, which pads _mediaList with invalid IDs; until then
        /// Count is the unlocked matches only, e.g. 4 of a 10-item theme gives "theme X progress:
        /// 4/10". Random shows a fixed "all themes" text, Videos uses its own label. The color
        /// shifts from the previously stored color to the current theme color, then becomes the new
        /// stored start.
        /// </summary>
        private void SetMediaThemeProgress()
        {
            string Text = _themeProgressStringPart1 + _selectedMediaTheme.ToString() + _themeProgressStringPart2 + _mediaList.Count + "/" + GetTotalMediaCount(_selectedMediaTheme);
            if (_selectedMediaTheme == MediaTheme.Random)
            {
                Text = _themeAllProgressString;
            }
            else if (_selectedMediaTheme == MediaTheme.Videos)
            {
                Text = _themeVideoProgressString + _themeProgressStringPart2 + _mediaList.Count + "/" + GetTotalMediaCount(_selectedMediaTheme);
            }

            _themeProgressHud.SetText(MenuStringManager.StringProcess(Text));


            Vector4 goalColor = (Core.GraphicsEngine.ColorTheme.FancyBackColor.ToVector4() * _colorMultiplier);

            _themeProgressHud.AddEffect(new BaseColorShift(_progressInfoColor, goalColor, HudEffectsMotion.Smooth, Core.GraphicsEngine.ColorTheme.ThemeColorShiftSpeed));

            _progressInfoColor = goalColor;
        }

        /// <summary>
        /// Keeps unlocked IDs, in unlocked order, that carry the theme (Random matches any theme)
        /// and whose type is in the list; the slide show is marked to pick up new content.
        /// </summary>
        private void SetMediaTheme(MediaTheme nextTheme, List<MediaType> type)
        {
            _mediaList.Clear();
            foreach (uint medID in _unlockedMediaList)
            {
                MediaContentDescription mcd = MediaProvider.GetMediaContentDescription(medID);
                if ((mcd.Themes.Contains(nextTheme) || nextTheme == MediaTheme.Random) && type.Contains(mcd.Type))
                {
                    _mediaList.Add(medID);
                }
            }
            _slideShowContentDirty = true;
        }

        /// <summary>
        /// Lays out the current theme list, reusing chips where possible. The grid is re-based at
        /// the selected chip's column: with three rows and index 7 selected, the offset is 6, so
        /// new index 0 reuses old chip 6 and new index 4 reuses old chip 10. Because the offset is
        /// whole columns, reused chips already sit where the new layout puts them. Left-over chips
        /// fade out; new chips are warped into place beside them. When avoidOverflow is set,
        /// nothing is reused and the whole layout starts at X -1500.
        /// </summary>
        private void ProcessNewMediaList()
        {
            if (_chipList.Count > 0)
            {
                // Once the last chip has passed X 1500, the next layout is restarted on the left
                // instead of continuing rightward.
                if (_chipList[_chipList.Count - 1].Position.X > 1500)
                {
                    avoidOverflow = true;
                }
            }
            _nextGridIdxMapsChip.Clear();
            _galleryIdxMapsMediaID = GetGridOrderList();


            int gridOffset = 0;
            Vector3 offsetAmount = new Vector3(-avoidOverflowOffset, 0, 0);

            if (_chipList.Count>0)
            {
                gridOffset= GetGridOffset();

                if (!avoidOverflow)
                {
                    // The chip at the offset index is on row 0 of the selected column, so its X
                    // anchors new chips; GetGridPositionWithOffset drops its Y.
                    offsetAmount = _gridIdxMapsChip[gridOffset].Position;
                }
            }

            foreach (var item in _galleryIdxMapsMediaID)
            {

                int newGridPos = item.Key + gridOffset;

                GalleryChip chip;
                if (_gridIdxMapsChip.ContainsKey(newGridPos) && !avoidOverflow)
                {
                    RecycleChip(_gridIdxMapsChip[newGridPos], item.Key, item.Value);
                    _nextGridIdxMapsChip.Add(item.Key, _gridIdxMapsChip[newGridPos]);
                    chip = _gridIdxMapsChip[newGridPos];
                    _gridIdxMapsChip.Remove(newGridPos);
                }
                else
                {
                    chip = CreateNewChip(item.Key, item.Value);
                    chip.TargetPosition = GetGridPositionWithOffset(offsetAmount, item.Key);
                    chip.WarpToPosition();                    
                    _nextGridIdxMapsChip.Add(item.Key, chip);
                }

                // Placeholder chips can never be selected, so navigation skips them.
                chip.IsSelectable = (chip.MediaID != MediaContentDescription.InvalidMediaID);
            }


            int rIdx = -1;
            foreach (var removeItem in _gridIdxMapsChip)
            {
                // Negative indices keep removed chips out of the new key range (0 and up), so
                // CleanChipList's removal never deletes a live entry.
                removeItem.Value.GalleryIndex = rIdx--;
                removeItem.Value.IsSelectable = false;
                RemoveChip(removeItem.Value);
            }

            _gridIdxMapsChip = new Dictionary<int, GalleryChip>(_nextGridIdxMapsChip);

            if (SelectedChip != null)
            {
                SelectedChip.IsSelected = false;
            }
            // Index 0 must exist, which holds when the theme list is non-empty; the selection
            // always restarts at the first chip of the new layout.
            _gridIdxMapsChip[0].IsSelected = true;
        }

        /// <summary>
        /// First grid index of the selected chip's column: with three rows, index 7 gives 3 × (7 /
        /// 3) = 6. A selected chip is required.
        /// </summary>
        private int GetGridOffset()
        {
            return (_gridFormat.Y) * (SelectedChip.GalleryIndex / _gridFormat.Y);
        }

        /// <summary>
        /// Maps indices 0..n-1 to the theme's IDs, then fills the rest up to the theme total with
        /// invalid IDs. With 4 items unlocked out of 10, keys 4 to 9 become placeholders. It also
        /// appends the same placeholders to _mediaList.
        /// </summary>
        private Dictionary<int, uint> GetGridOrderList()
        {
            Dictionary<int, uint> gridList = new Dictionary<int, uint>();

            for (int i = 0; i < _mediaList.Count; i++)
            {
                gridList.Add(i, _mediaList[i]);
            }

            int totalItens = GetTotalMediaCount(_selectedMediaTheme);

            for (int i = gridList.Count; i < totalItens; i++)
            {
                _mediaList.Add(MediaContentDescription.InvalidMediaID);
                gridList.Add(i, MediaContentDescription.InvalidMediaID);
            }

            return gridList;
        }

        /// <summary>
        /// Column is index / rows and row is index % rows; X grows per column and Y falls per row
        /// from a top offset, both spacings depending on low resolution. At normal resolution index
        /// 5 is column 1, row 2: X = offset + 1.4, Y = 0.85 − 2 × 0.8 = −0.75, Z taken from the
        /// offset.
        /// </summary>
        private Vector3 GetGridPositionWithOffset(Vector3 offsetPos, int chipID)
        {
            Point gridPos = new Point(chipID / _gridFormat.Y, chipID % _gridFormat.Y);
            Vector2 gridOffset = (Core.GraphicsEngine.IsLowResolution) ? new Vector2(1.35f, 0.73f) : new Vector2(_chipSizeBoost, 0.8f);
            float gridRampYOffset = (Core.GraphicsEngine.IsLowResolution) ? 0.77f : 0.85f;

            offsetPos.Y = 0;
            Vector3 chipPos = offsetPos + new Vector3(gridPos.X * gridOffset.X, gridRampYOffset - gridPos.Y * gridOffset.Y, 0);
            return chipPos;
        }

        #endregion

        #region Camera

        /// <summary>
        /// Y and Z are blended from the Last to the Target point by the curve-shaped time fraction,
        /// so a zoom takes zoomDuration seconds whatever the frame rate. X instead chases its
        /// target each frame, so sideways moves between chips follow immediately. In the
        /// avoidOverflow case, every camera point is shifted by the change in look-at X, keeping
        /// the view relative to the moved chips with no visible jump. A selected chip is required.
        /// </summary>
        private void UpdateCamera(UpdateState state)
        {
            cameraTimeSpent += state.DeltaTimeSeconds;
            Single amount = MathHelper.Clamp(cameraTimeSpent / zoomDuration, 0f, 1f);

            amount = cameraCurve.Evaluate(amount);

            if (avoidOverflow)
            {
                Vector3 lastGoal = _cameraTargetLookAt;
                SetCameraTargets(ref _cameraTargetPos, ref _cameraTargetLookAt);

                float moveAmount = _cameraTargetLookAt.X - lastGoal.X;
                cameraLastLookAt.X += moveAmount;
                cameraCurrentLookAt.X += moveAmount;
                cameraLastPos.X += moveAmount;
                cameraCurrentPos.X += moveAmount;
                avoidOverflow = false;
            }
            else
            {
                SetCameraTargets(ref _cameraTargetPos, ref _cameraTargetLookAt);

                Vector2 oldPos = new Vector2(cameraLastPos.Y, cameraLastPos.Z);
                Vector2 newPos = new Vector2(_cameraTargetPos.Y, _cameraTargetPos.Z);
                Vector2 resPos;
                Vector2.SmoothStep(ref oldPos, ref newPos, amount, out resPos);

                Vector2 oldLook = new Vector2(cameraLastLookAt.Y, cameraLastLookAt.Z);
                Vector2 newLook = new Vector2(_cameraTargetLookAt.Y, _cameraTargetLookAt.Z);
                Vector2 resLook;
                Vector2.SmoothStep(ref oldLook, ref newLook, amount, out resLook);

                float x = MathHelper.SmoothStep(cameraCurrentPos.X, _cameraTargetPos.X, translationSpeed * state.DeltaTimeSeconds);
                float lx = MathHelper.SmoothStep(cameraCurrentLookAt.X, _cameraTargetLookAt.X, translationSpeed * state.DeltaTimeSeconds);

                cameraCurrentPos = new Vector3(x, resPos.X, resPos.Y);
                cameraCurrentLookAt = new Vector3(lx, resLook.X, resLook.Y);
            }

            camera.LookAt(cameraCurrentLookAt, cameraCurrentPos, cameraUp);

            UpdateCameraZoomState();
        }

        /// <summary>
        /// The distance is chosen so the targeted number of chip heights and widths fits the field
        /// of view: half the visible extent divided by the projection's tangent, keeping the larger
        /// of the vertical and horizontal results so both fit. With 5 chips of height 1 and a
        /// tangent of 0.5 that is 2.5 / 0.5 = 5. The front face of the selected chip (Z plus half
        /// its depth) is added. Full screen centres on the chip; otherwise the camera keeps the
        /// default height and looks at Y 0, leaving look-at Z as it was.
        /// </summary>
        private void SetCameraTargets(ref Vector3 targetPos, ref Vector3 targetLookAt)
        {
            float visibleVerticalDist = targetVisibleChipPercentage * chipSize.Y/2f;
            float verticalZdist = Math.Abs(visibleVerticalDist / camera.Projection.GetVerticalFovTangent());
            float visibleHorizontalDist = targetVisibleChipPercentage * chipSize.X/2f;
            float horizontalZdist = Math.Abs(visibleHorizontalDist / camera.Projection.GetHorizontalFovTangent());
            targetPos.Z = MathHelper.Max(horizontalZdist, verticalZdist);

            GalleryChip selChip = SelectedChip;

            targetPos.Z = targetPos.Z + (selChip.Position.Z + selChip.Scale.Z / 2f);

            if (_isFullScreen)
            {
                targetPos.X = selChip.Position.X;
                targetPos.Y = selChip.Position.Y;
                targetLookAt = selChip.Position;
            }
            else
            {
                targetPos.X = selChip.Position.X;
                targetPos.Y = cameraDefaultPos.Y;

                targetLookAt.X = selChip.Position.X;
                targetLookAt.Y = 0;
            }

        }

        /// <summary>
        /// CamAway runs first so the default targets are computed for the zoomed-out view. The
        /// projection is a 45° field of view with near 0.01, far 100 and a 16:9 aspect. With an
        /// empty gallery, every camera point stays at zero.
        /// </summary>
        private void InitializeCamera()
        {
            CamAway();

            Xen.Camera.Projection projection = new Xen.Camera.Projection(MathHelper.PiOver4, 0.01f, 100, 16F / 9F);
            camera = new Xen.Camera.Camera3D(projection);

            if (!GalleryStaticInfo.isGalleryEmpty)
            {
                SetCameraTargets(ref cameraDefaultPos, ref cameraDefaultLookAt);
                cameraLastPos = cameraDefaultPos;
                cameraCurrentPos = cameraDefaultPos;
                _cameraTargetPos = cameraDefaultPos;

                cameraLastLookAt = cameraDefaultLookAt;
                cameraCurrentLookAt = cameraDefaultLookAt;
                _cameraTargetLookAt = cameraDefaultLookAt;

                camera.LookAt(cameraCurrentLookAt, cameraCurrentPos, Vector3.UnitY);
            }


            if (cameraCurve == null)
            {
                cameraCurve = new Curve();
            }
        } 
        #endregion

        #region Input

        /// <summary>
        /// B in a non-empty gallery leaves the slide show and full screen; _isFullScreen is only
        /// recomputed in UpdateCamera, so in full screen the first B zooms out and a later B exits.
        /// Left and right step one item with wrap-around in full screen, or one column in the grid.
        /// Up and down stay within the current column in the grid. Shoulder buttons change theme
        /// only when no chips are fading out. Navigation sounds play only if the selection changed.
        /// </summary>
        private void HandleInput(UpdateState state)
        {
            if (!Core.AllowInput)
                return;
            if (Core.MenuManager.ActivePlayer == null)
                return;

            PlayerIndex player = Core.MenuManager.ActivePlayer.PlayerIndex;
           
            var State = state.PlayerInput[player].InputState;

            if (_isFullScreen)
            {
                if (State.Buttons.RightTrigger.OnPressed)
                    ShowTimeScores = !ShowTimeScores;
            }


            if (State.Buttons.B.OnPressed)
            {
                if (!GalleryStaticInfo.isGalleryEmpty)
                {
                    DisableSlideShow();
                    ExitFullScreen();
                    FadeOutMediaAnnounce();
                    FadeOutSlideShowStartedAnnounce();
                    Core.SoundEngine.PlaySound("MenuCancel");
                }

                if (!_isFullScreen)
                    InputCancel();
            }

            if (!GalleryStaticInfo.isGalleryEmpty)
            {
                if (State.Buttons.DpadLeft.OnPressedRepeats(repeatStart, repeatLoop) || State.Buttons.LeftStickLeft.OnPressedRepeats(repeatStart, repeatLoop))
                {
                    GalleryChip prev = SelectedChip;

                    if (zoomStaticState == ZoomStaticState.FullScreen)
                    {
                        SelectNextChip(-1, true);
                    }
                    else
                    {
                        // One column left in the grid, with no wrap; SelectNextChip keeps the
                        // current chip if that column has no selectable chip at this row.
                        SelectNextChip(-_gridFormat.Y, false);
                    }

                    if (prev != SelectedChip)
                        Core.SoundEngine.PlaySound("MenuLeft");
                }

                if (State.Buttons.LeftShoulder.OnPressed && _chipsToFadeOut == 0)
                {
                    ChangeThemePrevious();
                    Core.SoundEngine.PlaySound("MenuCancel");
                }

                if (State.Buttons.RightShoulder.OnPressed && _chipsToFadeOut == 0)
                {
                    ChangeThemeNext();
                    Core.SoundEngine.PlaySound("MenuAccept");
                }

                if (State.Buttons.DpadRight.OnPressedRepeats(repeatStart, repeatLoop) || State.Buttons.LeftStickRight.OnPressedRepeats(repeatStart, repeatLoop))
                {
                    GalleryChip prev = SelectedChip;
                    if (zoomStaticState == ZoomStaticState.FullScreen)
                    {
                        SelectNextChip(1, true);
                    }
                    else
                    {
                        SelectNextChip(_gridFormat.Y, false);
                    }

                    if (prev != SelectedChip)
                        Core.SoundEngine.PlaySound("MenuRight");
                }

                if (State.Buttons.DpadUp.OnPressedRepeats(repeatStart, repeatLoop) || State.Buttons.LeftStickUp.OnPressedRepeats(repeatStart, repeatLoop))
                {
                    GalleryChip prev = SelectedChip;
                    if (zoomStaticState == ZoomStaticState.FullScreen)
                    {
                        SelectNextChip(-1, true);
                    }
                    else if (SelectedChip.GalleryIndex % _gridFormat.Y != 0)
                    {
                        SelectNextChip(-1, false);
                    }

                    if (prev != SelectedChip)
                        Core.SoundEngine.PlaySound("MenuUp");
                }

                if (State.Buttons.DpadDown.OnPressedRepeats(repeatStart, repeatLoop) || State.Buttons.LeftStickDown.OnPressedRepeats(repeatStart, repeatLoop))
                {
                    GalleryChip prev = SelectedChip;
                    if (zoomStaticState == ZoomStaticState.FullScreen)
                    {
                        SelectNextChip(1, true);
                    }
                    else if ((SelectedChip.GalleryIndex + 1) % _gridFormat.Y != 0)
                    {
                        SelectNextChip(1, false);
                    }

                    if (prev != SelectedChip)
                        Core.SoundEngine.PlaySound("MenuDown");
                }

                if (State.Buttons.A.OnPressed)
                {
                    EnterFullScreen();
                    ShowMediaInfo();
                    Core.SoundEngine.PlaySound("MenuAccept");
                }

                if (State.Buttons.Start.OnPressed)
                {
                    ToggleSlideShow();
                    Core.SoundEngine.PlaySound("MenuAccept");
                }

                if (State.Buttons.X.OnPressed)
                {
                    PlayThisMedia();
                    Core.SoundEngine.PlaySound("MenuAccept");
                }

                if (State.Buttons.Y.OnPressed)
                {
                    FadeOutAllAnnounces();
                    Core.MatchManager.PauseMatchToOptions(); ;
                }
            }

        }

        /// <summary>
        /// Variant of HandleInput that reads the player from the current menu screen and plays no
        /// sounds. In this variant B always cancels, the right trigger toggles full screen and the
        /// left trigger toggles the HUD flag.
        /// </summary>
        private void HandleInputOld(UpdateState state)
        {
            if (!Core.AllowInput)
                return;

            PlayerIndex player = Core.MenuManager.CurrentScreen.activePlayer.PlayerIndex;
            var State = state.PlayerInput[player].InputState;



            if (State.Buttons.B.OnPressed)
            {
                InputCancel();
            }

            if (!GalleryStaticInfo.isGalleryEmpty)
            {
                if (State.Buttons.DpadLeft.OnPressedRepeats(repeatStart, repeatLoop) || State.Buttons.LeftStickLeft.OnPressedRepeats(repeatStart, repeatLoop))
                {
                    if (zoomStaticState == ZoomStaticState.FullScreen)
                    {
                        SelectNextChip(-1, true);
                    }
                    else
                    {
                        SelectNextChip(-_gridFormat.Y, false);
                    }
                }

                if (State.Buttons.LeftShoulder.OnPressed && _chipsToFadeOut == 0)
                {
                    ChangeThemePrevious();
                }

                if (State.Buttons.RightShoulder.OnPressed && _chipsToFadeOut == 0)
                {
                    ChangeThemeNext();
                }

                if (State.Buttons.DpadRight.OnPressedRepeats(repeatStart, repeatLoop) || State.Buttons.LeftStickRight.OnPressedRepeats(repeatStart, repeatLoop))
                {
                    if (zoomStaticState == ZoomStaticState.FullScreen)
                    {
                        SelectNextChip(1, true);
                    }
                    else
                    {
                        SelectNextChip(_gridFormat.Y, false);
                    }
                }

                if (State.Buttons.DpadUp.OnPressedRepeats(repeatStart, repeatLoop) || State.Buttons.LeftStickUp.OnPressedRepeats(repeatStart, repeatLoop))
                {
                    if (zoomStaticState == ZoomStaticState.FullScreen)
                    {
                        SelectNextChip(-1, true);
                    }
                    else if (SelectedChip.GalleryIndex % _gridFormat.Y != 0)
                    {
                        SelectNextChip(-1, false);
                    }
                }

                if (State.Buttons.DpadDown.OnPressedRepeats(repeatStart, repeatLoop) || State.Buttons.LeftStickDown.OnPressedRepeats(repeatStart, repeatLoop))
                {
                    if (zoomStaticState == ZoomStaticState.FullScreen)
                    {
                        SelectNextChip(1, true);
                    }
                    else if ((SelectedChip.GalleryIndex + 1) % _gridFormat.Y != 0)
                    {
                        SelectNextChip(1, false);
                    }
                }

                if (State.Buttons.A.OnPressed)
                {
                    ShowMediaInfo();
                }

                if (State.Buttons.RightTrigger.OnPressed)
                {
                    ToggleFullScreen();
                }

                if (State.Buttons.Start.OnPressed)
                {
                    ToggleSlideShow();
                }

                if (State.Buttons.X.OnPressed)
                {
                    PlayThisMedia();
                }

                if (State.Buttons.LeftTrigger.OnPressed)
                {
                    ToggleHud();
                }


                if (State.Buttons.Y.OnPressed)
                {
                    FadeOutAllAnnounces();
                    Core.MatchManager.PauseMatchToOptions(); ;
                }
            }

        }

        /// <summary>
        /// In trial mode only IDs on the trial list can be played; otherwise the match
        /// configuration is set to the selected media and theme, and the gallery exits through
        /// InputCancel.
        /// </summary>
        private void PlayThisMedia()
        {
            List<uint> trialMedia;
            uint firstTrialMedia;
            if (Guide.IsTrialMode)
            {
                trialMedia = TrialTimeComponent.TrialMediaIdList;
                firstTrialMedia = TrialTimeComponent.TrialFirstMediaId;

                if (!trialMedia.Contains(SelectedChip.MediaID))
                {
                    AnnounceNotTrialMedia();
                    return;
                }

            }

            MatchConfiguration mConfig = Core.MatchManager.Configuration;
            mConfig.PlayFromGallery = true;
            mConfig.ForcedMediaID = SelectedChip.MediaID;
            mConfig.puzzleTheme = _selectedMediaTheme;
            InputCancel();
           
        }

        /// <summary>
        /// A new announcement is made only when none exists or the last one has faded out, so
        /// repeated presses do not stack them.
        /// </summary>
        private void AnnounceNotTrialMedia()
        {
            const string notTrialMediaString = "Unlock game to play with this media";

            if (_announceNotTrialMedia == null || _announceNotTrialMedia.HasFadedOut)
            {
                _announceNotTrialMedia = new HudAnnounce(new HudAnnounceConfig()
                {
                    AnnounceText = notTrialMediaString,
                    AnnounceType = AnnounceType.MiscBottomLeft
                });

                Core.GlobalManager.AddGameObject(_announceNotTrialMedia);
            }
        }

        /// <summary>
        /// Acts only when the selected chip is displaying content; the HUD flag saved on start is
        /// restored on stop.
        /// </summary>
        private void ToggleSlideShow()
        {
            if (SelectedChip.ChipState == GChipStateEnum.DisplayigContent)
            {
                if (!doSlideShow)
                {
                    lastShowHudState = GalleryStaticInfo.ShowHud;
                    EnableSlideShow();
                }
                else
                {
                    DisableSlideShow();
                    GalleryStaticInfo.ShowHud = lastShowHudState;
                }
            }
        }

        /// <summary>
        /// Zooms in, switches the slide show to its mode, resets the display timer and marks
        /// content dirty so the current item is shown. Any earlier start announcement is faded
        /// before a new one is created.
        /// </summary>
        private void EnableSlideShow()
        {
            if (doSlideShow) return;
            GalleryStaticInfo.ShowHud = false;
            CamCloseup();

            slideShow.SetSlideShowMode();
            minimumTimeBetweenChanges = slideShow.swingTime + 0.2f;
            doSlideShow = true;
            slideShowTimer = 0f;
            _slideShowContentDirty = true;
            FadeOutSlideShowStartedAnnounce();

            _slideShowStartedAnnounce = new HudAnnounce(new HudAnnounceConfig()
            {
                AnnounceText = "Slide show started",
                AnnounceType = AnnounceType.Misc
            });
            Core.GlobalManager.AddGameObject(_slideShowStartedAnnounce);
        }

        /// <summary>
        /// The reverse of EnableSlideShow: zooms out, restores normal mode and resets the timer; it
        /// returns at once when no slide show is running.
        /// </summary>
        private void DisableSlideShow()
        {
            if (!doSlideShow) return;

            GalleryStaticInfo.ShowHud = true;
            CamAway();
            slideShow.SetNormalMode(); 
            minimumTimeBetweenChanges = slideShow.swingTime + 0.2f;
            doSlideShow = false;
            slideShowTimer = 0f;
            FadeOutSlideShowStartedAnnounce();
        }

        private void ToggleHud()
        {
            GalleryStaticInfo.ShowHud = !GalleryStaticInfo.ShowHud;
        }

        /// <summary>
        /// Acts only when the selected chip displays content: zooms out and stops the slide show if
        /// full screen, otherwise zooms in and marks slide show content dirty.
        /// </summary>
        private void ToggleFullScreen()
        {
            if (SelectedChip.ChipState == GChipStateEnum.DisplayigContent)
            {
                if (_isFullScreen)
                {
                    CamAway();
                    DisableSlideShow();
                }
                else
                {
                    CamCloseup();
                    _slideShowContentDirty = true;
                }
            }
        }

        /// <summary>
        /// Marking the content dirty makes the slide show receive the selected item's provider on
        /// the next Update, before the full-screen view draws it.
        /// </summary>
        private void EnterFullScreen()
        {
            if (SelectedChip.ChipState == GChipStateEnum.DisplayigContent)
            {
                if (!_isFullScreen)
                {


                    CamCloseup();
                    _slideShowContentDirty = true;
                }
            }
        }

        private void ExitFullScreen()
        {
            if (SelectedChip.ChipState == GChipStateEnum.DisplayigContent)
            {
                if (_isFullScreen)
                {
                    CamAway();
                    DisableSlideShow();
                }
            }
        }

        /// <summary>
        /// While the previous info announcement is still visible, pressing again flips
        /// ShowTimeScores instead of creating another one.
        /// </summary>
        private void ShowMediaInfo()
        {
            if (mediaInfoAnnounce != null && !mediaInfoAnnounce.HasFadedOut)
            {
                ShowTimeScores = !ShowTimeScores;
                return;
            }

            MediaContentDescription mcd = MediaProvider.GetMediaContentDescription(SelectedChip.MediaID);

            mediaInfoAnnounce = new HudAnnounce(new HudAnnounceConfig()
            {
                AnnounceText = mcd.MediaID.ToString(),
                AnnounceType = AnnounceType.ImageAndScore
            });

            Core.GlobalManager.AddGameObject(mediaInfoAnnounce);
        }

        /// <summary>
        /// Only requests the exit; Update finishes it once every provider has loaded.
        /// </summary>
        private void InputCancel()
        {
            _galleryState = GalleryState.PreparingToExit;

            Core.SoundEngine.PlaySound("MenuCancel");
        }

        /// <summary>
        /// Ignored while zooming in, and in full screen until minimumTimeBetweenChanges has passed.
        /// Looping jumps step one index at a time past missing or unselectable entries, wrapping
        /// past the ends: with keys 0 to 11 and 7 real items, +1 from 6 runs through the
        /// placeholders to 12, which wraps to 0. Non-looping jumps fall back to the current chip
        /// when the target is not selectable. The resume is delayed, so fast stepping only starts
        /// the last item.
        /// </summary>
        private void SelectNextChip(int nJump, bool loopJump)
        {
            if (zoomDynamicState == ZoomDynamicState.ZoomingIn)
                return;

            if (zoomStaticState == ZoomStaticState.FullScreen && timeSinceLastChange < minimumTimeBetweenChanges)
                return;

            PauseMedia();

            timeSinceLastChange = 0f;

            FadeOutMediaAnnounce();

            GalleryChip prevChip = SelectedChip;

            SelectedChip.IsSelected = false;

            int nextPos = prevChip.GalleryIndex + nJump;
            int maxPos = _gridIdxMapsChip.Keys.Max();
            int minPos = _gridIdxMapsChip.Keys.Min();

            while (!_gridIdxMapsChip.ContainsKey(nextPos) || !_gridIdxMapsChip[nextPos].IsSelectable)
            {
                if (loopJump)
                {
                    nextPos += Math.Sign(nJump);
                    if (nextPos > maxPos)
                    {
                        nextPos = minPos;
                    }
                    else if (nextPos < minPos)
                    {
                        nextPos = maxPos;
                    }
                }
                else
                {
                    nextPos = prevChip.GalleryIndex;
                    break;
                }
            }

            _gridIdxMapsChip[nextPos].IsSelected = true;
            _slideShowContentDirty = true;
            slideShowTimer = 0f;
            ResumeMedia();
        }

        /// <summary>
        /// Restarts the zoom blend from wherever the camera is now, so a reversed zoom continues
        /// smoothly instead of jumping.
        /// </summary>
        private void RearmCamera()
        {
            cameraTimeSpent = 0.0f;

            cameraLastPos = cameraCurrentPos;
            cameraLastLookAt = cameraCurrentLookAt;
        }
        #endregion

        private void ChangeThemeNext()
        {
            FadeOutMediaAnnounce();
            JumpTheme(1);
            CamAway();
            DisableSlideShow();
        }

        private void ChangeThemePrevious()
        {
            FadeOutMediaAnnounce();
            JumpTheme(-1);
            CamAway();
            DisableSlideShow();
        }

        /// <summary>
        /// Accepts only steps of ±1 and throws otherwise. It keeps stepping until a theme has at
        /// least one unlocked item. A negative index is reset to twice NumOfThemes, which the
        /// modulo maps to the theme with value 0. The Videos theme is filtered as Random restricted
        /// to video type. Progress text is set before ProcessNewMediaList pads the list.
        /// </summary>
        private void JumpTheme(int themeJump)
        {
            PauseMedia();
            if (themeJump != -1 && themeJump != 1)
            {
                throw new Exception("Don't try to jump so far... we can only jump one theme at the time!");
            }

            do
            {
                themeIdx += themeJump;
                if (themeIdx < 0)
                    themeIdx = (int)MediaTheme.NumOfThemes * 2;
                _selectedMediaTheme = (MediaTheme)(themeIdx % (int)MediaTheme.NumOfThemes);

                if (_selectedMediaTheme == MediaTheme.Videos)
                {
                    SetMediaTheme(MediaTheme.Random, new List<MediaType>() { MediaType.Video });
                }
                else
                {
                    SetMediaTheme(_selectedMediaTheme, new List<MediaType>() { MediaType.Picture, MediaType.Video });
                }
            }
            while (_mediaList.Count <= 0);


            SetMediaThemeProgress();
            ProcessNewMediaList();
            ShoutThemeAnnounce(_selectedMediaTheme);
            ResumeMedia(3f);

        }

        private void FadeOutMediaAnnounce()
        {
            if (mediaInfoAnnounce != null)
            {
                mediaInfoAnnounce.ForceFadeOut();
            }
        }

        private void FadeOutGalleryEmptyAnnounce()
        {
            if (emptyGalleryAnnounce != null)
            {
                emptyGalleryAnnounce.ForceFadeOut();
            }
        }

        private void FadeOutSlideShowStartedAnnounce()
        {
            if (_slideShowStartedAnnounce != null)
            {
                _slideShowStartedAnnounce.ForceFadeOut();
            }
        }

        /// <summary>
        /// Rearms only when the target actually changes, so repeated calls do not restart a zoom in
        /// progress; CamCloseup does the same for the near value.
        /// </summary>
        private void CamAway()
        {
            if (Math.Abs(targetVisibleChipPercentage - awayVisibleChipPercent) > float.Epsilon)
            {
                targetVisibleChipPercentage = awayVisibleChipPercent;
                RearmCamera();
            }
        }
        private void CamCloseup()
        {
            if (Math.Abs(targetVisibleChipPercentage - nearVisibleChipPercent) > float.Epsilon)
            {
                targetVisibleChipPercentage = nearVisibleChipPercent;
                RearmCamera();
            }
        }

        /// <summary>
        /// Number of delayed resumes still pending; only the last callback resumes playback. Two
        /// selections within 0.3 s push it to 2: the first callback drops it to 1 and does nothing,
        /// the second drops it to 0 and resumes the item selected at that moment.
        /// </summary>
        private int _resumeMediaCounter = 0;
        private void ResumeMedia()
        {
            ResumeMedia(0.30f);
        }

        private void ResumeMedia(float delay)
        {
            Core.Helpers.Invoker.DelayedInvoke(delay, new SimpleDelegate(RealResumeMedia));
            _resumeMediaCounter += 1; ;
        }

        private void RealResumeMedia()
        {
            _resumeMediaCounter -= 1;

            if (_resumeMediaCounter == 0)
            {
                if (SelectedChip != null)
                {
                    _mediaProviderDic[SelectedChip.MediaID].Resume();
                }
            }

        }



        /// <summary>
        /// Pauses the selected chip's provider; does nothing when no chip is selected.
        /// </summary>
        private void PauseMedia()
        {
            if (SelectedChip != null)
            {
                _mediaProviderDic[SelectedChip.MediaID].Pause();
                
            }

        }       
    }
}
