/*
 * Draws a translucent grey box behind the current menu's entries, using its own orthographic
 * camera with depth testing off. Each Update measures the bounding rectangle of the top menu's
 * entries, anchors it at the left edge, adds 15% of its height above and below, and then eases the
 * box's position and scale toward that target. Positions are worked out in 0-to-1 screen units and
 * converted to camera space, with X stretched by the aspect ratio.
 */
using Xen;
using Xen.Camera;
using Xen.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameEngine.Menus.MenuLayouts
{
    class EntriesBackground : CubeTexCube
    {
        Camera3D cam3d;

        Vector3 desiredScale;
        Vector3 desiredPosition;
        float translationSpeed = 8f;
        float scalingSpeed = 8f;

        /// <summary>
        /// The fraction of the entries' height added above and below them.
        /// </summary>
        float extraScale = 0.15f;

        public EntriesBackground()
            : base(Vector3.One)
        {
            this.AlphaEnabled = true;
            this.DepthTestEnabled = false;

            Color boxColor = Color.Gray; boxColor.A = 33;
            this.SetAllFacesColor(boxColor);

            this.cam3d = new Camera3D();
            this.cam3d.LookAt(Vector3.Zero, 0.5f * Vector3.UnitZ, Vector3.Up);
            this.cam3d.Projection.NearClip = .01f;
            // Near and far clips of 0.01 and 10 easily contain the box, whose depth scale is only
            // 0.1.
            this.cam3d.Projection.FarClip = 10f;
            this.cam3d.Projection.Orthographic = true;
        }

        public override UpdateFrequency Update(UpdateState state)
        {
            CalculateDesiredPositionScale(state);

            UpdatePosition(state);
            UpdateScale(state);

            return base.Update(state);
        }

        private void CalculateDesiredPositionScale(UpdateState state)
        {
            MenuScreen TopMenu = Core.MenuManager.CurrentScreen;
            // Minimums start at 1 and maximums at 0, so any entry in 0-to-1 units replaces them.
            // With no entries, Y stays 1 and W stays 0. The height is then -1, the padded edges
            // become 1.15 and -0.15, and the scale Y of -1.3 is clamped to 0 below.
            Vector4 Extremes = new Vector4(1, 1, 0, 0);

            if (TopMenu != null)
            {
                //Calculating the extremes in screen coordinate points
                Vector4 tempVecEntryEdges;
                foreach (var entry in TopMenu.EntryList)
                {
                    tempVecEntryEdges = this.GetEntryRegion(entry);
                    Extremes.X = tempVecEntryEdges.X < Extremes.X ? tempVecEntryEdges.X : Extremes.X;
                    Extremes.Y = tempVecEntryEdges.Y < Extremes.Y ? tempVecEntryEdges.Y : Extremes.Y;
                    Extremes.Z = tempVecEntryEdges.Z > Extremes.Z ? tempVecEntryEdges.Z : Extremes.Z;
                    Extremes.W = tempVecEntryEdges.W > Extremes.W ? tempVecEntryEdges.W : Extremes.W;
                }
            }

            //Extends the Y axis and fixes the X axis.
            Extremes.X = 0;
            // For example, entries spanning Y 0.4 to 0.6 have a height of 0.2, widen to 0.37 to
            // 0.63, and give a scale Y of 0.26 centred on 0.5.
            float entriesHeight = Extremes.W - Extremes.Y;
            Extremes.Y = Extremes.Y - entriesHeight * extraScale;
            Extremes.W = Extremes.W + entriesHeight * extraScale;

            //Calculating the scale
            desiredScale = new Vector3(
                Extremes.Z - Extremes.X,
                Extremes.W - Extremes.Y,
                0.1f);

            //Calculating position
            desiredPosition = new Vector3(
                Extremes.X + (desiredScale.X) / 2,
                Extremes.Y + (desiredScale.Y) / 2,
                0f); //aspect ratio correction will be done later

            if (desiredScale.Y < 0)//When there are no entries, it is negative
            {
                desiredScale.Y = 0;
            }
        }

        Vector4 GetEntryRegion(MenuEntry mEntry)
        {
            Vector2 topRight;

            // For normalised text the size is divided by the screen size, so that it is in the
            // same units as the entry's Position. The result is (left, bottom, right, top) in the
            // order Position.X, Position.Y, right edge, top edge.
            if (mEntry._entryText.Normalized)
            {
                topRight = mEntry.Position + mEntry._entryText.Size / Core.GraphicsEngine.ScreenSize;
            }
            else
            {
                topRight = mEntry.Position + mEntry._entryText.Size;
            }

            return new Vector4(mEntry.Position, topRight.X, topRight.Y);
        }

        private void UpdatePosition(UpdateState state)
        {
            float amount = state.DeltaTimeSeconds * translationSpeed;
            // The target is recomputed every Update, so the box follows menu changes as they
            // happen.
            Vector3 Param2 = new Vector3(CorrectAspectRatio(ref desiredPosition), 0);
            Vector3.SmoothStep(ref this.Position, ref Param2, amount, out this.Position);
        }

        private void UpdateScale(UpdateState state)
        {
            float amount = state.DeltaTimeSeconds * scalingSpeed;
            // Multiplying by the aspect ratio does not accumulate, because
            // CalculateDesiredPositionScale rebuilds desiredScale at the start of each Update
            // before this runs.
            desiredScale.X *= Core.GraphicsEngine.AspectRatio;
            Vector3.SmoothStep(ref this.Scale, ref desiredScale, amount, out this.Scale);

        }

        private Vector2 CorrectAspectRatio(ref Vector3 vectorIn)
        {
            float aspectRatio = Core.GraphicsEngine.AspectRatio;
            // As a side effect, this call resizes the camera region to the current aspect ratio
            // every frame.
            cam3d.Projection.Region = new Vector4(0, 0, aspectRatio, 1);

            // Maps 0-to-1 units into the camera region, centred on the origin. For example, with
            // an aspect ratio of 1.6, X 0.5 becomes 0.3 and Y 0.5 becomes 0.
            return new Vector2()
            {
                Y = vectorIn.Y - 0.5f,
                X = aspectRatio * vectorIn.X - 0.5f,
            };

        }

        public override void Draw(DrawState state)
        {
            // The camera is pushed before the cull so that culling uses this orthographic view; it
            // is popped after drawing.
            state.Camera.Push(cam3d);
            if (base.CullTest(state))
            {
                base.Draw(state);
            }
            state.Camera.Pop();
        }


    }
}
