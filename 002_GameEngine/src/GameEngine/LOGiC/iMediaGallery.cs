/*
 * Runs a 3D media gallery screen: the chips for the media the player may access are laid out in
 * columns of three rows and viewed through a camera that moves between a wide view and a
 * single-chip close-up, with a full-screen slideshow. The constructor gives each video its own
 * provider and adds 35 reusable picture providers, then filters the media, builds the chip grid,
 * applies media IDs and pairs providers with chips. Each Update removes faded chips, handles
 * input, applies a pending media list once no chip is using content, re-pairs providers with the
 * chips in a window around the selected chip, and moves the camera. A theme change builds only the
 * next list and grid; TrySwitchVisibleMediaList applies the media IDs later. Leaving waits until
 * every provider has finished loading.
 */
using GameEngine.LOGiC.Gallery;
using System;
using System.Collections.Generic;
using System.Linq;
using Xen;
using Xen.Ex.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using GameEngine.GlobalComponents;
using Xen.Ex.Graphics2D;
using Xen.Camera;
using Microsoft.Xna.Framework.Graphics;
using Xen.Input.State;

namespace GameEngine.LOGiC
{
    /// <summary>
    /// Game object that owns the gallery's chips, media providers, camera, announces and slideshow,
    /// and drives them from Update, PreDraw and Draw.
    /// </summary>
    public class iMediaGallery : GameObjectDrawable
    {
        #region Internal classes and States
        /// <summary>
        /// PreparingToEnter lasts one Update, which announces the theme. Gallering runs list
        /// switches and provider pairing. PreparingToExit waits for every provider to finish
        /// loading. Exiting is set right after ExitGallery so that ExitGallery does not run again
        /// on the next frame.
        /// </summary>
        private enum iGalleryState { PreparingToEnter, Gallering, PreparingToExit, Exiting};
        private iGalleryState galleryState;
        /// <summary>
        /// Theme chosen by JumpTheme; PlayThisMedia passes it to the match configuration as the
        /// puzzle theme.
        /// </summary>
        private MediaTheme selectedMediaTheme = MediaTheme.Random;

        #region Timers
        /// <summary>
        /// Reset to zero each time a new empty-gallery announce is created, and compared against
        /// galleryEmptyAnnounceTimerTreshold.
        /// </summary>
        private float galleryEmptyAnnounceTimer = 0; // Contador interno de animacao da msg para galeria vazia
        
        // This previous state is needed to know which state the hud was when entering fulls creen mode and not just simple set to show the hud
        // when leaving full selcreen mode.
        private bool lastShowHudState; 
        #endregion

        #region Sub Classes
        /// <summary>
        /// Drawn instead of the chips when the zoom reaches FullScreen; updateSlideShowControls
        /// hands it the provider for the selected media.
        /// </summary>
        private GallerySlideShow slideShow;
        #endregion

        #region Themes
        /// <summary>
        /// Color theme active on entry. ExitGallery restores it unless the match is played from the
        /// gallery.
        /// </summary>
        private MediaTheme previousTheme;
        #endregion

        #region Game Object References
        private FancyBackground background;
        /// <summary>
        /// Announces are kept so that they can be force-faded before a replacement appears or when
        /// the gallery exits; each is null until first created.
        /// </summary>
        private HudAnnounce mediaInfoAnnounce;
        private HudAnnounce themeAnnounce;
        private HudAnnounce emptyGalleryAnnounce; 
        #endregion

        #region Camera Objects
        private Camera3D camera;

        /// <summary>
        /// Computed once in InitializeCamera. Its Y is the camera height outside close-ups, and its
        /// Z is the reference for the zoom-state thresholds.
        /// </summary>
        private Vector3 cameraDefaultPos;
        /// <summary>
        /// The "last" pose is where the current Y/Z interpolation started and is reset by
        /// RearmCamera. The "target" pose is recomputed every frame by SetCameraTargets. The
        /// "current" pose is what the camera was last pointed with.
        /// </summary>
        private Vector3 cameraLastPos;
        private Vector3 _cameraTargetPos;
        private Vector3 cameraCurrentPos;

        private Vector3 cameraDefaultLookAt;
        private Vector3 cameraLastLookAt;
        private Vector3 _cameraTargetLookAt;
        private Vector3 cameraCurrentLookAt;

        private Vector3 cameraUp = Vector3.UnitY;
        /// <summary>
        /// Seconds since the last RearmCamera; dividing by zoomDuration (2 s) gives the progress of
        /// the Y/Z interpolation.
        /// </summary>
        private float cameraTimeSpent = 0;
        private float zoomDuration = 2.0f;

        private enum ZoomDynamicState { ZoomingIn, ZoomingOut, Stopped };
        /// <summary>
        /// WideLens and FullScreen are the resting states; the three intermediate states are set
        /// only while the camera Z is still moving.
        /// </summary>
        private enum ZoomStaticState { WideLens, NearWideLens, MiddleZoom, NearFullScreen, FullScreen };
        private ZoomStaticState zoomStaticState = ZoomStaticState.WideLens;
        private ZoomDynamicState zoomDynamicState = ZoomDynamicState.Stopped;

        #endregion

        #region Lists
        /// <summary>
        /// Chips in the order they were created; mPoint's chip indices refer to positions in this
        /// list.
        /// </summary>
        private List<GalleryChip> galleryChipList;
        /// <summary>
        /// Every media ID the gallery may show, exactly as passed to the constructor.
        /// </summary>
        private List<uint> accessibleMediaList;
        /// <summary>
        /// visibleMediaList holds the media whose IDs are applied to chips. nextVisibleMediaList
        /// holds a filtered list waiting to be applied and is empty when no switch is pending.
        /// </summary>
        private List<uint> visibleMediaList;
        private List<uint> nextVisibleMediaList;

        /// <summary>
        /// One provider per video. Providers of type Video are never given to another media.
        /// </summary>
        private List<MediaProvider2D> movieMediaProviderList;
        /// <summary>
        /// Holds the video providers first, followed by numTotalPictureMediaProviders picture
        /// providers. Picture providers can be pointed at other media with ChangeMedia.
        /// </summary>
        private List<MediaProvider2D> mediaProviderList;
        /// <summary>
        /// Rebuilt by every UpdateMediaProviders from the pairs in use and keyed by each provider's
        /// media ID; used to feed pictures to the slideshow.
        /// </summary>
        private Dictionary<uint, MediaProvider2D> pairedMediaProviderWithMediaID;
        /// <summary>
        /// Chip-to-provider pairs for the current frame; cleared at the start of each
        /// UpdateMediaProviders.
        /// </summary>
        private Dictionary<GalleryChip, MediaProvider2D> mediaPairsInUse;
        /// <summary>
        /// Providers whose media ID repeats that of an earlier provider in mediaProviderList; they
        /// are the first candidates for retargeting.
        /// </summary>
        private List<MediaProvider2D> nonUsedMediaProvider;
        private Dictionary<uint, MediaProvider2D> pairedMovieWithMediaID;
        #endregion

        #region Media Provider
        /// <summary>
        /// Also the width of the window of chips, centered on the selected one, that
        /// UpdateMediaProviders pairs with providers.
        /// </summary>
        private int numTotalPictureMediaProviders = 35;
        private int numTotalMediaProviders;
        #endregion

        #region Media Pointer
        /// <summary>
        /// Tracks the selected chip index, the grid offset and size, and the cumulative offset used
        /// by layout and the overflow check.
        /// </summary>
        private MediaPointer mPoint;
        #endregion

        #region VisibleChipCount
        /// <summary>
        /// Number of chip sizes the camera frames. CamAway sets it to awayVisibleChipPercent (5)
        /// and CamCloseup sets it to nearVisibleChipPercent (1).
        /// </summary>
        private float targetVisibleChipPercentage;
        #endregion

