/*
 * Base data for 2D drawables: position, orientation and scale, plus Velocity and Rotation, which
 * HudBaseComponent adds to Position and Orientation once per update and then zeroes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Xen;
using Xen.Ex.Graphics2D;
using Xen.Graphics;

namespace GameEngine
{
    public abstract class GameObjectDrawable2D : GameObjectDrawable
    {
        public Vector2 Position = Vector2.Zero;
        public float Orientation = 0;
        public Vector2 Scale = new Vector2(1, 1);

        public Vector2 Velocity = Vector2.Zero;
        public float Rotation = 0;

        protected GameObjectDrawable2D() { }
    }
}
