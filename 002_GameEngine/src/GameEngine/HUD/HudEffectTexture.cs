/*
 * Abstract HUD effect that carries a HudTextureComponent for subclasses.
 */
using Xen;
using Xen.Graphics;
using Microsoft.Xna.Framework;

namespace GameEngine.HUD
{
    public abstract class HudEffectTexture : IHudEffect
    {
        public HudTextureComponent htc;
    }
}
