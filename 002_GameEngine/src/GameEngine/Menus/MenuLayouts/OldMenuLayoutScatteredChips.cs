/*
 * Places menu entries along a sine curve in screen-fraction coordinates and draws a 3D scene of
 * chips behind a selection chip. Initialise reads the screen size, builds five layout configs and
 * computes the entry positions, so it must run before positions are read. Switching config
 * rebuilds the positions and points the camera at a random chip, and Update then eases the camera
 * toward that target a little each frame. The scene is drawn under this layout's own camera, and
 * the selection chip under whatever camera was active before.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Xen;
using Xen.Ex;
using Xen.Graphics;
using Xen.Camera;
using Xen.Ex.Graphics;
using Xen.Ex.Graphics2D;
using Xen.Ex.Material;

using GameEngine.HUD;


namespace GameEngine.Menus.MenuLayouts
{
    public class OldMenuLayoutScatteredChips : MenuLayout
    {
        /// <summary>
        /// Holds one position per slot, as fractions of screen width and height.
        /// </summary>
        private List<Vector2> entryPositionList;

        private SelectionChip selectionBox;

        private MenuLayoutConfig currentConfig;
        private MenuLayoutConfig targetConfig;

        private List<MenuLayoutConfig> configList;

        /// <summary>
        /// Index of the active config in configList.
        /// </summary>
        private int tempCount = 0;

        private ChipMenu randChip;
        /// <summary>
        /// The rotation the chosen chip had before it was stopped, restored when another chip is
        /// chosen.
        /// </summary>
        private Vector3 randChipRotation;
        
        private float screenWidth;
        private float screenHeight;

        private ScatteredChipsScene sc;

        private Camera3D camera;

        private Vector3 camTargetPosition;
        private Vector3 camTargetLookAt;
        private Vector3 camTargetUp;
        private Vector3 camSphereTarget = 110 * Vector3.One;
        
        /// <summary>
        /// Smoothed look-at point and up vector; the camera position itself is read back from the
        /// camera on each update.
        /// </summary>
        private Vector3 camLastLookAt;
        private Vector3 camLastUp;

        public OldMenuLayoutScatteredChips()
        {
            entryPositionList = new List<Vector2>();

            sc = new ScatteredChipsScene();

            camera = new Camera3D();
            camera.Projection.NearClip = 0.01f;
            camera.Projection.FarClip = 200.0f;

            camTargetPosition = new Vector3(0, 0, 100);
            camTargetLookAt = Vector3.Zero;
            camTargetUp = Vector3.Up;

            // Starts 100 units along +Z looking at the origin, which matches the first target, so
            // no easing happens until a target changes.
            camera.LookAt(camTargetLookAt, camTargetPosition, camTargetUp);

            camLastLookAt = camTargetLookAt;
            camLastUp = camTargetUp;

            selectionBox = new SelectionChip();
        }

        public override UpdateFrequency Update(UpdateState state)
        {
            updateCameraPos(state);

            sc.Update(state);
            selectionBox.Update(state);

            return base.Update(state);
        }

        public override void PreDraw(FrameState state)
        {
            sc.PreDraw(state);
            selectionBox.PreDraw(state);

            base.PreDraw(state);
        }

        public override void Draw(DrawState state)
        {
            state.Camera.Push(camera);
            sc.Draw(state);
            // Popped before the selection chip is drawn, so the selection chip uses the outer
            // camera.
            state.Camera.Pop();

            selectionBox.Draw(state);

            base.Draw(state);
        }

        public override void Initialise()
        {
            base.Initialise();
            
            screenWidth = Core.GraphicsEngine.ScreenSize.X;
            screenHeight = Core.GraphicsEngine.ScreenSize.Y;

            initLayoutConfigs();
            setEntryPositions();
        }

        private void initLayoutConfigs()
        {
            configList = new List<MenuLayoutConfig>();

            // Several arguments are a factor times 2π/screenWidth. Multiplied by a pixel x running
            // across the full width, such a value covers that factor of one sine cycle, so 0.8
            // gives 0.8 cycles.
            MenuLayoutConfig tempConfig = new MenuLayoutConfig(0.21f, 0.04f, 7, MathHelper.PiOver2, screenHeight / 2, 0.8f * ((2 * MathHelper.Pi) / screenWidth), screenHeight / 3, 220.0f, -0.05f, Color.CornflowerBlue);
            configList.Add(tempConfig);

            tempConfig = new MenuLayoutConfig(0.71f, -0.04f, 7, MathHelper.Pi, screenHeight / 2, 0.8f * ((2 * MathHelper.Pi) / screenWidth), screenHeight / 3, 270.0f, 0.0f, Color.Red);
            configList.Add(tempConfig);

            tempConfig = new MenuLayoutConfig(0.23f, -0.035f, 7, 5.232389f, screenHeight / 2.5f, 1.2f * ((2 * MathHelper.Pi) / screenWidth), screenHeight / 3, 270.0f, 0.01f, Color.Orange);
            configList.Add(tempConfig);

            tempConfig = new MenuLayoutConfig(0.58f, 0.04f, 7, 4.832389f, screenHeight / 2, 0.0053996127f, screenHeight / 3, 270.0f, -0.05f, Color.MediumPurple);
            configList.Add(tempConfig);

            tempConfig = new MenuLayoutConfig(0.45f, 0.04f, 7, 0.020796418f, screenHeight / 2.8f, 0.9f * ((2 * MathHelper.Pi) / screenWidth), screenHeight / 3, 270.0f, 0.0f, Color.Lime);
            configList.Add(tempConfig);

            // Copies are taken, so later changes to the active config leave the list entries
            // intact.
            currentConfig = configList[0].createCopy();
            targetConfig = configList[0].createCopy();

        }

        private void setEntryPositions()
        {
            Vector2 currentPos = Vector2.Zero;

            currentPos.X = currentConfig.entryPositionStartX;
            // X is converted to pixels for the wave, and the resulting pixel Y is converted back
            // to a fraction of screen height.
            currentPos.Y = calculateY(currentPos.X * screenWidth) / screenHeight;

            // The stored X carries the offset, but Y is taken at the plain X and the offset is
            // removed again, so spacing builds on the plain positions. Example: a start of 0.2
            // with spacing 0.05 gives plain X values 0.2, 0.25, 0.3 and so on, each stored with
            // the offset added.
            currentPos.X = currentPos.X + currentConfig.selectedEntryParticleOffsetX;
            entryPositionList.Add(currentPos);
            currentPos.X = currentPos.X - currentConfig.selectedEntryParticleOffsetX;

            // Positions are appended, so callers must clear the list first when rebuilding.
            for (int i = 1; i < currentConfig.entryPositionCount; i++)
            {
                currentPos.X = currentPos.X + currentConfig.entryPositionSpacingX;
                currentPos.Y = calculateY(currentPos.X * screenWidth) / screenHeight;

                currentPos.X = currentPos.X + currentConfig.selectedEntryParticleOffsetX;
                entryPositionList.Add(currentPos);
                currentPos.X = currentPos.X - currentConfig.selectedEntryParticleOffsetX;
            }
        }

        private float calculateY(float x)
        {
            float sineWave = (float)Math.Sin(currentConfig.waveFrequency * x + currentConfig.wavePhase); 

            // Returns a pixel Y, so the result ranges from the offset minus the amplitude to the
            // offset plus the amplitude.
            return currentConfig.waveOffsetY + currentConfig.waveAmplitude * sineWave;
        }

        private void updateCameraPos(UpdateState state)
        {
            float moveSpeed = 4.5f;
            Vector3 cameraPosition = camera.Position;
            // The step grows with frame time. At 1/60 s the amount is 0.075, which smoothstep
            // turns into about 1.6% of the remaining distance per update, so the camera closes in
            // gradually rather than arriving in a fixed time.
            Vector3.SmoothStep(ref cameraPosition, ref camTargetPosition, moveSpeed * state.DeltaTimeSeconds, out cameraPosition);

            float moveSpeed2 = 5f;
            float amount2 = moveSpeed2 * state.DeltaTimeSeconds;

            Vector3.SmoothStep(ref camLastLookAt, ref camTargetLookAt, amount2, out camLastLookAt);
            Vector3.SmoothStep(ref camLastUp, ref camTargetUp, amount2, out camLastUp);

            camera.LookAt(camLastLookAt, cameraPosition, camLastUp);
        }

        private void setNextCameraTarget()
        {
            if (randChip != null)
            {
                randChip.Rotation = randChipRotation;
            }

            // Needs at least one chip in the scene, since an empty list leaves no index to pick.
            randChip = sc.chipList[MyMathHelper.Random.Next(sc.chipList.Count)];
            randChipRotation = randChip.Rotation;

            // The chosen chip stops turning, so the camera frames a still target.
            randChip.Rotation = Vector3.Zero;

            float scale = 1f * randChip.Scale.X;

            bool hor = MyMathHelper.GetRandBool();

            camTargetLookAt = randChip.Position;
            Vector3 temp0 = hor ? Vector3.Right : Vector3.Left;
            // The look-at point sits half the chip's X scale to its local right or left, picked at
            // random.
            camTargetLookAt += Vector3.Transform(temp0, randChip.Orientation) * scale * 0.5f;

            // The camera goes one X-scale unit out along the chip's forward axis when looking
            // right, or the same distance to the opposite side when looking left, with up taken
            // from the chip's orientation.
            camTargetPosition = Vector3.Transform(Vector3.Forward, randChip.Orientation) * scale * (hor ? 1.0f : -1.0f) + randChip.Position;

            camTargetUp = Vector3.Transform(Vector3.Up, randChip.Orientation);

            camSphereTarget = 110 * MyMathHelper.GetRandVector3();
        }

        public override Vector2 getEntryPosition(int positionIndex_)
        {
            // Slots beyond the list get a point far off screen.
            Vector2 position = new Vector2(-1000, -1000);
            
            if(positionIndex_ < entryPositionList.Count)
                position = entryPositionList[positionIndex_];

            return position;
        }

        public override void updateEntryStyle(MenuEntry menuEntry_)
        {
            menuEntry_.Position = getEntryPosition(menuEntry_.EntryPositionIndex);
        }

        public override void setNextLayoutConfig()
        {
            tempCount++;

            // Cycles through the configs, wrapping from the last index back to 0.
            if (tempCount >= configList.Count)
                tempCount = 0;

            setIndexedLayoutConfig(tempCount);
            setNextCameraTarget();
        }

        public override void setRandomLayoutConfig()
        {
            // May pick the config that is already active.
            tempCount = MyMathHelper.Random.Next(configList.Count);
            setIndexedLayoutConfig(tempCount);
            setNextCameraTarget();
        }

        public override void setIndexedLayoutConfig(int configIndex)
        {
            tempCount = configIndex;

            // An index past the end falls back to config 0.
            if(tempCount >= configList.Count)
                tempCount = 0;

            targetConfig = configList[tempCount].createCopy();

            // Both fields now refer to the same copy.
            currentConfig = targetConfig;
            entryPositionList.Clear();
            // Cleared first because setEntryPositions appends.
            setEntryPositions();

            // Resets the slot counter, so entries are numbered from 0 against the new positions.
            base.setIndexedLayoutConfig(configIndex);
        }

        public override void Enable()
        {
        }

        public override void Disable()
        {
        }
    }
}
