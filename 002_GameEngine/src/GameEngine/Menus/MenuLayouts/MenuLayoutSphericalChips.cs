/*
 * Lays out menu entries along a sine wave and draws a 3D chip scene behind them. A camera glides
 * toward a randomly chosen chip, and a translucent cube follows the selected entry. Initialise
 * reads the screen size, builds five wave configurations and fills the entry position list;
 * switching configuration rewrites those positions in place and picks a new camera target. Each
 * Update advances the selection cube, eases the camera and updates the scene. Draw renders the
 * scene under the layout camera and the cube under its own orthographic camera. SelectionChip
 * reads the current screen's selected entry each frame for its position, size and opacity.
 */
using System;
using System.Collections.Generic;
using Xen;
using Xen.Camera;
using Xen.Graphics;
using Xen.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;


namespace GameEngine.Menus.MenuLayouts
{
    /*
     * A menu layout optimised for five selection items with a scattered chip 
     * background style.
     * NOTE: nonspandard methods
     * NOTE: not tested for anything but five selection items, and assumes that 
     * there are four other non selectable entries.     
     */
    public class MenuLayoutSphericalChips : MenuLayout
    {
        /// <summary>
        /// Positions are in fractions of the screen, indexed by each entry's EntryPositionIndex;
        /// slot 0 is the selected-entry slot.
        /// </summary>
        List<Vector2> entryPositionList; //provides the 'style' informaton toeach entry.
        MenuLayoutConfig currentConfig; //to store the interpolated styleToUse.        
        MenuLayoutConfig targetConfig;
        List<MenuLayoutConfig> configList; //to store the layout parameters for differnet menus.
        SelectionChip selectionBox;
        float screenWidth;
        float screenHeight;
        int tempCount = 0; //for cycling positions:
        SphericalChipsScene sc;

        Camera3D camera;
        Vector3 camTargetPosition;
        Vector3 camTargetLookAt;
        Vector3 camTargetUp;
        /// <summary>
        /// The current eased look-at and up vectors. They are kept in fields because the camera is
        /// rebuilt from them with LookAt every frame, while the eased position is read back from
        /// the camera itself.
        /// </summary>
        Vector3 camLastLookAt;
        Vector3 camLastUp;
        Vector3 camSphereTarget = 110 * Vector3.One;

        public MenuLayoutSphericalChips()
        {
            entryPositionList = new List<Vector2>();
            // The scene is built before setNextCameraTarget at the end of the constructor, which
            // picks a chip from it.
            sc = new SphericalChipsScene();
            camera = new Camera3D();
            camTargetPosition = new Vector3(0f, 0f, 100f);
            camTargetLookAt = Vector3.Zero;
            camTargetUp = Vector3.Up;
            // The camera starts at z = 100 looking at the origin, at the edge of the 100-unit far
            // clip, and then eases toward the first chip target.
            camera.LookAt(camTargetLookAt, camTargetPosition, camTargetUp);
            camera.Projection.NearClip = 0.1f;
            camera.Projection.FarClip = 100f;
            camera.Projection.FieldOfView = MathHelper.ToRadians(85);
            camLastLookAt = camTargetLookAt;
            camLastUp = camTargetUp;

            selectionBox = new SelectionChip();

            setNextCameraTarget();
        }
        /// <summary>
        /// The selection cube updates first, then the camera, then the scene, so the camera for
        /// this frame is set before the scene updates.
        /// </summary>
        public override UpdateFrequency Update(UpdateState state)
        {
            selectionBox.Update(state);

            updateCameraPos(state);

            sc.Update(state);

            return base.Update(state);
        }

        public override void PreDraw(FrameState state)
        {
            selectionBox.PreDraw(state);
            sc.PreDraw(state);
            base.PreDraw(state);
        }

        /// <summary>
        /// The layout camera is pushed only around the scene and popped before the selection cube
        /// draws, because the cube pushes its own orthographic camera.
        /// </summary>
        public override void Draw(DrawState state)
        {
            state.Camera.Push(camera);
            sc.Draw(state);
            state.Camera.Pop();

            selectionBox.Draw(state);            
            
            base.Draw(state);
        }

