using System;
using System.Collections.Generic;
using System.Linq;
using Xen;
using Xen.Camera;
using Xen.Ex.Graphics;
using Microsoft.Xna.Framework;
using GameEngine.LOGiC.Gallery;
using Microsoft.Xna.Framework.Graphics;
using GameEngine.GlobalComponents;
using GameEngine.Menus;
using GameEngine;
using System.Xml.Serialization;
using Xen.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.GamerServices;
using GameEngine.Achievements;
namespace GameEngine.LOGiC
{
    public class StatsGallery : GameObjectDrawable
    {




        #region internal declarations

        /// <summary>
        /// Update moves PreparingToEnter to Gallering on the first frame, and PreparingToExit to
        /// Exiting after ExitGallery.
        /// </summary>
        private enum StatsGalleryState
        {

            PreparingToEnter,
            Gallering,
            PreparingToExit,
            Exiting
        }


        private enum ZoomDynamicState
        {
            ZoomingIn,
            ZoomingOut,
            Stopped
        }

        /// <summary>
        /// Set by UpdateCameraZoomState. WideLens and FullScreen occur only at rest; the other
        /// three occur only during a zoom, picked by camera Z.
        /// </summary>
        private enum ZoomStaticState
        {
            WideLens,
            NearWideLens,
            MiddleZoom,
            NearFullScreen,
            FullScreen
        }

        /// <summary>
        /// Indexed by achievement position, so the order must match the player's achievement list,
        /// with one entry per achievement.
        /// </summary>
        private List<string> _achievmentsImageNameList = new List<string>()
        {
            "AchievementSimpleSolution", 
            "AchievementDoubleTrouble",
            "AchievementCode",  
            "AchievementMoves", 
            "AchievementTime",  
            "Achievement25",     
            "Achievement50",    
            "Achievement75",    
            "Achievement100",   
            "AchievementLandscapes",
            "AchievementNature",    
            "AchievementFlowers",   
            "AchievementUrban", 
            "AchievementAbstract"
            
        };


        private string _achievmentNotDoneImageName = "AchievementNotDone";

        private int _totalChipCount;

        #endregion

        StatsGalleryState galleryState = StatsGalleryState.PreparingToEnter;
        MediaTheme selectedMediaTheme;
        /// <summary>
        /// Static, so shared by all galleries. The constructor resets it to false, and navigation
        /// input is skipped while it is true.
        /// </summary>
        public static bool isGalleryEmpty = false;

        // support the previous data modifyed
        bool avoidOverflow = false;

        // message stuff
        float galleryEmptyAnnounceTimer = 0;
        float galleryEmptyAnnounceTimerTreshold = 13F;

        // GameObjects in this Gallery ovewrites the global ShowHud flag.
        public static bool ShowHud = true;
        bool lastShowHudState;

        float slideShowDisplayTime = 5.853f;
        float slideShowTimer = 0;

        GallerySlideShow slideShow;

        // camera speed, in value between [0;100]
        float translationSpeed = 13;


        MediaTheme previousTheme;
        /// <summary>
        /// Controls the color of the scene.
        /// </summary>
        FancyBackground background;

        GlobalComponents.HudAnnounce _statsAnnounce;

        #region camera declaration
        Camera3D camera;
        Vector3 cameraDefaultPos;
        Vector3 cameraLastPos;
        Vector3 _cameraTargetPos;
        Vector3 cameraCurrentPos;
        Vector3 cameraUp = Vector3.UnitY;

        Vector3 cameraDefaultLookAt;
        Vector3 cameraLastLookAt;
        Vector3 _cameraTargetLookAt;
        Vector3 cameraCurrentLookAt;

        float cameraTimeSpent = 0;
        float zoomDuration = 2;

        #endregion
        List<StatsChip> _StatsGalleryChipList;

        List<uint> accessibleMediaList;
        List<uint> visibleMediaList;
        List<uint> nextVisibleMediaList;

        List<MediaProvider2D> movieMediaProviderList;
        List<MediaProvider2D> mediaProviderList;
        
        Dictionary<uint, MediaProvider2D> pairedMediaProviderWithMediaID;
        Dictionary<StatsChip, MediaProvider2D> mediaPairsInUse;
        List<MediaProvider2D> nonUsedMediaProvider;

        Dictionary<uint, MediaProvider2D> pairedMovieWithMediaID;

        // PointerObject for images
        MediaPointer mPoint;

        // number of media 2D-providers allowed to run at the same time.
        int numTotalPictureMediaProviders = 35;
        // number of total media providers.
        int numTotalMediaProviders;

        // the percentage of the screen (since it can be zoomed to more than 100%)
        // that should be occupied by a chip.
      
        float targetVisibleChipPercentage;
        
        // renders the chips will this size. Since it will be drawn at 
        // the size of Normal onto the screen, this gives an indication of the zoom
        // at which the chips are shown.
        Vector3 chipSize = Core.GraphicsEngine.ChipSizeStd;

        // visible chip percentages for the possible states.
        float awayVisibleChipPercent = 5.5f; 
        /// <summary>
        /// Camera distance grows linearly with this percentage, so 5.5 places the camera 5.5 times
        /// as far as 1.0, before the chip depth is added.
        /// </summary>
        float nearVisibleChipPercent = 1.0f;

        // how close can the camera get to the end, to stop moving.
        // smaller means the camera will go more towards the end.
        float camDeltaAcceptance = 0.0001f; 
        ZoomStaticState zoomStaticState = ZoomStaticState.WideLens;
        ZoomDynamicState zoomDynamicState = ZoomDynamicState.Stopped;

