/*
 * A textured menu cube that moves by a fixed velocity and spins by a fixed rotation on every
 * update. The constructor sets its motion, gives it white faces with light grey borders, and
 * enables alpha and depth testing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen;

namespace GameEngine.Menus.MenuLayouts
{
    public class ChipMenu : CubeTexCube
    {
        public Vector2 screenPosition;
        public ChipMenu( Vector3 size_, Vector3 position_, Vector3 velocity_, Quaternion orientation_, Vector3 rotation_ )
            : base( size_ )
        {
            Position = position_;
            Orientation = orientation_;
            Velocity = velocity_;
            Rotation = rotation_;
            SetAllFacesColor( Color.White );
            setBordersColor( Color.LightGray );
            AlphaEnabled = true;
            DepthTestEnabled = true;
        }

        public override UpdateFrequency Update( UpdateState state )
        {
            // Velocity is added once per Update call and is not scaled by elapsed time, so speed
            // depends on how often Update runs. Rotation is turned into a quaternion and
            // multiplied into Orientation on each call.
            Position += Velocity;
            Orientation *= MyMathHelper.GetQuaternionFromVector3( Rotation );

            return base.Update( state );
        }

        /// <summary>
        /// Colours only the four ±X and ±Y faces; the ±Z faces keep their earlier colour, white
        /// when called from the constructor.
        /// </summary>
        public void setBordersColor(Color borderColor_)
        {
            EnableAllFacesColor();
            SetFaceColor( CubeMapFace.NegativeX, borderColor_ );
            SetFaceColor( CubeMapFace.PositiveX, borderColor_ );
            SetFaceColor( CubeMapFace.NegativeY, borderColor_ );
            SetFaceColor( CubeMapFace.PositiveY, borderColor_ );
        }

        public void SetTextureCube( ref TextureCube textCube )
        {
            SetCubeTexture( ref textCube );
        }

        
    }
}