        /// <summary>
        /// The screen size must be read before initLayoutConfigs, because the wave offsets,
        /// amplitudes and frequencies are built from it. setEntryPositions then needs currentConfig
        /// to exist.
        /// </summary>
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
            // Five configurations, selected by tempCount from 0 to 4. A frequency of k times
            // 2π/screenWidth gives k wave cycles across the screen width, for example 0.8 cycles
            // for the first. Offsets and amplitudes are in pixels, while start and spacing are
            // fractions of the width. The fourth configuration uses a literal frequency instead of
            // one scaled to the width.
            configList = new List<MenuLayoutConfig>();
            //float entryPositionStartX, float entryPositionSpacingX, int entryPositionCount, 
            //float wavePhase, float waveOffsetY, float waveFrequency, float waveAmplitude, float selectedEntryTextSize, float selectedEntryParticleOffsetX, Color defaultButtonColor            
            MenuLayoutConfig menuLayout = new MenuLayoutConfig(0.21f, 0.04f, 7, 1.5707964f, screenHeight / 2, 0.8f * ((2 * (float)Math.PI) / screenWidth), screenHeight / 3, 220f, -0.05f, Color.CornflowerBlue);
            configList.Add(menuLayout);
            menuLayout = new MenuLayoutConfig(0.71f, -0.04f, 7, 3.1415927f, screenHeight / 2, 0.8f * ((2 * (float)Math.PI) / screenWidth), screenHeight / 3, 270f, 0f, Color.Red);
            configList.Add(menuLayout);
            menuLayout = new MenuLayoutConfig(0.23f, -0.035f, 7, 5.232389f, screenHeight / 2.5f, 1.2f * ((2 * (float)Math.PI) / screenWidth), screenHeight / 3, 270f, 0.01f, Color.Orange);
            configList.Add(menuLayout);
            menuLayout = new MenuLayoutConfig(0.58f, 0.04f, 7, 4.832389f, screenHeight / 2, 0.0053996127f, screenHeight / 3, 270f, -0.05f, Color.MediumPurple);
            configList.Add(menuLayout);
            menuLayout = new MenuLayoutConfig(0.45f, 0.04f, 7, 0.020796418f, screenHeight / 2.8f, 0.9f * ((2 * (float)Math.PI) / screenWidth), screenHeight / 3, 270f, 0f, Color.Lime);
            configList.Add(menuLayout);

            // Both start from the first configuration, so the initial layout is config 0.
            currentConfig = configList[0].createCopy();
            targetConfig = configList[0].createCopy();
        }

        /// <summary>
        /// Appends to the list, so it is meant to run once from Initialise. Later changes go
        /// through updateEntryPositions, which overwrites by index. For config 0 the wave is
        /// sampled at 0.21, 0.25 and so on up to 0.45 of the width (seven points), and each stored
        /// X is shifted by -0.05 to 0.16 through 0.40.
        /// </summary>
        private void setEntryPositions()
        {
            Vector2 mePos = Vector2.Zero;
            //Set the position for the selected entry particle:
            mePos.X = currentConfig.entryPositionStartX;
            // Y is computed from the unshifted X, so selectedEntryParticleOffsetX moves entries
            // sideways without changing their height on the wave.
            mePos.Y = (calculateY(mePos.X * screenWidth)) / screenHeight;
            mePos.X += currentConfig.selectedEntryParticleOffsetX;
            entryPositionList.Add(mePos);
            //Set the position for the remaining menu's entry positions particle
            mePos.X -= currentConfig.selectedEntryParticleOffsetX;

            for (int i = 1; i < currentConfig.entryPositionCount; i++)
            {
                mePos.X += currentConfig.entryPositionSpacingX;
                mePos.Y = (calculateY(mePos.X * screenWidth)) / screenHeight;
                mePos.X += currentConfig.selectedEntryParticleOffsetX;
                entryPositionList.Add(mePos);
                mePos.X -= currentConfig.selectedEntryParticleOffsetX;
            }

        }