        #region Variables
        /// <summary>
        /// True while the slideshow advances on its own every slideShowDisplayTime seconds.
        /// </summary>
        private bool doSlideShow = false;
        /// <summary>
        /// Seconds since the last chip change. Update stops adding once it reaches
        /// minimumTimeBetweenChanges; in full screen a new change is refused until that point.
        /// </summary>
        private float timeSinceLastChange = 0;
        /// <summary>
        /// Replaced with slideShow.swingTime + 0.2 once the gallery has media and again whenever
        /// the slideshow mode changes.
        /// </summary>
        private float minimumTimeBetweenChanges = 0.62f;
        /// <summary>
        /// Set each Update from mPoint. When true, UpdateCamera shifts the camera along X instead
        /// of animating it.
        /// </summary>
        private bool avoidOverflow = false;
        /// <summary>
        /// While true, updateSlideShowControls keeps trying to give the slideshow the provider of
        /// the selected chip's media.
        /// </summary>
        private bool slideShowContentDirty;
        /// <summary>
        /// Also used as the announce's display time, so a new empty-gallery announce appears as the
        /// previous one ends.
        /// </summary>
        private float galleryEmptyAnnounceTimerTreshold = 13; 
        /// <summary>
        /// Seconds each media stays on screen before the slideshow advances.
        /// </summary>
        private float slideShowDisplayTime = 5.853f;
        private float slideShowTimer = 0f;
        /// <summary>
        /// Multiplied by frame time to give the per-frame amount of the camera's X chase; at 60
        /// frames per second that is 13 × 1/60 ≈ 0.22.
        /// </summary>
        private const float translationSpeed = 13;
        #endregion

        #region Curves
        private Curve cameraCurve;
        #endregion

        #region Chips Definition
        private List<GalleryChip> coveredChips;
        /// <summary>
        /// With offset 0 and size 1 the chip face shows the whole texture.
        /// </summary>
        private Vector2 cropOffset = Vector2.Zero;
        private Vector2 cropSize = Vector2.One;
        Vector3 chipSize = Core.GraphicsEngine.ChipSizeStd;
        /// <summary>
        /// The away framing shows about 5 chip sizes and the close-up framing shows 1.
        /// </summary>
        private float awayVisibleChipPercent = 5f;
        private float nearVisibleChipPercent = 1f;
        /// <summary>
        /// Tolerance for the float comparisons in UpdateCameraZoomState.
        /// </summary>
        private const float camDeltaAcceptance = 0.0001f;
        /// <summary>
        /// Grid built by ProcessNextVisibleMediaList before it replaces _pairGridPosGalleryChip.
        /// </summary>
        private Dictionary<int, GalleryChip> _newPairGridPosGalleryChip;
        /// <summary>
        /// Chips faded out by the last ProcessNextVisibleMediaList that are still in the list.
        /// CleanChipList counts it down, and JumpTheme refuses to run while it is above zero.
        /// </summary>
        private int _chipsToRemove;
        #endregion

        #region Grid Definition
        /// <summary>
        /// X counts columns and Y counts rows per column: grid cell k sits in column k / Y and row
        /// k % Y, and left/right navigation jumps by Y.
        /// </summary>
        private Point _gridFormat = new Point(3, 3);
        /// <summary>
        /// Maps each grid cell to its chip; the companion map below pairs each cell with the media
        /// ID from GetGridOrderList.
        /// </summary>
        private Dictionary<int, GalleryChip> _pairGridPosGalleryChip = new Dictionary<int, GalleryChip>();
        private Dictionary<int, uint> _pairGridPosMediaID = new Dictionary<int, uint>();

        #endregion

        #region Themes
        /// <summary>
        /// Theme counter moved by JumpTheme. Only its remainder modulo the theme count selects a
        /// theme.
        /// </summary>
        int theme = (int)MediaTheme.Random;

        #endregion


        #region Internal Variables
        /// <summary>
        /// Seconds counted by the movie pause workaround in Update; set to 1900 when that
        /// workaround finishes, so neither branch runs again.
        /// </summary>
        private float tmp = 0;
        #endregion

        #endregion

        #region Methods


        /// <summary>
        /// Builds all gallery state. With an empty media list, providers and camera are still
        /// created, but list processing is skipped and no chips are made.
        /// </summary>
        public iMediaGallery(List<uint> ReviewMediaList)
        {
            accessibleMediaList = ReviewMediaList;

            // O bool acima indica se existe alguma midia ate entao resolvida, caso contrario 
            // aparecera uma msg na tela pedindo pra que resolvam alguma midia de cada vez.
            GalleryStaticInfo.isGalleryEmpty = accessibleMediaList.Count == 0;

            background = new FancyBackground(Core.GameEngine.Content);
            background.useAutoOffset = true;


            this.galleryState = iGalleryState.PreparingToEnter;


            previousTheme = Core.GraphicsEngine.ColorTheme.CurrentTheme;

            GalleryStaticInfo.ShowHud = true;
            lastShowHudState = GalleryStaticInfo.ShowHud;

            // Starts the pointer at offset 0 over all accessible media;
            // ProcessNextVisibleMediaList later resets it for the grid.
            this.mPoint = new MediaPointer(0, accessibleMediaList.Count);

            // Create the chip list
            this.galleryChipList = new List<GalleryChip>(accessibleMediaList.Count);

            // Create a list with all medias that are accessible in the current theme
            this.visibleMediaList = new List<uint>();
            this.nextVisibleMediaList = new List<uint>();

            this.pairedMediaProviderWithMediaID = new Dictionary<uint, MediaProvider2D>();
            this.nonUsedMediaProvider = new List<MediaProvider2D>();



            // Must exist before createMovieMediaProvider, which appends the video providers to it.
            this.mediaProviderList = new List<MediaProvider2D>(numTotalPictureMediaProviders);

            createMovieMediaProvider();
            // Picture providers are built with no media ID argument; UpdateMediaProviders assigns
            // them media through ChangeMedia.
            for (int i = 0; i < numTotalPictureMediaProviders; i++)
            {
                this.mediaProviderList.Add(new MediaProvider2D(Core.GameEngine.Content, true));
            }

            this.coveredChips = new List<GalleryChip>(numTotalPictureMediaProviders);

            // Computed after both kinds of provider exist; with 4 videos it would be 39.
            this.numTotalMediaProviders = numTotalPictureMediaProviders + this.movieMediaProviderList.Count;
            this.mediaPairsInUse = new Dictionary<GalleryChip, MediaProvider2D>(numTotalMediaProviders);


            this.slideShow = new GallerySlideShow();

            if (!GalleryStaticInfo.isGalleryEmpty) // Essa variavel eh verificada atraves do bool GalleryStaticInfo.isGalleryEmpty
            {
                // The first view shows every theme and both media types.
                MediaTheme mTheme = MediaTheme.Random;
                List<MediaType> types = new List<MediaType>();
                types.Add(MediaType.Video);
                types.Add(MediaType.Picture);
                // The order matters: the chip grid is built first, then media IDs are applied to
                // the chips, then providers are paired with them, and then every video is paused.
                SetCriteriousNextVisibleMediaList(mTheme, types);
                ProcessNextVisibleMediaList();
                TrySwitchVisibleMediaList();
                UpdateMediaProviders();
                PauseMedia();

                // Spaces chip changes in full screen by the slideshow swing time plus 0.2 s.
                minimumTimeBetweenChanges = slideShow.swingTime + 0.2f;

                // Makes the first Update hand the selected media to the slideshow.
                this.slideShowContentDirty = true;
            }
            // Load all the stuff
            Core.LoaderManager.SynchronousLoadContent(this, Core.GameEngine.Content);
            // Runs after the chip grid exists, because the camera targets are read from the
            // selected chip.
            InitializeCamera();
        }

        /// <summary>
        /// Cria os provedores de midias de movies
        /// </summary>
        private void createMovieMediaProvider()
        {
            // Scans accessibleMediaList in order. Each video gets its own provider bound to its
            // media ID, registered in mediaProviderList, movieMediaProviderList and
            // pairedMovieWithMediaID. A video ID listed twice makes Dictionary.Add throw.
            pairedMovieWithMediaID = new Dictionary<uint, MediaProvider2D>();
            movieMediaProviderList = new List<MediaProvider2D>();
            foreach (uint mediaID in accessibleMediaList)
            {
                MediaContentDescription mcd = MediaProvider.GetMediaContentDescription(mediaID);
                // If it is a movie, create its dedicated provider
                if (mcd.Type == MediaType.Video)
                {
                    MediaProvider2D movProv = new MediaProvider2D(mediaID, Core.GameEngine.Content, false);
                    mediaProviderList.Add(movProv);
                    movieMediaProviderList.Add(movProv);
                    pairedMovieWithMediaID.Add(mediaID, movProv);
                }
            }
        }

        public override void LoadContent(ContentState state)
        {
            // This curve shapes the camera's Y/Z motion over time in UpdateCamera.
            cameraCurve = state.Load<Curve>("Menus/GalleryCameraSpeed");
        }

