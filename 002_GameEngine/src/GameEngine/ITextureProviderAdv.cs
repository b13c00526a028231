/*
 * Base for providers that render a media item into their own copy of a render target, either a 2D
 * target or one face of a cube target. A subclass constructor calls
 * InitializeTexturedElementAndAddToRenderTarget, which builds a TexturedElement and adds it to
 * whichever target exists, then loads content into that element. PreDraw renders the target with
 * the element visible only during that draw; for cube targets only the chosen face is enabled.
 * Whether renderTargetCube is null decides which target is in use. Dispose releases the target and
 * makes PreDraw return early.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen;
using Xen.Ex.Graphics2D;
using Xen.Graphics;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework.Media;
using GameEngine.GlobalComponents;
using Microsoft.Xna.Framework.Input;
using GameEngine;
using GameEngine.GameStates;

namespace GameEngine
{
    public abstract class ITextureProviderAdv : GameObjectDrawable
    {
        protected TexturedElement texturedElement;
        protected Vector2 desiredTextureSize;//were the texture will be render to
        protected CubeMapFace cubeFace;
        protected MediaContentDescription mediaCD;

        protected bool asynchronousLoad;
        public bool loadingComplete { get; set; }

        /// <summary>
        /// Render target used to render the the textured elements in textures2d
        /// </summary>
        protected DrawTargetTexture2D renderTarget2D = null;
        /// <summary>
        /// Render target used to render the the textured elements in cubeTextures
        /// </summary>
        protected DrawTargetTextureCube renderTargetCube = null;

        protected bool isDisposed = false;

        protected ContentRegister ContentReg = null;

        public ITextureProviderAdv(ref DrawTargetTexture2D DrawTarget2D,
            Vector2 DesiredTextureSize,
            MediaContentDescription MediaCD,
            ContentRegister contentRegister,
            bool asynchronousLoad)
        {
            loadingComplete = false;
            this.asynchronousLoad = asynchronousLoad;
            ContentReg = contentRegister;
            mediaCD = MediaCD;
            if (DrawTarget2D == null)
            {
                throw new NullReferenceException("Check ITextureProvider constructor: parameter 'DrawTarget2D'");
            }
            // The provider draws into its own clone of the passed target; clearing to black fills
            // any area the element does not cover.
            renderTarget2D = DrawTarget2D.Clone(false, false, false);
            renderTarget2D.ClearBuffer.ClearColour = Color.Black;
            desiredTextureSize = DesiredTextureSize;
        }

        public ITextureProviderAdv(ref DrawTargetTextureCube DrawTargetCube,
            CubeMapFace CubeFace,
            Vector2 DesiredTextureSize,
            MediaContentDescription MediaCD,
            ContentRegister contentRegister,
            bool asynchronousLoad)
        {
            loadingComplete = false;
            this.asynchronousLoad = asynchronousLoad;
            ContentReg = contentRegister;
            mediaCD = MediaCD;
            if (DrawTargetCube == null)
            {
                throw new NullReferenceException("Check ITextureProvider constructor: parameter 'DrawTarget2D'");
            }
            renderTargetCube = DrawTargetCube.Clone(false, false);
            // All six faces start disabled; PreDraw enables only cubeFace for the length of one
            // draw.
            renderTargetCube.SetFaceRenderEnabled(CubeMapFace.NegativeX, false);
            renderTargetCube.SetFaceRenderEnabled(CubeMapFace.PositiveX, false);
            renderTargetCube.SetFaceRenderEnabled(CubeMapFace.NegativeY, false);
            renderTargetCube.SetFaceRenderEnabled(CubeMapFace.PositiveY, false);
            renderTargetCube.SetFaceRenderEnabled(CubeMapFace.NegativeZ, false);
            renderTargetCube.SetFaceRenderEnabled(CubeMapFace.PositiveZ, false);
            cubeFace = CubeFace;
            renderTargetCube.ClearBuffer.ClearColour = Color.Black;
            desiredTextureSize = DesiredTextureSize;
        }

        #region Geometric calculus methods

        /// <summary>
        /// texturedElement must already exist from InitializeTexturedElementAndAddToRenderTarget,
        /// otherwise the first call throws.
        /// </summary>
        public override void PreDraw(Xen.FrameState state)
        {
            if (isDisposed) return;
            // The element is shown only while this target draws and is hidden again afterwards.
            texturedElement.Visible = true;
            if (renderTargetCube == null)
            {
                renderTarget2D.Draw(state);
            }
            else
            {
                renderTargetCube.SetFaceRenderEnabled(cubeFace, true);
                renderTargetCube.Draw(state);
                // Turning the face off again restores the all-disabled state the constructor set
                // up.
                renderTargetCube.SetFaceRenderEnabled(cubeFace, false);
            }
            texturedElement.Visible = false;
        }

        /// <summary>
        /// The element size is the image size fitted into desiredTextureSize. Subclasses pass
        /// desiredTextureSize for both, so the element fills the target exactly.
        /// </summary>
        protected void InitializeTexturedElementAndAddToRenderTarget(Vector2 TexturedElementSize)
        {
            texturedElement = new TexturedElement(GetRatioScaledImageSize(desiredTextureSize, TexturedElementSize));
            texturedElement.VerticalAlignment = VerticalAlignment.Middle;
            texturedElement.HorizontalAlignment = HorizontalAlignment.Middle;
            texturedElement.Visible = false;
            if (renderTargetCube == null)
            {
                renderTarget2D.Add(texturedElement);
            }
            else
            {
                renderTargetCube.Add(texturedElement);
            }
        }

        /// <summary>
        /// Returns a size vector scaled to the aspect ratio of the display
        /// Use this method to get the sizes of the source and destination textures in order
        /// to draw the image in the same aspect ratio as when drawing directly to the screen
        /// </summary>
        private Vector2 GetRatioScaledImageSize(Vector2 DisplaySize, Vector2 ImageSize)
        {
            var toReturnValue = new Vector2();

            float ImageAspectRatio = ImageSize.X / ImageSize.Y;
            float DisplayAspectRatio = DisplaySize.X / DisplaySize.Y;

            // An image wider than the display, in aspect terms, is fitted by width and any other
            // by height. Example: a 1280x720 display (ratio 1.78) with a 2000x500 image (ratio 4)
            // gives 1280x320; a 1000x1000 image (ratio 1) gives 720x720.
            if (ImageAspectRatio >= DisplayAspectRatio)
            {
                toReturnValue.X = DisplaySize.X;
                toReturnValue.Y = toReturnValue.X / ImageAspectRatio;
            }
            else
            {
                toReturnValue.Y = DisplaySize.Y;
                toReturnValue.X = toReturnValue.Y * ImageAspectRatio;
            }
            return toReturnValue;
        }
        #endregion

        #region Asynchronous Loading Methods

        public virtual void Pause()
        {
        }

        public virtual void Resume()
        {
        }

        /// <summary>
        /// Callback for asynchronous loads; it adopts the register reported by the loader and marks
        /// loading complete.
        /// </summary>
        public void FinishedLoad(Xen.ContentRegister contentRegister, object tag)
        {
            ContentReg = contentRegister;
            loadingComplete = true;
        }

        #endregion

        public override void Dispose()
        {
            // Only the target created by the chosen constructor is non-null.
            if (renderTarget2D != null)
            {
                renderTarget2D.Dispose();
            }
            if (renderTargetCube != null)
            {
                renderTargetCube.Dispose();
            }
            isDisposed = true;
        }
    }
}
