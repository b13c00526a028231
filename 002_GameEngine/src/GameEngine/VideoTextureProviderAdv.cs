/*
 * Renders the frames of a video into a 2D render target or one cube face on every frame.
 * Construction creates a SharedVideoProviderAdv for the media, builds the textured element, then
 * loads synchronously or asynchronously. Loading takes the video and VideoPlayer from that shared
 * provider's resource and disposes the player made by the field initializer. After loading, each
 * PreDraw copies the player's current frame into the element unless the player is stopped, then
 * renders the target. Pause and Resume act on the player taken from the shared resource.
 */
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
    public class VideoTextureProviderAdv : ITextureProviderAdv
    {
        private Video video;
        /// <summary>
        /// Disposed and replaced in LoadContent; until then Pause and Resume act on this player.
        /// </summary>
        private VideoPlayer videoPlayer = new VideoPlayer();

        private SharedVideoProviderAdv sharedVideoPlayer = null;

        public VideoTextureProviderAdv(ref DrawTargetTexture2D drawTarget2D,
            Vector2 desiredTextureSize,
            MediaContentDescription mediaCD,
            ContentRegister contentRegister) : this(ref drawTarget2D, desiredTextureSize, mediaCD, contentRegister, false)
        {
        }

        public VideoTextureProviderAdv(ref DrawTargetTexture2D drawTarget2D,
            Vector2 desiredTextureSize,
            MediaContentDescription mediaCD,
            ContentRegister contentRegister,
            bool asynchronousLoad) : base(ref drawTarget2D, desiredTextureSize, mediaCD, contentRegister, asynchronousLoad)
        {
            InitializeStaticTextureProvider();
        }

        public VideoTextureProviderAdv(ref DrawTargetTextureCube drawTargetCube,
            CubeMapFace cubeFace,
            Vector2 desiredTextureSize,
            MediaContentDescription mediaCD,
            ContentRegister contentRegister) :
            this(ref drawTargetCube, cubeFace, desiredTextureSize, mediaCD, contentRegister, false)
        {
        }

        public VideoTextureProviderAdv(ref DrawTargetTextureCube drawTargetCube,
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
            // The shared provider and the element are both created before loading starts, because
            // LoadContent relies on the shared provider.
            sharedVideoPlayer = new SharedVideoProviderAdv(mediaCD, ContentReg);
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
            sharedVideoPlayer.LoadContent(state);
            video = sharedVideoPlayer.videoPlayerResource.video;
            // The initializer's player is released before the field takes the resource's player.
            videoPlayer.Dispose();
            videoPlayer = sharedVideoPlayer.videoPlayerResource.videoPlayer;
            if (!asynchronousLoad)
            {
                loadingComplete = true;
            }
        }

        #endregion

        public override void Dispose()
        {
            // Disposes the shared provider first, then the render targets through the base.
            sharedVideoPlayer.Dispose();
            base.Dispose();
        }

        public override void Pause()
        {
            videoPlayer.Pause();
        }

        public override void Resume()
        {
            videoPlayer.Resume();
        }

        public override void PreDraw(Xen.FrameState state)
        {
            if (isDisposed) return;
            if (!loadingComplete) return;

            // A stopped player leaves the previous texture on the element. The target is still
            // redrawn every frame, unlike the one-time render of the static provider.
            if (videoPlayer.State != MediaState.Stopped)
            {
                texturedElement.Texture = videoPlayer.GetTexture();
            }
            base.PreDraw(state);
        }
    }
}
