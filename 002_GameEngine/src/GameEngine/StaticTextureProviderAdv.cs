/*
 * Renders a still image into a 2D render target or one cube face, once. The constructors create
 * the textured element, then load the image into it synchronously or asynchronously; the shorter
 * constructors default to synchronous. After loading completes, the first PreDraw renders the
 * element into the target. Later calls do nothing, so the target keeps that single rendered image.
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
    public class StaticTextureProviderAdv : ITextureProviderAdv
    {
        public StaticTextureProviderAdv(ref DrawTargetTexture2D drawTarget2D,
            Vector2 desiredTextureSize,
            MediaContentDescription mediaCD,
            ContentRegister contentRegister) : this(ref drawTarget2D, desiredTextureSize, mediaCD, contentRegister, false)
        {
        }

        /// <summary>
        /// Guards the one-time render in PreDraw.
        /// </summary>
        private bool preDrawDone = false;

        public StaticTextureProviderAdv(ref DrawTargetTexture2D drawTarget2D,
            Vector2 desiredTextureSize,
            MediaContentDescription mediaCD,
            ContentRegister contentRegister,
            bool asynchronousLoad) :
            base(ref drawTarget2D, desiredTextureSize, mediaCD, contentRegister, asynchronousLoad)
        {
            InitializeStaticTextureProvider();
        }

        public StaticTextureProviderAdv(ref DrawTargetTextureCube drawTargetCube,
            CubeMapFace cubeFace,
            Vector2 desiredTextureSize,
            MediaContentDescription mediaCD,
            ContentRegister contentRegister) : this(ref drawTargetCube, cubeFace, desiredTextureSize, mediaCD, contentRegister, false)
        {
        }

        public StaticTextureProviderAdv(ref DrawTargetTextureCube drawTargetCube,
            CubeMapFace cubeFace,
            Vector2 desiredTextureSize,
            MediaContentDescription mediaCD,
            ContentRegister contentRegister,
            bool asynchronousLoad) : base(ref drawTargetCube, cubeFace, desiredTextureSize, mediaCD, contentRegister, asynchronousLoad)
        {
            InitializeStaticTextureProvider();
        }

        private void InitializeStaticTextureProvider()
        {
            // The element must exist before loading, because LoadContent assigns the texture
            // straight to it.
            InitializeTexturedElementAndAddToRenderTarget(desiredTextureSize);

            if (asynchronousLoad)
            {
                Core.LoaderManager.BeginLoadContent(this, ContentReg, FinishedLoad, this);
            }
            else
            {
                Core.LoaderManager.SynchronousLoadContent(this, ContentReg);
            }
        }

        #region Asynchronous Loading Methods

        public override void LoadContent(ContentState state)
        {
            // For cube media the 2D image is loaded from the media id with the suffix -2d
            // appended.
            if (mediaCD.Type == MediaType.Cube)
            {
                texturedElement.Texture = state.Load<Texture2D>("Images\\" + mediaCD.GetMediaId() + @"-2d");
            }
            else
            {
                texturedElement.Texture = state.Load<Texture2D>("Images\\" + mediaCD.GetMediaId());
            }
            // Asynchronous loads are marked complete by FinishedLoad instead.
            if (!asynchronousLoad)
            {
                loadingComplete = true;
            }
        }

        #endregion
        #region Methods

        public override void Dispose()
        {
            base.Dispose();
        }

        #endregion

        public override void PreDraw(Xen.FrameState state)
        {
            if (isDisposed) return;
            // Waits for loading so the one-time render does not happen before the texture is
            // assigned.
            if (!loadingComplete) return;

            if (!preDrawDone)
            {
                // Only the first call after loading renders; the result stays in the target.
                preDrawDone = true;
                base.PreDraw(state);
            }
        }
    }
}
