/*
 * Declares the Linear, Smooth and EaseOut values of HudEffectsMotion.
 */
namespace GameEngine.HUD
{
    public enum HudEffectsMotion { Linear, Smooth, EaseOut }
}