        bool doSlideShow = false;
        bool slideShowContentDirty = false;

        // this curve is used to blend zooming. 
        // currently is an ease-in-ease-out curve.
        Curve cameraCurve;

        // for push-button reasons.
        float timeSinceLastChange = 0;
        /// <summary>
        /// Enforced only in FullScreen, by the select methods.
        /// </summary>
        float minimumTimeBetweenChanges = 0.62f;

        // for CropAndFlip
        private Vector2 cropOffset = Vector2.Zero;
        private Vector2 cropSize = Vector2.One;
        // end CropAndFlip

        int theme=6;
        // for caching
        List<StatsChip> coveredChips;

        #region Grid and Animation announce
        // size of the grid
        Point _gridFormat = new Point(3, 3);

        Dictionary<int, StatsChip> _pairGridPosStatsChip;
        Dictionary<int, uint> _pairGridPosMediaID;

        Dictionary<int, StatsChip> _newPairGridPosStatsChip;
        // when there are chips yet that need removal.
        int _chipsToRemove = 0;

        #endregion

        #region Constructors
        public StatsGallery()
        {
            // Chip indices below StatsList.Count are stats. The rest are achievements, in the
            // order of the player's achievement list.
            _totalChipCount = StatsInfo.StatsList.Count + Achievements.AchievementsInformation.AchievmentsCount;

            background = new FancyBackground(Core.GameEngine.Content);
            background.useAutoOffset = true;
            previousTheme = Core.GraphicsEngine.ColorTheme.CurrentTheme;
            // status flag
            galleryState = StatsGalleryState.PreparingToEnter;
            mPoint = new MediaPointer(0, _totalChipCount);
            _pairGridPosStatsChip = new Dictionary<int, StatsChip>();
            _pairGridPosMediaID = new Dictionary<int, uint>();

            accessibleMediaList = new List<uint>();
            isGalleryEmpty = false;
            _StatsGalleryChipList = new List<StatsChip>(_totalChipCount);
            visibleMediaList = new List<uint>();
            nextVisibleMediaList = new List<uint>();

            pairedMediaProviderWithMediaID = new Dictionary<uint, MediaProvider2D>();
            nonUsedMediaProvider = new List<MediaProvider2D>();
            // Must exist before createMovieMediaProvider, which adds its video providers to this
            // list as well.
            mediaProviderList = new List<MediaProvider2D>(numTotalPictureMediaProviders);
            
            // locate videos
            createMovieMediaProvider();

            for (int i = 0; i < numTotalPictureMediaProviders; i++)
            {
                mediaProviderList.Add(new MediaProvider2D(Core.GameEngine.Content, true));
            }
            //End Media Provider
            coveredChips = new List<StatsChip>(numTotalPictureMediaProviders);

            // movieMediaProviderList is created by createMovieMediaProvider above. PreDraw and
            // Dispose iterate it, so it must exist even when no video is found.
            numTotalMediaProviders = numTotalPictureMediaProviders + movieMediaProviderList.Count;
            mediaPairsInUse = new Dictionary<StatsChip, MediaProvider2D>(numTotalMediaProviders);

            slideShow = new GallerySlideShow();

            // create chips
            for (int i = 0; i < _totalChipCount; i++)
            {
                CreateNewChip();
            }

            // Chips must exist by now, since LoadContent walks the chip list. InitializeCamera
            // comes after, so the loaded camera curve is kept.
            Core.LoaderManager.SynchronousLoadContent(this, Core.GameEngine.Content);
            // camera stuff
            InitializeCamera();
        }
        #endregion
      
        #region Load- Update- Draw section
        public override void LoadContent(ContentState state)
        {
            #region Camera, Theme

            cameraCurve = state.Load<Curve>("Menus/GalleryCameraSpeed");

            #endregion

            #region textures
            // reminder: just one file can be associated with one single chip.
            for (int i = 0; i < _StatsGalleryChipList.Count; i++)
            {
                // we "squizze" the [0; StatsList.Count[ range...
                string statsImageName = GetChipImageName(i);
                // Each chip gets exactly one texture, chosen here. An achievement reached later
                // keeps its not-done image until content is loaded again.
                Texture2D texture = state.Load<Texture2D>("StatsImages/" + statsImageName);

                _StatsGalleryChipList[i].SetTextureA(ref texture);

                // tell everyone the chip is ready
                _StatsGalleryChipList[i].isContentReady = true;
            }
            #endregion
        }



        /// <summary>
        /// Examines all media entries that have a MediaExtension.Video. For each video entry,
        /// a new MediaProvider2D is attached that is Video-configured.
        /// </summary>
        private void createMovieMediaProvider()
        {
            pairedMovieWithMediaID = new Dictionary<uint, MediaProvider2D>();
            //For each MediaID, find out content description request.

            movieMediaProviderList = new List<MediaProvider2D>();
            // Only media IDs already in accessibleMediaList get a video provider. An empty list
            // leaves both movie collections empty.
            foreach (uint mediaID in accessibleMediaList)
            {
                MediaContentDescription mCD = MediaProvider.GetMediaContentDescription(mediaID);
                
                // this chips should hold a video. Video chips provide their video pointer
                // to movie media providers.
                if (mCD.Type == MediaType.Video)
                {
                    // in-place creation of MediaProvider2D and pass to list.
                    MediaProvider2D mp = new MediaProvider2D(mediaID, Core.GameEngine.Content, false);
                    mediaProviderList.Add(mp);
                    movieMediaProviderList.Add(mp);

                    // add relation key.
                    pairedMovieWithMediaID.Add(mediaID, mp);
                }

            }
               
            
        }
        
