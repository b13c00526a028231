/*
 * Places menu entries evenly along a straight line: entry n sits at (scroll offset + n) ×
 * spacingFactor on the local X axis, which is then rotated by orientation and moved to origin.
 */
using Microsoft.Xna.Framework;
using Xen;

namespace GameEngine.MenuPositioning
{
    public class Line : IMenuPositioning
    {
        private float orientation;
        private Vector2 origin;
        private float spacingFactor;

        public Line(Vector2 origin, float orientation, float spacingFactor)
        {
            this.orientation = orientation;
            this.spacingFactor = spacingFactor;
            this.origin = origin;
        }

        public override Vector2 getNextEntryPosition()
        {
            Vector2 pos = Vector2.Zero;

            // in the relative coordinate system, all the entries are lined with spacing factor
            pos.X = (_scrollOffset + numberOfMenus) * spacingFactor;
            pos.Y = 0;

            IMenuPositioning.PerformOrientationAndTranslation(ref orientation, ref origin, ref pos, out pos);
             
            numberOfMenus++;
            return pos;
        }
    }
}
