/*
 * Drives one animated cube chip through a life cycle: it fades in, waits for content, shows it on
 * the +Z face, removes it, and then either restarts or fades out until it can be discarded. Each
 * Update first runs the current state's animation (eased move, scale, opacity fade, and spin with
 * acceleration and braking). It then checks the state's exit condition and repaints every face in
 * the theme border colour, using the current opacity as alpha. Outside code starts the cycle with
 * FadeIn, sets isContentReady, and ends or restarts the cycle with FadeOut or RecycleChip.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen;
using Xen.Graphics;

namespace GameEngine.LOGiC
{
    public class StatsChip : CubeDTDrawer
    {
        private SChipStateEnum _chipState;
        /// <summary>
        /// The setter returns early when the value is unchanged, so setChipStateProperties runs
        /// only on real changes. For example, calling FadeIn while already FadingIn does not
        /// restart the fade timer.
        /// </summary>
        public SChipStateEnum ChipState
        {
            get { return _chipState; }
            protected set
            {
                if (_chipState == value) return;
                _chipState = value;
                setChipStateProperties();
            }
        }

        private Vector3 targetPosition;
        private Vector3 lastPosition;
        /// <summary>
        /// A change closer than 0.01 units (squared distance 0.0001) is ignored. A real change
        /// starts a move from the current Position. The first real change also calls
        /// WarpToPosition, so the chip appears at its first target instead of sliding in.
        /// </summary>
        public Vector3 TargetPosition
        {
            get { return targetPosition; }
            set
            {
                if ((Vector3.DistanceSquared(value, targetPosition) > 0.0001f))
                {
                    lastPosition = Position;
                    targetPosition = value;
                    if (startInCorrectPosition)
                    {
                        WarpToPosition();
                        startInCorrectPosition = false;
                    }
                }
            }
        }
        /// <summary>
        /// Marks the move as finished: the next updateScaleAndPosition computes a fraction of 1 and
        /// places the chip on targetPosition.
        /// </summary>
        public void WarpToPosition()
        {
            translationTimeSpent = translationTime;
        }
        public Vector3 targetScale;
        public bool isContentInUse { get; protected set; }
        protected bool recycle = true;
        private bool startInCorrectPosition = true;
        private float translationTime = 1.0f; //полное время переноса кубика в новое положение
        private float translationTimeSpent = 0f; //затраченое уже время на перенос
        private float scaleSpeed = 8.0f; //полное время смены размера

        private static float timeBetweenFlips = 0.05f;
        private float timeSinceLastFlip = timeBetweenFlips;

        /// <summary>
        /// Static, but assigned at the top of every updateOpacity call before it is read, so no
        /// value carries over between chips.
        /// </summary>
        private static float fadeDuration;
        private static float fadeInDuration = 1.0f;
        private static float fadeOutDuration = 1.5f;
        private float opacity = 0f;
        private float oldOpacity = 0f;
        private float targetOpacity = 0f;
        private float opacityTimeElapsed = 0f;

        private bool keepRotating = false; //вращательное движение

        private static float rotationSpeed = 6.0f;
        private float angVelocity = 0f;
        private float angStep = 0f;

        private float flipAccelerationDuration = 3f;
        private float flipElapsedTime;
        private float deFlipElapsedTime;
        private float angAcceleration;
        private float maxAngVelocity = 4.7f;
        private float flipDeAccelerationDuration;
        private float orientationAngle;

        public bool isContentReady;
        public uint MediaID;

        public StatsChip(Vector3 chipSize) : base(chipSize)
        {
            setupBox();
        }

        public StatsChip(Vector3 chipSize, uint mediaProviderID) : base(chipSize)
        {
            setupBox();
        }

        private void setupBox()
        {
            ChipState = SChipStateEnum.Initial;
            AlphaEnabled = true;
            DepthTestEnabled = true;
            EnableAllFacesColor();
            targetScale = Vector3.One;
            setChipColor();
        }

        public override UpdateFrequency Update(UpdateState state)
        {
            processChipState(state);
            updateChipState();
            setChipColor();
            return base.Update(state);
        }
        #region scale_update
        /// <summary>
        /// Interpolates opacity linearly from its value at the state change to the target, over 1 s
        /// when fading in and 1.5 s otherwise. For example, fading out from 1, after 0.75 s the
        /// opacity is 0.5. The fraction is clamped to 1 once the full duration has elapsed.
        /// </summary>
        private void updateOpacity(UpdateState state)
        {
            if (ChipState == SChipStateEnum.FadingIn) fadeDuration = fadeInDuration;
            else fadeDuration = fadeOutDuration;

            if (opacityTimeElapsed < fadeDuration)
            {
                opacityTimeElapsed += state.DeltaTimeSeconds;
            }
            float persentageTranslated = MathHelper.Clamp((opacityTimeElapsed / fadeDuration), 0f, 1f);
            opacity = MathHelper.Lerp(oldOpacity, targetOpacity, persentageTranslated);
        }

        /// <summary>
        /// Position eases from lastPosition to targetPosition over translationTime. Scale instead
        /// moves towards targetScale by a per-frame amount of 8 * dt, which SmoothStep clamps to
        /// 0..1 and then eases. At 60 fps, s = 0.133 and s*s*(3-2s) ≈ 0.049, so scale closes about
        /// 5% of the remaining gap each frame.
        /// </summary>
        protected void updateScaleAndPosition(UpdateState state)
        {
            translationTimeSpent += state.DeltaTimeSeconds;

            float persentageTranslated = MathHelper.Clamp((translationTimeSpent / translationTime), 0f, 1f); //расчитываем долю перемещения,если больше 1, то выставляется в 1
            Vector3.SmoothStep(ref lastPosition, ref targetPosition, persentageTranslated, out Position); //попытка добавить анимацию при перемещении
            float persentageScale = scaleSpeed * state.DeltaTimeSeconds;
            Vector3.SmoothStep(ref Scale, ref targetScale, persentageScale, out Scale);
        }
        /// <summary>
        /// Spins about the X axis using negative pitch. While keepRotating, velocity grows by 3.14
        /// rad/s² up to 4.7 rad/s during the first 3 s; after that, the last per-frame step is
        /// repeated. On the first frame after stopping, braking time becomes |orientationAngle| /
        /// (velocity / 2) and acceleration becomes -velocity / that time. For example, an angle of
        /// π at 4.7 rad/s gives 1.34 s and -3.52 rad/s². The new acceleration is negative, so this
        /// runs once per stop. When that time has passed, the orientation snaps to identity.
        /// </summary>
        protected void updateOrientation(UpdateState state)
        {
            if (keepRotating)
            {
                flipElapsedTime += state.DeltaTimeSeconds;
                deFlipElapsedTime = 0f;
            }
            else
            {
                deFlipElapsedTime += state.DeltaTimeSeconds;
                flipElapsedTime = 0f;
            }
            if (keepRotating)
            {
                angAcceleration = 3.14f;
            }
            else
            {
                if (angAcceleration > 0)
                {
                    flipDeAccelerationDuration = -orientationAngle / (angVelocity - angVelocity / 2);

                    if (flipDeAccelerationDuration < 0)
                        flipDeAccelerationDuration = -flipDeAccelerationDuration;
                    angAcceleration = -angVelocity / flipDeAccelerationDuration;
                }
            }
            if (flipElapsedTime <= flipAccelerationDuration && deFlipElapsedTime <= flipDeAccelerationDuration)
            {
                angVelocity += angAcceleration * state.DeltaTimeSeconds;
                // The clamp at 0 keeps braking from turning the spin backwards.
                angVelocity = MathHelper.Clamp(angVelocity, 0, maxAngVelocity);
                angStep = angVelocity * state.DeltaTimeSeconds;
                Orientation = Orientation * Quaternion.CreateFromYawPitchRoll(0, -angStep, 0);
            }
            else if (keepRotating)
            {
                Orientation = Orientation * Quaternion.CreateFromYawPitchRoll(0, -angStep, 0);
            }
            else
            {
                Orientation = Quaternion.Identity;
            }

            //wrap orientation to 0..2Pi range for easy checking
            orientationAngle = (float)MyMathHelper.GetAngleFromQuaternion(ref Orientation);
            if (MyMathHelper.GetQuaternionAxis(ref Orientation).X < 0)
                orientationAngle = MathHelper.TwoPi - orientationAngle;
        }
        #endregion
        #region set_properties

        /// <summary>
        /// Runs after this update's state changes, so the alpha written to every face is the
        /// opacity computed in this same update.
        /// </summary>
        private void setChipColor()
        {
            Vector4 borderColor = Core.GraphicsEngine.ColorTheme.MenuChipBorderColor.ToVector4();
            borderColor.W = opacity;
            Color newColor = new Color(borderColor);
            SetAllFacesColor(newColor);
        }

        /// <summary>
        /// Both fades restart from the current opacity, so an interrupted fade continues from where
        /// it stopped. Spinning starts on FadingIn, RemovingContent and WaitingToFadeOut. It stops
        /// only on DisplayigContent, where braking brings the chip back to rest.
        /// </summary>
        private void setChipStateProperties()
        {
            switch (ChipState)
            {
                case SChipStateEnum.Initial:
                    break;
                case SChipStateEnum.FadingIn:
                    {
                        opacityTimeElapsed = 0;
                        oldOpacity = opacity;
                        targetOpacity = 1f;
                        keepRotating = true;
                        break;
                    }
                case SChipStateEnum.WaitingForContent:
                    break;
                case SChipStateEnum.ApplyingContent:
                    break;
                case SChipStateEnum.DisplayigContent:
                    keepRotating = false;
                    break;
                case SChipStateEnum.RemovingContent:
                    keepRotating = true;
                    break;
                case SChipStateEnum.WaitingToFadeOut:
                    keepRotating = true;
                    break;
                case SChipStateEnum.FadingOut:
                    {
                        opacityTimeElapsed = 0;
                        oldOpacity = opacity;
                        targetOpacity = 0f;
                        break;
                    }
                case SChipStateEnum.Disposable:
                    break;
                default:
                    break;
            }
        }
        #endregion
        #region state_handlers
        /// <summary>
        /// Each case sets ChipState at most once, so at most one transition happens per update,
        /// after that update's animation has run.
        /// </summary>
        private void updateChipState()
        {
            switch (ChipState)
            {
                case SChipStateEnum.Initial:
                    break;
                case SChipStateEnum.FadingIn:
                    {
                        if (opacity >= 1)
                        {//если проявилось до конца, то меняем состояние чипа
                            ChipState = SChipStateEnum.WaitingForContent;
                        }
                        break;
                    }
                case SChipStateEnum.WaitingForContent:
                    if (isContentReady)
                    {
                        ChipState = SChipStateEnum.ApplyingContent;
                    }
                    break;
                case SChipStateEnum.ApplyingContent:
                    if (isContentInUse)
                    {
                        ChipState = SChipStateEnum.DisplayigContent;
                    }
                    break;
                case SChipStateEnum.DisplayigContent:
                    break;
                case SChipStateEnum.RemovingContent:
                    if (!isContentInUse)
                    {
                        ChipState = SChipStateEnum.WaitingToFadeOut;
                    }
                    break;
                case SChipStateEnum.WaitingToFadeOut:
                    // recycle is set true by RecycleChip and false by FadeOut, and starts true. It
                    // chooses between restarting the cycle and fading out.
                    if (recycle)
                    {
                        ChipState = SChipStateEnum.FadingIn;
                    }
                    else
                    {
                        ChipState = SChipStateEnum.FadingOut;
                    }
                    break;
                case SChipStateEnum.FadingOut:
                    {
                        if (opacity <= 0)
                        {
                            ChipState = SChipStateEnum.Disposable;
                        }
                        break;
                    }
                case SChipStateEnum.Disposable:
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Every state moves and scales first; each state then runs only the animations it needs.
        /// Initial and Disposable neither fade nor spin.
        /// </summary>
        private void processChipState(UpdateState state)
        {
            updateScaleAndPosition(state);
            switch (ChipState)
            {
                case SChipStateEnum.Initial:
                    break;
                case SChipStateEnum.FadingIn:
                    updateOpacity(state);
                    updateOrientation(state);
                    break;
                case SChipStateEnum.WaitingForContent:
                    updateOrientation(state);
                    break;
                case SChipStateEnum.ApplyingContent:
                    updateOrientation(state);
                    tryToApplyContent(state);
                    break;
                case SChipStateEnum.DisplayigContent:
                    updateOrientation(state);
                    break;
                case SChipStateEnum.RemovingContent:
                    updateOrientation(state);
                    tryToRemoveContent(state);
                    break;
                case SChipStateEnum.WaitingToFadeOut:
                    updateOrientation(state);

                    break;
                case SChipStateEnum.FadingOut:
                    updateOpacity(state);
                    updateOrientation(state);
                    break;
                case SChipStateEnum.Disposable:
                    break;
            }
        }
        #endregion
        #region content_control
        /// <summary>
        /// Compares the rotation angle with 0.75π (135°); beyond that, the content counts as not
        /// visible.
        /// </summary>
        private bool isContentVisible()
        {
            bool isVisible = Math.Abs(MyMathHelper.GetAngleFromQuaternionUnderPi(ref Orientation))
                             <= MathHelper.Pi * 0.75;
            return isVisible;
        }

        /// <summary>
        /// Swaps the +Z face from colour to texture only while it counts as not visible; otherwise
        /// it tries again on the next update.
        /// </summary>
        private void tryToApplyContent(UpdateState state)
        {
            if (!isContentVisible())
            {
                DisableFaceColor(CubeMapFace.PositiveZ);
                EnableFaceTexture(CubeMapFace.PositiveZ, true, false);
                isContentInUse = true;
            }
        }

        /// <summary>
        /// Mirror of tryToApplyContent under the same visibility condition. Clearing isContentInUse
        /// lets RemovingContent move on.
        /// </summary>
        private void tryToRemoveContent(UpdateState state)
        {
            if (!isContentVisible())
            {
                EnableFaceColor(CubeMapFace.PositiveZ);
                DisableFaceTexture(CubeMapFace.PositiveZ);
                isContentInUse = false;
            }
        }
        #endregion
        #region public_interface
        internal void FadeIn()
        {
            ChipState = SChipStateEnum.FadingIn;
        }

        /// <summary>
        /// Throws for a Disposable chip. Content still in use is first removed during
        /// RemovingContent. Either path then reaches WaitingToFadeOut, which leads to FadingOut
        /// because recycle is now false.
        /// </summary>
        internal void FadeOut()
        {
            if (ChipState == SChipStateEnum.Disposable)
                throw new Exception("GalleryChip error: disposable chips cannot be faded out.");
            recycle = false;
            if (isContentInUse)
            {
                ChipState = SChipStateEnum.RemovingContent;
            }
            else
            {
                ChipState = SChipStateEnum.WaitingToFadeOut;
            }
        }

        /// <summary>
        /// Follows the same route as FadeOut, but with recycle true WaitingToFadeOut returns the
        /// chip to FadingIn. From there it fades towards 1 from its current opacity and waits for
        /// content again.
        /// </summary>
        internal void RecycleChip()
        {
            if (ChipState == SChipStateEnum.Disposable)
                throw new Exception("GalleryChip error: disposable chips cannot be recycled.");
            recycle = true;
            if (isContentInUse)
            {
                ChipState = SChipStateEnum.RemovingContent;
            }
            else
            {
                ChipState = SChipStateEnum.WaitingToFadeOut;
            }
        }
        #endregion

    }
}
