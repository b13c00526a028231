/*
 * Places menu entries one by one on a circle of radius amplitude. Each call to
 * getNextEntryPosition takes the angle (scroll offset + entry counter) × spacingFactor × frequency
 * in radians, rotates and shifts the point, then advances the counter.
 */
using System;
using Microsoft.Xna.Framework;
using Xen;

namespace GameEngine.MenuPositioning
{
    public class Circle : IMenuPositioning
    {
        private float orientation;
        private Vector2 origin;
        private float spacingFactor;
        private float amplitude;
        private float frequency;

        public Circle(Vector2 origin, float orientation, float spacingFactor, float frequency, float amplitude)
        {
            this.amplitude = amplitude;
            this.frequency = frequency;
            this.orientation = orientation;
            this.spacingFactor = spacingFactor;
            this.origin = origin;
        }

        public override Vector2 getNextEntryPosition()
        {
            Vector2 pos = Vector2.Zero;

            // in the relative coordinate system, all the entries are placed on a circle with the amplitude as radius
            pos.X = amplitude * (float)Math.Cos((_scrollOffset + numberOfMenus) * spacingFactor * frequency);
            // Example: with spacingFactor 0.5, frequency 1, counter 2 and no scroll, the angle is
            // 1 rad and the point is about (0.54·amplitude, 0.84·amplitude) before rotation.
            pos.Y = amplitude * (float)Math.Sin((_scrollOffset + numberOfMenus) * spacingFactor * frequency);

            IMenuPositioning.PerformOrientationAndTranslation(ref orientation, ref origin, ref pos, out pos);
             
            numberOfMenus++;
            return pos;
        }
    }
}
