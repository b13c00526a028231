/*
 * Cross-fades between two full-screen images held in the slots mpOne and mpTwo, drawn together by
 * a DualFullScreenTexture shader. alphaSwing is the weight of image one, and image two gets 1 -
 * alphaSwing. SetNextMediaProvider queues a provider. When the wait timer has expired, Update
 * chooses a slot for it, sets the target weight to 1 or 0, and then eases alphaSwing toward that
 * target over swingTime seconds. SetSlideShowMode and SetNormalMode change the length of the fade
 * while keeping its relative progress.
 */
using Xen;
using Xen.Graphics;
using Xen.Ex.Graphics2D;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using GameEngine.Shaders;


namespace GameEngine
{
    public class GallerySlideShow : GameObjectDrawable
    {
        private enum SlideShowState
        {
            FadeInToWhite,
            FadeInToTexture,
            Working,
            FadeOutToWhite,
            FadeOutToMenu
        }

        /// <summary>
        /// Draw checks this state, and no method in this class assigns it, so it stays Working.
        /// </summary>
        private SlideShowState slideShowState = SlideShowState.Working;

        private bool currentMediaIsOne = true;

        private DualFullScreenTexture shader;
        private ShaderElement element;

        private float alphaSwing = 1f;
        private float targetAlphaSwing = 1f;
        private float oldAlphaSwing = 1f;
        private float timeToWaitForSwing;
        private float swingTimeCounter = 0f;
        private float _swingTime;

        public float swingTime
        {
            get { return _swingTime; }
            protected set { _swingTime = value; }
        }

        public void SetSlideShowMode() 
        {
            // Progress is measured against the old swingTime and then rescaled to the new one. For
            // example, 0.25 s into a 0.5 s swing is 50%, so after switching to 2 s the counter
            // becomes 1.0 s.
            float percentMove = MathHelper.Clamp( swingTimeCounter / swingTime, 0, 1f);
            swingTime = 2f;
            if( percentMove > 0 || percentMove < 1)
                swingTimeCounter = percentMove * swingTime;
        }

        public void SetNormalMode()
        {
            float percentMove = MathHelper.Clamp(swingTimeCounter / swingTime, 0, 1f);
            swingTime = 0.5f;
            if( percentMove > 0 || percentMove < 1)
                swingTimeCounter = percentMove * swingTime;
        }

        private MediaProvider2D mpOne = null;
        private MediaProvider2D mpTwo = null;

        private MediaProvider2D nextMediaProvider = null;

        private bool mediaChanged = false;

        public GallerySlideShow()
        {
            shader = new DualFullScreenTexture();

            shader.ImageOneIsBlank = 0f;

            // The element is sized to the screen size as it is at construction time.
            element = new ShaderElement(shader, Core.GraphicsEngine.ScreenSize);
            element.AlphaBlendState = AlphaBlendState.Alpha;

            TextureSamplerState textureSamplerState = new TextureSamplerState();
            textureSamplerState.Filter = TextureFilter.Anisotropic;
            textureSamplerState.AddressUV = TextureAddressMode.Clamp;
            textureSamplerState.MaxAnisotropy = 16;
            textureSamplerState.MaxMipmapLevel = 0;

            shader.DisplayTextureSamplerOne = textureSamplerState;
            shader.DisplayTextureSamplerTwo = textureSamplerState;

            element.HorizontalAlignment = HorizontalAlignment.Centre;
            element.VerticalAlignment = VerticalAlignment.Centre;

            shader.AlphaTotal = 1f;
            swingTime = 0.5f;
        }

        public override void PreDraw(FrameState state)
        {

        }

        public override void Draw(DrawState state)
        {
            // Textures are fetched again every frame, so a provider whose texture changes over
            // time shows up as it changes. A null slot keeps whatever texture the shader last had.
            if (slideShowState == SlideShowState.Working ||
                slideShowState == SlideShowState.FadeInToTexture ||
                slideShowState == SlideShowState.FadeOutToMenu)
            {
                if (mpOne != null)
                    shader.DisplayTextureOne = mpOne.GetTexture();

                if (mpTwo != null)
                    shader.DisplayTextureTwo = mpTwo.GetTexture();
            }

            shader.AlphaOne = alphaSwing;
            shader.AlphaTwo = 1f - alphaSwing;
            element.Draw(state);
        }

        public override UpdateFrequency Update(UpdateState state)
        {
            // timeToWaitForSwing starts at 0, which is not below 0, so even the first queued
            // change waits until the else branch below has subtracted one frame's time.
            if(mediaChanged && slideShowState == SlideShowState.Working && timeToWaitForSwing < 0f )
            {
                // If the queued provider already sits in a slot, the code only swings to that
                // slot. Otherwise the provider goes into the slot that is currently less visible.
                // For example, alphaSwing 0.8 means image one dominates, so the new provider goes
                // into slot two and the target becomes 0.
                if (nextMediaProvider == mpOne)
                {
                    currentMediaIsOne = true;
                }
                else if (nextMediaProvider == mpTwo)
                {
                    currentMediaIsOne = false;
                }
                else if (alphaSwing > 0.5f)
                {
                    currentMediaIsOne = false;
                    mpTwo = nextMediaProvider;
                }
                else
                {
                    currentMediaIsOne = true;
                    mpOne = nextMediaProvider;
                }

                targetAlphaSwing = currentMediaIsOne ? 1f : 0f;
                oldAlphaSwing = alphaSwing;

                nextMediaProvider = null;
                swingTimeCounter = 0;
                mediaChanged = false;
                // After each accepted change there is a 0.2 s pause before the fade starts, and
                // during it alphaSwing holds its value.
                timeToWaitForSwing = 0.2f;
            }

            if (timeToWaitForSwing < 0f)
            {
                swingTimeCounter += state.DeltaTimeSeconds;
                // The clamp keeps alphaSwing exactly at the target once swingTime has passed,
                // however long the counter keeps running.
                float percentMove = MathHelper.Clamp(swingTimeCounter / swingTime, 0f, 1f);

                if (currentMediaIsOne)
                {
                    // The fade eases from the weight captured when the swing started, not from the
                    // previous frame's value.
                    alphaSwing = MathHelper.SmoothStep(oldAlphaSwing, targetAlphaSwing, percentMove);
                }
                else
                {
                    alphaSwing = MathHelper.SmoothStep(oldAlphaSwing, targetAlphaSwing, percentMove);
                }
            }
            else
            {
                timeToWaitForSwing -= state.DeltaTimeSeconds;
            }
            

            return base.Update(state);
        }

        /// <summary>
        /// Replaces the provider in the slot currently being swung toward, without starting a fade.
        /// </summary>
        public void SetCurrentMediaProvider(MediaProvider2D mProvider)
        {
            if (currentMediaIsOne)
            {
                mpOne = mProvider;
            }
            else
            {
                mpTwo = mProvider;
            }
        }

        public void SetNextMediaProvider(MediaProvider2D mProvider)
        {
            // Only the last provider queued before the next eligible Update is used; earlier
            // queued providers are overwritten.
            nextMediaProvider = mProvider;
            mediaChanged = true;
        }

        public override void Dispose()
        {
            // Only the references are cleared; the providers themselves are not disposed here.
            mpOne = null;
            mpTwo = null;
            nextMediaProvider = null;
        }
    }
}
