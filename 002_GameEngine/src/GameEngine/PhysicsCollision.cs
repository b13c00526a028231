/*
 * Stores one contact between two physical game objects and its normal, then on request tells each
 * object about the other through OnCollisionUpdate, first object one and then object two.
 */
using Xen;
using Xen.Graphics;
using Xen.Ex.Graphics;
using Xen.Ex.Graphics2D;
using Xen.Camera;
using Xen.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace GameEngine
{
    public class PhysicsCollision
    {

        GameObjectPhysical gameObject1;
        GameObjectPhysical gameObject2;
        Vector3 collisionNormal;

        public PhysicsCollision(GameObjectPhysical go1, GameObjectPhysical go2, Vector3 collisionNormal_)
        {
            this.gameObject1 = go1;
            this.gameObject2 = go2;
            this.collisionNormal = collisionNormal_;
        }

        public void invokeOnCollisionUpdate()
        {
            this.gameObject1.OnCollisionUpdate(this.gameObject2, this.collisionNormal);
            // Both calls pass the same normal unchanged, so neither object gets it reversed.
            this.gameObject2.OnCollisionUpdate(this.gameObject1, this.collisionNormal);
        }

    }
}