        /// <summary>
        /// Preparations for each frame's draw call. 
        /// </summary>
        public override void PreDraw(FrameState state)
        {
            background.PreDraw(state);
            // pre-draw for the media provider
            foreach (MediaProvider2D mp in mediaProviderList)
            {
                mp.PreDraw(state);
            }
            foreach (MediaProvider2D mp in movieMediaProviderList)
            {
                mp.PreDraw(state);
            }

            foreach (StatsChip chip in _StatsGalleryChipList)
            {
                chip.PreDraw(state);
            }

            
        }

        /// <summary>
        /// Draws the things in this scene.
        /// </summary>
        public override void Draw(DrawState state)
        {
            
            // Pushed for the background and chips and popped at the end, so later drawables get
            // the previous camera back.
            state.Camera.Push(camera);

            background.Draw(state);
            // draw the chips that pass the cull test.

            foreach (StatsChip chip in _StatsGalleryChipList)
            {
                if (chip.CullTest(state))
                {
                    chip.Draw(state);
                }
            }

            state.Camera.Pop();
        }

        /// <summary>
        /// Updates the things.
        /// </summary>
        public override UpdateFrequency Update(UpdateState state)
        {
            background.Update(state);

            // the timer for successive zooms as a common counter feature, until both the
            // time elapse and zooming in or out happens.
            if (timeSinceLastChange < minimumTimeBetweenChanges)
            {
                // Stops counting once the limit is reached, so the value never grows without
                // bound.
                timeSinceLastChange += state.DeltaTimeSeconds;
            }

            if (galleryState == StatsGalleryState.PreparingToEnter)
            {
                // The first update leaves PreparingToEnter. Announces are raised only in
                // Gallering.
                galleryState = StatsGalleryState.Gallering;
            }
           
            CleanChipList();

            if (Core.AllowInput)
            {
                HandleInput(state);
            }

            // handle the exit of the gallery.
            // in the past here was animation possible, but we didn't use this.
            if (galleryState == StatsGalleryState.PreparingToExit)
            {
                // ExitGallery runs once here, because the state moves straight on to Exiting.
                ExitGallery();
                galleryState = StatsGalleryState.Exiting;
            }

            UpdateChipsSize(state);

            foreach (StatsChip chip in _StatsGalleryChipList)
            {
                chip.Update(state);
            }

            UpdateCamera(state);
            
            // announce!
            if (Core.GameStateManager.CurrentGameState == GameState.Play
                && (_statsAnnounce == null || _statsAnnounce.HasFadedOut)
                && galleryState == StatsGalleryState.Gallering)
            {

                // A new announce is raised only while playing, in Gallering, and with no announce
                // still showing.
                ShoutAnnounce();
            }


            return base.Update(state);
        }

        private void UpdateChipsSize(UpdateState state)
        {
            for (int i = 0; i < _StatsGalleryChipList.Count; i++)
            {
                Vector2 chipOffsetVector = Vector2.Zero;

                int loopOffset;
            
                float scaleActiveChip;

                if (i == mPoint.CurrentChipIdx
                    // only scale if we are in one of the two zooms with proper offset->
                    && (zoomDynamicState != ZoomDynamicState.ZoomingIn && (zoomStaticState == ZoomStaticState.WideLens
                    || zoomStaticState == ZoomStaticState.NearWideLens || zoomStaticState == ZoomStaticState.MiddleZoom)))
                {
                    // Only this scale reaches the chips. The current chip gets 1.3 times chipSize
                    // unless the camera is zooming in or sits at NearFullScreen or FullScreen.
                    // Every other chip gets exactly chipSize.
                    scaleActiveChip = 1.3f;
                }
                else
                {
                    scaleActiveChip = 1;
                }

                // vectors for offset
                Vector2 switchVisByOne = new Vector2(0.0f, 0.1f);
                Vector2 chipHorVertOffset = new Vector2(0.2f, 0.2f);

                // calculate circular array offset for chips.
                loopOffset = i - mPoint.offset + mPoint.CumulativeOffset;

                // Formular to offset chips
                chipOffsetVector = Vector2.Zero;

                //calculate horizontal offset for chips
                chipOffsetVector.X = switchVisByOne.X + loopOffset * (chipSize.X * 0.5f + chipHorVertOffset.X);

                // calculate vertical offset for chips.
                // 1) "1-" to revert number since OpenGl counts from bottom to top.
                // 2) - 0.5 and 0.5 to work out the rounding differences for even where int e = 1
                //    because 0.5f < 1 < 1.5f
                // 3) constant + ... to avoid the chip to overlap the hud.
                chipOffsetVector.Y = switchVisByOne.Y 
                    + (1 - Math.Abs(loopOffset % 2) - 0.5f) * (chipSize.Y + chipHorVertOffset.Y);

                // set scale
                Vector3 scaleActive = new Vector3(scaleActiveChip, scaleActiveChip, 1);

                // update chip size
                _StatsGalleryChipList[i].targetScale = chipSize * scaleActive;
            }
        }

