/*
 * Lays out menu entries along a circular path while a camera glides between randomly chosen chips
 * of a background chip scene. Each Update first eases the camera toward its current target, then
 * updates the scene and the selection chip. Draw renders the scene under this layout's own camera
 * and pops that camera before the selection chip and base entries are drawn. A new camera target
 * is picked only when setRandomLayoutConfig is called. That pick zeroes the chosen chip's rotation
 * until the next pick restores it.
 */
using System;
using System.Collections.Generic;
using Xen;
using Microsoft.Xna.Framework;
using Xen.Camera;
using Xen.Graphics;
using Xen.Ex.Graphics;

using GameEngine.MenuPositioning;

namespace GameEngine.Menus.MenuLayouts
{
    public class MenuLayoutScatteredChips : MenuLayout
    {
        #region Fields

        // Entry positioning Data
        List<Vector2> entryPositionList;

        // SelectionChip
        SelectionChip selectionBox;

        Circle menuAutoPosition;

        // menu Selection Chip
        ChipMenu randChip = null;
        Vector3 randChipRotation = Vector3.Zero;

        float screenWidth;
        float screenHeight;


        // 3DSetup Fields
        ScatteredChipsScene sc;
        Camera3D camera;

        /// <summary>
        /// These are the targets the camera eases toward. camLastLookAt and camLastUp hold the
        /// eased look-at and up vectors used in the last frame.
        /// </summary>
        Vector3 camTargetPosition;
        Vector3 camTargetLookAt;
        Vector3 camTargetUp;
        Vector3 camLastLookAt;
        Vector3 camLastUp;
        // Larger coordinates than the cube generator max coord. Ensures variety and randomness
        Vector3 camSphereTarget = 110.0f * Vector3.One;
        #endregion

        #region Initializations

        public MenuLayoutScatteredChips()
        {
            entryPositionList = new List<Vector2>();

            sc = new ScatteredChipsScene();

            // Construction of 3D Camera
            camera = new Camera3D();
            camera.Projection.NearClip = 0.01f;
            camera.Projection.FarClip = 200.0f;

            camTargetPosition = new Vector3(0, 0, 100);
            camTargetLookAt = Vector3.Zero;
            camTargetUp = Vector3.Up;

            // Places the camera directly on its first target, 100 units along +Z looking at the
            // origin, so easing begins with the position already at the target.
            camera.LookAt(camTargetLookAt, camTargetPosition, camTargetUp);

            camLastLookAt = camTargetLookAt;
            camLastUp = camTargetUp;
            // Construction of 3D Camera -end

            // Constructing Menu Container
            menuAutoPosition = new Circle(
                new Vector2(1.0f, 0.85f),
                MathHelper.ToRadians(190.0f),
                0.11f,
                1.0f,
                0.95f
            );


            // SelectionBox bling bling
            selectionBox = new SelectionChip();
        }
        #endregion

        #region Update & Draw

        public override UpdateFrequency Update(Xen.UpdateState state)
        {
            updateCameraPos(state);

            sc.Update(state);

            // SelectionBox
            selectionBox.Update(state);

            return base.Update(state);
        }

        public override void PreDraw(Xen.FrameState state)
        {
            // Draw Background Scene
            sc.PreDraw(state);

            // Selection box
            selectionBox.PreDraw(state);
            base.PreDraw(state);
        }

        public override void Draw(Xen.DrawState state)
        {
            // Draw Background using BasicEffect
            state.Camera.Push(camera);
            // Draw background Scene using GameEngineEffect
            sc.Draw(state);

            // Popping before the selection chip and base draw leaves those in the caller's camera.
            state.Camera.Pop();

            // Selection box
            selectionBox.Draw(state);
            base.Draw(state);
        }
        #endregion

        public override void Initialise()
        {
            base.Initialise();

            // Should use this to get first time resolution setup.
            screenWidth = Core.GraphicsEngine.ScreenSize.X;
            screenHeight = Core.GraphicsEngine.ScreenSize.Y;
        }

        /// <summary>
        /// Eases position, look-at and up toward their targets by a frame-rate dependent fraction,
        /// with the position starting from camera.Position each frame. Vector3.SmoothStep clamps
        /// the amount and applies a cubic curve, so at 60 fps 4.5/60 = 0.075 becomes about 0.016 of
        /// the remaining distance per frame.
        /// </summary>
        private void updateCameraPos(UpdateState state)
        {
            float slerpRate = 4.5f;

            Vector3 camMediumPosition = camera.Position;

            Vector3.SmoothStep(ref camMediumPosition, ref camTargetPosition, slerpRate * state.DeltaTimeSeconds, out camMediumPosition);

            float slerpRate2 = 5.0f;
            float causeFork = slerpRate2 * state.DeltaTimeSeconds;

            Vector3.SmoothStep(ref camLastLookAt, ref camTargetLookAt, causeFork, out camLastLookAt);
            Vector3.SmoothStep(ref camLastUp, ref camTargetUp, causeFork, out camLastUp);

            camera.LookAt(camLastLookAt, camMediumPosition, camLastUp);            
        }

        private void setNextCameraTarget()
        {
            if (randChip != null)
            {
                // restore rotation
                randChip.Rotation = randChipRotation;
            }

            // Requires at least one chip in sc.chipList, and the previously framed chip can be
            // chosen again.
            randChip = sc.chipList[MyMathHelper.Random.Next(sc.chipList.Count)];

            randChipRotation = randChip.Rotation;
            // set 0 rotation temporarily for desired camera sampling
            randChip.Rotation = Vector3.Zero;


            // Offsets scale with the chip's X scale. With a scale of 2, the look-at shifts 1 unit
            // sideways and the camera sits 2 units from the chip.
            float offsetUp, offsetLateral;
            // basis scale factor
            offsetUp = 1.0f * randChip.Scale.X;

            // lateral offset
            bool isLeftVue = MyMathHelper.GetRandBool();

            // find camera position: last view "one-step-back" (camera pos) and focalpoint (camTarget)
            // in the screen pixel of target chip;
            camTargetLookAt = randChip.Position;            

            Vector3 sidewaysOffset = isLeftVue ? Vector3.Right : Vector3.Left;
            camTargetLookAt += Vector3.Transform(sidewaysOffset, randChip.Orientation) * offsetUp * 0.5f;

            // A left view places the camera along the chip's forward axis and a right view along
            // its backward axis; in both cases the up vector follows the chip's own up.
            camTargetPosition = Vector3.Transform(Vector3.Forward, randChip.Orientation) * offsetUp * (isLeftVue ? 1 : -1) + randChip.Position;
            camTargetUp = Vector3.Transform(Vector3.Up, randChip.Orientation);
            camSphereTarget = 110.0f * MyMathHelper.GetRandVector3();
        }

        public override Vector2 getEntryPosition(int positionIndex_)
        {
            // Position in the World Space
            return menuAutoPosition.getIndexPosition(positionIndex_);
        }

        public override void updateEntryStyle(MenuEntry menuEntry_)
        {
            menuEntry_.Position = getEntryPosition(menuEntry_.EntryPositionIndex);
        }


        public override void setRandomLayoutConfig()
        {
            setNextCameraTarget();
        }

        public override void Enable()
        {
        }

        public override void Disable()
        {
        }
    }
}
