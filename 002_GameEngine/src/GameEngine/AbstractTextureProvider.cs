/*
 * Base for drawable objects that expose a Texture2D taken from a media item. It holds the media
 * description, content register and load flags that subclasses share. Subclasses start the load
 * themselves and set texture. loadingComplete becomes true either from their synchronous load or
 * from FinishedLoad, which serves as the asynchronous callback. Pause and Resume do nothing here,
 * and Dispose only raises isDisposed so subclass draw code can stop.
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
    public abstract class AbstractTextureProvider : GameObjectDrawable
    {
        protected MediaContentDescription mediaCD;
        public Texture2D texture { get; protected set; }
        protected bool assynchronousLoad;
        public bool loadingComplete { get; set; }
        protected bool isDisposed = false;

        protected ContentRegister ContentReg = null;

        public AbstractTextureProvider(MediaContentDescription MediaCD,
            ContentRegister contentRegister,
            bool asynchronousLoad)
        {
            loadingComplete = false;
            assynchronousLoad = asynchronousLoad;
            ContentReg = contentRegister;
            mediaCD = MediaCD;
        }

        public virtual void Pause()
        {
        }

        public virtual void Resume()
        {
        }

        /// <summary>
        /// Completion callback for asynchronous loads; the register and tag it receives are
        /// ignored.
        /// </summary>
        public void FinishedLoad(Xen.ContentRegister contentRegister, object tag)
        {
            loadingComplete = true;
        }

        public override void Dispose()
        {
            isDisposed = true;
        }
    }
}
