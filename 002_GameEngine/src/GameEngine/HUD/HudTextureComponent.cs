/*
 * Wraps a TextureAdv as a HUD element. The base class computes position, scale, colour and
 * transparency, and each Update copies them onto the texture after base.Update has run. Drawing
 * runs the texture before the base class's own pass. Effects added here get a back-reference to
 * this component before they are handed to the base effect list.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using System.Linq;
using Xen;

namespace GameEngine.HUD
{
    public class HudTextureComponent : HudBaseComponent
    {
        private List<HudEffectText> _textureEffectsList;
        private readonly TextureAdv _texture;

        public HudTextureComponent(string textureName, Vector2 position, float orientation, AnchorPoint anchorPoint) : base(position, orientation, Vector2.Zero, anchorPoint, Vector4.One)
        {
            _texture = new TextureAdv(textureName, position, anchorPoint);
            Initialize();
        }

        public HudTextureComponent(string textureName, Vector2 position, float orientation, AnchorPoint anchorPoint, Vector2 textureSize) : base(position, orientation, textureSize, anchorPoint, Vector4.One)
        {
            _texture = new TextureAdv(textureName, position, anchorPoint, textureSize);
            Initialize();
        }

        // Used for HudTextureComponent, NOT for Effect
        public HudTextureComponent(string textureName, Vector2 position, float orientation, AnchorPoint anchorPoint, Vector2 textureSize, Vector4 color) : base(position, orientation, textureSize, anchorPoint, color)
        {
            // This overload anchors the texture at BottomLeft whatever anchorPoint is passed; the
            // given anchorPoint still goes to the base class.
            _texture = new TextureAdv(textureName, position, AnchorPoint.BottomLeft, color, textureSize);
            Initialize();
        }

        private void Initialize()
        {
            IsVisible = true;
            _textureEffectsList = new List<HudEffectText>();
            // UnscaledSize comes from the texture, so it replaces the Vector2.Zero size that the
            // first constructor hands to the base.
            UnscaledSize = _texture.SizeUnscaled;
        }

        public override Xen.UpdateFrequency Update(UpdateState state)
        {
            // The base update runs first, so MediumPosition, Scale, Color and Transparency are
            // current before they are copied.
            var baseOutput = base.Update(state);

            _texture.Position = MediumPosition;
            _texture.Scale = Scale;
            _texture.BaseColor = Color;
            _texture.AlphaTransparency = Transparency;

            return baseOutput;
        }

        public override void PreDraw(FrameState state)
        {
            _texture.PreDraw(state);
            base.PreDraw(state);
        }

        public override void Draw(DrawState state)
        {
            _texture.Draw(state);
            base.Draw(state);
        }

        public override void Dispose()
        {
            _texture.Dispose();
        }

        public void AddEffect(HudEffectTexture hudEffectTexture)
        {
            // The effect gets its htc link before it is registered.
            hudEffectTexture.htc = this;

            this.addEffectList(new List<IHudEffect>() { hudEffectTexture });
        }

        public void AddEffect(params HudEffectTexture[] hudEffectTextureList)
        {
            foreach (var texture in hudEffectTextureList)
            {
                texture.htc = this;
            }

            this.addEffectList(hudEffectTextureList.ToList<IHudEffect>());
        }
    }
}
