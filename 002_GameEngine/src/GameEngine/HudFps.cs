/*
 * Shows the frame rate as text near the top right, rebuilding the text each frame before the
 * sprite prepares to draw.
 */
using Microsoft.Xna.Framework;

using Xen;

using GameEngine.HUD.Effects;
using GameEngine.HUD;

namespace GameEngine
{
    public class HudFps : HudTextComponent
    {
        public HudFps()
            : base(new Vector2(0.8f, 0.95f), 0, AnchorPoint.TopRight, "", Core.MenuGraphics.TextColor.ToVector4())
        { }
        
        public override void PreDraw(FrameState state)
        {
            // The "##" format prints a whole number, and a rate that rounds to zero prints nothing
            // after the label.
            string fpsStr = "Fps: " + state.ApproximateFrameRate.ToString("##");

            SetText(fpsStr);
            base.PreDraw(state);
        }
    }
}
