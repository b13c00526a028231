/*
 * Exposes the current frame of a muted, looping video as texture, refreshed on each PreDraw once
 * loading is complete. With no content register it reuses the VideoPlayer preloaded into
 * MediaLoaderComponent.MediaDictionary under the media id, and Dispose only pauses it. With a
 * register it loads its own video and keeps its player paused until Resume; Dispose then stops and
 * disposes that player.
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
    public class VideoTextureProvider : AbstractTextureProvider
    {
        private Video video;
        private VideoPlayer videoPlayer;

        public VideoTextureProvider(MediaContentDescription mediaCD) : this(mediaCD, null, false)
        {
        }

        public VideoTextureProvider(MediaContentDescription mediaCD, ContentRegister contentRegister) : this(mediaCD, contentRegister, false)
        {
        }

        public VideoTextureProvider(MediaContentDescription mediaCD, ContentRegister contentRegister, bool assynchronousLoad) : base(mediaCD, contentRegister, assynchronousLoad)
        {
            videoPlayer = new VideoPlayer();

            videoPlayer.IsMuted = true;
            videoPlayer.IsLooped = true;

            // The shared entry must already be in the dictionary as a VideoPlayer: a missing id
            // throws KeyNotFoundException and an image entry makes the cast throw.
            if (contentRegister == null)
            {
                videoPlayer.Dispose();
                videoPlayer = (VideoPlayer)MediaLoaderComponent.MediaDictionary[mediaCD.MediaID];
                loadingComplete = true;
            }
            else
            {
                if (this.assynchronousLoad)
                {
                    Core.LoaderManager.BeginLoadContent(this, ContentReg, FinishedLoad, this);
                }
                else
                {
                    Core.LoaderManager.SynchronousLoadContent(this, ContentReg);
                }
            }
        }

        #region Asynchronous Loading Methods

        public override void LoadContent(ContentState state)
        {
            video = state.Load<Video>("Videos\\" + mediaCD.GetMediaId());
            // Play followed by Pause leaves the video loaded but not advancing until Resume is
            // called.
            videoPlayer.Play(video);
            videoPlayer.Pause();

            if (!assynchronousLoad)
            {
                loadingComplete = true;
            }
        }

        #endregion

        public override void Dispose()
        {
            texture = null;
            // A shared player belongs to the dictionary, so here it is paused and released rather
            // than disposed.
            if (ContentReg == null)
            {
                videoPlayer.Pause();
                videoPlayer = null;
            }
            else
            {
                videoPlayer.Stop();
                videoPlayer.Dispose();
            }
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
            // GetTexture is read every frame, so texture follows the video while it plays and
            // holds one frame while it is paused.
            texture = videoPlayer.GetTexture();
        }
    }
}
