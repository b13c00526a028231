/*
 * Wraps a 3D particle system that loads the Particles/Snow effect and draws only its "snow"
 * particle type as velocity-aligned billboards. Emission is tinted with the theme's menu chip
 * border colour at load and again in every PreDraw, so theme changes take effect on the next
 * frame. Before drawing, each Draw writes the camera position into global values 0–2 and the
 * theme's background colour into 3–6 as the fog centre and fog colour. Enable and Disable toggle
 * the system, and Dispose switches it off before releasing it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Xen;
using Xen.Ex.Graphics;
using Xen.Ex.Graphics2D;
using Xen.Ex.Graphics.Content;
using Xen.Graphics;
using Xen.Ex.Graphics.Display;

using Resources = Xen.Resource;
using GameEngine;

namespace GameEngine
{
    public class MysticSnow : GameObjectDrawable
    {
        ParticleDrawer3D particleDrawer;
        ParticleSystem particleSystem;

        public MysticSnow()
        {
            particleSystem = new ParticleSystem(Core.UpdateManager);
            particleDrawer = new VelocityBillboardParticles3D(particleSystem, true, 0.1f);
        }

        public override void LoadContent(ContentState state)
        {
            
            particleSystem.ParticleSystemData = state.Load<ParticleSystemData>("Particles/Snow");
            particleSystem.DefaultParticleEmitColour = Core.GraphicsEngine.ColorTheme.MenuChipBorderColor.ToVector4();

            // Only particles of type "snow" from the loaded effect are drawn.
            particleDrawer.SetParticleTypeDrawMask("snow", true);

            particleSystem.Enabled = true;
            
            
            base.LoadContent(state);
        }

        public override void PreDraw(FrameState state)
        {
            particleSystem.DefaultParticleEmitColour = Core.GraphicsEngine.ColorTheme.MenuChipBorderColor.ToVector4();
        }
        public override void Draw(DrawState state)
        {
            Vector3 CamPosition;
            // The camera position is read on every draw, so the fog centre follows the camera as
            // it moves.
            state.Camera.GetCameraPosition(out CamPosition);
            SetMysticFogCenter( CamPosition );
            SetMysticFogColor( Core.GraphicsEngine.ColorTheme.FancyBackColor.ToVector4() );
            particleDrawer.Draw(state);
        }
        public override UpdateFrequency Update(UpdateState state)
        {
            return base.Update(state);
        }

        private void SetMysticFogCenter(Vector3 center)
        {
            particleSystem.GlobalValues[0] = center.X;
            particleSystem.GlobalValues[1] = center.Y;
            particleSystem.GlobalValues[2] = center.Z;
        }
        private void SetMysticFogColor(Vector4 color)
        {
            // RGBA components go in order into indices 3 to 6, right after the three centre
            // values.
            particleSystem.GlobalValues[3] = color.X;
            particleSystem.GlobalValues[4] = color.Y;
            particleSystem.GlobalValues[5] = color.Z;
            particleSystem.GlobalValues[6] = color.W;
        }
        private void setParticleSystemValues()
        {
            particleSystem.GlobalValues[0] = 0.0f;                                      //x-coord of the waves origin            
            particleSystem.GlobalValues[1] = Core.GraphicsEngine.ScreenSize.Y * 0.45f;  //y-coord of the waves origin
            particleSystem.GlobalValues[2] = 0.01f;                                     //emit speed for Y-direction

            particleSystem.GlobalValues[3] = Core.GraphicsEngine.ScreenSize.Y * 0.30f;  //decay rate
            particleSystem.GlobalValues[4] = 190.0f;                                    //life1
            particleSystem.GlobalValues[5] = 1280.0f;                                   //life2
            particleSystem.GlobalValues[6] = 50.0f;                                     //diameter1
            particleSystem.GlobalValues[7] = 100.0f;                                    //diameter2
            particleSystem.GlobalValues[8] = 50.0f;                                     //emit time

            particleSystem.DefaultParticleEmitColour = Color.Red.ToVector4();

        }

        public override void Dispose()
        {
            particleSystem.Enabled = false;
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
