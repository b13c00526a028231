/*
 * Draws up to maxInstances textured cubes with a single indexed draw call. GeometryCubeDT children
 * are registered through SetInstancing with a dense slot index from 0 to instanceCount-1, and they
 * receive this drawer as well. The public worldMatrixes and vertexData arrays are sized for every
 * slot. These arrays go to the shader and the draw call exactly as they are. PreDraw runs each
 * child's PreDraw and then, only when the count has changed, trims indexData to the live cubes.
 * Draw pushes render state, uploads the live world matrices, draws, and restores everything it
 * pushed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xen;
using GameEngine;
using GameEngine.Shaders;
using Xen.Graphics;
using GameEngine.Graphics;
using Microsoft.Xna.Framework;
using Build = Microsoft.Xna.Framework.Graphics;

namespace GameEngine
{
    public class CubeDTInstancingDrawer : GameObjectDrawable
    {
        /// <summary>
        /// Static and shared by all drawers. It is read at construction to size the arrays and
        /// again on every add as the limit.
        /// </summary>
        public static int maxInstances = 60;	//numbers look nicer

        List<GeometryCubeDT> childs;
        /// <summary>
        /// Set whenever the count changes, so PreDraw rebuilds the trimmed index array only then.
        /// </summary>
        bool instanceCountChanged = false;
        public int instanceCount { get; private set; }
        public Matrix[] worldMatrixes;
        public VertexCubeDT[] vertexData;
        /// <summary>
        /// This trimmed prefix of indexData is the array that is actually drawn. It stays null
        /// until a PreDraw runs with at least one instance.
        /// </summary>
        int[] indices;
        public int[] indexData;

        CubeTextDTInstancing shader;

        /// <summary>
        /// One alpha-blended state with default raster, stencil and depth settings, shared by every
        /// drawer. It is used when AlphaEnabled is true.
        /// </summary>
        static DeviceRenderState alphaRenderState = new DeviceRenderState(AlphaBlendState.Alpha, new RasterState(), new StencilState(), new DepthState());
        public bool AlphaEnabled = false;
        public bool DepthTestEnabled = true;

        public CubeDTInstancingDrawer() : base()
        {
            shader = new CubeTextDTInstancing();

            shader.DisplayTextureA = Core.GraphicsEngine.NullTex2D;
            shader.DisplayTextureB = Core.GraphicsEngine.NullTex2D;

            TextureSamplerState textSampler = new TextureSamplerState();
            textSampler.Filter = Build.TextureFilter.Anisotropic;
            textSampler.AddressUV = Build.TextureAddressMode.Clamp;
            textSampler.MaxAnisotropy = 16;
            textSampler.MaxMipmapLevel = 0;
            shader.SamplerTexA = textSampler;
            shader.SamplerTexB = textSampler;

            childs = new List<GeometryCubeDT>(maxInstances);
            this.instanceCount = 0;
            this.worldMatrixes = new Matrix[maxInstances];
            // With the default limit of 60, this comes to 1440 vertices here and 2160 indices
            // below.
            this.vertexData = new VertexCubeDT[maxInstances * 24];	//6*4=24 vertices per cube;
            this.indexData = new int[(maxInstances) * 36];			//6*6=36 indices per cube;
        }

        public override void Dispose() 
        {
            shader.DisplayTextureA = null;
            shader.DisplayTextureB = null;
            this.worldMatrixes = null;

            foreach (GeometryCubeDT child in childs)
            {
                child.Dispose();
            }
            childs.Clear();
        }

        public GeometryCubeDT NewInstance(Vector3 Scale)
        {
            if (this.instanceCount >= maxInstances)
            {
                throw new Exception("Could not add another Instance, limit reached.");
            }

            GeometryCubeDT ChildObject = new GeometryCubeDT(Scale);
            // The new child's slot equals the current count, which keeps slots contiguous.
            ChildObject.SetInstancing(this, this.instanceCount);
            childs.Add(ChildObject);

            this.instanceCount++;
            this.instanceCountChanged = true;

            return ChildObject;
        }
        public void AddInstance(GeometryCubeDT child)
        {
            if (this.instanceCount >= maxInstances)
            {
                throw new Exception("Could not add another Instance, limit reached.");
            }
            // A child already in the list is ignored, so it never takes two slots. The limit check
            // above still runs first.
            if (!this.childs.Contains(child))
            {
                child.SetInstancing(this, this.instanceCount);
                childs.Add(child);

                this.instanceCount++;
                this.instanceCountChanged = true;
            }
        }
        public void RemoveInstance(GeometryCubeDT child)
        {
            if (this.childs.Contains(child))
            {
                int index = this.childs.IndexOf(child);
                childs.RemoveAt(index);
                child.RemoveInstancing();

                // Swap-remove: the last child moves into the freed index and is told its new slot,
                // so later children do not all shift. For example, removing B from [A,B,C,D]
                // leaves [A,D,C] with D remapped to 1. If the removed child was last, nothing
                // moves.
                if (index < childs.Count)
                {
                    //we need a fast remove & reindex...
                    child = childs[childs.Count - 1];
                    childs.RemoveAt(childs.Count - 1);
                    childs.Insert(index, child);
                    child.RemapInstancing(index);
                }

                this.instanceCount--;
                this.instanceCountChanged = true;
            }
        }
        public void ClearInstances()
        {
            //All of the objects (currenly in list) must be informed that they are no longer part of the instancing system
            //This also removes objects who are no longer attached to the scene....

            foreach (var child in childs)
            {
                // Each child is told it no longer belongs to this drawer before the list is
                // emptied.
                child.RemoveInstancing();
            }
            this.instanceCount = 0;
            this.instanceCountChanged = true;

            childs.Clear();
        }



        //METHODS FOR SHADING TO DISPLAY TEXTURES
        /// <summary>
        /// Sets the textures used by the shader; a null reference is replaced by the null texture.
        /// RemoveTexture() sets both back to the null texture.
        /// </summary>
        public void SetBothTextures(ref Build.Texture2D textureA, ref Build.Texture2D textureB)
        {
            shader.DisplayTextureA = (textureA != null) ? textureA : Core.GraphicsEngine.NullTex2D;
            shader.DisplayTextureB = (textureB != null) ? textureB : Core.GraphicsEngine.NullTex2D;
        }
        public void SetTextureA(ref Build.Texture2D textureA)
        {
            shader.DisplayTextureA = (textureA != null) ? textureA : Core.GraphicsEngine.NullTex2D;
        }
        public void SetTextureB(ref Build.Texture2D textureB)
        {
            shader.DisplayTextureB = (textureB != null) ? textureB : Core.GraphicsEngine.NullTex2D;
        }
        public void RemoveTexture()
        {
            shader.DisplayTextureA = Core.GraphicsEngine.NullTex2D;
            shader.DisplayTextureB = Core.GraphicsEngine.NullTex2D;
        }



        public override void PreDraw(FrameState state)
        {
            foreach (var child in childs)
            {
                child.PreDraw(state);
            }

            //Only do the index list resize stuffs if something changed...
            if (this.instanceCountChanged && this.instanceCount > 0)
            {
                // Take copies the first instanceCount × 36 entries into a new array, so the draw
                // reads only live cubes. When the count drops to 0, this block is skipped and Draw
                // returns early instead.
                this.indices = indexData.Take(this.instanceCount * 36).ToArray();
                this.instanceCountChanged = false;
            }
        }
        public override void Draw(DrawState state)
        {
            if (this.instanceCount == 0)
                return;

            // The Push here is matched by the Pop at the end. That pairing means the alpha state
            // and the depth override below affect only this draw.
            if (AlphaEnabled)
            {
                state.RenderState.Push(ref alphaRenderState);
            }
            else
            {
                state.RenderState.Push();
            }

            if (!DepthTestEnabled) 
            {
                // With depth testing turned off, the cubes are drawn over whatever was drawn
                // before them, whatever their depth.
                state.RenderState.CurrentDepthState.DepthTestFunction = Build.CompareFunction.Always;
            }

            // Only the first instanceCount matrices are handed to the shader.
            shader.SetWorldInst(this.worldMatrixes, 0, 0, (uint)instanceCount);

            // An identity world matrix is pushed so the scene transform does not add to the
            // per-cube matrices. The matrix is popped right after the draw.
            state.WorldMatrix.PushIdentity();
            state.Shader.Push(shader);
            //Draw the ENTIRE buffer (cost is being ignored, inefficient) to preserve the buffer across every drawn object.
            state.DrawDynamicIndexedVertices<VertexCubeDT>(this.vertexData, this.indices, Build.PrimitiveType.TriangleList);
            state.Shader.Pop();
            state.WorldMatrix.Pop();

            state.RenderState.Pop();
        }
        public override bool CullTest(ICuller culler)
        {
            // The batch always reports itself visible, so the culler never skips it.
            return true;
        }
    }
}
