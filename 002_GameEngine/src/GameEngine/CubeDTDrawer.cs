/*
 * Draws the inherited indexed cube through a two-texture shader, with optional alpha blending and
 * an option to turn off depth testing. The constructor puts the engine's null texture in both
 * texture slots and gives both the same anisotropic, clamped sampler settings. The texture setters
 * fall back to that null texture when passed null, so a texture is bound from construction until
 * Dispose. Draw pushes the render state and world matrix, binds the shader, draws the base
 * geometry, then pops both stacks in reverse order.
 */
using Xen;
using Xen.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameEngine;

namespace GameEngine
{
    public class CubeDTDrawer : GeometryCubeDT
    {
        // A cube drawer, based on the CubeDT implementation. It can be AlphaEnabled or not. Also DepthTest can be disabled
        private Shaders.CubeTextDT shader;

        public bool AlphaEnabled;
        public bool DepthTestEnabled;

        public CubeDTDrawer(Vector3 Scale) : base(Scale)
        {
            shader = new Shaders.CubeTextDT();
            // Both slots start on the fallback texture, so a texture is bound even if no setter is
            // ever called.
            shader.DisplayTextureA = Core.GraphicsEngine.NullTex2D;
            shader.DisplayTextureB = Core.GraphicsEngine.NullTex2D;

            TextureSamplerState tss = new TextureSamplerState();
            tss.Filter = TextureFilter.Anisotropic;
            tss.AddressUV = TextureAddressMode.Clamp;
            tss.MaxAnisotropy = 16;
            tss.MaxMipmapLevel = 0;
            shader.SamplerTexA = tss;
            shader.SamplerTexB = tss;

            AlphaEnabled = false;
            DepthTestEnabled = true;
        }

        public override void Dispose()
        {
            // The texture references are cleared before the base Dispose releases the vertex and
            // index buffers.
            shader.DisplayTextureA = null;
            shader.DisplayTextureB = null;
            base.Dispose();
        }

        /// <summary>
        /// The ref parameters are only read, and a null argument falls back to the engine's null
        /// texture.
        /// </summary>
        public void SetBothTextures(ref Texture2D textureA, ref Texture2D textureB)
        {
            shader.DisplayTextureA = (textureA != null) ? textureA : Core.GraphicsEngine.NullTex2D;
            shader.DisplayTextureB = (textureB != null) ? textureB : Core.GraphicsEngine.NullTex2D;
        }

        public void SetTextureA(ref Texture2D textureA)
        {
            shader.DisplayTextureA = (textureA != null) ? textureA : Core.GraphicsEngine.NullTex2D;
        }

        public void SetTextureB(ref Texture2D textureB)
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

        }

        /// <summary>
        /// This static state is shared by every drawer and changes only the alpha blend mode.
        /// </summary>
        static DeviceRenderState alphaRenderState =
            new DeviceRenderState
            {
                AlphaBlendState = AlphaBlendState.Alpha
            };

        public override void Draw(DrawState state)
        {
            if (AlphaEnabled)
            {
                // Both branches push, so the single Pop at the end of Draw stays balanced.
                state.RenderState.Push(ref alphaRenderState);
            }
            else
            {
                state.RenderState.Push();
            }

            if (!DepthTestEnabled)
                state.RenderState.CurrentDepthState.DepthTestFunction = CompareFunction.Always;

            // Entry 0 of the inherited world matrix array is pushed for the geometry.
            state.WorldMatrix.Push(ref worldMatrix[0]);

            state.Shader.Set(shader);
            // The base Draw sends the cube's vertices and indices as a triangle list, using the
            // shader set just above.
            base.Draw(state);
            state.WorldMatrix.Pop();
            state.RenderState.Pop();

        }

    }
}