        public override void PreDraw(FrameState state)
        {

            // Background and providers are prepared before the chips that show provider textures.
            background.PreDraw(state);

            foreach (MediaProvider2D q in mediaProviderList)
                q.PreDraw(state);

            foreach (MediaProvider2D q in movieMediaProviderList)
                q.PreDraw(state);

            foreach (GalleryChip gc in galleryChipList)
                gc.PreDraw(state);

        }

        public override void Draw(DrawState state)
        {
            // In FullScreen only the slideshow is drawn; the background and chips are skipped.
            if (zoomStaticState != ZoomStaticState.FullScreen)
            {
                // The Push/Pop pair limits the gallery camera to the background and the chips.
                state.Camera.Push(camera);

                background.Draw(state);

                // Draw each chip in the list
                foreach (GalleryChip gc in galleryChipList)
                {
                    // Chips outside the view are not drawn.
                    if (gc.CullTest(state))
                        gc.Draw(state);
                }

                state.Camera.Pop();
            }
            else // In case gallery chip is ZoomStaticState.FullScreen, draw the slideshow.
            {
                slideShow.Draw(state);
            }

        }

        public override UpdateFrequency Update(UpdateState state)
        {
            background.Update(state);
            // The counter stops growing once it reaches the minimum; SelectNextChip and
            // SelectPreviousChip reset it to 0.
            if (timeSinceLastChange < minimumTimeBetweenChanges)
                timeSinceLastChange += state.DeltaTimeSeconds;

            // Runs only on the first Update, which moves straight to Gallering.
            if (galleryState == iGalleryState.PreparingToEnter)
            {
                if (!GalleryStaticInfo.isGalleryEmpty)
                {
                    ShoutThemeAnnounce(MediaTheme.Random);
                }
                galleryState = iGalleryState.Gallering;
            }

            // Disposed chips are removed before input and provider pairing, so indices into
            // galleryChipList and mPoint's offset agree for the rest of the frame.
            CleanChipList();

            if (Core.AllowInput)
                HandleInput(state);
            // Do exiting stuff
            if (this.galleryState == iGalleryState.PreparingToExit)
            {
                // Waits for every provider so none is left mid-load when the match is finished.
                if (allLoadsCompleted())
                {
                    ExitGallery();
                    this.galleryState = iGalleryState.Exiting;
                }
            }
            // An empty gallery only shows the repeating announce. The chip, camera and slideshow
            // code below all index galleryChipList and is skipped.
            if(GalleryStaticInfo.isGalleryEmpty == true)
            {
                ShoutAnnounceEmptyGallery(state);
            }
            else
            {
                // Read before UpdateCamera, which uses it later in this frame.
                this.avoidOverflow = this.mPoint.CheckForOverflowInCumulativeOffset();
                if (this.galleryState == iGalleryState.Gallering)
                {
                    // update lists, maintain state
                    TrySwitchVisibleMediaList();

                    UpdateMediaProviders();

                }

                // Target scales are set before each chip's own Update.
                UpdateChipsSize(state);

                // Update all chip list
                foreach (GalleryChip gc in galleryChipList)
                    gc.Update(state);

                UpdateCamera(state);

                #region workaround_movieResize
                // For the first 3 seconds every movie is paused each frame. After that the
                // selected movie is resumed once and tmp jumps to 1900, so both branches are
                // skipped from then on.
                if (tmp < 3)
                {
                    tmp += state.DeltaTimeSeconds;
                    PauseMedia();
                }
                else if (tmp < 950)
                {
                    ResumeMedia();
                    tmp = 1900;
                }
                #endregion
                // Slideshow controls run before slideShow.Update, so the slideshow updates with
                // the provider chosen this frame.
                updateSlideShowControls(state);
                slideShow.Update(state);
            }
            return base.Update(state);
        }




        /// <summary>
        /// Sets each chip's target scale to chipSize. The selected chip is enlarged while the
        /// camera is zooming and still in WideLens, NearWideLens or MiddleZoom.
        /// </summary>
        private void UpdateChipsSize(UpdateState state)
        {
            // Update the chip sizes
            for (int i = 0; i < galleryChipList.Count; i++)
            {
                Vector2 currentPosRelative = Vector2.Zero;
                int currentPosAbsolute;
                float sizeFactor;
                if (i == mPoint.CurrentChipIdx && zoomDynamicState != ZoomDynamicState.Stopped && (zoomStaticState == ZoomStaticState.WideLens || zoomStaticState == ZoomStaticState.NearWideLens || zoomStaticState == ZoomStaticState.MiddleZoom))
                {
                    // Example: a chip of size (1, 0.75, d) targets (1.3, 0.975, d); X and Y grow
                    // by 30% while Z is scaled by 1, so depth is unchanged.
                    sizeFactor = 1.3f;
                }
                else
                {
                    sizeFactor = 1f;
                }
                Vector2 currentOriginPoint = new Vector2(0f, 0.1f);
                Vector2 currentDistance = new Vector2(0.2f, 0.2f);
                currentPosAbsolute = i - this.mPoint.offset + this.mPoint.CumulativeOffset;
                currentPosRelative = Vector2.Zero;
                currentPosRelative.X = currentOriginPoint.X + (currentPosAbsolute) * (chipSize.X / 2f + currentDistance.X);
                currentPosRelative.Y = currentOriginPoint.Y + (1 - (Math.Abs(currentPosAbsolute % 2)) - 0.5f) * (chipSize.Y + currentDistance.Y);
                Vector3 ChipScale = new Vector3(sizeFactor, sizeFactor, 1);
                galleryChipList[i].targetScale = chipSize * ChipScale;
            }

        }

        private bool allLoadsCompleted()
        {

            // Returns true only when every movie and picture provider reports that loading is
            // complete.
            bool ret = true;

            foreach (MediaProvider2D q in movieMediaProviderList)
                if (!q.isLoadingComplete()) ret = false;
            foreach (MediaProvider2D q in mediaProviderList)
                if (!q.isLoadingComplete()) ret = false;

            return ret;
        }

        /// <summary>
        /// Fades the three announces and ends the match. It then restores the entry color theme,
        /// unless PlayThisMedia flagged a gallery play, in which case the theme chosen in the
        /// gallery stays active.
        /// </summary>
        private void ExitGallery()
        {
            FadeOutMediaAnnounce();
            FadeOutMediaThemeAnnounce();
            FadeOutGalleryEmptyAnnounce();
            Core.MatchManager.MatchFinished();
            if (!Core.MatchManager.Configuration.PlayFromGallery)
            {
                Core.GraphicsEngine.ColorTheme.SetTheme(previousTheme);

            }


        }

        /// <summary>
        /// Fills nextVisibleMediaList, in accessibleMediaList order, with media whose type is in
        /// `type` and whose themes include `theme`; MediaTheme.Random accepts every theme. An empty
        /// result leaves no switch pending, and JumpTheme uses that to skip empty themes.
        /// </summary>
        private void SetCriteriousNextVisibleMediaList(MediaTheme theme, List<MediaType> type)
        {
            nextVisibleMediaList.Clear();

            foreach (uint id in accessibleMediaList)
            {
                MediaContentDescription media = MediaProvider.GetMediaContentDescription(id);
                if ((media.Themes.Contains(theme) || theme == MediaTheme.Random) && (type.Contains(media.Type)))
                    nextVisibleMediaList.Add(id);
            }
        }

        private void CleanChipList()
        {
            for (int i = 0; i < galleryChipList.Count; i++)
            {
                // Drops chips that have reached Disposable; the loop re-checks the same index
                // after each removal.
                if (this.galleryChipList[i].ChipState == GChipStateEnum.Disposable)
                {
                    this.galleryChipList.RemoveAt(i);
                    // removeu antes do indice referenciado atualmente, o offset deve ser ajustado
                    if (i < this.mPoint.offset)
                        this.mPoint.DecrementOffset();
                    i--; // neste caso deve ser removido o indice de controle por causa do remove da lista
                    // Counts down the chips pending removal; JumpTheme stays blocked until the
                    // count reaches zero.
                    this._chipsToRemove--;
                }
            }
        }

        private bool isNewMediaListWaiting()
        {
            // A non-empty next list means a switch is pending; TrySwitchVisibleMediaList clears it
            // once the switch is applied.
            return nextVisibleMediaList.Count > 0;
        }

