/*
 * Gives drawable objects a 3D transform and motion fields, defaulting to the origin, identity
 * orientation, unit scale, and zero velocity and rotation.
 */
using Microsoft.Xna.Framework;

namespace GameEngine
{
	 public abstract class GameObjectDrawable3D : GameObjectDrawable
	 {
        public Vector3            Position = Vector3.Zero;
        public Quaternion         Orientation = Quaternion.Identity;
        public Vector3            Scale = Vector3.One;
        public Vector3            Velocity = Vector3.Zero;
        public Vector3            Rotation = Vector3.Zero;

		  protected GameObjectDrawable3D()
		  {
		  }
	 }
}