        /// <summary>
        /// restores theme and cleans up pointer to current chip.
        /// </summary>
        private void ExitGallery()
        {
        
            HideAnnounce();
            Core.MatchManager.MatchFinished();
            // when we play from the gallery, we don't wnat to reset the theme.
            if(!Core.MatchManager.Configuration.PlayFromGallery)
            // reset the theme (if necessary)
                Core.GraphicsEngine.ColorTheme.SetTheme(previousTheme);
        }
        #endregion
        /// <summary>
        /// Removes chips that reached Disposable. Runs before input each frame, so the indices
        /// navigation uses match the list.
        /// </summary>
        private void CleanChipList()
        {
            // clean up dead chips to populate new ones.
            for (int i = 0; i < _StatsGalleryChipList.Count; i++)
            {
                if (_StatsGalleryChipList[i].ChipState == SChipStateEnum.Disposable)
                {
                    _StatsGalleryChipList.RemoveAt(i);
                    // A removed chip before mPoint.offset shifts every later chip down by one, so
                    // the offset follows to keep pointing at the same chip.
                    if (i < mPoint.offset)
                    {
                        mPoint.DecrementOffset();
                    }
                    // Steps back so the chip that moved into slot i is checked as well.
                    i--;
                    _chipsToRemove--;
                }
            }
        }

        #region Chip/ Media management
        private bool isNewMediaListWaiting()
        {
            return nextVisibleMediaList.Count > 0;
        }