        //Returns in the same SCALE as the input, not normalised (e.g. outputs will not be between 0 and 1).
        private float calculateY(float x)
        {//assumes x has 0 <= x <= width!
            // x is in pixels, and the result is in pixels before callers divide by screenHeight.
            // For config 0 at x = 0, sin(π/2) = 1 gives h/2 + h/3 = 5h/6, which becomes about
            // 0.833 after normalising.
            float ret = (float)Math.Sin((currentConfig.waveFrequency * x) + currentConfig.wavePhase);
            return currentConfig.waveOffsetY + (currentConfig.waveAmplitude * ret);
        }

        //NOTE: private for testing:
        private float calculateScreenY(float x)
        {
            float wThis = screenWidth * (float)Math.Sin((currentConfig.waveFrequency * x) + currentConfig.wavePhase);
            return screenHeight * (currentConfig.waveOffsetY + (currentConfig.waveAmplitude * wThis));
        }

        /// <summary>
        /// Same computation as setEntryPositions, but it assigns by index. The list must already
        /// hold entryPositionCount items, so Initialise must have run; every config here uses 7.
        /// </summary>
        private void updateEntryPositions()
        {
            Vector2 mePos = Vector2.Zero;
            //Set the position for the selected entry particle:
            mePos.X = currentConfig.entryPositionStartX;
            mePos.Y = (calculateY(mePos.X * screenWidth)) / screenHeight;
            mePos.X += currentConfig.selectedEntryParticleOffsetX;
            entryPositionList[0] = mePos;

            //Set the position for the remaining menu's entry positions particle
            mePos.X -= currentConfig.selectedEntryParticleOffsetX;

            for (int i = 1; i < currentConfig.entryPositionCount; i++)
            {
                mePos.X += currentConfig.entryPositionSpacingX;
                mePos.Y = (calculateY(mePos.X * screenWidth)) / screenHeight;
                mePos.X += currentConfig.selectedEntryParticleOffsetX;
                entryPositionList[i] = mePos;
                mePos.X -= currentConfig.selectedEntryParticleOffsetX;
            }
        }

        
        //NOTE: private for testing:
        private void updateCameraPos(UpdateState state)
        {
            // The amount is 4.5 times the frame time, about 0.075 at 60 frames per second. Because
            // SmoothStep is applied to the current value each frame, the camera covers a shrinking
            // share of the remaining distance. XNA clamps the amount to 1, so a frame longer than
            // about 0.22 s jumps straight to the target.
            float transitionSpeed = 4.5f;

            Vector3 pos = camera.Position;
            Vector3.SmoothStep(ref pos, ref camTargetPosition, transitionSpeed * state.DeltaTimeSeconds, out pos);

            float transitionSpeed2 = 5f;
            float dt = transitionSpeed2 * state.DeltaTimeSeconds;
            Vector3.SmoothStep(ref camLastLookAt, ref camTargetLookAt, dt, out camLastLookAt);
            Vector3.SmoothStep(ref camLastUp, ref camTargetUp, dt, out camLastUp);
            camera.LookAt(camLastLookAt, pos, camLastUp);
        }

        private void setNextCameraTarget()
        {
            // Needs at least one chip in the scene. The camera target is one X-scale unit in front
            // of the chip along its rotated forward axis, with the chip's rotated up vector, so
            // the chip is seen face-on.
            SphericalChip sc1 = sc.chipList[MyMathHelper.Random.Next( sc.chipList.Count)];
            float camDist = 1 * sc1.Scale.X;

            camTargetLookAt = sc1.Position;
            camTargetPosition = Vector3.Transform(Vector3.Forward, sc1.Orientation) * camDist +sc1.Position;
            camTargetUp = Vector3.Transform(Vector3.Up, sc1.Orientation);

            camSphereTarget = 110 * MyMathHelper.GetRandVector3();
        }


        public override Vector2 getEntryPosition(int positionIndex_)
        {
            // Indices with no stored position get (-1000, -1000), which places the entry far off
            // screen. With seven positions, index 7 and above land there.
            Vector2 entryPosition = new Vector2(-1000, -1000);
            if (positionIndex_ < entryPositionList.Count)
                entryPosition = entryPositionList[positionIndex_];
            return entryPosition;
        }

        //update the menu entry position and scale, according to the associated entry position data.
        public override void updateEntryStyle(MenuEntry menuEntry_)
        {
            menuEntry_.Position = getEntryPosition(menuEntry_.EntryPositionIndex);
        }