        /// <summary>
        /// Re-pairs providers with chips each frame, in stages. It removes duplicate providers by
        /// media ID and keeps the providers of chips already applying, showing or removing content.
        /// It gives waiting chips in the window a provider that already holds their media, then
        /// retargets a loaded picture provider for the rest. Finally it refreshes each chip's
        /// readiness and texture and rebuilds pairedMediaProviderWithMediaID.
        /// </summary>
        private void UpdateMediaProviders()
        {

            // The default window is centered on the selected chip: with 35 providers, iStart =
            // -(34)/2 = -17 and iEnd = 35 - 17 = 18, covering relative slots -17..17, which is 35
            // chips.
            int iStart = -(numTotalPictureMediaProviders - 1) / 2;
            int iEnd = numTotalPictureMediaProviders + iStart;

            this.nonUsedMediaProvider.Clear();
            this.pairedMediaProviderWithMediaID.Clear();
            this.mediaPairsInUse.Clear();

            // andando na grid, salva os gid ids de cada elemento e verifica se eh possivel alocar
            if (this.nextVisibleMediaList.Count > 0 && this.nextVisibleMediaList.Count <= this.numTotalPictureMediaProviders)
            {
                iStart = 0;
                iEnd = this.nextVisibleMediaList.Count;
            }
            else
            {
                if (!(this.visibleMediaList.Count > this.numTotalPictureMediaProviders))
                {
                    iStart = 0;
                    iEnd = this.visibleMediaList.Count;
                }
            }

            // para cada provider exeistente, verifica se ja existe, pelo mediaid, e,
            // caso exista, elimina o provider repetido, e caso nao exista, salva-o na lista

            Dictionary<uint, MediaProvider2D> mediaProviderListNoReps = new Dictionary<uint, MediaProvider2D>();
            int index = 0;

            uint tmpID;
            // The first provider for each media ID goes into the no-repeat map; later providers
            // with the same ID become spares in nonUsedMediaProvider.
            foreach (MediaProvider2D mp in this.mediaProviderList)
            {
                tmpID = mp.GetOwnMediaContentDescription().MediaID;
                if (mediaProviderListNoReps.ContainsKey(tmpID))
                {
                    this.nonUsedMediaProvider.Add(mp);
                }
                else
                {
                    mediaProviderListNoReps.Add(tmpID, mp);
                }

            }


            // pegar todos os chips que estao usando o conteudo para nao alocar os indices externos e trabalhar 
            // na definicao de visibilidade
            List<GalleryChip> chipsUsageEternal = new List<GalleryChip>();


            // Chips already applying, displaying or removing content keep their provider, which is
            // taken out of the free map so no other chip receives it. Each such chip's media ID
            // must have a provider in the map, or the indexer throws.
            foreach (GalleryChip gChip in galleryChipList)
            {

                // verifica se esta recebendo ou usando. em ambos os casos nao pode ser reciclado

                if (gChip.ChipState == GChipStateEnum.ApplyingContent ||
                    gChip.ChipState == GChipStateEnum.DisplayigContent ||
                    gChip.ChipState == GChipStateEnum.RemovingContent)
                {
                    chipsUsageEternal.Add(gChip);
                    this.mediaPairsInUse.Add(gChip, mediaProviderListNoReps[gChip.MediaID]);
                    mediaProviderListNoReps.Remove(gChip.MediaID);
                }
            }

            List<GalleryChip> chipsToWork = new List<GalleryChip>();

            // GetChipIdxWithOffset maps each window slot to a chip index. An in-use chip inside
            // the window is struck off chipsUsageEternal and keeps its content. A waiting,
            // unpaired chip becomes work only when no list switch is pending.
            for (int i = iStart; i < iEnd; i++)
            {
                int idx = this.mPoint.GetChipIdxWithOffset(i);

                // se o chip for um chip de uso eterno, nao estara na renderizacao, logo nao devemos brincar com ele
                if (chipsUsageEternal.Contains(galleryChipList[idx])) chipsUsageEternal.Remove(galleryChipList[idx]);
                else if (galleryChipList[idx].ChipState == GChipStateEnum.WaitingForContent && !mediaPairsInUse.ContainsKey(galleryChipList[idx]) && !isNewMediaListWaiting())
                    chipsToWork.Add(galleryChipList[idx]);
                else
                {
                    // se alguem esta baixando, ele pode ser o correto e pode chegar agora, como nao chegou a hora de remover descartaveis ainda e ninguem sabe que ele eh um par, ele pode se perder 
                    // e acabar alocando um controle que podia ser reciclado 
                }
            }


            // remover da lista de controles disponiveis para alocar mas que estao sendo usados
            foreach (GalleryChip gChip in chipsUsageEternal)
            {
                // por causa do lazy de release entao prefiro aqui arrumar para nao ter problemas
                if (gChip.ChipState != GChipStateEnum.RemovingContent)
                    gChip.RecycleChip();
            }

         

            // primeira regra eh reusar os mesmos provedores enquanto a lista disponivel de controles for maior que a de provedores 
            // e o visible for maior ou igual (essa segunda condicao deve propagar pelas medias de forma inteligente)


            // se existir chips para procurar actualmente na media
            // (lembre-se, podem existir chips que ja tem o seu conteudo pareado):

            List<GalleryChip> chipsToConvert = new List<GalleryChip>();

            // First pass: a waiting chip whose media is already held by a free provider takes that
            // provider without reloading.
            foreach (GalleryChip gChip in chipsToWork)
            {
                if (mediaProviderListNoReps.ContainsKey(gChip.MediaID))
                {
                    this.mediaPairsInUse.Add(gChip, mediaProviderListNoReps[gChip.MediaID]);
                    mediaProviderListNoReps.Remove(gChip.MediaID); // Nao precisa mais de um provider de midia que esta ta sendo usado
                    chipsToConvert.Add(gChip);
                }
            }

            // remove de chip para trabj 
            foreach (GalleryChip gChip in chipsToConvert)
            { // ja setados, remove agora da lista de trabalho
                chipsToWork.Remove(gChip);
            }

            // agora so setar na provider disponivel de cima pelo media id do chip


            uint mediaIDRemoved = MediaContentDescription.InvalidMediaID;
            // Second pass: a provider is retargeted with ChangeMedia. Spare duplicates are used
            // first, and the free map is used only when there are no spares. Only providers that
            // have finished loading and are not videos qualify, so a chip may stay unpaired until
            // a later frame.
            foreach (GalleryChip gChip in chipsToWork)
            {
                bool encontrouMedia = false;

                
                // ACHOU UMA IMAGEM. SO FAZ ASSIM, PORQUE SE TIVER OUTRO MOVIE SURFACE DISPONIVEL O CHIP ESPERA ESSE. ATE ALLOCAR O PROVIDER
                // CORRETO
                if (nonUsedMediaProvider.Count > 0)
                {
                    // Only the first suitable spare is taken. If spares exist but none qualifies,
                    // the chip gets nothing this frame, even when the free map has a suitable
                    // provider.
                    for (int i = 0; i < nonUsedMediaProvider.Count; i++)
                    {
                        if (nonUsedMediaProvider[i].GetOwnMediaContentDescription().Type != MediaType.Video && nonUsedMediaProvider[i].isLoadingComplete())
                        {
                            nonUsedMediaProvider[i].ChangeMedia(gChip.MediaID);
                            this.mediaPairsInUse.Add(gChip, nonUsedMediaProvider[i]);
                            nonUsedMediaProvider.RemoveAt(i);
                            break;
                        }
                    }
                }
                else
                {

                    foreach (KeyValuePair<uint, MediaProvider2D> uplet in mediaProviderListNoReps)
                    {
                        if (uplet.Value.GetOwnMediaContentDescription().Type != MediaType.Video && uplet.Value.isLoadingComplete())
                        {
                            uplet.Value.ChangeMedia(gChip.MediaID);
                            this.mediaPairsInUse.Add(gChip, uplet.Value);
                            // The key is remembered and removed after the foreach, because
                            // removing it inside would modify the dictionary during enumeration.
                            mediaIDRemoved = uplet.Key;
                            encontrouMedia = true;
                            break;
                        }
                    }
                
                    if (encontrouMedia)
                    { // se achou, remove da lista de controles disponiveis 
                        mediaProviderListNoReps.Remove(mediaIDRemoved);
                    }
                }
            }


            // Every chip is reset first, so chips without a pair this frame report that they are
            // not ready.
            foreach (GalleryChip gc in this.galleryChipList)
            {
                gc.isContentReady = false;
            }

            foreach (var uplet in this.mediaPairsInUse)
            {
                // A chip is ready only once its provider has finished loading; the provider's
                // current texture is handed to the chip each frame.
                uplet.Key.isContentReady = uplet.Value.isLoadingComplete();
                Texture2D tex = uplet.Value.GetTexture();
                uplet.Key.SetTextureA(ref tex);

                this.pairedMediaProviderWithMediaID.Add(uplet.Value.GetOwnMediaContentDescription().MediaID, uplet.Value);
            }




        }



