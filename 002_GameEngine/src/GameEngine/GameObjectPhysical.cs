using System.Linq;
using Microsoft.Xna.Framework;
using Xen;
using Xen.Graphics;
using Matrix = Microsoft.Xna.Framework.Matrix;
using Quaternion = Microsoft.Xna.Framework.Quaternion;
using Vector3 = Microsoft.Xna.Framework.Vector3;

namespace GameEngine
{
    /// <summary>
    /// Base for objects the world keeps in all three of its lists; GameWorld calls PreUpdate,
    /// PostUpdate and EnableBody on these.
    /// </summary>
    public abstract class GameObjectPhysical : GameObjectDrawable3D
    {
        /// <summary>
        /// Set to Core.TotalTimeElapsed each time the base OnCollisionAuthorize runs.
        /// </summary>
        public float LastCollisionTimeStamp;

        protected GameObjectPhysical()
        {
            return;
        }

        /// <summary>
        /// Allows to negate collisions on game levels per object instance
        /// </summary>
        /// <param name="otherObject"></param>
        /// <returns>True if collision reaction will occur, false if it will be overlooked</returns>
        public virtual bool OnCollisionAuthorize(GameObjectPhysical otherObject, Vector3 collisionNormal)
        {
            // Overrides that don't call the base leave LastCollisionTimeStamp unchanged.
            LastCollisionTimeStamp = Core.TotalTimeElapsed;
            //return true to allow other object to also call its OnCollisionAuthorize, otherwise performance suffers
            return true;
        }

        /// <summary>
        /// Collision response for given objects, called particularly from subclasses upon collision
        /// </summary>
        /// <param name="otherObject"></param>
        /// <param name="collisionNormal"></param>
        public virtual void OnCollisionUpdate(GameObjectPhysical otherObject, Vector3 collisionNormal)
        {

        }

        public void PreUpdate()
        {
        }

        public void PostUpdate()
        {

        }


        public void EnableBody()
        {


        }

        public void DisableBody()
        {

        }

        public void UpdateTransform(ref Vector3 position, ref Quaternion orientation)
        {

        }
   

    

        public void ApplyTorqueImpulse (Vector3 torque)
        {
            
        }

        public void ApplyWorldForce (Vector3 force)
        {

        }



        

    }





}
