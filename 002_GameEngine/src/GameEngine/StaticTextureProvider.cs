/*
 * Supplies a 2D texture for one media description in one of three ways. Without a content
 * register, the texture is taken at once from the engine's null texture or from the media loader
 * dictionary, and loading is marked complete. With a register, the provider hands itself to the
 * loader manager, either asynchronously with FinishedLoad as the callback or synchronously, and
 * the loader then calls LoadContent, which builds the asset path from the media ID.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Xen.Graphics;
using Xen;
using Microsoft.Xna.Framework;

namespace GameEngine
{
    public class StaticTextureProvider : AbstractTextureProvider
    {

        /// <summary>
        /// Passes a null content register, so the texture is taken straight from the media
        /// dictionary.
        /// </summary>
        public StaticTextureProvider(MediaContentDescription mediaCD) :
            this(mediaCD, null) { }



        public StaticTextureProvider(MediaContentDescription mediaCD, ContentRegister contentRegister) :
            this(mediaCD, contentRegister, false) { }

        public StaticTextureProvider(MediaContentDescription mediaCD, ContentRegister contentRegister, bool assynchronousLoad)
            : base(mediaCD, contentRegister, assynchronousLoad)
        {
            if (contentRegister == null)
            {
                // An invalid ID uses the engine's null texture instead of looking it up in the
                // dictionary.
                if (mediaCD.MediaID == MediaContentDescription.InvalidMediaID)
                {
                    texture = Core.GraphicsEngine.NullTex2D;
                }
                else
                {
                    // The dictionary entry must be a Texture2D, or the cast throws
                    // InvalidCastException.
                    texture = (Texture2D)MediaLoaderComponent.MediaDictionary[mediaCD.MediaID];
                }
                loadingComplete = true;
            }
            else if (assynchronousLoad)
            {
                Core.LoaderManager.BeginLoadContent(this, ContentReg, FinishedLoad, this);
            }
            else
            {
                // Tell the content loader to load the texture
                Core.LoaderManager.SynchronousLoadContent(this, ContentReg);
            }
        }
        public override void LoadContent(ContentState state)
        {
            if (mediaCD.MediaID == MediaContentDescription.InvalidMediaID)
            {
                texture = Core.GraphicsEngine.NullTex2D;
            }
            else if (mediaCD.Type == MediaType.Cube)
            {
                // Cube media loads its separate 2D image, whose asset name ends in "-2d".
                texture = state.Load<Texture2D>(@"Images\" + mediaCD.GetMediaId() + "-2d");
            }
            else
            {
                texture = state.Load<Texture2D>(@"Images\" + mediaCD.GetMediaId());
            }
            // On the asynchronous path the flag is not set here; the constructor registered
            // FinishedLoad with the loader instead.
            if (!assynchronousLoad)
                loadingComplete = true;
        }
        public override void Dispose()
        {
            texture = null;
            base.Dispose();
        }
    }
}