        /// <summary>
        /// The first call creates and registers the announce. Afterwards, each time the timer
        /// passes 13 s (the announce's own display time), a new announce replaces it, so the
        /// message keeps reappearing while the gallery is empty.
        /// </summary>
        private void ShoutAnnounceEmptyGallery(UpdateState state)
        {
            if(emptyGalleryAnnounce == null)
            {
                emptyGalleryAnnounce = new HudAnnounce(new HudAnnounceConfig
                {
                    AnnounceText = "Completed puzzles will appear here",
                    AnnounceType = AnnounceType.Misc,
                    Position = new Vector2(0.5f, 0.5f),
                    AnnounceTime = galleryEmptyAnnounceTimerTreshold,

                });
                Core.GlobalManager.AddGameObject(emptyGalleryAnnounce);
                galleryEmptyAnnounceTimer = 0.0f;
            }
            else
            {
                galleryEmptyAnnounceTimer += state.DeltaTimeSeconds;
                if(galleryEmptyAnnounceTimer > galleryEmptyAnnounceTimerTreshold)
                {
                    emptyGalleryAnnounce = new HudAnnounce(new HudAnnounceConfig
                    {
                        AnnounceText = "Completed puzzles will appear here",
                        AnnounceType = AnnounceType.Misc,
                        Position = new Vector2(0.5f, 0.5f),
                        AnnounceTime = galleryEmptyAnnounceTimerTreshold,

                    });
                    Core.GlobalManager.AddGameObject(emptyGalleryAnnounce);
                    galleryEmptyAnnounceTimer = 0.0f;
                }
            }
        }

        private void ShoutAnnounce(MediaContentDescription mcd)
        {
            // The labels go through MenuStringManager.StringProcess but the author and name are
            // shown as stored; ShowMediaInfo fades the previous announce first.
            mediaInfoAnnounce = new HudAnnounce(new HudAnnounceConfig
            {
                AnnounceText = MenuStringManager.StringProcess("Author: ") + mcd.Author + Environment.NewLine + MenuStringManager.StringProcess("Name: ") + mcd.Name,
                AnnounceType = AnnounceType.Image,

            });
            Core.GlobalManager.AddGameObject(mediaInfoAnnounce);
        }

        private void ShoutThemeAnnounce(MediaTheme theme)
        {
            // Random is announced as "All themes". For any other theme, the whole string including
            // the theme name is passed to StringProcess.
            if (theme == MediaTheme.Random)
            {
                themeAnnounce = new HudAnnounce(new HudAnnounceConfig
                {
                    AnnounceText = MenuStringManager.StringProcess("All themes"),
                    AnnounceType = AnnounceType.Misc,

                });
            }
            else
            {
                themeAnnounce = new HudAnnounce(new HudAnnounceConfig
                {
                    AnnounceText = MenuStringManager.StringProcess("Theme: " + theme.ToString()),
                    AnnounceType = AnnounceType.Misc,

                });
            }
            Core.GlobalManager.AddGameObject(themeAnnounce);

            // Changing the color theme here is why ExitGallery restores previousTheme.
            Core.GraphicsEngine.ColorTheme.SetTheme(theme);
        }

        private void updateSlideShowControls(UpdateState state)
        {
            // Movie providers are checked first because each video has its own. A picture is found
            // only after UpdateMediaProviders has paired it. If neither map holds the media, the
            // flag stays set and the lookup is retried next frame.
            if (slideShowContentDirty)
            {
                uint medID = galleryChipList[mPoint.CurrentChipIdx].MediaID;

                if (pairedMovieWithMediaID.ContainsKey(medID))
                {
                    slideShow.SetNextMediaProvider(pairedMovieWithMediaID[medID]);
                    slideShowContentDirty = false;

                }
                else if (pairedMediaProviderWithMediaID.ContainsKey(medID))
                {
                    slideShow.SetNextMediaProvider(pairedMediaProviderWithMediaID[medID]);
                    slideShowContentDirty = false;
                }
            }
            // Once the display time is reached, SelectNextChip(1) advances and resets the timer.
            // If the change is refused, the timer is not reset and the attempt repeats each frame.
            if (doSlideShow)
            {
                slideShowTimer += state.DeltaTimeSeconds;
                if (slideShowTimer >= slideShowDisplayTime)
                {
                    SelectNextChip(1);
                }
            }
        }

        #endregion

        #region Chip gerenciamento (criacao e reciclagem)
        /// <summary>
        /// TrySwitchVisibleMediaList waits on this, so media IDs are never swapped under a chip
        /// that is applying, showing or removing content.
        /// </summary>
        private bool IsAnyChipUsingContent()
        {
            foreach (GalleryChip c in galleryChipList)
            {
                if (c.ChipState == GChipStateEnum.ApplyingContent ||
                    c.ChipState == GChipStateEnum.DisplayigContent ||
                    c.ChipState == GChipStateEnum.RemovingContent)
                    return true;
            }
            return false;
        }

        private GalleryChip CreateNewChip()
        {
            // New chips are appended after all existing ones, use the full texture and fade in.
            GalleryChip gChip = new GalleryChip(chipSize);
            gChip.SetTextureCoordinates(CubeMapFace.PositiveZ, cropOffset, cropSize);
            gChip.FadeIn();

            galleryChipList.Add(gChip);
            return gChip;
        }

        private void RecycleChip(GalleryChip gChip)
        {
            // A reused chip gets the full texture coordinates back before GalleryChip.RecycleChip.
            gChip.SetTextureCoordinates(CubeMapFace.PositiveZ, cropOffset, cropSize);
            gChip.RecycleChip();
        }

        private void RemoveChip(GalleryChip gChip)
        {
            // Only starts the fade; CleanChipList removes the chip from the list once its state is
            // Disposable.
            gChip.FadeOut();
        }


        #endregion

        #region Grid auxiliars
        private void ProcessNextVisibleMediaList()
        {
            // Builds the grid for nextVisibleMediaList but leaves media IDs alone;
            // TrySwitchVisibleMediaList applies them later. Old chips are matched to new cells
            // shifted by the current column's offset and recycled. Cells with no old chip get a
            // new chip warped into place. Leftover old chips fade out and are counted in
            // _chipsToRemove.
            this._newPairGridPosGalleryChip = new Dictionary<int, GalleryChip>();

            this._pairGridPosMediaID = GetGridOrderList();

            // fixa o deslocamento na linha superior, para fazer o efeito de girar para baixo
            int gridCurrentOffset = GetGridOffset();

            // pega a posicao
            Vector3 lastPos = Vector3.Zero;
            // New chips are placed relative to the old chip at the offset cell, so the new grid
            // lines up with the column being viewed.
            if (gridCurrentOffset < this._pairGridPosGalleryChip.Count)
            {
                lastPos = this._pairGridPosGalleryChip[gridCurrentOffset].Position;
            }

            // define o novo controle para cada posicao da grid 
            foreach (KeyValuePair<int, uint> kpV in this._pairGridPosMediaID)
            {
                int newChipID = kpV.Key;
                // se o controle existe significa que vai ser reciclado 
                if (this._pairGridPosGalleryChip.ContainsKey(newChipID + gridCurrentOffset))
                {
                    RecycleChip(this._pairGridPosGalleryChip[newChipID + gridCurrentOffset]);
                    this._newPairGridPosGalleryChip.Add(newChipID, this._pairGridPosGalleryChip[newChipID + gridCurrentOffset]);
                    // remove da new lista o item antigo
                    this._pairGridPosGalleryChip.Remove(newChipID + gridCurrentOffset);
                }
                else
                {
                    // cria o novo controle e a partir da media dele, a textura acompanhara em sequencia.
                    GalleryChip gChip;

                    gChip = CreateNewChip();
                    gChip.TargetPosition = GetGridPositionWithOffset(lastPos, newChipID);
                    gChip.WarpToPosition();

                    this._newPairGridPosGalleryChip.Add(newChipID, gChip);
                }
            }


            this._chipsToRemove = 0;
            foreach (KeyValuePair<int, GalleryChip> kpV in this._pairGridPosGalleryChip)
            {
                RemoveChip(kpV.Value);
                _chipsToRemove++;
            }

            this._pairGridPosGalleryChip = this._newPairGridPosGalleryChip;
            // The pointer restarts at the same grid offset with the size of the new list.
            this.mPoint.SetPointers(gridCurrentOffset, this.nextVisibleMediaList.Count);


        }

