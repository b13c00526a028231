/*
 * Animates a large textured cube that slides outward from its resting place and hides, or slides
 * back in, over 1.6 seconds. Appear records the current position as the rest point and a
 * horizontal direction away from the origin, and GoAway runs the same path outward. Update turns
 * elapsed time into an eased 0..1 value and offsets the position by up to 20 units along that
 * direction. PreDraw refreshes the border color and the controller-layout texture each frame.
 */
using Xen;
using Xen.Ex.Graphics;
using Xen.Graphics;
using Xen.Ex;//for EffectFloatCycle
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameEngine.Menus.MenuLayouts
{
    public class ScatteredSpecialChip : CubeDTDrawer
    {
        private Texture2D _specialControllerTex;
        private Texture2D _specialCreditsTex;
        private Vector3 _targetPosition;
        private Vector3 _targetDirection;
        private float _progress;
        private float _timeSpent;
        private float _timeDuration;
        private float _initialValue;
        private float _finalValue;
        private float _value;

        public void GoAway()
        {
            _timeSpent = 0.0f;
            _timeDuration = 1.6f;
            _initialValue = 0f;
            _finalValue = 1f;
        }

        public void Appear()
        {
            _timeSpent = 0.0f;
            _timeDuration = 1.6f;
            _initialValue = 1f;
            _finalValue = 0f;
            _targetPosition = this.Position;
            _targetDirection = _targetPosition;
            // Z is zeroed, so the cube moves only in the X-Y plane. A rest point of (3, 4, 9)
            // gives a direction of (0.6, 0.8, 0) and a fully gone position of (15, 20, 9).
            _targetDirection.Z = 0;
            _targetDirection.Normalize();
        }
        /*
         * Create a cube of great scale. Like 2 normal chiproww.
         */
        public ScatteredSpecialChip(Vector3 scale)
            : base(scale)
        {
            //Initialize.
            AlphaEnabled = false;
            //Textures have to be controlled by calling DrawableCube methods because
            //in the creation of the cube we need everything to be as normal.
            EnableAllFacesColor();
            DisableFaceColor(CubeMapFace.NegativeZ);
            DisableFaceColor(CubeMapFace.PositiveZ);
            EnableFaceTexture(CubeMapFace.PositiveZ, true, false);
            EnableFaceTexture(CubeMapFace.NegativeZ, false, true);
        }


        public override UpdateFrequency Update(UpdateState state)
        {
            _timeSpent += state.DeltaTimeSeconds;

            _progress = MathHelper.Clamp(_timeSpent / _timeDuration, 0f, 1f);
            _value = MathHelper.SmoothStep(_initialValue, _finalValue, Core.Helpers.Smoother.Smooth(_progress, SmoothType.EaseInOut));
            Position = _targetPosition + _targetDirection * 20f * _value;

            // The cube is hidden only when the value reaches 1, that is once GoAway's animation
            // completes. During Appear it is visible from the first frame.
            if (System.Math.Abs(_value - 1f) < float.Epsilon)
            {
                IsVisible = false;
            }
            else
            {
                IsVisible = true;
            }

            return base.Update(state);
        }

        public override void PreDraw(FrameState state)
        {
            SetAllFacesColor(Core.GraphicsEngine.ColorTheme.MenuChipBorderColor);
            _specialControllerTex = Core.GraphicsEngine._controllerLayoutTexHelper.GetTexture();
            SetTextureA(ref _specialControllerTex);

            base.PreDraw(state);
        }
    }
}
