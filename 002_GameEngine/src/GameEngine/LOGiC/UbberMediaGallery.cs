/*
 * Runs a horizontally scrolling 3D gallery of pictures and videos. Each accessible media ID gets a
 * chip laid out along X, the camera sits on the Z axis in front of the selected chip, and the
 * player scrolls, changes theme, zooms in or leaves. A theme change first fills
 * nextVisibleMediaList and fades or recycles chips. The new list replaces visibleMediaList only
 * once no chip holds content, and then media IDs are written onto chips from the pointer's offset.
 * Each Update pairs the chips around the selection with MediaProvider2D instances: one fixed
 * provider per video, plus a small pool of picture providers that are re-pointed with ChangeMedia.
 * Camera distance eases over three seconds between a far and a close-up framing, and the close-up
 * mode is exposed through the static GalleryFullScreen flag.
 */
namespace GameEngine.LOGiC
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using global::GameEngine.GlobalComponents;
    using Xen;
    using Xen.Camera;
    using Xen.Input.State;
    using Xen.Graphics;
    using global::GameEngine.LOGiC.Gallery;

    public class UbberMediaGallery : GameObjectDrawable
    {
        // VARIABLES =======================================================================================
        public static bool GalleryFullScreen = false;
        /// <summary>
        /// Moves one way through the states: PreparingToEnter for the first Update only, then
        /// Gallering while browsing, then PreparingToExit after B is pressed, then Exiting once
        /// ExitGallery has run.
        /// </summary>
        private UbberGalleryState galleryState;
        /// <summary>
        /// Color theme that was active before the gallery opened; ShoutThemeAnnounce changes the
        /// global theme, and ExitGallery puts this one back.
        /// </summary>
        private MediaTheme previousTheme;
        private FancyBackground background;

        /// <summary>
        /// Kept only so the next announce, or the exit, can force the current one to fade out; null
        /// until the first one is shown.
        /// </summary>
        private HudAnnounce mediaInfoAnnounce;
        private HudAnnounce themeAnnounce;
        // Camera
        private Camera3D camera;
        // Gallery chips
        private List<GalleryChip> galleryChipList;
        // List of the medias which are accessible
        private List<uint> accessibleMediaList; // This is a copy of the list sent to the constructor. I need it further to know all the media available
        /// <summary>
        /// Filled from nextVisibleMediaList in TryToSwitchToNextVisibleMediaList; entry i belongs
        /// to chip mPoint.offset + i.
        /// </summary>
        private List<uint> visibleMediaList; // This is the list which contains the media currently visible
        /// <summary>
        /// A non-empty list means a switch is pending; while it is, UpdateMediaProviders gives no
        /// content to waiting chips.
        /// </summary>
        private List<uint> nextVisibleMediaList; // This is the list of the medias which will be visible after the transition phase
        // MediaProvider2D
        private List<MediaProvider2D> movieMediaProviderList;
        /// <summary>
        /// Holds one provider per accessible video first, then the picture pool, so loops over this
        /// list already reach the video providers.
        /// </summary>
        private List<MediaProvider2D> mediaProviderList;
        /// <summary>
        /// Oddness keeps the provider window symmetric: with 5, UpdateMediaProviders uses offsets
        /// -2 to 2, while an even count such as 4 would give -1 to 2.
        /// </summary>
        private readonly int numTotalPictureMediaProviders = 5; // This needs to be odd
        private Dictionary<uint, MediaProvider2D> pairedMediaProviderWithMediaID;
        /// <summary>
        /// Rebuilt from scratch on each UpdateMediaProviders call; its pairs decide which chips get
        /// a texture that frame.
        /// </summary>
        private Dictionary<GalleryChip, MediaProvider2D> mediaPairsInUse; // This makes sure a provider is not seleceted twice
        private List<MediaProvider2D> nonUsedMediaProvider;
        /// <summary>
        /// Video providers keyed by media ID; PauseMedia and ResumeMedia act only on these.
        /// </summary>
        private Dictionary<uint, MediaProvider2D> pairedMovieWithMediaID;
        private int numTotalMediaProviders;
        // GalleryChip positions
        private readonly Vector3 chipSize = new Vector3(1.6f, 0.9f, 0.05f);
        private Vector2 desiredTextSize;
        private MediaPointer mPoint;
        /// <summary>
        /// Framing mode, holding camAway or camNear after the constructor; getZDistance treats it
        /// as how many chip heights and widths fit on screen, so 6 frames about six chips.
        /// </summary>
        private float visibleChipPercentage;
        private readonly float camAway = 6f; // That should be exactly 6
        /// <summary>
        /// Just under one chip, so the close-up shows slightly less than the selected chip; values
        /// at or below this set GalleryFullScreen.
        /// </summary>
        private readonly float camNear = 0.999f;
        /// <summary>
        /// Maps normalized transition time 0..1 to the easing factor passed into SmoothStep;
        /// replaced by the loaded asset in LoadContent.
        /// </summary>
        private Curve cameraCurve; // Curve to control the timings based on distances
        /// <summary>
        /// Together with cropSize this selects the whole texture, from (0,0) to (1,1), for the chip
        /// face.
        /// </summary>
        private Vector2 cropOffset = Vector2.Zero;
        private Vector2 cropSize = Vector2.One;
        private List<GalleryChip> coveredChips;
        private int theme = (int)MediaTheme.Random;
        /// <summary>
        /// Seconds since the last framing change; CamAway and CamCloseup reset it to restart the
        /// transition.
        /// </summary>
        private float timeSpent = 0f;
        /// <summary>
        /// Current camera distance from the selected chip's front face, recomputed every Update and
        /// used in Draw.
        /// </summary>
        private float camPos;
        /// <summary>
        /// Distance at which the current transition started.
        /// </summary>
        private float lastCamPos;
        private float targetCamPos;
        /// <summary>
        /// Startup timer: media stays paused while this is under 3 seconds, then it is set to 1900
        /// so the block in Update never runs again.
        /// </summary>
        private float tmp = 0f;
        // ====================================================================================================

        private enum UbberGalleryState { PreparingToEnter, Gallering, PreparingToExit, Exiting };

        /// <summary>
        /// Order matters here. mediaProviderList must exist before createMovieMediaProvider appends
        /// the video providers to it. The first media list then goes through the same fade, switch
        /// and pairing steps that Update uses, so chips carry media IDs before the first frame.
        /// </summary>
        public UbberMediaGallery(List<uint> ReviewMediaList)
        {
            this.background = new FancyBackground(Core.GameEngine.Content);
            background.useAutoOffset = true;

            this.previousTheme = Core.GraphicsEngine.ColorTheme.CurrentTheme;
            this.galleryState = UbberGalleryState.PreparingToEnter;

            // Here the camera values are set
            this.CamAway();

            // Must be set before createMovieMediaProvider and SetCriteriousNextVisibleMediaList,
            // which both read it.
            this.accessibleMediaList = ReviewMediaList;
            this.mPoint = new MediaPointer(0, ReviewMediaList.Count);
            this.desiredTextSize = Core.GraphicsEngine.ScreenSize;

            // Overrides the lastCamPos that CamAway just copied from camPos, which is still 0, so
            // the first transition starts at distance 6 instead of 0.
            lastCamPos = camAway;
            targetCamPos = camAway;

            // 45-degree field of view with a 16:9 aspect ratio (1.7777778); the camera is re-aimed
            // in every Draw.
            this.camera = new Camera3D(new Projection(MathHelper.PiOver4, 0.01f, 100f, 1.7777778f));
            this.camera.LookAt(Vector3.Zero, new Vector3(0, 0, camAway), Vector3.UnitY);

            // Placeholder until SynchronousLoadContent below calls LoadContent and replaces it
            // with the loaded curve.
            this.cameraCurve = new Curve();

            // Creation of required objects
            this.galleryChipList = new List<GalleryChip>(ReviewMediaList.Count);
            this.visibleMediaList = new List<uint>();
            this.nextVisibleMediaList = new List<uint>();
            this.pairedMediaProviderWithMediaID = new Dictionary<uint, MediaProvider2D>();
            this.nonUsedMediaProvider = new List<MediaProvider2D>();

            this.mediaProviderList = new List<MediaProvider2D>(numTotalPictureMediaProviders);
            createMovieMediaProvider();

            // The picture pool, which UpdateMediaProviders re-points at chips with ChangeMedia.
            for (int i = 0; i < this.numTotalPictureMediaProviders; i++)
            {
                this.mediaProviderList.Add(new MediaProvider2D(Core.GameEngine.Content, true));
            }

            this.coveredChips = new List<GalleryChip>(numTotalPictureMediaProviders);
            this.numTotalMediaProviders = this.numTotalPictureMediaProviders + this.movieMediaProviderList.Count;
            this.mediaPairsInUse = new Dictionary<GalleryChip, MediaProvider2D>(numTotalMediaProviders);
            
            // Look at following line, you just gotta extend the list of content type based on your needs
            List<MediaType> mediatype = new List<MediaType>(); mediatype.Add(MediaType.Video); mediatype.Add(MediaType.Picture);
            // Random accepts every theme, so this first list holds every accessible video and
            // picture.
            this.SetCriteriousNextVisibleMediaList(MediaTheme.Random, mediatype);
            this.FadeChipsBasedOnNextVisibleMediaList();
            this.TryToSwitchToNextVisibleMediaList();
            this.UpdateMediaProviders();

            // Keeps every video paused at start; the startup timer in Update resumes the selected
            // one after three seconds.
            this.PauseMedia();

            // Loads the camera curve now, before the first Update evaluates it.
            Core.LoaderManager.SynchronousLoadContent(this, Core.GameEngine.Content);
        }

        public override void LoadContent(ContentState state)
        {
            cameraCurve = state.Load<Curve>("Menus\\GalleryCameraSpeed");
        }

        /// <summary>
        /// Creates one provider per accessible video, bound to that media, and registers it in both
        /// provider lists and in the ID lookup. A media ID listed twice would make the dictionary
        /// Add throw.
        /// </summary>
        private void createMovieMediaProvider()
        {
            this.pairedMovieWithMediaID = new Dictionary<uint, MediaProvider2D>();
            this.movieMediaProviderList = new List<MediaProvider2D>();

            MediaProvider2D tmp;
            foreach (uint id in this.accessibleMediaList)
            {
                if (MediaProvider.GetMediaContentDescription(id).Type == MediaType.Video)
                {
                    tmp = new MediaProvider2D(id, Core.GameEngine.Content, false);
                    this.mediaProviderList.Add(tmp);
                    this.movieMediaProviderList.Add(tmp);
                    this.pairedMovieWithMediaID.Add(id, tmp);
                }
            }
        }

        /// <summary>
        /// Prepares the background, the providers and every chip for the frame before Draw.
        /// </summary>
        public override void PreDraw(FrameState state)
        {
            this.background.PreDraw(state);

            MediaProvider2D tmp;
            foreach (MediaProvider2D mediaProvider in mediaProviderList)
            {
                tmp = mediaProvider; // Copy of the iteration variable
                tmp.PreDraw(state);
            }
            foreach (MediaProvider2D mediaProvider in movieMediaProviderList)
            {
                tmp = mediaProvider;
                tmp.PreDraw(state);
            }
            foreach (GalleryChip chip in galleryChipList)
            {
                chip.PreDraw(state);
            }
        }

        public override void Draw(DrawState state)
        {
            this.background.Draw(state);

            // Distance is measured from the selected chip's front face: its Z position plus half
            // its depth (0.025 for the 0.05-deep chip) plus camPos.
            float z = camPos + galleryChipList[mPoint.CurrentChipIdx].Position.Z + galleryChipList[mPoint.CurrentChipIdx].Scale.Z / 2;

            // Looking at the origin frames the selected chip because SetTargetSizeAndPosition
            // gives that chip target X = 0.
            this.camera.LookAt(Vector3.Zero, new Vector3(0, 0, z), Vector3.UnitY);
            state.Camera.Push(camera);

            foreach (GalleryChip chip in galleryChipList)
            {
                if(chip.CullTest(state))
                    chip.Draw(state);
            }

            state.Camera.Pop();

        }

        /// <summary>
        /// Per-frame order: remove disposed chips, read input, move the camera, switch lists and
        /// pair providers, lay out chips, check for exit, then update chips.
        /// </summary>
        public override UpdateFrequency Update(UpdateState state)
        {
            this.background.Update(state);

            // Runs once: the first Update shows the all-themes announce and enters browsing.
            if (this.galleryState == UbberGalleryState.PreparingToEnter)
            {
                this.ShoutThemeAnnounce(MediaTheme.Random);
                this.galleryState = UbberGalleryState.Gallering;
            }

            // Runs first so that mPoint.offset already reflects removed chips before input and
            // pairing use it.
            this.CleanChipList();

            if (Core.AllowInput)
            {
                this.handleInput(state);
            }

            UpdateCameraPosition(state);

            if (this.galleryState == UbberGalleryState.Gallering)
            {
                // Switching before pairing lets chips that just received media IDs get providers
                // in the same frame.
                this.TryToSwitchToNextVisibleMediaList();
                this.UpdateMediaProviders();
            }

            this.SetTargetSizeAndPosition(state);

            // Exit can wait several frames, until every provider reports its load complete;
            // Exiting is never left, so ExitGallery runs once.
            if (this.galleryState == UbberGalleryState.PreparingToExit && this.allLoadsCompleted())
            {
                this.ExitGallery();
                this.galleryState = UbberGalleryState.Exiting;
            }

            foreach (GalleryChip c in this.galleryChipList)
            {
                c.Update(state);
            }

            // Example: at 60 frames per second tmp passes 3 after about 180 frames. Until then
            // every video is paused each frame. After that the selected one resumes once and tmp
            // jumps to 1900, which is above 950, so neither branch runs again.
            if (tmp < 3)
            {
                tmp += state.DeltaTimeSeconds;
                PauseMedia();
            }
            else if(tmp<950)
            {
                ResumeMedia();
                tmp = 1900;
            }

            return base.Update(state);
        }

        /// <summary>
        /// Retargets every frame and eases from lastCamPos over 3 seconds. Example: 1.5 s after a
        /// framing change, timeSpent / 3 is 0.5, which the curve reshapes before SmoothStep
        /// interpolates.
        /// </summary>
        private void UpdateCameraPosition(UpdateState state)
        {
            targetCamPos = getZDistance();

            timeSpent += state.DeltaTimeSeconds;
            float timeClamped = MathHelper.Clamp(timeSpent / 3, 0.0f, 1.0f);
            timeClamped = cameraCurve.Evaluate(timeClamped);
            camPos = MathHelper.SmoothStep(lastCamPos, targetCamPos, timeClamped);

            // And here we set the value of the static boolean defined within this class
            if (visibleChipPercentage <= camNear)
                GalleryFullScreen = true;
            else
                GalleryFullScreen = false;
        }

        /// <summary>
        /// Scans all providers without stopping early; returns true only if each reports loading
        /// complete, and also returns true when both lists are empty.
        /// </summary>
        private bool allLoadsCompleted()
        {
            bool isLoaded = true;

            MediaProvider2D tmp;
            foreach (MediaProvider2D media in movieMediaProviderList)
            {
                tmp = media;
                if (!tmp.isLoadingComplete())
                    isLoaded = false;
            }
            foreach (MediaProvider2D media in mediaProviderList)
            {
                tmp = media;
                if (!tmp.isLoadingComplete())
                    isLoaded = false;
            }

            return isLoaded;
        }

        /// <summary>
        /// Fades any announces, reports the match as finished to MatchManager and restores the
        /// color theme saved in the constructor.
        /// </summary>
        private void ExitGallery()
        {
            this.FadeOutMediaAnnounce();
            this.FadeOutMediaThemeAnnounce();

            Core.MatchManager.MatchFinished();

            Core.GraphicsEngine.ColorTheme.SetTheme(this.previousTheme);
        }

        // Updates nextVisibleMediaList to the media matching the criterious.
        // Has no impact on the media providers
        private void SetCriteriousNextVisibleMediaList(MediaTheme theme, List<MediaType> type)
        {
            // Starts from an empty list, so when nothing matches the result stays empty, which
            // JumpTheme uses to skip that theme.
            this.nextVisibleMediaList.Clear();

            MediaContentDescription currentDes;
            foreach (uint id in accessibleMediaList)
            {
                currentDes = MediaProvider.GetMediaContentDescription(id);

                // Random matches any media regardless of its themes, while the type filter always
                // applies; the order follows accessibleMediaList.
                if ((currentDes.Themes.Contains(theme) || theme == MediaTheme.Random) && type.Contains(currentDes.Type))
                {
                    this.nextVisibleMediaList.Add(id);
                }
            }
        }

        /// <summary>
        /// Keeps chips from CurrentChipIdx onward for the new list and fades the rest. Example:
        /// with 10 chips, current 4 and 3 new media, chips 0-3 and 7-9 fade out and 4-6 are
        /// recycled; with 8 new media, 4-9 are recycled and two chips are appended. Media IDs are
        /// written later by TryToSwitchToNextVisibleMediaList.
        /// </summary>
        private void FadeChipsBasedOnNextVisibleMediaList()
        {
            // This is used to remove the chip which won't be displayed anymore
            for (int i = 0; i < this.mPoint.CurrentChipIdx; i++)
            {
                this.galleryChipList[i].FadeOut();
            }
            for (int i = this.mPoint.CurrentChipIdx + this.nextVisibleMediaList.Count; i < this.galleryChipList.Count; i++)
            {
                this.galleryChipList[i].FadeOut();
            }

            // Here we check all the chips newly defined and if they already exist or not
            // if not, then add chips, if yes, then change their media
            for (int i = this.mPoint.CurrentChipIdx; i < this.mPoint.CurrentChipIdx + this.nextVisibleMediaList.Count; i++)
            {
                // Chips past the end are appended in order, so index i matches the new chip's
                // position.
                if (i >= this.galleryChipList.Count) // add new chips
                {

                    GalleryChip tmp = new GalleryChip(this.chipSize);
                    tmp.SetTextureCoordinates(CubeMapFace.NegativeZ, cropOffset, cropSize);
                    this.galleryChipList.Add(tmp);
                    tmp.FadeIn();
                }
                else // Change media
                {
                    galleryChipList[i].SetTextureCoordinates(CubeMapFace.NegativeZ, cropOffset, cropSize);
                    this.galleryChipList[i].RecycleChip();
                }
            }

            // Finally, we update the pointers again
            this.mPoint.SetPointers(this.mPoint.CurrentChipIdx, this.nextVisibleMediaList.Count);
        }

        // So here we have to switch the list of the chips to be displayed ONLY when no texture is used!
        private void TryToSwitchToNextVisibleMediaList()
        {
            // A pending list is applied on the first Gallering frame in which no chip is applying,
            // displaying or removing content, so no chip's media ID changes while a provider's
            // texture is on it.
            if (this.IsAnyChipUsingContent() == false && this.isNewMediaListWaiting())
            {
                this.visibleMediaList.Clear();
                this.visibleMediaList.AddRange(this.nextVisibleMediaList);
                this.nextVisibleMediaList.Clear();

                // Chips from mPoint.offset onward must already exist, one per entry;
                // FadeChipsBasedOnNextVisibleMediaList creates them.
                for (int i = 0; i < this.visibleMediaList.Count; i++)
                {
                    this.galleryChipList[mPoint.offset + i].MediaID = this.visibleMediaList[i];
                }

                // Resumes the selected chip's video, if it now shows one.
                ResumeMedia();
            }
        }

        // Checks all the chips and removes the chips set with GChipState.Disposable, and it manages the offset too while removing some chips
        private void CleanChipList()
        {
            // Removing the chip at index r decrements offset when r <= offset. Example: with
            // offset 4, removing disposable chip 2 leaves i at 1, which is below 4, so offset
            // drops to 3 and still points at the same chip.
            for (int i = 0; i < this.galleryChipList.Count; i++)
            {
                if (this.galleryChipList[i].ChipState == GChipStateEnum.Disposable)
                {
                    this.galleryChipList.RemoveAt(i);
                    i--; // Because we removed one so we have one less and thus, we need to shift
                    if(i<mPoint.offset)
                        mPoint.DecrementOffset();
                }
            }
        }

        // This method is there to avoid as much as possible errors when checking a list if not yet initialized.
        private bool isNewMediaListWaiting()
        {
            return this.nextVisibleMediaList.Count > 0;
        }

        // This has to be triggered after updating the GalleryChips because we need to know which chip should be updated after changing the lists
        private void UpdateMediaProviders()
        {
            // Here we take in account the fact that if the length of the chips is shorter, than we need to update from 0 to mPoint.length()
            int lowerBound = -(this.numTotalPictureMediaProviders - 1) / 2;
            // The default window covers offsets -2 to 2 passed to mPoint.GetChipIdxWithOffset:
            // lowerBound is -(5-1)/2 = -2 and upperBound is 5 - 2 = 3, exclusive.
            int upperBound = this.numTotalPictureMediaProviders + lowerBound;

            // All pairing is rebuilt on each call; only chip states and provider media IDs carry
            // over between frames.
            this.nonUsedMediaProvider.Clear();
            this.pairedMediaProviderWithMediaID.Clear();
            this.mediaPairsInUse.Clear();

            // Short lists use offsets 0 to count - 1 instead, with the pending list taking
            // precedence over the visible one; for example, 3 visible media give offsets 0, 1 and
            // 2.
            if (this.nextVisibleMediaList.Count != 0 && this.nextVisibleMediaList.Count <= numTotalPictureMediaProviders)
            {
                lowerBound = 0; upperBound = this.nextVisibleMediaList.Count;
            }
            else
                if (this.visibleMediaList.Count <= numTotalPictureMediaProviders)
                {
                    lowerBound = 0; upperBound = this.visibleMediaList.Count;
                }

            // Gathers media providers
            Dictionary<int, MediaProvider2D> unlinked = new Dictionary<int, MediaProvider2D>();
            int emptyKeyValue = -1; // Since we use a dictionnary we need to have a unique key, which we don't have with a static mediaID=0;
            int key;
            uint currentId;
            foreach (MediaProvider2D ump in mediaProviderList)
            {
                currentId = ump.GetOwnMediaContentDescription().MediaID;
                key = (int)currentId;
                // Providers without a valid media, or whose ID is already a key, get unique
                // negative keys -1, -2 and so on, so each provider gets its own entry; media IDs
                // are cast to int keys.
                if (currentId == MediaContentDescription.InvalidMediaID || unlinked.ContainsKey(key))
                {
                    key = emptyKeyValue;
                    emptyKeyValue--;
                }
                unlinked.Add(key, ump);
            }

            // Gathers chips with content loaded (because the ID of these media provider cannot change)
            List<GalleryChip> usedChips = new List<GalleryChip>();
            GalleryChip currentChip;
            foreach (GalleryChip chip in this.galleryChipList)
            {
                currentChip = chip;
                // Chips in these three states keep the provider already showing their media, which
                // moves from unlinked to mediaPairsInUse; each such chip needs a provider keyed by
                // its MediaID.
                if (currentChip.ChipState == GChipStateEnum.ApplyingContent
                    || currentChip.ChipState == GChipStateEnum.DisplayigContent
                    || currentChip.ChipState == GChipStateEnum.RemovingContent)
                {
                    usedChips.Add(currentChip);
                    mediaPairsInUse.Add(currentChip, unlinked[(int)currentChip.MediaID]);
                    unlinked.Remove((int)currentChip.MediaID);
                }
            }

            // Gathers all the chips NEEDING content
            List<GalleryChip> waitingChips = new List<GalleryChip>();
            // Used chips inside the window are crossed off and keep their provider; waiting chips
            // are collected only when no list switch is pending, since their IDs are about to
            // change.
            for (int i = lowerBound; i < upperBound; i++)
            {
                int idx = this.mPoint.GetChipIdxWithOffset(i);
                if (usedChips.Contains(this.galleryChipList[idx]))
                {
                    usedChips.Remove(this.galleryChipList[idx]);
                }
                else if (this.galleryChipList[idx].ChipState == GChipStateEnum.WaitingForContent && !this.isNewMediaListWaiting())
                {
                    waitingChips.Add(galleryChipList[idx]);
                }
            }


            // Cleaning chips which have nothing to do here anymore
            foreach (GalleryChip chip in usedChips)
            {
                currentChip = chip;
                // Used chips left over lie outside the window; they are recycled unless already
                // removing content, and they keep their pairing for this frame's texture.
                if(currentChip.ChipState != GChipStateEnum.RemovingContent)
                    currentChip.RecycleChip();
            }

            // Applying content to chips
            MediaProvider2D tmp = null;
            foreach (GalleryChip chip in waitingChips)
            {
                currentChip = chip;
                

                bool linked = false;
                // A provider already holding the chip's media, video or picture, is reused as it
                // is. Otherwise the first loaded non-video provider is re-pointed with
                // ChangeMedia, so videos are never re-pointed. If none is free, the chip stays
                // waiting and is tried again next frame.
                if (unlinked.ContainsKey((int)currentChip.MediaID))
                {
                    tmp = unlinked[(int)currentChip.MediaID];
                    linked = true;
                }
                else
                {
                    // Otherwise take a loaded provider which is not a movie
                    foreach(KeyValuePair<int, MediaProvider2D> kvp in unlinked)
                    {
                        if (kvp.Value.GetOwnMediaContentDescription().Type != MediaType.Video && kvp.Value.isLoadingComplete())
                        {
                            kvp.Value.ChangeMedia(currentChip.MediaID);
                            tmp = kvp.Value;
                            linked = true;
                            unlinked.Remove(kvp.Key);
                            break;
                        }
                    }
                }
                if (linked)
                {
                    this.mediaPairsInUse.Add(currentChip, tmp);
                    // Drops the reused provider's key; a re-pointed provider was already removed
                    // under its old key, so this finds nothing for it.
                    unlinked.Remove((int)currentChip.MediaID);
                }
            }

            // Making sure all chips know if they may display textures or not
            foreach (GalleryChip chip in this.galleryChipList)
            {
                // Every chip is cleared first, so only chips paired this frame can be ready.
                chip.isContentReady = false;
            }
            // Apply all the textures on eligible chips
            Texture2D tex;
            foreach (KeyValuePair<GalleryChip, MediaProvider2D> pair in this.mediaPairsInUse)
            {
                // A chip is ready only once its provider's load completes, but the texture is set
                // either way.
                pair.Key.isContentReady = pair.Value.isLoadingComplete();
                tex = pair.Value.GetTexture();
                pair.Key.SetTextureA(ref tex);
            }
        }

        /// <summary>
        /// Replaces the stored reference with a new announce; callers fade the previous one out
        /// first.
        /// </summary>
        private void ShoutAnnounce(MediaContentDescription mcd)
        {
            this.mediaInfoAnnounce = new HudAnnounce(new HudAnnounceConfig() { AnnounceText = MenuStringManager.StringProcess("Author: ") + mcd.Author + Environment.NewLine +
                                                                                              MenuStringManager.StringProcess("Name: ") + mcd.Name, AnnounceType = AnnounceType.Image });
            Core.GlobalManager.AddGameObject(mediaInfoAnnounce);
        }

        /// <summary>
        /// Also switches the global color theme, which ExitGallery later restores.
        /// </summary>
        private void ShoutThemeAnnounce(MediaTheme theme)
        {
            if (theme == MediaTheme.Random)
                this.themeAnnounce = new HudAnnounce(new HudAnnounceConfig() { AnnounceText = MenuStringManager.StringProcess("All themes"), AnnounceType = AnnounceType.Misc });
            else
                this.themeAnnounce = new HudAnnounce(new HudAnnounceConfig() { AnnounceText = MenuStringManager.StringProcess("Theme: " + theme.ToString()), AnnounceType = AnnounceType.Misc });

            Core.GlobalManager.AddGameObject(themeAnnounce);
            Core.GraphicsEngine.ColorTheme.SetTheme(theme);
        }

        /// <summary>
        /// Checks the same three states that UpdateMediaProviders treats as holding a provider.
        /// </summary>
        private bool IsAnyChipUsingContent()
        {
            foreach (GalleryChip chip in this.galleryChipList)
            {
                if (chip.ChipState == GChipStateEnum.ApplyingContent
                    || chip.ChipState == GChipStateEnum.DisplayigContent
                    || chip.ChipState == GChipStateEnum.RemovingContent)
                {
                    return true;
                }
            }
            return false;
        }

        private void SetTargetSizeAndPosition(UpdateState state)
        {
            // Lays chips in a row along X, 1.8 apart (chip width 1.6 plus a 0.2 margin), measured
            // from the selected chip. Example: with CurrentChipIdx 2, chip 0 targets X = -3.6 and
            // chip 5 targets X = 5.4.
            for (int i = 0; i < galleryChipList.Count; i++)
            {
                Vector2 offset = Vector2.Zero;
                int step;
                
                float windowFeelingEffect = 1.00f;
                if (i == mPoint.CurrentChipIdx)
                {
                    windowFeelingEffect = 1.2f;
                }
                windowFeelingEffect = 1;
                step = i - mPoint.CurrentChipIdx;
                Vector2 offsetFactor = new Vector2(0f, 0f);
                Vector2 marginSpace = new Vector2(0.2f, 0);

                offset = Vector2.Zero;
                
                offset.X = offsetFactor.X + step * (chipSize.X + marginSpace.X);
                offset.Y = offsetFactor.Y;

                Vector3 scaleFactor = new Vector3(1, windowFeelingEffect, 1);

                galleryChipList[i].Scale = chipSize * scaleFactor;
                galleryChipList[i].TargetPosition = new Vector3(offset, 0);
            }
        }


        /// <summary>
        /// Releases the media providers and the background.
        /// </summary>
        public override void Dispose()
        {
            foreach (MediaProvider2D mediaProvider in mediaProviderList)
            {
                MediaProvider2D tmp = mediaProvider;
                tmp.Dispose();
            }
            foreach (MediaProvider2D mediaProvider in movieMediaProviderList)
            {
                MediaProvider2D tmp = mediaProvider;
                tmp.Dispose();
            }
            this.background.Dispose();
        }

        /// <summary>
        /// Returns the distance at which a region visibleChipPercentage chips high and wide fits
        /// the view. The half-extents v*0.9/2 and v*1.6/2 match chip height and width and are
        /// divided by the projection's vertical and horizontal FOV tangents. Far mode (6) gives
        /// half-extents 2.7 and 4.8, and the larger distance wins so that both fit.
        /// </summary>
        private float getZDistance()
        {

            float screenArProportionHeight = 0.9f;
            float hVBS = visibleChipPercentage * screenArProportionHeight / 2; // Height of the visible background space
            float distToScreenCenterHorizon = Math.Abs(hVBS / camera.Projection.GetVerticalFovTangent());

            float screenArProportionWidth = 1.6f;
            float wVBS = visibleChipPercentage * screenArProportionWidth / 2;
            float distToScreenCenterVert = Math.Abs(wVBS / camera.Projection.GetHorizontalFovTangent());

            return MathHelper.Max(distToScreenCenterVert, distToScreenCenterHorizon);

        }

        /////////////////////////////////////////////////////////////
        // INPUTS METHODS
        /////////////////////////////////////////////////////////////
        #region INPUTS HANDLER

        private void handleInput(UpdateState state)
        {
            // Reads only the active player of the current menu screen; several actions pressed in
            // the same frame all run, in the order left, right, up, down, cancel, OK.
            PlayerIndex player = Core.MenuManager.CurrentScreen.activePlayer.PlayerIndex;
            InputState input = state.PlayerInput[player].InputState;

            if (input.Buttons.DpadLeft.OnPressed || input.Buttons.LeftStickLeft.OnPressed || input.Buttons.LeftTrigger.OnPressed)
            {
                InputLeft();
            }
            if (input.Buttons.DpadRight.OnPressed || input.Buttons.LeftStickRight.OnPressed || input.Buttons.RightTrigger.OnPressed)
            {
                InputRight();
            }

            if (input.Buttons.DpadUp.OnPressed || input.Buttons.LeftStickUp.OnPressed)
            {
                InputUp();
            }
            if (input.Buttons.DpadDown.OnPressed || input.Buttons.LeftStickDown.OnPressed)
            {
                InputDown();
            }

            if (input.Buttons.B.OnPressed)
            {
                InputCancel();
            }

            if (input.Buttons.A.OnPressed)
            {
                InputOK();
            }
        }

        /// <summary>
        /// Shows the author and name of the selected chip's media, resumes it if it is a video, and
        /// zooms in to the close-up framing.
        /// </summary>
        private void InputOK()
        {
            this.FadeOutMediaAnnounce();

            this.ShoutAnnounce(MediaProvider.GetMediaContentDescription(this.galleryChipList[mPoint.CurrentChipIdx].MediaID));
            ResumeMedia();
            CamCloseup();
        }

        /// <summary>
        /// Only marks the exit; Update completes it once all providers have loaded.
        /// </summary>
        private void InputCancel()
        {
            this.galleryState = UbberGalleryState.PreparingToExit;
        }

        /// <summary>
        /// Pauses every video before moving, so only the newly selected chip's video resumes, then
        /// returns to the far framing.
        /// </summary>
        private void InputRight()
        {
            this.FadeOutMediaAnnounce();

            this.PauseMedia();
            this.mPoint.Next();
            this.ResumeMedia();
            CamAway();
        }

        private void InputLeft()
        {
            this.FadeOutMediaAnnounce();

            this.PauseMedia();
            this.mPoint.Previous();
            this.ResumeMedia();
            CamAway();
        }

        private void InputUp()
        {
            this.FadeOutMediaAnnounce();

            this.PauseMedia();
            JumpTheme(1);
            CamAway();
        }

        private void InputDown()
        {
            this.FadeOutMediaAnnounce();

            this.PauseMedia();
            JumpTheme(-1);
            CamAway();
        }

        /// <summary>
        /// Accepts only +1 or -1. Steps the theme counter until it reaches a theme whose enum value
        /// is not 0 and which has at least one picture or video, so at least one such theme must
        /// exist. The result is faded in and announced, and Update performs the list switch later.
        /// </summary>
        private void JumpTheme(int themeJump)
        {
            this.FadeOutMediaThemeAnnounce();

            if (themeJump != -1 && themeJump != 1)
                throw new Exception("Don't try to jump so far... we can only jump one theme at the time!");

            MediaTheme currentTheme;
            do
            {

                int numberOfThemes = (int)MediaTheme.NumOfThemes; // this is how many themes we have... Not that much but good to put it as a const I guess...
                this.theme += themeJump;
                // With N themes, stepping below zero sets theme to 2N, which maps to value 0 and
                // is rejected, so the next pass reaches 2N - 1, which is value N - 1, the last
                // theme.
                if (theme < 0)
                    theme = numberOfThemes + numberOfThemes;

                currentTheme = (MediaTheme)(this.theme % numberOfThemes); // Got an awesome looping theme list from this one this line :D

                // Look at following line, you just gotta extend the list of content type based on your needs
                List<MediaType> mediatype = new List<MediaType>(); mediatype.Add(MediaType.Picture); mediatype.Add(MediaType.Video);
                this.SetCriteriousNextVisibleMediaList(currentTheme, mediatype);
            } while (this.nextVisibleMediaList.Count <= 0 || currentTheme == default(MediaTheme)); // with this loop we can ensure we won't have a theme with no picture within!

            this.FadeChipsBasedOnNextVisibleMediaList();

            this.ShoutThemeAnnounce(currentTheme);
        }

        private void FadeOutMediaAnnounce()
        {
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

        /// <summary>
        /// Only a real mode change restarts the 3-second transition, starting from wherever the
        /// camera is now; repeated presses leave a running transition alone.
        /// </summary>
        private void CamAway()
        {
            if (visibleChipPercentage != camAway)
            {
                visibleChipPercentage = camAway;
                timeSpent = 0f;
                lastCamPos = camPos;
            }
        }

        /// <summary>
        /// Same rule as CamAway, for the close-up framing.
        /// </summary>
        private void CamCloseup()
        {
            if (visibleChipPercentage != camNear)
            {
                visibleChipPercentage = camNear;
                timeSpent = 0f;
                lastCamPos = camPos;
            }
        }

        /////////////////////////////////////////////////////////////
        // MULTIMEDIA MANAGING METHODS
        /////////////////////////////////////////////////////////////
        #region AUDIO MANAGING

        private void ResumeMedia()
        {
            // Only videos have an entry in pairedMovieWithMediaID, so selecting a picture resumes
            // nothing.
            uint mediaID = this.galleryChipList[this.mPoint.CurrentChipIdx].MediaID;
            if (this.pairedMovieWithMediaID.ContainsKey(mediaID))
            {
                this.pairedMovieWithMediaID[mediaID].Resume();
            }
        }

        private void PauseMedia()
        {
            // Pauses every video provider, not just the one for the selected chip.
            foreach (KeyValuePair<uint, MediaProvider2D> kvp in this.pairedMovieWithMediaID)
            {
                kvp.Value.Pause();
            }
        }
        #endregion
        #endregion
    }
}