        private void TrySwitchVisibleMediaList()
        {
            // Runs only once no chip uses content and a list is pending. It then copies the
            // pending list to visibleMediaList and clears it, writes each grid cell's media ID
            // into its chip (padding cells get the invalid ID), marks the slideshow dirty and
            // resumes the selected movie. Both grid maps come from the same keys, so every cell
            // has a chip.
            if (!IsAnyChipUsingContent() && isNewMediaListWaiting())
            {
                this.visibleMediaList.Clear();
                this.visibleMediaList.AddRange(nextVisibleMediaList);
                nextVisibleMediaList.Clear();

                // troca o id do conteudo dos chips (sem alterar o conteudo de cada chip)
                foreach (KeyValuePair<int, uint> kpV in this._pairGridPosMediaID)
                {
                    this._pairGridPosGalleryChip[kpV.Key].MediaID = kpV.Value;
                }

                this.slideShowContentDirty = true;
                ResumeMedia();

            }
        }

        private int GetGridOffset()
        {
            // Returns the index of the top cell in the column holding the selected chip, because
            // integer division drops the row. Example: offset 0, selected chip 7 and 3 rows give 0
            // + 3 × (7 / 3) = 6.
            return this.mPoint.offset + this._gridFormat.Y * ((this.mPoint.CurrentChipIdx - this.mPoint.offset) / this._gridFormat.Y);
        }

        private Dictionary<int, uint> GetGridOrderList()
        {

            // Cell k holds the k-th pending media. The remaining cells, up to X × Y + Y = 12, get
            // the invalid ID, so at least four columns of three exist. Longer lists are not cut.
            // Example: 5 media fill cells 0–4, and cells 5–11 get the invalid ID.
            Dictionary<int, uint> mediaGridPos = new Dictionary<int, uint>();


            // filling up the cells
            for (int i = 0; i < nextVisibleMediaList.Count; i++)
                mediaGridPos.Add(i, nextVisibleMediaList[i]);

            // Appending invalid data to empty cells
            for (int i = mediaGridPos.Count; i < (this._gridFormat.X * this._gridFormat.Y) + this._gridFormat.Y; i++)
                mediaGridPos.Add(i, MediaProvider.invalidDescription.MediaID);


            return mediaGridPos;
        }

        private Vector3 GetGridPositionWithOffset(Vector3 offsetPos, int chipID)
        {
            Vector3 ret;

            // The column is chipID / Y and the row is chipID % Y. Columns are 1.4 apart along X,
            // and rows are 0.8 apart going down from 0.9. Example: chipID 4 gives column 1, row 1,
            // so (1.4, 0.1, 0) is added to offsetPos with its Y set to 0.
            Point mquadrant = new Point(chipID / this._gridFormat.Y, chipID % this._gridFormat.Y);
            // last position serve para definir onde esta os elementos sem esse deslocamento inicial
            offsetPos.Y = 0;
            ret = offsetPos + new Vector3(mquadrant.X * 1.4f, 0.9f - (mquadrant.Y * 0.8f), 0);

            return ret;
        }

        #endregion

        #region Camera methods

        public override void Dispose()
        {
            // Releases providers, background and slideshow; chips are not disposed here.
            foreach (MediaProvider2D q in mediaProviderList)
                q.Dispose();
            foreach (MediaProvider2D q in movieMediaProviderList)
                q.Dispose();

            background.Dispose();

            this.slideShow.Dispose();
        }

        private void UpdateCamera(UpdateState state)
        {
            cameraTimeSpent += state.DeltaTimeSeconds;
            // Example: 1 s after RearmCamera with zoomDuration 2 gives 0.5, which is then mapped
            // through cameraCurve.
            float timeFraction = MathHelper.Clamp(cameraTimeSpent / zoomDuration, 0f, 1f);
            timeFraction = cameraCurve.Evaluate(timeFraction);



            // verificar OVERFLOW do deslocamento acumulado
            if (avoidOverflow)
            {
                // When mPoint reports that the cumulative offset overflows, targets are recomputed
                // and every stored X is moved by the same amount as the look-at target, so the
                // view jumps together with the chips and no motion shows.
                Vector3 lastPosition = _cameraTargetLookAt;
                SetCameraTargets(ref _cameraTargetPos, ref _cameraTargetLookAt);
                float dx = _cameraTargetLookAt.X - lastPosition.X;
                cameraLastLookAt.X += dx;
                cameraCurrentLookAt.X += dx;
                cameraLastPos.X += dx;
                cameraCurrentPos.X += dx;
            }
            else
            {
                SetCameraTargets(ref _cameraTargetPos, ref _cameraTargetLookAt);
                // Y and Z are interpolated from the pose saved by RearmCamera using the
                // curve-shaped time fraction. X instead chases its target each frame by an amount
                // based on frame time, so horizontal moves do not follow zoomDuration.
                Vector2 lastPos = new Vector2(cameraLastPos.Y, cameraLastPos.Z);
                Vector2 targetPos = new Vector2(_cameraTargetPos.Y, _cameraTargetPos.Z);
                Vector2 newPos;
                Vector2.SmoothStep(ref lastPos, ref targetPos, timeFraction, out newPos);

                Vector2 lastLookAtPos = new Vector2(cameraLastLookAt.Y, cameraLastLookAt.Z);
                Vector2 targetLookAtPos = new Vector2(_cameraTargetLookAt.Y, _cameraTargetLookAt.Z);
                Vector2 newLookAtPos;
                Vector2.SmoothStep(ref lastLookAtPos, ref targetLookAtPos, timeFraction, out newLookAtPos);

                float overLongitude = 0.5f;
                float x = MathHelper.SmoothStep(cameraCurrentPos.X, _cameraTargetPos.X, translationSpeed * state.DeltaTimeSeconds);
                float la_x = MathHelper.SmoothStep(cameraCurrentLookAt.X, _cameraTargetLookAt.X, translationSpeed * state.DeltaTimeSeconds);
                cameraCurrentPos = new Vector3(x, newPos.X, newPos.Y);
                cameraCurrentLookAt = new Vector3(la_x, newLookAtPos.X, newLookAtPos.Y);
            }

            camera.LookAt(cameraCurrentLookAt, cameraCurrentPos, cameraUp);

            // The zoom state is derived after moving, from the new current Z.
            UpdateCameraZoomState();
        }

        // Dependend on CameraTargetPosition
        private void UpdateCameraZoomState()
        {
            // Zooming means the current Z still differs from the target Z by more than 0.0001. The
            // direction depends on which framing is targeted: the close-up means zooming in.
            bool isZooming = MathHelper.Distance(this.cameraCurrentPos.Z, this._cameraTargetPos.Z) > camDeltaAcceptance;
            bool isFarAway = MathHelper.Distance(this.targetVisibleChipPercentage, this.awayVisibleChipPercent) < camDeltaAcceptance;
            bool isCloseUp = MathHelper.Distance(this.targetVisibleChipPercentage, this.nearVisibleChipPercent) < camDeltaAcceptance;



            // Setting the dynamic state
            if (isZooming)
                zoomDynamicState = isCloseUp ? ZoomDynamicState.ZoomingIn : ZoomDynamicState.ZoomingOut;
            else
                zoomDynamicState = ZoomDynamicState.Stopped;

            // Setting the static state
            if (isZooming) // Setting the right zoom state depending on the last one and the new one.
            {
                // The intermediate state depends on the current Z relative to the default Z.
                // Example with default Z 10: a current Z of 8 gives NearWideLens, 5 gives
                // MiddleZoom and 3 gives NearFullScreen.
                if (this.cameraCurrentPos.Z > 0.7f * this.cameraDefaultPos.Z)
                {
                    this.zoomStaticState = ZoomStaticState.NearWideLens;

                }
                else if (this.cameraCurrentPos.Z > 0.4f * this.cameraDefaultPos.Z)
                {
                    this.zoomStaticState = ZoomStaticState.MiddleZoom;

                }
                else
                {
                    this.zoomStaticState = ZoomStaticState.NearFullScreen;

                }
            }
            else
            {
                // At rest, the state is FullScreen only for the close-up target, and that makes
                // Draw switch to the slideshow.
                this.zoomStaticState = isCloseUp ? ZoomStaticState.FullScreen : ZoomStaticState.WideLens;
            }


        }

