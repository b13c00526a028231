/*
 * Loads a cube texture named from a media description, either at once or through the loader
 * manager's asynchronous path, and exposes it as textCube. The constructor starts the load, so
 * textCube stays null until LoadContent has run. For synchronous loads LoadContent sets
 * loadingComplete; for asynchronous ones the FinishedLoad callback sets it, so callers should
 * check the flag before using the texture.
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
    public class CubeTextureProviderAdv : IContentOwner, IDisposable
    {
        private ContentRegister ContentReg;
        public TextureCube textCube;
        private MediaContentDescription mediaCD;
        private bool asynchronousLoad;
        public bool loadingComplete { get; protected set; }

        public CubeTextureProviderAdv(
        MediaContentDescription MediaCD,
        ContentRegister contentRegister,
        bool asynchronousLoad)
        {
            ContentReg = contentRegister;
            mediaCD = MediaCD;
            this.asynchronousLoad = asynchronousLoad;
            if (asynchronousLoad)
            {
                Core.LoaderManager.BeginLoadContent(this, ContentReg, FinishedLoad, this);
            }
            else
            {
                Core.LoaderManager.SynchronousLoadContent(this, ContentReg);
            }
        }

        public void FinishedLoad(Xen.ContentRegister contentRegister, object tag)
        {
            // Keeps the register reported by the loader in place of the one passed to the
            // constructor.
            ContentReg = contentRegister;
            loadingComplete = true;
        }

        public void LoadContent(ContentState state)
        {
            textCube = state.Load<TextureCube>("Images/" + mediaCD.GetMediaId());
            // In asynchronous mode completion is left to FinishedLoad.
            if (!asynchronousLoad)
            {
                loadingComplete = true;
            }
        }

        public void UnloadContent(ContentRegister content, DrawState state)
        {
        }

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }
}