        /// <summary>
        /// Steps through configs in order, wrapping from 4 back to 0, and moves the camera to a new
        /// random chip each time.
        /// </summary>
        public override void setNextLayoutConfig()
        {
            //cycle through layout configs:
            //get next config index
            tempCount++;
            if (tempCount >= configList.Count)
                tempCount = 0;
            setIndexedLayoutConfig(tempCount);
            setNextCameraTarget();
        }

        public override void setRandomLayoutConfig()
        {
            //get next config index
            tempCount = (MyMathHelper.Random.Next(configList.Count));
            setIndexedLayoutConfig(tempCount);
            setNextCameraTarget();
        }

        /// <summary>
        /// An index of configList.Count or more falls back to 0. currentConfig is set to the same
        /// object as targetConfig, so entry positions jump straight to the new wave instead of
        /// interpolating.
        /// </summary>
        public override void setIndexedLayoutConfig(int configIndex)
        {
            //set next target config
            tempCount = configIndex;
            //ensure it's in range:
            if (tempCount >= configList.Count)
                tempCount = 0;
            targetConfig = configList[tempCount].createCopy();

            //set current too
            currentConfig = targetConfig;
            updateEntryPositions();
            base.setIndexedLayoutConfig(configIndex);
        }

        public override void Enable()
        {
           
        }

