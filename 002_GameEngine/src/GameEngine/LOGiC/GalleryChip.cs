/*
 * Runs a per-frame state machine for one cube-drawn chip. The chip fades in, waits for content,
 * puts that content on its +Z face while turned away, and shows it. It then removes the content
 * and either fades in again (recycle) or fades out to Disposable. Update calls processChipState
 * first, which moves position and scale and advances opacity and spin for the current state. Next,
 * updateChipState reads those results and may switch state, and setChipColor applies the new
 * opacity. Every real state change goes through the ChipState setter, which runs
 * setChipStateProperties to reset fade endpoints and the spin flag. Callers drive the chip through
 * FadeIn, FadeOut, RecycleChip, isContentReady and TargetPosition.
 */
using System;
using Xen;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace GameEngine.LOGiC
{
    public class GalleryChip : CubeDTDrawer
    {
        #region Fields
        // states
        // ------
        public bool IsSelected;
        public bool IsSelectable;
        public int GalleryIndex;
        /// <summary>
        /// When this equals MediaContentDescription.InvalidMediaID, tryToApplyContent leaves the +Z
        /// face coloured but still marks content as in use, so the state machine advances anyway.
        /// </summary>
        public uint MediaID;

        /// <summary>
        /// Write through ChipState rather than this field so the entry actions in
        /// setChipStateProperties run.
        /// </summary>
        private GChipStateEnum _chipState;

        /// <summary>
        /// End point of the SmoothStep in updateScaleAndPosition; lastPosition is the start point.
        /// </summary>
        private Vector3 targetPosition;
        public Vector3 targetScale;

        private Vector3 lastPosition;

        private static float rotationSpeed = 6f; // multiplies the time delta
        /// <summary>
        /// True until the first accepted target, which is reached at once through WarpToPosition
        /// instead of being animated.
        /// </summary>
        private bool startInCorrectPosition = true;

        // scale and position 
        private float translationTime = 1f;
        /// <summary>
        /// Seconds counted toward translationTime; the interpolation factor is clamped, so any
        /// value at or above translationTime (1 s) puts the chip on its target.
        /// </summary>
        private float translationTimeSpent = 0f;

        /// <summary>
        /// Scale blend amount is 8 × frame delta; at 60 fps that is about 0.133, eased by
        /// SmoothStep, so each frame closes only a small share of the gap and scale approaches its
        /// target gradually.
        /// </summary>
        private float scaleSpeed = 8f;
        // --------

        // flip
        private static float timeBetweenFlips = 0.05f;
        private float timeSinceLastFlip = GalleryChip.timeBetweenFlips;
        // ----------------

        // opacity
        // -------
        private float opacity = 0f;
        /// <summary>
        /// oldOpacity and targetOpacity are captured on entry to a fade state, so an interrupted
        /// fade starts from the current opacity instead of jumping.
        /// </summary>
        private float oldOpacity = 0f;
        private float targetOpacity = 0f;
       
        private static float fadeInDuration = 1f;
        private static float fadeOutDuration = 1.5f;
        /// <summary>
        /// Static, so all chips share it; updateOpacity sets it from the current state before every
        /// use.
        /// </summary>
        private static float fadeDuration;

        private float opacityTimeElapsed = 0f;
       
        // rotation
        private bool keepRotating = false;

        /// <summary>
        /// Spin speed in radians per second, clamped to [0, maxAngVelocity] each accelerating
        /// frame.
        /// </summary>
        float angVelocity = 0; 
        float angStep = 0;
        /// <summary>
        /// Seconds of spin-up; after 3 s of keepRotating the velocity is no longer changed and the
        /// last per-frame step is reused.
        /// </summary>
        float flipAccelerationDuration = 3;
        float maxAngVelocity = 4.7f;
        float flipElapsedTime;

        /// <summary>
        /// Seconds since keepRotating turned false; compared with flipDeAccelerationDuration to
        /// decide when to snap back to Identity.
        /// </summary>
        float deFlipElapsedTime;        

        float angAcceleration;
        /// <summary>
        /// Computed once when spinning stops, so that constant deceleration from angVelocity covers
        /// orientationAngle radians.
        /// </summary>
        float flipDeAccelerationDuration;

        // events
        public event EventHandler ContentReleased;

        /// <summary>
        /// Read in WaitingToFadeOut: true loops back to FadingIn, false goes on to FadingOut and
        /// finally Disposable. RecycleChip sets it, FadeOut clears it.
        /// </summary>
        protected bool recycle = true;

        /// <summary>
        /// Read only by the deceleration setup in updateOrientation, on the frame after
        /// keepRotating turns false.
        /// </summary>
        private float orientationAngle;

        // content providers
        private bool _isContentInUse; // used by content providers to indicates if its content is being used by another chip
        /// <summary>
        /// Set by outside code; in WaitingForContent a true value moves the chip to
        /// ApplyingContent.
        /// </summary>
        public bool isContentReady; // indicates if content is loaded
        #endregion

        #region Properties
        /// <summary>
        /// The setter acts only on a real change, so assigning the current state again does not
        /// restart a fade.
        /// </summary>
        public GChipStateEnum ChipState {
            get
            {
                return _chipState;
            }
            protected set
            {
                if (!(this._chipState == value))
                {
                    this._chipState = value;
                    setChipStateProperties();

                }
            }
        }

        /// <summary>
        /// Targets closer than 0.01 units (squared distance 0.0001) are ignored, leaving
        /// lastPosition and the current move untouched.
        /// </summary>
        public Vector3 TargetPosition
        {
            get{ 
                return targetPosition;
            }
            set{
                if (Vector3.DistanceSquared(value, this.targetPosition) > 0.0001f)
                {
                    // The current Position becomes the start of the SmoothStep, so a new target
                    // continues from wherever the chip is now.
                    lastPosition = this.Position;
                    this.targetPosition = value;

                    if (startInCorrectPosition)
                    {
                        WarpToPosition();
                        startInCorrectPosition = false;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the elapsed translation time to the full duration; the next updateScaleAndPosition
        /// clamps the factor to 1 and places Position exactly on targetPosition.
        /// </summary>
        public void WarpToPosition()
        {
            this.translationTimeSpent = this.translationTime;
        }

        /// <summary>
        /// Set true by tryToApplyContent and false by tryToRemoveContent. It moves ApplyingContent
        /// to DisplayigContent and RemovingContent to WaitingToFadeOut.
        /// </summary>
        public bool isContentInUse
        {
            get { return _isContentInUse; }
            protected set { _isContentInUse = value; }
        }
        
        #endregion

        #region Constructor
        public GalleryChip(Vector3 chipSize) : base(chipSize) {
            IsSelectable = true;
            IsSelected = false;
            setupBox();
        }

        public GalleryChip(Vector3 chipSize, uint mediaProviderID) : base(chipSize) {
            IsSelectable = true;
            IsSelected = false;
            setupBox();
        }

        /// <summary>
        /// Opacity starts at 0, so with alpha blending on, the chip stays invisible until a fade
        /// raises it.
        /// </summary>
        private void setupBox()
        {
            ChipState = GChipStateEnum.Initial;
            this.AlphaEnabled = true;
            this.DepthTestEnabled = true;
            this.EnableAllFacesColor();

            this.targetScale = Vector3.One;


            // Colours the faces once before the first Update so the initial alpha is already in
            // place.
            setChipColor();
        }
        #endregion

        #region Update
        /// <summary>
        /// Order matters: transitions in updateChipState test values computed this frame by
        /// processChipState, and setChipColor then draws with the new opacity.
        /// </summary>
        public override UpdateFrequency Update(UpdateState state)
        {          
            processChipState(state);
            updateChipState();
            setChipColor();

            return base.Update(state);
        }

        /// <summary>
        /// Example: on entering FadingOut at opacity 1, the duration is 1.5 s; after 0.75 s the
        /// factor is 0.5, giving opacity 0.5. The clamp makes opacity land exactly on 0 or 1, which
        /// updateChipState tests.
        /// </summary>
        private void updateOpacity(UpdateState state)
        {
            if (ChipState == GChipStateEnum.FadingIn)
                fadeDuration = fadeInDuration;
            else { fadeDuration = fadeOutDuration; }

            if (opacityTimeElapsed < fadeDuration) { opacityTimeElapsed += state.DeltaTimeSeconds; }

            float fadeLerpValue = (MathHelper.Clamp(opacityTimeElapsed / fadeDuration, 0f, 1f));
            this.opacity = MathHelper.Lerp(oldOpacity, targetOpacity, fadeLerpValue);
        }

        // perform a transition of scale and position
        protected void updateScaleAndPosition(UpdateState state)
        {
            // This timer keeps growing; the clamp below holds the factor at 1 once translationTime
            // has passed.
            translationTimeSpent += state.DeltaTimeSeconds;

            float translationEvaluationValue = (MathHelper.Clamp(translationTimeSpent / translationTime, 0, 1));
            Vector3.SmoothStep(ref lastPosition, ref targetPosition, translationEvaluationValue, out this.Position);

            float scaleEvaluationValue = scaleSpeed * state.DeltaTimeSeconds;
            // Scale blends from its own current value each frame, an exponential-style approach
            // with no fixed end time.
            Vector3.SmoothStep(ref Scale, ref targetScale, scaleEvaluationValue, out this.Scale);
        }

        // updates the molde orientation using keepRotating as a flag
        protected void updateOrientation(UpdateState state)
        {
            // While spinning, acceleration is 3.14 rad/s² up to the 4.7 rad/s cap, reached after
            // about 1.5 s. When spinning stops, the first frame sets duration = 2 × angle ÷
            // velocity and acceleration = −velocity ÷ duration. For example, an angle of π at 4.7
            // rad/s gives about 1.34 s at about −3.5 rad/s².
            if (keepRotating) {
                flipElapsedTime += state.DeltaTimeSeconds;
                deFlipElapsedTime = 0;
            } else {
                deFlipElapsedTime += state.DeltaTimeSeconds;
                flipElapsedTime = 0;
            }

            if (keepRotating)
                angAcceleration = 3.14f;
            else
            {
                // Only positive on the first frame after stopping; afterwards acceleration is
                // negative, so the deceleration plan is computed once.
                if(angAcceleration > 0 ) 
                {
                     flipDeAccelerationDuration = -orientationAngle / ( angVelocity - (angVelocity/2));
                     if (flipDeAccelerationDuration < 0) 
                         flipDeAccelerationDuration = -(flipDeAccelerationDuration);
                    angAcceleration = -(angVelocity)/flipDeAccelerationDuration;
                    
                }
            }

            // On the first stopped frame deFlipElapsedTime is one frame, so a spin that stops
            // while the chip is nearly at angle zero can skip straight to the snap below.
            if (flipElapsedTime <= flipAccelerationDuration && deFlipElapsedTime <= flipDeAccelerationDuration)
            {
                angVelocity += ( angAcceleration ) * state.DeltaTimeSeconds;
                
                angVelocity = MathHelper.Clamp(angVelocity, 0 , maxAngVelocity);

                angStep = angVelocity * state.DeltaTimeSeconds;
                 
                Orientation *= Quaternion.CreateFromYawPitchRoll(0, -angStep, 0);

            }
            else if (keepRotating)
            {
                // After the spin-up window, the chip turns by the last accelerating frame's step
                // on every frame, so the speed is now tied to frame count, not time.
                Orientation *= Quaternion.CreateFromYawPitchRoll(0, -angStep, 0);
            }
            else
            {
                // Once deceleration time has passed, the chip snaps back to its rest orientation.
                Orientation = Quaternion.Identity;
            }

            orientationAngle = (float)MyMathHelper.GetAngleFromQuaternion(ref Orientation);
            // to consider negative angles
            // for the rotation below pi 
            if (MyMathHelper.GetQuaternionAxis(ref Orientation).X < 0)
                orientationAngle = MathHelper.TwoPi - orientationAngle;
        }

        /// <summary>
        /// Takes the theme's chip border colour and replaces its alpha with the current opacity;
        /// runs every Update so fades show on all faces.
        /// </summary>
        private void setChipColor()
        {
            Vector4 colorV4 = Core.GraphicsEngine.ColorTheme.MenuChipBorderColor.ToVector4();
            colorV4.W = opacity;

            Color col = new Color(colorV4);

            this.SetAllFacesColor(col);
        }

        /// <summary>
        /// Entry actions, run once per real state change. Fade states restart the fade from the
        /// current opacity; the spin flag is set on for FadingIn, RemovingContent and
        /// WaitingToFadeOut, and off for DisplayigContent. Other states keep the flag they had.
        /// </summary>
        private void setChipStateProperties()
        {
            switch (ChipState)
            {
                case GChipStateEnum.Initial:
                    break;
                case GChipStateEnum.FadingIn:
                    opacityTimeElapsed = 0f;
                    oldOpacity = opacity;
                    targetOpacity = 1f;
                    keepRotating = true;
                    break;
                case GChipStateEnum.WaitingForContent:
                    break;
                case GChipStateEnum.ApplyingContent:
                    break;
                case GChipStateEnum.DisplayigContent:
                    keepRotating = false;
                    break;
                case GChipStateEnum.RemovingContent:
                    keepRotating = true;
                    break;
                case GChipStateEnum.WaitingToFadeOut:
                    keepRotating = true;
                    break;
                case GChipStateEnum.FadingOut:
                    opacityTimeElapsed = 0f;
                    oldOpacity = opacity;
                    targetOpacity = 0f;
                    break;
                case GChipStateEnum.Disposable:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Main path: FadingIn → WaitingForContent at opacity 1 → ApplyingContent when content is
        /// ready → DisplayigContent once in use. Removal path: RemovingContent → WaitingToFadeOut
        /// once released. Initial and DisplayigContent leave only through FadeIn, FadeOut or
        /// RecycleChip.
        /// </summary>
        private void updateChipState()
        {
            switch (ChipState)
            {
                case GChipStateEnum.Initial:
                    break;
                case GChipStateEnum.FadingIn:
                    if (opacity >= 1) {
                        ChipState = GChipStateEnum.WaitingForContent;
                    }
                    break;
                case GChipStateEnum.WaitingForContent:
                    if (isContentReady) {
                        ChipState = GChipStateEnum.ApplyingContent;
                    }
                    else { }
                    break;
                case GChipStateEnum.ApplyingContent:
                    if (isContentInUse) {
                        ChipState = GChipStateEnum.DisplayigContent;
                    } else {}
                    break;
                case GChipStateEnum.DisplayigContent:
                    break;
                case GChipStateEnum.RemovingContent:
                    if (!isContentInUse) {
                        ChipState = GChipStateEnum.WaitingToFadeOut;
                    }
                    break;
                case GChipStateEnum.WaitingToFadeOut:
                    // WaitingToFadeOut lasts one frame; the recycle flag picks the next state
                    // immediately.
                    if (recycle) {
                        ChipState = GChipStateEnum.FadingIn;
                    } else {
                        ChipState = GChipStateEnum.FadingOut;
                    }
                    break;
                case GChipStateEnum.FadingOut:
                    if (opacity <= 0) {
                        ChipState = GChipStateEnum.Disposable;
                    }
                        break;
                case GChipStateEnum.Disposable:
                    break;
                default:
                    break;
            }
        }

        // processes the material and mesh render for a given state
        // calls the appropriate transition
        // therefore this method should not change the state (ChipState)
        private void processChipState(UpdateState state)
        {
            // Runs in every state, including Initial and Disposable, so moves and scale changes
            // continue even when the chip is not fading or spinning.
            updateScaleAndPosition(state);

            switch (ChipState)
            {
                case GChipStateEnum.Initial:
                    break;
                case GChipStateEnum.FadingIn:
                    updateOpacity(state);
                    updateOrientation(state);
                    break;
                case GChipStateEnum.WaitingForContent:
                    updateOrientation(state);
                    break;
                case GChipStateEnum.ApplyingContent:
                    updateOrientation(state);
                    tryToApplyContent(state);
                    break;
                case GChipStateEnum.DisplayigContent:
                    updateOrientation(state);
                    break;
                case GChipStateEnum.RemovingContent:
                    updateOrientation(state);
                    tryToRemoveContent(state);
                    break;
                case GChipStateEnum.WaitingToFadeOut:
                    updateOrientation(state);
                    break;
                case GChipStateEnum.FadingOut:
                    updateOpacity(state);
                    updateOrientation(state);
                    break;
                case GChipStateEnum.Disposable:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// True while the rotation angle (folded under π) is within 3π/4, about 135°. Content is
        /// swapped only when this is false; for example, a chip at 150° allows the swap.
        /// </summary>
        private bool isContentVisible()
        {
            bool isOrientationVisible = Math.Abs((MyMathHelper.GetAngleFromQuaternionUnderPi(ref Orientation))) <= 3.0 * MathHelper.PiOver4;
            return isOrientationVisible;
        }

        // try to apply content given some consitions
        private void tryToApplyContent(UpdateState state)
        {
            // In ApplyingContent the chip is normally still spinning from FadingIn, so this waits
            // until the spin carries it past 135°.
            if (!isContentVisible()) {
                if (!(this.MediaID == MediaContentDescription.InvalidMediaID)) {
                    DisableFaceColor(CubeMapFace.PositiveZ);
                    EnableFaceTexture(CubeMapFace.PositiveZ, true, false);
                }

                isContentInUse = true;
            }
        }

        /// <summary>
        /// Mirrors tryToApplyContent: the face returns to colour only while the chip is turned past
        /// 135°, then ContentReleased is raised.
        /// </summary>
        private void tryToRemoveContent(UpdateState state)
        {
            if (!isContentVisible()) {
                EnableFaceColor(CubeMapFace.PositiveZ);
                DisableFaceTexture(CubeMapFace.PositiveZ);

                isContentInUse = false;
                SendContentReleaseSignal();
            }
        }

        public override void Draw(DrawState state)
        {            
            base.Draw(state);
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Starts the spin and restarts the fade toward full opacity from whatever opacity the chip
        /// has now.
        /// </summary>
        internal void FadeIn()
        {
            ChipState = GChipStateEnum.FadingIn;
        }

        /// <summary>
        /// Clears recycle so the chip ends Disposable; content still shown is removed first through
        /// RemovingContent.
        /// </summary>
        internal void FadeOut()
        {
            if (ChipState == GChipStateEnum.Disposable)
                throw new Exception("GalleryChip error: disposable chips cannot be faded out.");

            this.recycle = false;

            if (isContentInUse) {
                ChipState = GChipStateEnum.RemovingContent;
            } else {
                ChipState = GChipStateEnum.WaitingToFadeOut;
            }             
        }

        /// <summary>
        /// ApplyingContent also goes through RemovingContent, so a chip handed content but not yet
        /// showing it still resets its face and raises ContentReleased.
        /// </summary>
        internal void RecycleChip()
        {
            if (ChipState == GChipStateEnum.Disposable)
                throw new Exception("GalleryChip error: disposable chips cannot be recycled.");

            recycle = true;
            
            if(isContentInUse || (ChipState == GChipStateEnum.ApplyingContent)){
                    ChipState = GChipStateEnum.RemovingContent;
            }else{
                ChipState = GChipStateEnum.WaitingToFadeOut;
            }            
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Raised with this chip as sender and null event arguments.
        /// </summary>
        private void SendContentReleaseSignal()
        {
            ContentReleased(this, null);
        }
        #endregion
    } // end class

} // end namespace
