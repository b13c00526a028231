/*
 * A HUD component that shows a text sprite. Each Update copies the component's anchored position,
 * orientation, scale and faded colour onto the sprite after the base class has run the effects.
 * PreDraw, Draw and Dispose pass through to the sprite. Text effects join the same effect chains
 * that the base class runs.
 */
using System.Linq;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Xen;
using Xen.Ex.Graphics;

using GameEngine.Graphics;

namespace GameEngine.HUD
{
    public class HudTextComponent : HudBaseComponent
    {
        readonly public SuperSpriteText _superSpriteText;
        private List<HudEffectText> _textEffectsList = new List<HudEffectText>();

        public void SetText(string text)
        {
            _superSpriteText.SetText(text);
            // Size is kept as a fraction of the screen: a text size of (200, 40) on an 800 by 600
            // screen gives (0.25, about 0.067).
            UnscaledSize = _superSpriteText.SizeUnscaled/ Core.GraphicsEngine.ScreenSize;
        }

        public HudTextComponent(Vector2 position, float orientation, AnchorPoint anchorPoint, string text, Vector4 color) : base(position, orientation, Vector2.Zero, anchorPoint, color)
        {
            _superSpriteText = new SuperSpriteText(text, Core.GraphicsEngine.ScreenSize, Core.GameEngine.Content);
            _superSpriteText.Position = MediumPosition;
            _superSpriteText.Rotation = Orientation;
            UnscaledSize = _superSpriteText.SizeUnscaled/ Core.GraphicsEngine.ScreenSize;
            _superSpriteText.Color = new Color(color);
            IsVisible = true;
        }
        
        public override UpdateFrequency Update(UpdateState state)
        {
            // Runs first so that effects and pending Velocity or Rotation are applied before their
            // values are copied to the sprite.
            UpdateFrequency baseFrequency = base.Update(state);
            _superSpriteText.Position = MediumPosition;
            _superSpriteText.Rotation = Orientation;
            _superSpriteText.Scale = Scale;
            Vector4 currentComponentColor = Color;
            // Transparency scales only alpha: alpha 1 with Transparency 0.5 becomes 0.5.
            currentComponentColor.W *= Transparency;
            _superSpriteText.Color = new Color(currentComponentColor);

            _superSpriteText.Update(state);
            return baseFrequency;
        }

        public override void PreDraw(FrameState state)
        {
            _superSpriteText.PreDraw(state);
            base.PreDraw(state);
        }

        public override void Draw(DrawState state)
        {
            _superSpriteText.Draw(state);
            base.Draw(state);
        }

        public override void Dispose()
        {
            _superSpriteText.Dispose();
        }

        public void AddEffect(HudEffectText hudEffectSprite)
        {
            // The hsc reference ties the text effect to this component.
            hudEffectSprite.hsc = this;
            List<IHudEffect> tempEffects = new List<IHudEffect>();
            tempEffects.Add(hudEffectSprite);
            addEffectList(tempEffects);
        }

        public void AddEffect(params HudEffectText[] hudEffectSpriteList)
        {
            foreach (HudEffectText hudEffectSprite in hudEffectSpriteList)
            {
                hudEffectSprite.hsc = this;
            }
            addEffectList(hudEffectSpriteList.ToList<IHudEffect>());
        }
    }
}
