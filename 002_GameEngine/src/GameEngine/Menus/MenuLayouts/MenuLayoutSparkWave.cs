/*
 * Lays out menu entries along an animated sine wave and draws a 2D particle effect loaded from
 * SparkWaveParticles. Five preset MenuLayoutConfig objects describe the wave, the entry spacing
 * and the particle colour, and currentConfig drives all of this class's calculations. Initialise
 * reads the screen size, builds the presets, fills entryPositionList and then seeds the particle
 * globals, and that order matters because each step reads the one before it. Each Update pushes
 * the current wave values to the particle system and recomputes entry positions in place.
 * updateEntryStyle copies a position onto a MenuEntry by its position index, and the three
 * set…LayoutConfig methods switch the active preset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

using Xen;
using Xen.Ex.Graphics2D;
using Xen.Ex.Graphics.Display;
using Xen.Ex.Graphics;

using Xen.Graphics;
using GameEngine;

namespace GameEngine.Menus.MenuLayouts
{
    /// <summary>
    /// Creates a Layout provider which inherits drawing capabilities
    /// or at the very least is a staring point for you to accomplish drawing one.
    /// </summary>
    public class MenuLayoutSparkWave : MenuLayout
    {
        ParticleDrawer2DElement particleDrawer;
        ParticleSystem particleSystem;

        List<Vector2> entryPositionList;
        MenuLayoutConfig currentConfig;
        MenuLayoutConfig targetConfig;
        List<MenuLayoutConfig> configList;
        
        float screenWidth;
        float screenHeight;

        /// <summary>
        /// Index of the active preset in configList. The wrap checks below keep it in range.
        /// </summary>
        int tempCount=0;

        public MenuLayoutSparkWave() : base()
        {
            entryPositionList = new List<Vector2>();
            particleSystem = new ParticleSystem(Core.UpdateManager);
            particleDrawer = new BillboardParticles2DElement(particleSystem);

            // Loads content synchronously, so particle data is in place as soon as the constructor
            // returns.
            Core.LoaderManager.SynchronousLoadContent(this, Core.GameEngine.Content);
        }

        public override void LoadContent(ContentState state)
        {
            particleSystem.ParticleSystemData = state.Load<Xen.Ex.Graphics.Content.ParticleSystemData>("Particles/SparkWaveParticles");
        }

        public override void Initialise()
        {
            base.Initialise();

            screenWidth = Core.GraphicsEngine.ScreenSize.X;
            screenHeight = Core.GraphicsEngine.ScreenSize.Y;

            //must be initialized prior to set entry positions
            initLayoutConfigs();

            setEntryPositions();
            setParticleSystemValues();

            particleDrawer.VerticalAlignment = VerticalAlignment.Bottom;
            particleDrawer.HorizontalAlignment = HorizontalAlignment.Left;
        }

        void initLayoutConfigs()
        {
            configList = new List<MenuLayoutConfig>();

            // The presets are built from the screen size, so they must be created after
            // screenWidth and screenHeight are read. A frequency such as 0.8 × (2π / screenWidth)
            // gives 0.8 of a sine period across the screen, because calculateY takes x in pixels.
            MenuLayoutConfig menuLayout = new MenuLayoutConfig(0.21f, 0.04f, 7, (float)(Math.PI/2), screenHeight / 2f, 0.8f * (2f * (float)Math.PI / screenWidth), screenHeight / 3f, 220f, -0.05f, Color.CornflowerBlue);
            configList.Add(menuLayout);
            menuLayout = new MenuLayoutConfig(0.71f, -0.04f, 7, (float) Math.PI, screenHeight / 2f, 0.8f * (2f * (float)Math.PI / screenWidth), screenHeight / 3f, 270f, 0.0f, Color.Red);
            configList.Add(menuLayout);
            menuLayout = new MenuLayoutConfig(0.23f, -0.035f, 7, 5.232389f, screenHeight / 2.5f, 1.2f * (2f * (float)Math.PI / screenWidth), screenHeight / 3f, 270f, 0.01f, Color.Orange);
            configList.Add(menuLayout);
            menuLayout = new MenuLayoutConfig(0.58f, 0.04f, 7, 4.832389f, screenHeight / 2f, 0.0053996127f, screenHeight / 3f, 270f, -0.05f, Color.MediumPurple);
            configList.Add(menuLayout);
            menuLayout = new MenuLayoutConfig(0.45f, 0.04f, 7, 0.020796418f, screenHeight / 2.8f, 0.9f * (2f * (float)Math.PI / screenWidth), screenHeight / 3f, 270f, 0.0f, Color.Lime);
            configList.Add(menuLayout);
            
            // Separate copies are used so that later changes to the current or target config leave
            // the preset in configList untouched.
            currentConfig = configList[0].createCopy();
            targetConfig = configList[0].createCopy();
        }

        private void setParticleSystemValues()
        {

            particleSystem.GlobalValues[0] = currentConfig.wavePhase;                   //wave phase
            particleSystem.GlobalValues[1] = currentConfig.waveOffsetY;                 //wave offset
            particleSystem.GlobalValues[2] = currentConfig.waveFrequency;               //wave frequency
            particleSystem.GlobalValues[3] = currentConfig.waveAmplitude;               //wave amplitude
            particleSystem.GlobalValues[4] = currentConfig.waveSpeedX;                  //moving speed of origin upper layer

            //initial parameters of origin particle
            particleSystem.GlobalValues[5] = screenWidth * entryPositionList[0].X - 25;                              //x-coord of the waves origin
            // Both the origin y and the layer's y offset are sampled at the origin's x in
            // GlobalValues[5].
            particleSystem.GlobalValues[6] = calculateY(particleSystem.GlobalValues[5]);                 //y-cood of the waves origin
            particleSystem.GlobalValues[7] = screenWidth * entryPositionList[0].X;                             //x-offest of particle layer
            particleSystem.GlobalValues[8] = calculateY(particleSystem.GlobalValues[5]);          //y-offset of particle layer


            particleSystem.DefaultParticleEmitColour = currentConfig.particlesDefaultColor.ToVector4();
        }

        private void setEntryPositions()
        {
            //position for first entry item
            Vector2 pos = Vector2.Zero;
            // Stored positions are fractions of the screen. Y is the wave height in pixels divided
            // by screenHeight, sampled at the unshifted x.
            pos.X = currentConfig.entryPositionStartX;
            pos.Y = calculateY(pos.X*screenWidth)/screenHeight;
            // The particle offset is added only to the stored X and removed again, so spacing
            // accumulates from the unshifted position. For example, start 0.2, spacing 0.05,
            // offset 0.01 and three entries give stored X values 0.21, 0.26 and 0.31.
            pos.X = pos.X + currentConfig.selectedEntryParticleOffsetX;
            entryPositionList.Add(pos);
            pos.X = pos.X - currentConfig.selectedEntryParticleOffsetX;

            //position for all remaining entries
            for (int i = 1; i < currentConfig.entryPositionCount; i++)
            {
                pos.X = pos.X + currentConfig.entryPositionSpacingX;
                pos.Y = calculateY(pos.X * screenWidth) / screenHeight;
                pos.X = pos.X + currentConfig.selectedEntryParticleOffsetX;
                entryPositionList.Add(pos);
                pos.X = pos.X - currentConfig.selectedEntryParticleOffsetX;
            }
        }

        public override UpdateFrequency Update(UpdateState state)
        {
            // Wave values go to the particles first, then the entry positions are recomputed from
            // the same currentConfig.
            updateParticleSystemValues();
            updateEntryPositions();
            return base.Update(state);
        }
    
        public override void Draw(DrawState state)
        {
            particleDrawer.Draw(state);
            base.Draw(state);
        }

        /// <summary>
        /// Returns the wave height in pixels: waveOffsetY + waveAmplitude × sin(waveFrequency × x +
        /// wavePhase). For example, an offset of h/2 and an amplitude of h/3 keep y between h/6 and
        /// 5h/6.
        /// </summary>
        private float calculateY(float x)
        {
            //still screen coordinates (between top left and bottom right of screen but not fullscreen)
            float  y = (float) Math.Sin(currentConfig.waveFrequency * x + currentConfig.wavePhase);          
            return currentConfig.waveOffsetY + currentConfig.waveAmplitude * y;
        }

        // returns the Y-Value of the Sin-Wave for given X-Value in fullscreen coordinates
        private float calculateScreenY(float x)
        {
            float y = screenWidth * (float)Math.Sin(currentConfig.waveFrequency * x + currentConfig.wavePhase);
            return screenHeight * (currentConfig.waveOffsetY + currentConfig.waveAmplitude * y);
        }

        private void updateSelectedEntryPosition(Vector2 Position)
        {
            particleSystem.GlobalValues[5] = screenWidth * Position.X + currentConfig.selectedEntryParticleOffsetX;
            particleSystem.GlobalValues[6] = calculateY(particleSystem.GlobalValues[5]);
            particleSystem.GlobalValues[7] = screenWidth * Position.X + currentConfig.selectedEntryParticleOffsetX;
            particleSystem.GlobalValues[8] = calculateY(particleSystem.GlobalValues[5]);
        }

        private void updateParticleSystemValues()
        {

            // Only the wave and colour values are refreshed here. Indices 5 to 8 keep the origin
            // written by setParticleSystemValues.
            particleSystem.GlobalValues[0] = currentConfig.wavePhase;                   //wave phase
            particleSystem.GlobalValues[1] = currentConfig.waveOffsetY;                 //wave offset
            particleSystem.GlobalValues[2] = currentConfig.waveFrequency;               //wave frequency
            particleSystem.GlobalValues[3] = currentConfig.waveAmplitude;               //wave amplitude
            particleSystem.GlobalValues[4] = currentConfig.waveSpeedX;                  //moving speed of origin upper layer
            particleSystem.DefaultParticleEmitColour = currentConfig.particlesDefaultColor.ToVector4();
        }

        /// <summary>
        /// Uses the same stepping as setEntryPositions but overwrites entries in place. It
        /// therefore relies on the list already holding at least entryPositionCount items.
        /// </summary>
        private void updateEntryPositions()
        {
            //position for first entry item
            Vector2 pos = Vector2.Zero;
            pos.X = currentConfig.entryPositionStartX;
            pos.Y = calculateY(pos.X * screenWidth) / screenHeight;
            pos.X = pos.X + currentConfig.selectedEntryParticleOffsetX;
            entryPositionList[0] = (pos);
            pos.X = pos.X - currentConfig.selectedEntryParticleOffsetX;

            //position for all remaining entries
            for (int i = 1; i < currentConfig.entryPositionCount; i++)
            {
                pos.X = pos.X + currentConfig.entryPositionSpacingX;
                pos.Y = calculateY(pos.X * screenWidth) / screenHeight;
                pos.X = pos.X + currentConfig.selectedEntryParticleOffsetX;
                entryPositionList[i] = pos;
                pos.X = pos.X - currentConfig.selectedEntryParticleOffsetX;
            }
        }


        /// <summary>
        /// exteriror functions
        /// </summary>
        public override Vector2 getEntryPosition(int positionIndex_)
        {
            // This sentinel, far outside the 0..1 fractional range of real positions, is returned
            // for an index past the list.
            Vector2 result = new Vector2(-1000.0f, -1000.0f);
            if (positionIndex_ < entryPositionList.Count)
                result = entryPositionList[positionIndex_];
            return result;
        }

        public override void updateEntryStyle(MenuEntry menuEntry_) 
        {
                menuEntry_.Position = getEntryPosition(menuEntry_.EntryPositionIndex);
        }

        public override void setNextLayoutConfig() 
        {
            // Cycles through the presets: with five presets, index 4 wraps back to 0.
            tempCount++;
            if (tempCount >= configList.Count)
                tempCount = 0;
            setIndexedLayoutConfig( tempCount );
        }

        public override void setRandomLayoutConfig() 
        {
            // Next(Count) yields a value from 0 to Count-1, so no wrap is needed.
            tempCount = MyMathHelper.Random.Next(configList.Count);
            setIndexedLayoutConfig(tempCount);
            
        }

        public override void setIndexedLayoutConfig(int configIndex) 
        {
            tempCount = configIndex;
            if (tempCount >= configList.Count)
                tempCount = 0;
            // currentConfig takes the new copy directly, so the switch is immediate and both
            // fields refer to the same object afterwards.
            targetConfig = configList[tempCount].createCopy();
            currentConfig = targetConfig;
            base.setIndexedLayoutConfig(configIndex);
        
        }

    }
}