        public override void Disable()
        {
           
        }
    }


    //a cubic shape
    public class SelectionChip : CubeDTDrawer
    {
        /// <summary>
        /// An orthographic camera used only for the cube, so its position can be given in
        /// screen-like units rather than in the chip scene's space.
        /// </summary>
        Camera3D cam3d;
        Vector3 defaultScale;
        bool rotateToDefault = false;
        bool positionOffset = false;
        bool textureFlag=false;

        /// <summary>
        /// Speeds are per second and are multiplied by the frame time before being used as
        /// SmoothStep amounts.
        /// </summary>
        float translationSpeed = 15f;
        float orientationSpeed = 3.5f;

        bool scaleUp=false;
        /// <summary>
        /// After the constructor multiplies it by defaultScale, this is twice the default size in X
        /// and Y and the same size in Z.
        /// </summary>
        Vector3 extraScale = new Vector3(2, 2, 1);
        float scalingSpeed = 8f;

        public SelectionChip()
            : base(Core.GraphicsEngine.ChipSizeStd * new Vector3(0.04f, 0.04f, 0.2f))
        {
            //decrease the transparency of our default selection chip.
            this.AlphaEnabled = true;
            this.DepthTestEnabled = false;
            Color c=  Core.GraphicsEngine.ColorTheme.MenuSelectionChipColor;
            // An alpha of 178 out of 255 makes the cube about 70% opaque until
            // CalculateBoxAlphaTexture overrides it.
            c.A = 178;
            SetAllFacesColor( c);
            cam3d = new Camera3D();
            // The camera sits at z = 0.5 looking at the origin, with near and far clips of 0.01
            // and 10, so a cube at z = 0 is inside the view volume.
            cam3d.LookAt(Vector3.Zero, 0.5f*Vector3.UnitZ, Vector3.Up);
            cam3d.Projection.NearClip = 0.01f;
            cam3d.Projection.FarClip = 10f;
            cam3d.Projection.Orthographic = true;
            defaultScale = this.Scale;
            extraScale *= defaultScale;

            // Content loads at once on this thread, so the cube can draw from its first frame.
            Core.LoaderManager.SynchronousLoadContent(this, Core.GameEngine.Content);
        }

        public override void LoadContent(Xen.ContentState state)
        {
            base.LoadContent(state);
        }

        public override UpdateFrequency Update(Xen.UpdateState state)
        {
            CalculateBoxOrientation(state);
            //Box movement only accesses menu.selectedentry and so independent of
            //the updatestates..
            CalculateBoxPositionScale(state);
            CalculateBoxAlphaTexture();

            return base.Update(state);
        }

        /// <summary>
        /// Each call adds a rotation of 0.01 rad about Right and 0.023 rad about Up. The tumble
        /// speed therefore follows the frame rate, not elapsed time.
        /// </summary>
        private void CalculateBoxOrientation(Xen.UpdateState state)
        {
            float slidSmooth = orientationSpeed * state.DeltaTimeSeconds;
            Quaternion target = Orientation;
            target *= Quaternion.CreateFromAxisAngle(Vector3.Right, .01f);
            target *= Quaternion.CreateFromAxisAngle(Vector3.Up, .023f);
            if (rotateToDefault)
            {
                target = Quaternion.Identity;
                Quaternion.Slerp(ref Orientation, ref target, slidSmooth, out target);
                Orientation = Quaternion.Slerp(Orientation, Quaternion.Identity, state.DeltaTimeSeconds * 3);                
            }
            Orientation = target;
        }

        /// <summary>
        /// Returns early when nothing is selected, leaving the last color in place. Otherwise alpha
        /// is 0 on an inactive screen, or three quarters of the entry text's alpha, so 255 gives
        /// 191.
        /// </summary>
        private void CalculateBoxAlphaTexture()
        {
            //Box Opacity and texture editing:
            MenuEntry me = Core.MenuManager.CurrentScreen.SelectedEntry;
            if (me == null)
                return;
            Color fc = Core.GraphicsEngine.ColorTheme.MenuSelectionChipColor;
            if (Core.MenuManager.CurrentScreen.MenuState == MenuState.Inactive)
            {
                fc.A = 0;
                this.SetAllFacesColor(fc);                
            }
            else
            {
                fc.A = (byte)(me._entryText.Color.A * 0.75f);
                SetAllFacesColor(fc);
            }

        }

        /// <summary>
        /// charHeight is the text height as a fraction of the screen height. For example, 36 px on
        /// a 720 px screen gives 0.05, so the target moves 0.02 left and 0.025 down from the entry
        /// position; positionOffset adds another 0.04 to the left.
        /// </summary>
        private void CalculateBoxPositionScale(Xen.UpdateState state)
        {
            float slidSmooth = state.DeltaTimeSeconds * translationSpeed;
            float scaleSmooth = state.DeltaTimeSeconds*scalingSpeed;
            MenuEntry me = Core.MenuManager.CurrentScreen.SelectedEntry;
            if (me == null)
                return;
            Vector2 target = me.Position;
            float charHeight = me._entryText.Size.Y / Core.GraphicsEngine.ScreenSize.Y;
            target += new Vector2(-charHeight * 0.4f, charHeight * 0.5f);
            if (positionOffset)
            {
                target += new Vector2(-charHeight * 0.8f, 0f);
            }
            //scale to aspect ratio
            target = CorrectAspectRatio(ref target);
            //slide the menu to the target smoothly
            Vector2 LerpPos = new Vector2(Position.X, Position.Y);
            Vector2.SmoothStep(ref LerpPos, ref target, slidSmooth, out LerpPos);
            Position = new Vector3(LerpPos, 0f);
            //Enlarge if selected
            Vector3 target_scale;
            if (scaleUp)
            {
                target_scale = extraScale;
            }
            else
            {
                target_scale = defaultScale;
            }
            // Scale eases toward either the enlarged or the default size at scalingSpeed, the same
            // way the position eases.
            Vector3.SmoothStep(ref Scale, ref target_scale, scaleSmooth, out Scale);
        }
        //Resizes the a given position x,y to rectangular aspect ratioa:
        private Vector2 CorrectAspectRatio(ref Vector2 vectorIn)
        {
            float AScreen = Core.GraphicsEngine.AspectRatio;
            //Because Core has to create the menu before Application, we dont have access to TIME
            //from application (IE so cant subscribe time to EVENT)
            cam3d.Projection.Region = new Vector4(0f, 0f, AScreen, 1f);            
            Vector2 target = new Vector2();
            target.Y = vectorIn.Y - 0.5f;
            target.X = AScreen * vectorIn.X - 0.5f;            
            return target;
        }

        public override void PreDraw(FrameState state)
        {
            base.PreDraw(state);
        }

        public override void Draw(DrawState state)
        {            
            // The cull test runs under the cube's own camera, and the pop happens whether or not
            // the cube was drawn, so the camera stack stays balanced.
            state.Camera.Push(cam3d);
            if (this.CullTest(state))
            {
                base.Draw(state);

            }
           
            state.Camera.Pop();           
        }
    }
}
