/*
 * Draws one model, loaded from "Models/simplifiedCorner" and rendered through a CornerSh shader,
 * placed by a world matrix built from Scale, Orientation and Position. The constructor sets the
 * defaults, builds the matrix and then loads content synchronously, which runs LoadContent to
 * attach the model and the shader. Draw can turn on alpha blending and switch off depth testing,
 * and it restores the render state afterwards. CullTest rebuilds the world matrix before each
 * test, so Draw uses the matrix from the most recent cull. SetColor passes the colour straight to
 * the shader.
 */
using Microsoft.Xna.Framework;
using Xen;
using Xen.Camera;
using Xen.Ex.Graphics;
using Xen.Graphics;
using Xen.Input;

namespace GameEngine
{
    public class CubeCorners : GameObjectDrawable3D 
    {
        public ModelInstance cubeCornersGeometry;
        private Matrix worldMatrix;
        public bool AlphaEnabled;
        public bool DepthTestEnabled;
        /// <summary>
        /// One static blend state is shared by every instance and is pushed by reference in Draw.
        /// </summary>
        static private DeviceRenderState alphaRenderState = new DeviceRenderState(AlphaBlendState.Alpha);

        CornerSh shader;

        public CubeCorners(Vector3 scale, Xen.ContentRegister ContentReg)
        {
            cubeCornersGeometry = new ModelInstance();

            this.AlphaEnabled = false;
            this.DepthTestEnabled = true;

            this.Position = Vector3.Zero;
            this.Orientation = Quaternion.Identity;
            this.Scale = scale;
            this.UpdateWorldMatrix();

            // The shader has to exist before content loads, because LoadContent assigns it as the
            // model's ShaderProvider.
            shader = new CornerSh();

            Core.LoaderManager.SynchronousLoadContent(this, ContentReg);
        }

        public override void LoadContent(ContentState state)
        {
            base.LoadContent(state);
            
            cubeCornersGeometry.ModelData = state.Load<Xen.Ex.Graphics.Content.ModelData>("Models/simplifiedCorner");
            cubeCornersGeometry.ShaderProvider = shader;

       }

        public void SetColor(Color color)
        {
            shader.SetColor(color.ToVector4());
        }

        public void SetColor(Vector4 color)
        {
            shader.SetColor(color);
        }

        public override void Draw(DrawState state)
        {
            // Both branches push a state, so the single Pop at the end of Draw always matches the
            // push, and it also undoes the depth change below.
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
                // The depth change affects only the pushed state and is discarded by the final
                // Pop.
                state.RenderState.CurrentDepthState.DepthTestFunction = Microsoft.Xna.Framework.Graphics.CompareFunction.Always;
            }

            // The matrix pushed here comes from the last UpdateWorldMatrix call, made either in
            // CullTest or in the constructor.
            state.WorldMatrix.Push(ref this.worldMatrix);
            cubeCornersGeometry.Draw(state);
            state.WorldMatrix.Pop();

            state.RenderState.Pop();            
        }

        private void UpdateWorldMatrix()
        {
            Matrix temp;
            // The matrix applies scale first, then rotation, then translation, so a Scale of
            // (2,1,1) stretches the model along its own X axis before it is rotated.
            Matrix.CreateScale(ref this.Scale, out temp);
            Matrix.CreateFromQuaternion(ref this.Orientation, out this.worldMatrix);
            Matrix.Multiply(ref temp, ref this.worldMatrix, out this.worldMatrix);
            this.worldMatrix.Translation = this.Position;
        }

        public override bool  CullTest(ICuller culler)
        {
            this.UpdateWorldMatrix();
            // The model is treated as a box from -1 to 1 on each axis, transformed by the world
            // matrix. Because of the short-circuit, base.CullTest runs only when that box passes.
            return culler.TestWorldBox(-Vector3.One, Vector3.One, ref this.worldMatrix) && base.CullTest(culler);
        }

    }
}