        /// <summary>
        /// Computes the distance that fits targetVisibleChipPercentage chips: half the framed
        /// height is divided by the vertical field-of-view tangent and half the framed width by the
        /// horizontal one. The larger result is then added to the selected chip's Z plus half its
        /// depth. Requires a valid selected chip.
        /// </summary>
        private void SetCameraTargets(ref Vector3 targetPos, ref Vector3 targetLookAt)
        {
            //define camera alvo
            float verticalHalf = (targetVisibleChipPercentage * chipSize.Y) / 2f;
            float verticalFraction = Math.Abs(verticalHalf / camera.Projection.GetVerticalFovTangent());
            float horizontalHalf = (targetVisibleChipPercentage * chipSize.X) / 2f;
            float horizontalFraction = Math.Abs(horizontalHalf / camera.Projection.GetHorizontalFovTangent());

            targetPos.Z = MathHelper.Max(horizontalFraction, verticalFraction);
            targetPos.Z += this.galleryChipList[mPoint.CurrentChipIdx].Position.Z + galleryChipList[mPoint.CurrentChipIdx].Scale.Z / 2f;

            // For a close-up the camera centers on the chip and looks at it. Otherwise it stays at
            // the default height, follows the chip along X and looks at Y 0, and targetLookAt.Z
            // keeps its previous value.
            if (zoomDynamicState == ZoomDynamicState.ZoomingIn || zoomStaticState == ZoomStaticState.FullScreen)
            {
                targetPos.X = galleryChipList[mPoint.CurrentChipIdx].Position.X;
                targetPos.Y = galleryChipList[mPoint.CurrentChipIdx].Position.Y;
                targetLookAt = galleryChipList[mPoint.CurrentChipIdx].Position;
            }
            else
            {
                targetPos.X = galleryChipList[mPoint.CurrentChipIdx].Position.X;
                targetPos.Y = cameraDefaultPos.Y;
                targetLookAt.X = galleryChipList[mPoint.CurrentChipIdx].Position.X;
                targetLookAt.Y = 0;

            }
        }

        private void InitializeCamera()
        {
            // CamAway sets the 5-chip framing before the default targets are computed from it.
            this.CamAway();
            // Uses a π/4 field of view, near plane 0.01, far plane 100 and a 16:9 aspect.
            Projection defaultProjection = new Projection(MathHelper.PiOver4, 0.01f, 100, 1.77777777f);
            camera = new Camera3D(defaultProjection);

            if (!GalleryStaticInfo.isGalleryEmpty)
            {
                // The default pose is the away framing of the selected chip. Last, current and
                // target start equal, so nothing moves on the first frame. An empty gallery has no
                // chip to aim at, so this step is skipped.
                SetCameraTargets(ref cameraDefaultPos, ref cameraDefaultLookAt);
                this.cameraLastPos = cameraDefaultPos;
                this.cameraCurrentPos = cameraDefaultPos;
                this._cameraTargetPos = cameraDefaultPos;

                this.cameraLastLookAt = cameraDefaultLookAt;
                this.cameraCurrentLookAt = cameraDefaultLookAt;
                this._cameraTargetLookAt = cameraDefaultLookAt;



                camera.LookAt(this.cameraCurrentLookAt, this.cameraCurrentPos, Vector3.UnitY);
            }

            // Ensures cameraCurve.Evaluate can be called in UpdateCamera even when no curve was
            // loaded.
            if (cameraCurve == null)
                cameraCurve = new Curve();
        }

        #endregion

        #region Actions (All player interactions)

        private void HandleInput(UpdateState state)
        {
            if (!Core.AllowInput)
                return;

            // Only the active player's pad is read.
            PlayerIndex player = Core.MenuManager.CurrentScreen.activePlayer.PlayerIndex;

            InputState inputState = state.PlayerInput[player].InputState;

            #region Gerais
            // B works even in an empty gallery; every other action needs media.
            if (inputState.Buttons.B.OnPressed)
            {
                this.InputCancel();
            }

            #endregion
            int ChipIndexInCurrentVisibleGrid;

            if (GalleryStaticInfo.isGalleryEmpty == false)
            {
                // Position of the selected chip within the grid, where cell k is in column k / 3
                // and row k % 3.
                ChipIndexInCurrentVisibleGrid = mPoint.CurrentChipIdx - mPoint.offset;



                #region Navegacao
                // Left steps back one media in full screen. In the grid it moves back a whole
                // column, but only if one exists: cell 4 goes to cell 1, while cell 2 stays put.
                if (inputState.Buttons.DpadLeft.OnPressedRepeats(0.4f, 0.5f) || inputState.Buttons.LeftStickLeft.OnPressedRepeats(0.4f, 0.5f))
                {
                    if (this.zoomStaticState == ZoomStaticState.FullScreen)
                        this.SelectPreviousChip(1);
                    else
                    {
                        if (ChipIndexInCurrentVisibleGrid - this._gridFormat.Y >= 0)
                            this.SelectPreviousChip(this._gridFormat.Y);
                    }
                }
                // The shoulder buttons cycle through themes.
                if (inputState.Buttons.LeftShoulder.OnPressed)
                    this.ChangeThemePrevious();

                // Example with 8 media: cell 4 goes to cell 7, but cell 5 does not move because 8
                // is not less than 8.
                if (inputState.Buttons.DpadRight.OnPressedRepeats(0.4f, 0.5f) || inputState.Buttons.LeftStickRight.OnPressedRepeats(0.4f, 0.5f))
                {
                    if (this.zoomStaticState == ZoomStaticState.FullScreen)
                        this.SelectNextChip(1);
                    else
                    {
                        if (ChipIndexInCurrentVisibleGrid + this._gridFormat.Y < mPoint.size)
                            this.SelectNextChip(this._gridFormat.Y);
                    }
                }

                if (inputState.Buttons.RightShoulder.OnPressed)
                    this.ChangeThemeNext();

                // Up moves within the column only and is blocked on the top row, where cell % 3 ==
                // 0.
                if (inputState.Buttons.DpadUp.OnPressedRepeats(0.4f, 0.5f) || inputState.Buttons.LeftStickUp.OnPressedRepeats(0.4f, 0.5f))
                {
                    if (this.zoomStaticState == ZoomStaticState.FullScreen)
                        this.SelectPreviousChip(1);
                    else
                    if (ChipIndexInCurrentVisibleGrid % this._gridFormat.Y != 0 && ChipIndexInCurrentVisibleGrid != 0)
                        this.SelectPreviousChip(1);
                }


                // Down is blocked on the bottom row and on the last media. Example with 8 media:
                // cell 7 cannot move down because 8 equals the size.
                if (inputState.Buttons.DpadDown.OnPressedRepeats(0.4f, 0.5f) || inputState.Buttons.LeftStickDown.OnPressedRepeats(0.4f, 0.5f))
                {
                    if (this.zoomStaticState == ZoomStaticState.FullScreen)
                        this.SelectNextChip(1);
                    else
                    if ((ChipIndexInCurrentVisibleGrid + 1) % this._gridFormat.Y != 0 && ChipIndexInCurrentVisibleGrid + 1 != mPoint.size)
                        this.SelectNextChip(1);
                }


                if (inputState.Buttons.A.OnPressed)
                    this.ShowMediaInfo();

                if (inputState.Buttons.RightTrigger.OnPressed)
                    this.ToggleFullScreen();

                if (inputState.Buttons.Start.OnPressed)
                    this.ToggleSlideShow();

                if (inputState.Buttons.X.OnPressed)
                    this.PlayThisMedia();

                if (inputState.Buttons.LeftTrigger.OnPressed)
                    this.ToggleHud();
                #endregion

                #region Options

                // Y opens the options; the announces are faded first so they don't stay on screen.
                if (inputState.Buttons.Y.OnPressed)
                {
                    this.FadeOutMediaAnnounce();
                    this.FadeOutMediaThemeAnnounce();
                    Core.MatchManager.PauseMatchToOptions();
                }
                #endregion
            }
        }

        private void PlayThisMedia()
        {
            // Flags the match to play the selected media with the selected theme, then leaves by
            // the normal exit path. PlayFromGallery makes ExitGallery keep the current color
            // theme.
            var config = Core.MatchManager.Configuration;
            config.PlayFromGallery = true;
            config.ForcedMediaID = galleryChipList[mPoint.CurrentChipIdx].MediaID;
            config.puzzleTheme = selectedMediaTheme;
            InputCancel();
        }

