/*
 * Draws a cube mesh as a 3D game object using a cube-map shader, and passes per-face texture, crop
 * and color settings straight to its geometry object. The world matrix is built from Scale,
 * Orientation and Position in the constructor and again on each CullTest. Draw uses that cached
 * matrix, so a moved cube shows the change only after the next cull test. Draw wraps its work in
 * render-state and world-matrix pushes that it pops again, so alpha blending and a disabled depth
 * test stay local to this cube.
 */
using Microsoft.Xna.Framework;
using Xen;
using Xen.Graphics;
using Xen.Camera;
using Microsoft.Xna.Framework.Graphics;
using GameEngine.Shaders;
using GameEngine.GlobalComponents;

namespace GameEngine
{ 
    public class CubeTexCube : GameObjectDrawable3D
    {
        private GeometryCubeTC cubeGeo;

        private CubeTextCUBE shader;

        /// <summary>
        /// Shared by every instance and pushed by reference in Draw when AlphaEnabled is set.
        /// </summary>
        private static DeviceRenderState alphaRenderState = new DeviceRenderState(AlphaBlendState.Alpha, new RasterState(), new StencilState(), new DepthState());

        private Matrix worldMatrix;

        public bool AlphaEnabled;
        public bool DepthTestEnabled;
        
        /// <summary>
        /// Starts with the null cube texture, alpha off and depth testing on, at the origin with no
        /// rotation; the parameter only sets Scale.
        /// </summary>
        public CubeTexCube(Vector3 Scale)
        {
            cubeGeo = new GeometryCubeTC();

            shader = new CubeTextCUBE();
            // NullTexCube is used whenever no texture is assigned, so apart from Dispose this
            // class never leaves the shader's texture null.
            shader.DisplayTextureCube = Core.GraphicsEngine.NullTexCube;
            shader.DisplayTextureCubeSampler = new TextureSamplerState()
            {
                Filter = TextureFilter.Anisotropic,
                MaxAnisotropy = 16,
                MaxMipmapLevel = 0,
            };

            AlphaEnabled = false;
            DepthTestEnabled = true;

            Position = Vector3.Zero;
            Orientation = Quaternion.Identity;
            this.Scale = Scale;

            
            UpdateWorldMatrix();
        }

        /// <summary>
        /// Disposes only the geometry; the cube texture is taken off the shader but not disposed.
        /// </summary>
        public override void Dispose()
        {
            cubeGeo.Dispose();
            shader.DisplayTextureCube = null;
        }

        public void SetCubeTexture(ref TextureCube texture)
        {
            // A null argument falls back to the null cube texture instead of clearing the shader's
            // texture.
            shader.DisplayTextureCube = texture != null ? texture : Core.GraphicsEngine.NullTexCube;
        }

        public void RemoveTexture()
        {
            shader.DisplayTextureCube = Core.GraphicsEngine.NullTexCube;
        }

        public void EnableFaceTexture(CubeMapFace cubeFace)
        {
            cubeGeo.EnableFaceTexture(cubeFace);
        }

        public void DisableFaceTexture(CubeMapFace cubeFace)
        {
            cubeGeo.DisableFaceTexture(cubeFace);
        }

        public void EnableAllFacesTexture()
        {
            cubeGeo.EnableAllFacesTexture();
        }

        public void DisableAllFacesTexture()
        {
            cubeGeo.DisableAllFacesTexture();
        }
      
        public void SetTextureCoordinates(CubeMapFace cubeFace, Vector2 cropOffset, Vector2 cropSize)
        {
            cubeGeo.SetTexture(cubeFace, cropOffset, cropSize);
        }
        
        public void SetFaceColor(CubeMapFace cubeFace_, Color color)
        {
            cubeGeo.SetFaceColor(cubeFace_, color);
        }

        public void SetFaceVertexColors(CubeMapFace cubeFace_, Color colorBottomLeft, Color colorTopLeft, Color colorTopRight, Color colorBottomRight)
        {
            cubeGeo.SetFaceVertexColor(cubeFace_, colorBottomLeft, colorTopLeft, colorTopRight, colorBottomRight);
        }

        public void SetAllFacesColor(Color color)
        {
            cubeGeo.SetAllFacesColor(color);
        }

        public void SetAllFacesVertexColors(Color colorBottomLeft, Color colorTopLeft, Color colorTopRight, Color colorBottomRight)
        {
            // Applies the same four corner colors to each of the six faces, one call per face.
            cubeGeo.SetFaceVertexColor(CubeMapFace.PositiveX, colorBottomLeft, colorTopLeft, colorTopRight, colorBottomRight);
            cubeGeo.SetFaceVertexColor(CubeMapFace.NegativeX, colorBottomLeft, colorTopLeft, colorTopRight, colorBottomRight);
            cubeGeo.SetFaceVertexColor(CubeMapFace.PositiveY, colorBottomLeft, colorTopLeft, colorTopRight, colorBottomRight);
            cubeGeo.SetFaceVertexColor(CubeMapFace.NegativeY, colorBottomLeft, colorTopLeft, colorTopRight, colorBottomRight);
            cubeGeo.SetFaceVertexColor(CubeMapFace.PositiveZ, colorBottomLeft, colorTopLeft, colorTopRight, colorBottomRight);
            cubeGeo.SetFaceVertexColor(CubeMapFace.NegativeZ, colorBottomLeft, colorTopLeft, colorTopRight, colorBottomRight);
        }


        public void DisableFaceColor(CubeMapFace cubeFace_)
        {
            cubeGeo.DisableFaceColor(cubeFace_);
        }

        public void DisableAllFacesColor()
        {
            cubeGeo.DisableAllFacesColor();
        }

        public void EnableFaceColor(CubeMapFace cubeFace_)
        {
            cubeGeo.EnableFaceColor(cubeFace_);
        }

        public void EnableAllFacesColor()
        {
            cubeGeo.EnableAllFacesColor();
        }

        public override void PreDraw(FrameState state)
        {
            return;
        }

        public override void Draw(DrawState state)
        {
            // Either branch pushes exactly one render state, which the single Pop at the end
            // matches.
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
                // Changes the state that was just pushed, so the Always comparison lasts only
                // until the Pop below.
                state.RenderState.CurrentDepthState.DepthTestFunction = CompareFunction.Always;
            }

            state.WorldMatrix.Push(ref worldMatrix);
            state.Shader.Set(shader);
            cubeGeo.Draw(state);
            state.WorldMatrix.Pop();

            state.RenderState.Pop();       
        }

        /// <summary>
        /// Multiplies scale by rotation, so with XNA's row vectors the scale is applied before the
        /// rotation; Position then goes into the translation row.
        /// </summary>
        private void UpdateWorldMatrix()
        {
            Matrix scaleMatrix;
            Matrix.CreateScale(ref Scale, out scaleMatrix);
            Matrix.CreateFromQuaternion(ref Orientation, out worldMatrix);
            Matrix.Multiply(ref scaleMatrix, ref worldMatrix, out worldMatrix);

            worldMatrix.Translation = Position;
        }

        public override bool CullTest(ICuller culler)
        {
            UpdateWorldMatrix();
            // Tests the local box from (-1,-1,-1) to (1,1,1). With Scale (2,2,2), no rotation and
            // Position (5,0,0), the tested box spans x from 3 to 7. The base test must also pass.
            return culler.TestWorldBox(-Vector3.One, Vector3.One, ref worldMatrix) &&
                   base.CullTest(culler);
        }




    }
}
