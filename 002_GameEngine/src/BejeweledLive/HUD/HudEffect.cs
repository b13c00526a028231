using Xen;
using Xen.Graphics;
using Xen.Graphics.Sprite;
using Microsoft.Xna.Framework;
using ContentExtensions;

namespace GameEngine.HUD
{
    public abstract class HudEffectTexture : IHudEffect
    {
        public HudTextureComponent htc;
    }
}
