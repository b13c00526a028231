/*
 * Owns an ordered list of HUD components and forwards each frame's calls to them. Update and
 * PreDraw reach every component, while Draw only reaches those that pass their own cull test.
 * Initialize caches the screen size from the graphics engine and registers the timer and moves
 * components, so it has to run before the HUD shows anything.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Xen;

using Xen.Ex.Graphics2D;
using GameEngine.HUD;


namespace GameEngine
{
    public class HUDEngine : IUpdate, IDraw, ICullable
    {

        private readonly List<HudBaseComponent> _listHUDObjects;

        public int ScreenHeight;
        public int ScreenWidth;

        public bool IsVisible = true;

        public HUDEngine()
        {
            _listHUDObjects = new List<HudBaseComponent>();
        }

        public void Initialize()
        {
            ScreenWidth = (int)Core.GraphicsEngine.ScreenSize.X;
            ScreenHeight = (int)Core.GraphicsEngine.ScreenSize.Y;
			
			//Components being added to our hudEngine.
			AddHudComponent(new HudTimer());
			AddHudComponent(new HudMoves());
        }


        public void PreDraw(Xen.FrameState state)
        {
            foreach (HudBaseComponent component in _listHUDObjects)
            {
                component.PreDraw(state);
            }
        }

        public void Draw(Xen.DrawState state)
        {

            foreach (HudBaseComponent component in _listHUDObjects)
            {
                // Components draw in insertion order, and one that fails its own test is skipped
                // here but still updated.
                if (component.CullTest(state)) component.Draw(state);
            }
            
        }

        public Xen.UpdateFrequency Update(Xen.UpdateState state)
        {
            foreach (HudBaseComponent component in _listHUDObjects)
            {
                component.Update(state);
            }
            return UpdateFrequency.Normal;
        }

        public void AddHudComponent(HudBaseComponent hudComponent)
        {
            _listHUDObjects.Add(hudComponent);
        }

        public void RemoveHudComponent(HudBaseComponent hudComponent)
        {
            // List.Remove drops only the first matching reference and does nothing if the
            // component is absent.
            _listHUDObjects.Remove(hudComponent);
        }

        public bool CullTest(Xen.ICuller culler)
        {
            // The culler is ignored, so hiding the whole HUD means clearing IsVisible.
            return IsVisible;
        }
    }
}
