using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen;
using Xen.Camera;
using Xen.Ex.Graphics;
using Xen.Ex.Graphics.Content;
using Xen.Ex.Graphics.Display;
using Xen.Ex.Graphics2D;
using ParticleSystem = Xen.Ex.Graphics.ParticleSystem;

namespace GameEngine
{
    public class DustyBackground: GameObjectDrawable
    {
        private ParticleDrawer2DElement particleDrawer;
        private ParticleSystem particleSystem;

        public DustyBackground() 
        {

            // Global values read the screen height once, here, so a later change in screen size
            // leaves the particle layout unchanged.
            particleSystem = new ParticleSystem(Core.UpdateManager);
            particleDrawer = new BillboardParticles2DElement(particleSystem);
            
            setParticleSystemValues();
        }

        public override void LoadContent(ContentState state)
        {            
            // The theme colour is assigned after the data loads, replacing the red default set in
            // the constructor.
            particleSystem.ParticleSystemData = state.Load<ParticleSystemData>("Particles/SparkWaveParticles");
            particleSystem.DefaultParticleEmitColour = Core.GraphicsEngine.ColorTheme.MenuChipBorderColor.ToVector4();
            particleSystem.Enabled = true;
            base.LoadContent(state);
        }

        /// <summary>
        /// Reapplied every frame so a theme colour change reaches newly emitted particles. It only
        /// runs while the object is visible.
        /// </summary>
        public override void PreDraw(FrameState state)
        {
            particleSystem.DefaultParticleEmitColour = Core.GraphicsEngine.ColorTheme.MenuChipBorderColor.ToVector4();
        }

        public override void Draw(DrawState state)
        {
            particleDrawer.Draw(state);
        }

        public override UpdateFrequency Update(UpdateState state)
        {
            return base.Update(state);
        }

        private void setParticleSystemValues()
        {
            //here some particles parameters are initialized.
            //see the GetEffectPara method of ParticleCollection to know about this parameters
            particleSystem.GlobalValues[0] = 0f;

            
            //If scaling, wind, etc, are changed, this values will need changes
            particleSystem.GlobalValues[1] = Core.GraphicsEngine.ScreenSize.Y * 0.45f;

            
            //lowest starting point
            particleSystem.GlobalValues[2] = 0.01f;
            // With a screen height of 720, this is 216 and value 1 is 324.
            particleSystem.GlobalValues[3] = Core.GraphicsEngine.ScreenSize.Y * 0.3f;
            
            //Particles scaled this time
            particleSystem.GlobalValues[4] = 190f;
            particleSystem.GlobalValues[5] = 1280f;
            
            
            particleSystem.GlobalValues[6] = 50.0f;
            particleSystem.GlobalValues[7] = 100.0f;
            particleSystem.GlobalValues[8] = 50.0f;

            //this value is used for emmiting when using the default emitter
            //it can be changed on an emitter by emitter basis using the EmitColour property
            //for emitters
            particleSystem.DefaultParticleEmitColour = Color.Red.ToVector4();
        }

        public override void Dispose()
        {
            particleSystem.Enabled = false;
            // Emission is disabled before the system is released.
            particleSystem.Dispose();
            base.Dispose();
        }

        public void Disable()
        {
            particleSystem.Enabled = false;
        }

        public void Enable()
        {
            particleSystem.Enabled = true;
        }
    }
}
