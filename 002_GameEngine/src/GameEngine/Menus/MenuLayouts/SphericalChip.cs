/*
 * A cube chip that moves over a sphere. Each update turns its sphere orientation by a fixed
 * per-update rotation and places the chip on the sphere at the layer angle from that orientation's
 * forward axis. It then tilts the chip to match and runs the base update with the new Position and
 * Orientation.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Xen;
using Xen.Graphics;

namespace GameEngine.Menus.MenuLayouts
{
    public class SphericalChip : CubeTexCube
    {
        public float sphereRadius = 0;
        public Quaternion sphereRotation = Quaternion.Identity;
        public Quaternion sphereOrientation = Quaternion.Identity;
        public float sphereLayerAngle = 0;

        public float surfaceNormalDeviation = 0; //0 is radial, 1 tangential

        public SphericalChip(Vector3 size_)
            : base(size_)
        {
            SetAllFacesColor(Color.White);
            setBordersColor(Color.LightGray);
        }

        public override UpdateFrequency Update(UpdateState state)
        {
            // The increment is applied per update, so the turning speed follows the update rate.
            sphereOrientation *= sphereRotation;

            Matrix m = Matrix.CreateFromQuaternion(sphereOrientation);

            // A layer angle of 0 puts the chip at the radius along forward, and π/2 puts it at the
            // radius along up.
            Position = sphereRadius * (m.Forward * (float)Math.Cos(sphereLayerAngle) + m.Up * (float)Math.Sin(sphereLayerAngle));

            // Both tilts share the Right axis, so together they turn the chip by (1 +
            // surfaceNormalDeviation) times the layer angle.
            Orientation = Quaternion.CreateFromAxisAngle(m.Right, sphereLayerAngle) *
                Quaternion.CreateFromAxisAngle(m.Right, surfaceNormalDeviation * sphereLayerAngle) *
                sphereOrientation;

            return base.Update(state);
        }

        public void setBordersColor(Color borderColor_)
        {
            // Only the ±X and ±Y faces get the border colour; the Z faces keep theirs.
            EnableAllFacesColor();

            SetFaceColor(CubeMapFace.NegativeX, borderColor_);
            SetFaceColor(CubeMapFace.PositiveX, borderColor_);
            SetFaceColor(CubeMapFace.NegativeY, borderColor_);
            SetFaceColor(CubeMapFace.PositiveY, borderColor_);
        }

        public void SetTextureCube(ref TextureCube textCube) { SetCubeTexture(ref textCube); }
    }
}