        /// <summary>
        /// checks wether any chip is using content.
        /// </summary>
        private bool IsAnyChipUsingContent()
        {
            foreach (StatsChip chip in _StatsGalleryChipList)
            {
                if (chip.ChipState == SChipStateEnum.ApplyingContent
                    || chip.ChipState == SChipStateEnum.DisplayigContent
                    || chip.ChipState == SChipStateEnum.RemovingContent)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// create a chip and move it to its position at the end of the grid.
        /// </summary>
        private void CreateNewChip()
        {
            StatsChip gChip = new StatsChip(chipSize);

            // CropAndFlip
            gChip.SetTextureCoordinates(CubeMapFace.PositiveZ, cropOffset, cropSize);
            // EndCropAndFlip

            gChip.FadeIn();
            _StatsGalleryChipList.Add(gChip);
            // The index is taken after Add, so each chip's grid cell matches its list position and
            // the first chip gets cell 0.
            gChip.TargetPosition = GetGridPositionWithOffset(Vector3.Zero, _StatsGalleryChipList.Count - 1);
            gChip.WarpToPosition();
        }
        /// <summary>
        /// Fade out one chip and let it go away. Don't change it's mediaID - this will avoid
        /// unneeded Stop- and LoadContent() calls.
        /// </summary>
        private void RecycleChip(StatsChip gChip)
        {
            // CropAndFlip
            gChip.SetTextureCoordinates(CubeMapFace.PositiveZ, cropOffset, cropSize);
            // EndCropAndFlip

            gChip.RecycleChip();
        }

        private void RemoveChip(StatsChip gChip)
        {
            gChip.FadeOut();
        }

        /// <summary>
        /// Determines wether another chip list can be used.
        /// </summary>
        private void TrySwitchVisibleMediaList()
        {
            // we can only switch the list when all chips are fine with it, 
            // and passed on their contnet.
            if (!IsAnyChipUsingContent()
                // only if we got something in our pretty hands
                && isNewMediaListWaiting())
            {
                //put all pictures into it's dirty hands.
                visibleMediaList.Clear();
                // Copied before the pending list is cleared, so visibleMediaList keeps the
                // entries.
                visibleMediaList.AddRange(nextVisibleMediaList);
                nextVisibleMediaList.Clear();

                // pair grid positions and chips.
                foreach (KeyValuePair<int, uint> pair in _pairGridPosMediaID)
                {
                // tell chips to start their fading out/ fading in process (due to new textures).
                _pairGridPosStatsChip[pair.Key].MediaID = pair.Value;
                }
                // hmpf... tell everybody it, we still got alot of work to do.
                slideShowContentDirty = true;
                // Every key of _pairGridPosMediaID must also be in _pairGridPosStatsChip, or the
                // lookup above throws KeyNotFoundException. Resuming afterwards restarts the
                // current chip's movie if it has one.
                ResumeMedia();
            }
        }


        /// <summary>
        /// Calculates next offset for an array like [0..4]x[0..4] by a given
        /// int current. It's kinda smart
        /// </summary>
        private int GetGridOffset()
        {
            //1. calculate y-position (line)- [0; GridFormat.Y]
            //2. times format y- give me the whole offset
            //3. + p.offset to shift it to the first visible chip.
            return mPoint.offset + _gridFormat.Y * ((mPoint.CurrentChipIdx - mPoint.offset) / _gridFormat.Y);

        }

        /// <summary>
        /// Keys are positions in nextVisibleMediaList, starting at 0. An empty pending list gives
        /// an empty map.
        /// </summary>
        private Dictionary<int, uint> GetGridOrderList()
        {
            // map ID with chips.
            Dictionary<int, uint> result = new Dictionary<int, uint>();
            for (int i = 0; i < nextVisibleMediaList.Count; i++)
            {
                result.Add(i, nextVisibleMediaList[i]);
            }

            
            return result;
        }

        /// <summary>
        /// calculates the position of a chip in a grid, that has x rows and y chips.
        /// 
        /// with storing only a single int, even if there are way more chips, we can
        /// store the columns beyond gridformat.y as well!
        /// top left corner is delta(0,0).
        /// </summary>
        /// <param name="chipID">chip number.</param>
        /// <returns>position inside the grid.</returns>
        private Vector3 GetGridPositionWithOffset(Vector3 offsetPos, int chipID)
        {
            Vector3 result;
            // Chips fill columns top to bottom, with _gridFormat.Y chips per column. With 3 rows,
            // chip 7 sits in column 2, row 1, giving X 2.8 and Y 0.9 - 0.7 = 0.2. Rows land at
            // 0.9, 0.2 and -0.5.
            Point arrayPos = new Point(chipID / _gridFormat.Y, chipID % _gridFormat.Y);
            // straight up copy the z position.
            offsetPos.Y = 0;
            // offsetPos.Y was zeroed above, so only its X and Z shift the cell.
            result = offsetPos + new Vector3(arrayPos.X * 1.4f, 0.9f - arrayPos.Y * 0.7f, 0);
            return result;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// correctly dispose the chips, their providers and any movie media.
        /// </summary>
        public override void Dispose()
        {
            foreach (MediaProvider2D v in mediaProviderList)
            {
                v.Dispose();
            
            }
            foreach (MediaProvider2D m in movieMediaProviderList)
            {
                m.Dispose();
            }

            background.Dispose();
            slideShow.Dispose();

        }
        #endregion

        #region camera behavriour

        void UpdateCamera(UpdateState state)
        {

            // Time since the last rearm. Divided by zoomDuration and clamped, it runs from 0 to 1
            // over 2 seconds; for example, 0.5 s in gives 0.25 before the curve reshapes it.
            cameraTimeSpent += state.DeltaTimeSeconds;

            // between 0 and 1
            float zoomPercentage = MathHelper.Clamp(cameraTimeSpent / zoomDuration, 0, 1);
            // use curve to fancify the currentPos
            zoomPercentage = cameraCurve.Evaluate(zoomPercentage);

            
            // Only X is adjusted in this branch. The change in the look-at target is added to both
            // the last and the current camera X, so the camera keeps its distance to the target
            // instead of sliding across the jump. Y and Z are not blended here.
            if (avoidOverflow)
            {
                Vector3 cameraTempTarget = _cameraTargetLookAt;

                SetCameraTargets(ref _cameraTargetPos, ref _cameraTargetLookAt);

                // how much did the targetLook at change?
                float delta = _cameraTargetLookAt.X - cameraTempTarget.X;

                // don't override target properties, since we want the target between 0 and 14.
                // However, the current position should of course be rewind.
                cameraLastLookAt.X += delta;
                cameraCurrentLookAt.X += delta;
                cameraLastPos.X += delta;
                cameraCurrentPos.X += delta;
            }
            else
            {
                // apply new target
                SetCameraTargets(ref _cameraTargetPos, ref _cameraTargetLookAt);

                Vector2 vector2CurPos = new Vector2(cameraLastPos.Y, cameraLastPos.Z);
                Vector2 vector2TgtPos = new Vector2(_cameraTargetPos.Y, _cameraTargetPos.Z);

                Vector2 vector2InterPos;
                Vector2.SmoothStep(ref vector2CurPos, ref vector2TgtPos,
                    zoomPercentage, out vector2InterPos);

                // we want similar results for look at as well
                Vector2 vector2CurLookAt = new Vector2(cameraLastLookAt.Y, cameraLastLookAt.Z);
                Vector2 vector2TgtLookAt = new Vector2(_cameraTargetLookAt.Y, _cameraTargetLookAt.Z);

                Vector2 vector2InterLookAt;

                Vector2.SmoothStep(ref vector2CurLookAt, ref vector2TgtLookAt,
                    zoomPercentage, out vector2InterLookAt);

                float interX = 0.5f;

                // X is not blended over zoomDuration. Instead it chases the target every frame.
                // MathHelper.SmoothStep clamps the amount to [0, 1], so at 60 fps the amount is 13
                // / 60 ≈ 0.217, which closes about 12% of the remaining gap per frame. At 13 fps
                // or slower the amount reaches 1 and X snaps straight to the target.
                interX = MathHelper.SmoothStep(cameraCurrentPos.X, _cameraTargetPos.X,
                    translationSpeed * state.DeltaTimeSeconds);
                float interXLookAt = MathHelper.SmoothStep(cameraCurrentLookAt.X, _cameraTargetLookAt.X,
                   translationSpeed * state.DeltaTimeSeconds);

                cameraCurrentPos = new Vector3(interX, vector2InterPos.X, vector2InterPos.Y);
                cameraCurrentLookAt = new Vector3(interXLookAt, vector2InterLookAt.X,
                    vector2InterLookAt.Y);
            }

            

            camera.LookAt(cameraCurrentLookAt, cameraCurrentPos, cameraUp);

            UpdateCameraZoomState();
        }

        /// <summary>
        /// Derives both zoom states from the camera Z and the target percentage. Only Z counts as
        /// zooming, so a purely sideways slide leaves the dynamic state Stopped.
        /// </summary>
        private void UpdateCameraZoomState()
        {
            // if the camera is still travelling, MathHelper.Distance give a value
            // greater than zero.
            bool isZooming = MathHelper.Distance(cameraCurrentPos.Z, _cameraTargetPos.Z) > camDeltaAcceptance;

            // wantNear holds when the target is the away percentage, and wantWide when it is the
            // closeup percentage. So wantWide is what selects ZoomingIn and the resting FullScreen
            // state below.
            bool wantNear = MathHelper.Distance(targetVisibleChipPercentage, awayVisibleChipPercent) < camDeltaAcceptance;
            bool wantWide = MathHelper.Distance(targetVisibleChipPercentage, nearVisibleChipPercent) < camDeltaAcceptance;


            if (isZooming)
            {
                zoomDynamicState = wantWide ? ZoomDynamicState.ZoomingIn
                    : ZoomDynamicState.ZoomingOut;
            }
            else
            {
                zoomDynamicState = ZoomDynamicState.Stopped;
            }

            // The bands are fractions of the default camera Z. With a default Z of 10, a Z above 7
            // is NearWideLens, above 4 is MiddleZoom, and anything closer is NearFullScreen.
            if (isZooming)
            {
                // we have two close views- wide and full-screen. As long as we are not
                // in the full-screen view, we are in the middle.

                // our end lens is in the middle (assumed 0.7 - kinda arbitrary) so this
                // should work more likely. Still close enough to look good,
                if (cameraCurrentPos.Z > 0.7F * cameraDefaultPos.Z)
                {
                    zoomStaticState = ZoomStaticState.NearWideLens;
                }
                else if (cameraCurrentPos.Z > 0.4F * cameraDefaultPos.Z)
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
                // just keep current zoom state.
                zoomStaticState = wantWide ? ZoomStaticState.FullScreen :
                    ZoomStaticState.WideLens;
            }
            
        }

        /// <summary>
        /// Fills the camera position and look-at target for the current chip. Requires a non-empty
        /// chip list and mPoint.CurrentChipIdx inside it. Z is the larger of the distances needed
        /// to fit the scaled chip vertically and horizontally, plus the chip's Z position and half
        /// its Z scale. Example: with percentage 5.5 and chipSize.Y 1, verticalDistance is 2.75
        /// before division by the FOV tangent.
        /// </summary>
        private void SetCameraTargets(ref Vector3 targetPos, ref Vector3 targetLookAt)
        {
            
            // vertical distance = half of chip size, but times target visible percentage while wide lens is
            // active.
            float verticalDistance = targetVisibleChipPercentage * chipSize.Y / 2;
            // then transform it into the the same unit the camera positions do (negativ: left hand coordinate system).
            // same for horizontal distance, but beware: we have more chips horizontally.
            float distance = Math.Abs(verticalDistance / camera.Projection.GetVerticalFovTangent());
                
            // horizontal distance- similar situations
            float horizontalDistance = targetVisibleChipPercentage * chipSize.X / 2;
            float distanceX = Math.Abs(horizontalDistance / camera.Projection.GetHorizontalFovTangent());

            // should always be enough to display the chip fully.
            targetPos.Z = MathHelper.Max(distanceX, distance);

            // only move if we are actually zooming. Otehrwise: stay in place.
            // since we are at the gallery-screen, this only happens when we are
            // zooming in or out for either FullScreen and WideLens.
            targetPos.Z += _StatsGalleryChipList[mPoint.CurrentChipIdx].Position.Z +
                _StatsGalleryChipList[mPoint.CurrentChipIdx].Scale.Z / 2F;
       

            // visible area is now correctly configured to hold our chip. Now we want to either
            // - move the camera left and right.
            // - stay in the middle and only zoom at full perspective.

            // are we in wide lens mode? (or ZoomingOut)
            // the positoin should be defined by our active chip, then.
            if (zoomDynamicState == ZoomDynamicState.ZoomingIn
                || zoomStaticState == ZoomStaticState.FullScreen)
            {
                // go to the actual chip position.
                targetPos.X = _StatsGalleryChipList[mPoint.CurrentChipIdx].Position.X;
                targetPos.Y = _StatsGalleryChipList[mPoint.CurrentChipIdx].Position.Y;
                
                // look center of the chip
                targetLookAt = _StatsGalleryChipList[mPoint.CurrentChipIdx].Position;
            }
            else
            {
                // let the camera slide horizontally, go center.
                targetPos.X = _StatsGalleryChipList[mPoint.CurrentChipIdx].Position.X;
                // Otherwise only X follows the chip. Height stays at the default, the look-at
                // height at zero, and targetLookAt.Z is left unchanged.
                targetPos.Y = cameraDefaultPos.Y;

                // follow the chip horizontally, but keep looking at height zero.
                targetLookAt.X = _StatsGalleryChipList[mPoint.CurrentChipIdx].Position.X;
                targetLookAt.Y = 0F;
            }
            
        }
        /// <summary> 
        /// Set the camera parameters to defaults and let it point off angle at the chips.
        /// </summary>
        private void InitializeCamera()
        {
            
            // Must run before SetCameraTargets below. targetVisibleChipPercentage starts at 0,
            // which would leave only the chip depth as the camera distance.
            CamAway();
            // derived from:
            // http://forums.create.msdn.com/forums/p/60647/391762.aspx

            // PI / 4 (normal view), 0.01-100 (render/ clipping distance)
            // width / height for aspect ratio.
            Projection project = new Projection(MathHelper.PiOver4, 0.01F, 100, 1.7777778F);

            // pass projection onto the camera.
            camera = new Camera3D(project);

            // protect projection from zero-divisions and so on.
            if (_StatsGalleryChipList.Count > 0)
            {
                // SetCameraTargets reads camera.Projection and the current chip, so the camera and
                // at least one chip must exist first. Its sideways branch copies
                // cameraDefaultPos.Y into itself, and that value is still zero at this point.
                SetCameraTargets(ref cameraDefaultPos, ref cameraDefaultLookAt);

                cameraLastPos = cameraDefaultPos;
                cameraCurrentPos = cameraDefaultPos;
                _cameraTargetPos = cameraDefaultPos;

                cameraLastLookAt = cameraDefaultLookAt;
                cameraCurrentLookAt = cameraDefaultLookAt;
                _cameraTargetLookAt = cameraDefaultLookAt;

                camera.LookAt(cameraCurrentLookAt, cameraCurrentPos, Vector3.UnitY);
            }

            // no content load before initialize.
            if (cameraCurve == null)
            {
                // Replaced only when LoadContent has not set a curve, so a loaded curve is kept.
                cameraCurve = new Curve();
             }
            
        }
        #endregion

        #region Input etc
        private void HandleInput(UpdateState state)
        {
            if (!Core.AllowInput) return;

            PlayerIndex pIndex = Core.MenuManager.CurrentScreen.activePlayer.PlayerIndex;
            Xen.Input.State.InputState input = state.PlayerInput[pIndex].InputState;

            if (input.Buttons.B.OnPressed)
            {
                InputCancel();
            }

            int currentRow;

            if (!isGalleryEmpty)
            {
                // Index relative to mPoint.offset. currentRow / _gridFormat.Y is the column and
                // currentRow % _gridFormat.Y is the row.
                currentRow = mPoint.CurrentChipIdx - mPoint.offset;

                // the curretnRow is a simple value, nothing more. If several values are possible
                // for a certain row, the smaller one is returned.


                if (input.Buttons.DpadLeft.OnPressedRepeats(0.4F, 0.5F)
                    || input.Buttons.LeftStickLeft.OnPressedRepeats(0.4F, 0.5F))
                {
                    // Left is allowed only outside the first column. In FullScreen it steps one
                    // chip, otherwise a whole column.
                    if (currentRow - _gridFormat.Y >= 0)
                    {
                        if (zoomStaticState == ZoomStaticState.FullScreen)
                        {
                            SelectPreviousChip(1);
                        }
                        else
                        {
                            SelectPreviousChip(_gridFormat.Y);

                        }
                        Core.SoundEngine.PlaySound("MenuLeft");
                    }
                    
                }

                if (input.Buttons.DpadRight.OnPressedRepeats(0.4F, 0.5F)
                    || input.Buttons.LeftStickRight.OnPressedRepeats(0.4F, 0.5F))
                {
                    // Right is allowed only if the index one column further is still below the
                    // chip count.
                    if (currentRow + _gridFormat.Y < _StatsGalleryChipList.Count)
                    {
                        if (zoomStaticState == ZoomStaticState.FullScreen)
                        {
                            SelectNextChip(1);
                        }
                        else
                        {
                            SelectNextChip(_gridFormat.Y);
                        }
                        Core.SoundEngine.PlaySound("MenuRight");
                    }
                    
                }

                if (input.Buttons.DpadUp.OnPressedRepeats(0.4F, 0.5F)
                    || input.Buttons.LeftStickUp.OnPressedRepeats(0.4F, 0.5F))
                {
                    // Up is allowed only when not in the top row of a column.
                    if (currentRow % _gridFormat.Y != 0
                        && currentRow != 0)
                    {
                        SelectPreviousChip(1);
                        Core.SoundEngine.PlaySound("MenuUp");
                    }
                    
                }

                if (input.Buttons.DpadDown.OnPressedRepeats(0.4F, 0.5F)
                    || input.Buttons.LeftStickDown.OnPressedRepeats(0.4F, 0.5F))
                {
                    // Down is allowed only when not in the bottom row and not on the last chip.
                    // With 3 rows and 8 chips, index 7 cannot move down.
                    if ((currentRow + 1) % _gridFormat.Y != 0
                        && currentRow + 1 != _StatsGalleryChipList.Count)
                    {
                        SelectNextChip(1);
                        Core.SoundEngine.PlaySound("MenuDown");
                    }
                    
                }

                // open the options.
                if (input.Buttons.Y.OnPressed)
                {
                    // Hidden first. Update only raises a new announce while the game state is
                    // Play.
                    HideAnnounce();
                    Core.MatchManager.PauseMatchToOptions();
                }
            }
        }

        private void ShoutAnnounce()
        {
            if (_statsAnnounce == null || _statsAnnounce.HasFadedOut)
            {
                string announceString = GetChipDescription(mPoint.CurrentChipIdx);

                _statsAnnounce = new HudAnnounce(new HudAnnounceConfig { 
                    AnnounceText = announceString, AnnounceType = AnnounceType.Stats});

                Core.GlobalManager.AddGameObject(_statsAnnounce);
            }
        }


        private void HideAnnounce()
        {
            if (_statsAnnounce != null)
            {
                _statsAnnounce.ForceFadeOut();
                // Cleared after the forced fade, so Update can raise a fresh announce on the next
                // Gallering frame during Play.
                _statsAnnounce = null;
            }
        }

        private void UpdateAnnounceText()
        {
            List<Achievements.MyAchievement> achievs = Core.MenuManager.ActivePlayer.Achievements.Achievements;
            string announceString = GetChipDescription(mPoint.CurrentChipIdx);
            if (_statsAnnounce != null)
                _statsAnnounce.SetText(announceString);
        }

        /// <summary>
        /// Example: with 10 stats, index 12 maps to achievement 2.
        /// </summary>
        private string GetChipImageName(int index)
        {
            if (index < StatsInfo.StatsList.Count)
                return StatsInfo.StatsList[index].GetImageName();

            int achievInd = index - StatsInfo.StatsList.Count;

            var achievs = Core.MenuManager.ActivePlayer.Achievements.Achievements;

            // CheckDone runs before IsDone is read, so the image reflects the current scores.
            // GetChipDescription reads IsDone without calling it.
            achievs[achievInd].CheckDone(Core.MenuManager.ActivePlayer.ScoreInformation);
            if (achievs[achievInd].IsDone)
            {
                return _achievmentsImageNameList[achievInd];
            }
            else return _achievmentNotDoneImageName;
        }
        private string GetChipDescription(int index)
        {
            if (index < StatsInfo.StatsList.Count)
                return StatsInfo.StatsList[index].GetDescription(Core.MenuManager.ActivePlayer);

            int achievInd = index - StatsInfo.StatsList.Count;
            var achievs = Core.MenuManager.ActivePlayer.Achievements.Achievements;

            if (achievs[achievInd].IsDone)
            {
                return achievs[achievInd].Title + ": " + achievs[achievInd].Description;
            }
            else return achievs[achievInd].Title;


        }
        private void InputCancel()
        {
            // present the screen
            galleryState = StatsGalleryState.PreparingToExit;
            Core.SoundEngine.PlaySound("MenuCancel");
        }

        #region Select

        private void SelectNextChip(int nJump)
        {

            // No navigation while zooming in, so the camera target stays fixed for the whole zoom.
            if (zoomDynamicState == ZoomDynamicState.ZoomingIn)
            {
                return;
            }
            
            //  only allow one zoom in one direction at a time in FullScreen mode.
            if (zoomStaticState == ZoomStaticState.FullScreen
                && timeSinceLastChange < minimumTimeBetweenChanges)
            {
                return;
            }


            // counter for our flood-shouts
            timeSinceLastChange = 0;

            // All movies are paused and the current chip's movie is resumed after every single
            // step, so after the loop only the final chip's movie plays.
            for (int i = 0; i < nJump; i++)
            {
                // stop old media
                PauseMedia();

                // move our pointer
                mPoint.Next();

                // play new media
                ResumeMedia();
            }

            // In FullScreen the Y/Z blend is not restarted; only X chases the new target.
            if (zoomStaticState != ZoomStaticState.FullScreen)
            {
                // camera is allowed to slide again.
                RearmCamera();
            }

           

            // chips can work their magic and can update their textures.
            //start current slideshow
            slideShowContentDirty = true;
            slideShowTimer = 0;

            // update announce
            UpdateAnnounceText();
        }

        /// <summary>
        /// Mirror of SelectNextChip, stepping backwards, with the same zoom and FullScreen
        /// rate-limit guards.
        /// </summary>
        private void SelectPreviousChip(int nJump)
        {
            if (zoomDynamicState == ZoomDynamicState.ZoomingIn)
            {
                return;
            }
            // only allow one zoom in one direction at a time in FullScreen mode.
            if ((zoomStaticState == ZoomStaticState.FullScreen
                && timeSinceLastChange < minimumTimeBetweenChanges))
            {
                return;
            }

            timeSinceLastChange = 0;

            for (int i = 0; i < nJump; i++)
            {
                // stop old media
                PauseMedia();

                // move our pointer
                mPoint.Previous();

                // play new media
                ResumeMedia();
            }
            

            if (zoomStaticState != ZoomStaticState.FullScreen)
            {
                // camera is allowed to slide again.
                RearmCamera();
            }


            // update the values of all chip that are near.
            // this might be not necessary, but looks really good. 
            slideShowContentDirty = true;
            slideShowTimer = 0;
            
            // update announce
            UpdateAnnounceText();
        }
        #endregion
        #region Camera- behaviour
        /// <summary>
        /// Restarts the timed Y/Z blend. Resetting cameraTimeSpent makes zoomPercentage start at 0
        /// again, and taking the current pose as the start point keeps the camera from jumping.
        /// </summary>
        private void RearmCamera()
        {
            cameraTimeSpent = 0;

            // move camera along
            cameraLastPos = cameraCurrentPos;
            cameraLastLookAt = cameraCurrentLookAt;
        }

        #region camera state
        /// <summary>
        /// sets the camera to very away/ WideLens.Don't reset position if we
        /// are at this lens already.
        /// </summary>
        private void CamAway()
        {
            // An exact comparison works because the field is only ever assigned from these two
            // fields. Re-selecting the current lens leaves the running blend untouched.
            if (targetVisibleChipPercentage != awayVisibleChipPercent)
            {
                targetVisibleChipPercentage = awayVisibleChipPercent;
                RearmCamera();
            }
        }

        private void CamCloseup()
        {
            // see reasons for CamAway.
            // avoid refocusing, otherwise the camera movement would start anew.
            if (targetVisibleChipPercentage != nearVisibleChipPercent)
            {
                targetVisibleChipPercentage = nearVisibleChipPercent;

                RearmCamera();
            }
        }
        #endregion
        #endregion


        #region media handling
        /// <summary>
        /// Resumes only a movie paired with the current chip's media ID. Chips without one are left
        /// alone.
        /// </summary>
        private void ResumeMedia()
        {


            // another media provider within relation key?
            uint mediaID = _StatsGalleryChipList[mPoint.CurrentChipIdx].MediaID;
            if (pairedMovieWithMediaID.ContainsKey(mediaID))
            {
                pairedMovieWithMediaID[mediaID].Resume();
            }
        }

        private void PauseMedia()
        {
            // pause all movie media providers.
            foreach (KeyValuePair<uint, MediaProvider2D> pair in pairedMovieWithMediaID)
            {
                pair.Value.Pause();
            }
        }
        #endregion
        #endregion
    }
}