        private void ToggleSlideShow()
        {
            // Allowed only when media are completely loaded.
            if (galleryChipList[mPoint.CurrentChipIdx].ChipState == GChipStateEnum.DisplayigContent)
            {
                if (!doSlideShow)
                {
                    // The HUD state is saved before EnableSlideShow hides it and restored after
                    // DisableSlideShow, which itself forces the HUD on.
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

        private void EnableSlideShow()
        {
            // Returns at once if the slideshow is already on. Otherwise it hides the HUD, starts
            // zooming to the close-up, switches the slideshow mode, resets the timer and marks
            // content dirty so the selected media is handed over.
            if (doSlideShow == true)
                return;

            GalleryStaticInfo.ShowHud = false;
            CamCloseup();
            this.slideShow.SetSlideShowMode();

            this.minimumTimeBetweenChanges = this.slideShow.swingTime + 0.2f;
            this.doSlideShow = true;
            this.slideShowTimer = 0;
            this.slideShowContentDirty = true;
        }
        private void DisableSlideShow()
        {
            // Mirror of EnableSlideShow. Callers other than ToggleSlideShow, such as
            // ToggleFullScreen and the theme changes, leave the HUD shown.
            if (doSlideShow == false)
                return;
            GalleryStaticInfo.ShowHud = true;
            CamAway();
            this.slideShow.SetNormalMode();

            this.minimumTimeBetweenChanges = this.slideShow.swingTime + 0.2f;
            this.doSlideShow = false;
            this.slideShowTimer = 0;
        }
        private void ToggleHud()
        {
            GalleryStaticInfo.ShowHud = !GalleryStaticInfo.ShowHud;
        }

        private void ToggleFullScreen()
        {
            // Only allowed if album is loaded
            if (this.galleryChipList[mPoint.CurrentChipIdx].ChipState == GChipStateEnum.DisplayigContent)
            {
                // A second press while zooming in also reverses the zoom.
                if (zoomStaticState == ZoomStaticState.FullScreen || zoomDynamicState == ZoomDynamicState.ZoomingIn)
                {
                    CamAway();
                    DisableSlideShow();
                }
                else
                {
                    CamCloseup();
                }
            }
        }

        private void ShowMediaInfo()
        {
            // The previous info announce is faded before the new one appears.
            FadeOutMediaAnnounce();
            ShoutAnnounce(MediaProvider.GetMediaContentDescription(galleryChipList[mPoint.CurrentChipIdx].MediaID));
        }

        private void InputCancel()
        {
            // The actual exit happens in Update once every provider has finished loading.
            this.galleryState = iGalleryState.PreparingToExit;
        }

        private void SelectNextChip(int nJump)
        {
            // Refused while zooming in and, in full screen, until minimumTimeBetweenChanges has
            // passed since the last change.
            if (zoomDynamicState == ZoomDynamicState.ZoomingIn) return;
            if (zoomStaticState == ZoomStaticState.FullScreen && timeSinceLastChange < minimumTimeBetweenChanges) return;
            
            this.timeSinceLastChange = 0f;
            this.FadeOutMediaAnnounce();
            // Every movie is paused before the pointer moves, and only the newly selected movie,
            // if any, is resumed.
            this.PauseMedia();

            for (int i = 0; i < nJump; i++)
                this.mPoint.Next();

            this.ResumeMedia();


            // Outside full screen the camera is rearmed toward the new chip.
            if (zoomStaticState != ZoomStaticState.FullScreen) this.RearmCamera();


            // The slideshow is marked dirty and its timer reset, so it shows the new media for a
            // full display time.
            this.slideShowContentDirty = true;
            this.slideShowTimer = 0;



        }
        private void SelectPreviousChip(int nJump)
        {
            // Mirror of SelectNextChip with the same guards, moving the pointer backwards.
            if (zoomDynamicState == ZoomDynamicState.ZoomingIn) return;
            if (zoomStaticState == ZoomStaticState.FullScreen && timeSinceLastChange < minimumTimeBetweenChanges) return;

            this.timeSinceLastChange = 0f;


            FadeOutMediaAnnounce();
            PauseMedia();
            for (int i = 0; i < nJump; i++)
                this.mPoint.Previous();
            ResumeMedia();
            if (zoomStaticState != ZoomStaticState.FullScreen)
                RearmCamera();

            slideShowContentDirty = true;
            slideShowTimer = 0;
        }

        private void RearmCamera()
        {
            // Starts a new Y/Z interpolation from the current pose; targets are still recomputed
            // every frame.
            this.cameraTimeSpent = 0;
            this.cameraLastPos = this.cameraCurrentPos;
            this.cameraLastLookAt = this.cameraCurrentLookAt;
        }

        private void ChangeThemeNext()
        {
            FadeOutMediaAnnounce();
            PauseMedia();
            
            // CamAway and DisableSlideShow run even when JumpTheme refuses because chips are still
            // being removed.
            JumpTheme(1);
            CamAway();
            DisableSlideShow();
        }
        private void ChangeThemePrevious()
        {
            FadeOutMediaAnnounce();
            PauseMedia();
            
            JumpTheme(-1);
            CamAway();
            DisableSlideShow();
        }

        private void JumpTheme(int themeJump)
        {
            // Blocked until every chip faded out by the previous grid has left the list, so two
            // grids never overlap.
            if(this._chipsToRemove > 0) return;
            FadeOutMediaThemeAnnounce();
            if (themeJump != -1 && themeJump != 1)
            {
                throw new Exception("Don't try to jump so far... we can only jump one theme at the time!");
            }
            else
            {

                bool bShouldTryNextTheme;
                // Steps the counter until a theme has media and is not Unsolved. Only the
                // counter's remainder is used, and a negative counter is reset to twice the theme
                // count. Example with N themes: counter 0 stepped by -1 gives -1, which resets to
                // 2N and selects theme value 0; the next -1 gives 2N-1, which selects N-1.
                do
                {
                    int numAvailableThemes = (int)MediaTheme.NumOfThemes;
                    theme += themeJump;
                    if (theme < 0)
                        theme = numAvailableThemes + numAvailableThemes;
                    selectedMediaTheme = (MediaTheme)(theme % numAvailableThemes);

                    MediaTheme mTheme = selectedMediaTheme;
                    List<MediaType> mType = new List<MediaType>();
                    mType.Add(MediaType.Picture);
                    mType.Add(MediaType.Video);
                    SetCriteriousNextVisibleMediaList(mTheme, mType);
                    bShouldTryNextTheme = nextVisibleMediaList.Count <= 0 || selectedMediaTheme == MediaTheme.Unsolved;
                }
                // Repeat while theme has no puzzles
                while (bShouldTryNextTheme);

                // Builds the new grid now; the media IDs switch later in
                // TrySwitchVisibleMediaList.
                ProcessNextVisibleMediaList();
                ShoutThemeAnnounce(selectedMediaTheme);
            }
        }

        private void FadeOutMediaAnnounce()
        {
            // The announce is null until it is first created.
            if (mediaInfoAnnounce != null)
            {
                mediaInfoAnnounce.ForceFadeOut();
            }
        }

        private void FadeOutMediaThemeAnnounce()
        {
            if (themeAnnounce != null)
            {
                themeAnnounce.ForceFadeOut();
            }
        }
        private void FadeOutGalleryEmptyAnnounce()
        {
            if (emptyGalleryAnnounce != null)
            {
                emptyGalleryAnnounce.ForceFadeOut();
            }
        }
        private void CamAway()
        {
            // Rearms only when the target changes, so repeated calls don't restart the zoom.
            if (targetVisibleChipPercentage != awayVisibleChipPercent)
            {
                targetVisibleChipPercentage = awayVisibleChipPercent;
                RearmCamera();
            }
        }
        private void CamCloseup()
        {
            // Same guard as CamAway, for the close-up framing.
            if (targetVisibleChipPercentage != nearVisibleChipPercent)
            {
                targetVisibleChipPercentage = nearVisibleChipPercent;
                RearmCamera();
            }
        }
        private void ResumeMedia()
        {
            // Only the selected chip's movie is resumed; pictures need nothing.
            uint medID = galleryChipList[mPoint.CurrentChipIdx].MediaID;
            if (pairedMovieWithMediaID.ContainsKey(medID))
            {
                pairedMovieWithMediaID[medID].Resume();
            }
        }

        private void PauseMedia()
        {
            // Pauses every movie provider, whether or not it is on screen.
            foreach (KeyValuePair<uint, MediaProvider2D> uplet in this.pairedMovieWithMediaID)
            {
                uplet.Value.Pause();
            }
        }

        #endregion



    }
}
