/*
 * Draws a cylinder model loaded from content, using a world transform built from the inherited
 * Position, Orientation and Scale. It can optionally be alpha-blended or drawn with depth testing
 * switched off. Both constructors load content synchronously, so the model data is ready once
 * construction returns. CullTest rebuilds the world matrix before it tests, and Draw reuses that
 * matrix. A Draw that follows a CullTest therefore shows the current transform, while a Draw
 * without one uses the matrix from the last CullTest or from construction.
 */
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen;
using Xen.Camera;
using Xen.Graphics;
using Xen.Ex.Graphics;
using Xen.Ex.Graphics.Content;
using Xen.Ex.Material;

namespace GameEngine
{
    public class Cilinder : GameObjectDrawable3D
    {
        public ModelInstance cilinderGeometry;
        private Matrix worldMatrix;

        public bool AlphaEnabled = false;
        public bool DepthTestEnabled = true;

        public MaterialLightCollection LightCollection
        {
            get { return cilinderGeometry.LightCollection; }
            set { cilinderGeometry.LightCollection = value; }
        }

        /// <summary>
        /// The radius fills both X and Z of the scale, so radius 15 and height 1 give scale (15, 1,
        /// 15).
        /// </summary>
        public Cilinder(float radius, float heigth, ContentRegister ContentReg)
            : this(new Vector3(radius, heigth, radius), ContentReg)
        { }

        public Cilinder(Vector3 scale, ContentRegister ContentReg)
        {
            cilinderGeometry = new ModelInstance();

            Position = Vector3.Zero;
            Orientation = Quaternion.Identity;
            Scale = scale;

            UpdateWorldMatrix();
            Core.LoaderManager.SynchronousLoadContent(this, ContentReg);
        }

        public override void LoadContent(ContentState state)
        {
            base.LoadContent(state);

            cilinderGeometry.ModelData = state.Load<ModelData>("Models/cylinderT");
        }

        public void SetCubeTexture(ref TextureCube texture)
        {
        }

        public void SetCubeTexture(CubeMapFace cubeFace, ref Texture2D texture)
        {
        }

        /// <summary>
        /// One static state is shared by every instance: alpha blending with default raster,
        /// stencil and depth settings.
        /// </summary>
        private static DeviceRenderState alphaRenderState = new DeviceRenderState(
    AlphaBlendState.Alpha, new RasterState(), new StencilState(), new DepthState());

        public override void Draw(DrawState state)
        {
            if (AlphaEnabled)
            {
                state.RenderState.Push(ref alphaRenderState);
            }
            else
            {
                // Pushes a copy of the current state, so the depth change below is undone by the
                // Pop at the end.
                state.RenderState.Push();
            }

            if(!DepthTestEnabled)
            {
                // Only the pushed state changes, so depth testing comes back after the Pop.
                state.RenderState.CurrentDepthState.DepthTestFunction = CompareFunction.Always;
            }

            state.WorldMatrix.Push(ref worldMatrix);
                cilinderGeometry.Draw(state);
            state.WorldMatrix.Pop();

            state.RenderState.Pop();
        }

        private void UpdateWorldMatrix()
        {
            Matrix temp;
            Matrix.CreateScale(ref Scale, out temp);
            Matrix.CreateFromQuaternion(ref Orientation, out worldMatrix);
            // Scale is applied before rotation, and the translation is written last so it is
            // neither scaled nor rotated.
            Matrix.Multiply(ref temp, ref worldMatrix, out worldMatrix);
            worldMatrix.Translation = Position;
        }

        public override bool CullTest(ICuller culler)
        {
            UpdateWorldMatrix();
            // The box from -1 to 1 on each axis is tested in model space through the world matrix.
            return culler.TestWorldBox(-Vector3.One, Vector3.One, ref worldMatrix) && base.CullTest(culler);
        }
    }
}
