using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen;

namespace GameEngine.Menus.MenuLayouts
{
    /// <summary>
    /// One slice of the column. It drifts between its default position and a radial "special"
    /// position as the smoother value goes from 0 to 1.
    /// </summary>
    public class ScatteredColumnChip : CubeDTDrawer
    {
        public Vector3 CilinderNormal;
        private readonly Vector3 _defaultPosition;
        private Vector3 _specialBasePosition;
        private Vector3 _specialPosition;
        private float _maxRadius;
        private readonly string _smootherId;
        private MenuChipState _chipState;
        public MenuLayoutIndex MenuLayoutIndex;
        public MenuChipState ChipState
        {
            get
            {
                return _chipState;
            }

            set
            {
                _chipState = value;

                // if its special, then make sure Smoother is started...
                if (_chipState == MenuChipState.Special)
                {
                    // Entering Special always restarts the move from 0 to 1.
                    Core.Helpers.Smoother.Start(_smootherId, 2f, 0, 1, SmoothType.EaseInOut);
                }

                else if (_chipState == MenuChipState.WaitingForNormalization)
                {
                    // reset smoother, so it can follow the "on its way back to normal" lerping
                    Core.Helpers.Smoother.Start(_smootherId, 2f, Core.Helpers.Smoother.GetValue(_smootherId), 0f, SmoothType.EaseInOut);
                }

                else if (_chipState == MenuChipState.Normal)
                {
                    // resets the MenuLayout back to default
                    this.MenuLayoutIndex = MenuLayoutIndex.Random;
                }
            }
        }

        private bool _isVisibleInMenu;
        public bool IsVisibleInMenu
        {
            get { return _isVisibleInMenu; }
            private set { _isVisibleInMenu = value; }
        }

        private bool _allowRotation = true;

        // Constructor for this component, note that one component contain one part of sliced disc, and have its own position and rotation
        public ScatteredColumnChip(Vector3 size_,
            Vector3 position_,
            Vector3 velocity_,
            Quaternion orientation_,
            Vector3 rotation_,
            Vector3 normal_, float maxRadius) : base(size_)
        {
            this._maxRadius = maxRadius;
            this._defaultPosition = position_;
            this.Position = position_;
            this.Orientation = orientation_;
            this.Velocity = velocity_;
            this.Rotation = rotation_;
            this.CilinderNormal = normal_;
            // This overrides orientation_ so the chip faces along CilinderNormal.
            this.Orientation = MyMathHelper.GetRotationBetweenVectors(Vector3.Forward, CilinderNormal);

            // Set this DrawDTObject internal planes
            EnableFaceTexture(CubeMapFace.PositiveZ, true, false); // index 4 is the some mid-face face of the cube that face the trackball
            EnableFaceTexture(CubeMapFace.NegativeZ, false, true); // index 5 is the some mid-face face of the cube that face away the trackball

            EnableAllFacesColor();
            DisableFaceColor(CubeMapFace.PositiveZ); // index 4 is the some mid-face face of the cube that face the trackball
            DisableFaceColor(CubeMapFace.NegativeZ); // index 5 is the some mid-face face of the cube that face away the trackball

            SetAllFacesColor(Core.GraphicsEngine.ColorTheme.MenuChipBorderColor);
            AlphaEnabled = true;
            DepthTestEnabled = true;

            // Only the Normal branch is safe here, because _smootherId is still unset; the other
            // states use it.
            this.ChipState = MenuChipState.Normal;
            this._smootherId = "smc_" + ObjectId;

            // Seeds the smoother at 0 so Update has a value and the chip starts at its default
            // position.
            Core.Helpers.Smoother.Start(_smootherId, 1f, 0f, 0f, SmoothType.EaseInOut);
            // The direction in the XY plane from the center toward the default position; Z is
            // restored in Update.
            _specialBasePosition = new Vector3(_defaultPosition.X, _defaultPosition.Y, 0);
            _specialBasePosition.Normalize();
        }

        public override Xen.UpdateFrequency Update(UpdateState state)
        {
            // Do Normalizing ONLY ON WaitingForNormal, 
            if (!IsVisibleInMenu)
            {
                // Normalization completes only while the chip is off-screen, so the orientation
                // snap isn't seen.
                if (ChipState == MenuChipState.WaitingForNormalization)
                {
                    ChipState = MenuChipState.Normal;
                    // Discards the accumulated spin and faces the chip back along its normal.
                    Orientation = MyMathHelper.GetRotationBetweenVectors(Vector3.Forward, CilinderNormal);
                }
            }

            _specialPosition = _specialBasePosition * MaxRadius();
            // Only X and Y move outward, and depth stays at the default.
            _specialPosition.Z = _defaultPosition.Z;
            Position = Vector3.Lerp(_defaultPosition, _specialPosition, Core.Helpers.Smoother.GetValue(_smootherId));

            // only be able to spinn when in normal state
            _allowRotation = ChipState == MenuChipState.Normal || ChipState == MenuChipState.WaitingForNormalization;
            if (_allowRotation)
            {
                Orientation *= MyMathHelper.GetQuaternionFromVector3(Rotation);
            }

            return base.Update(state);
        }

        private float MaxRadius()
        {
            // Credits in low resolution keeps the 1.08 factor. Other layouts use 1.15 in low
            // resolution: radius 10 gives 11.5 instead of 10.8.
            if (MenuLayoutIndex == MenuLayoutIndex.Credits && Core.GraphicsEngine.IsLowResolution)
            {
                return _maxRadius * 1.08f;
            }

            return _maxRadius * (Core.GraphicsEngine.IsLowResolution ? 1.15f : 1.08f);
        }

        public override void PreDraw(FrameState state)
        {
            // Reapplied every frame so a color theme change reaches existing chips.
            SetAllFacesColor(Core.GraphicsEngine.ColorTheme.MenuChipBorderColor);

            base.PreDraw(state);
        }

        public void UpdateVisualStuff(DrawState state)
        {
            // Visibility comes from the last draw's cull test, so Update acts on the previous
            // frame's result.
            IsVisibleInMenu = CullTest(state);
        }
    }
}
