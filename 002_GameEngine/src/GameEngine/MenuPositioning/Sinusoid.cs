/*
 * Holds the counting and scrolling logic shared by the menu layouts, plus a wave-shaped layout.
 * Each layout returns the position for index scroll offset + running counter and then bumps the
 * counter, so callers ask for entries in order. getIndexPosition evaluates one chosen index
 * without disturbing that sequence. Every layout rotates its local point by orientation and adds
 * origin through PerformOrientationAndTranslation, and scrolling eases the offset toward a target
 * once per update.
 */
using System;
using Microsoft.Xna.Framework;
using Xen;

namespace GameEngine.MenuPositioning
{
    public abstract class IMenuPositioning
    {
        protected int numberOfMenus = 0;

        protected float _scrollOffset = 0;
        private float _scrollOffsetOriginal;
        protected float _scrollOffsetTarget = 0;

        public abstract Vector2 getNextEntryPosition();

        public int getCurrentPositionIndex()
        {
            return numberOfMenus - 1;
        }

        public Vector2 getIndexPosition(int index)
        {
            // The subclass increments the counter during the call, so saving and restoring it
            // keeps the running sequence intact.
            int numberOfMenusOld = numberOfMenus;
            numberOfMenus = index;

            Vector2 outPos = getNextEntryPosition();

            numberOfMenus = numberOfMenusOld;

            return outPos;
        }

        /// <summary>
        /// Rotates position by orientation radians, then adds origin. Example: orientation π/2
        /// turns (1,0) into (0,1), and with origin (100,50) the result is (100,51).
        /// </summary>
        protected static void PerformOrientationAndTranslation
            (
            ref float orientation,
            ref Vector2 origin,
            ref Vector2 position,
            out Vector2 outPosition)
        {
            Vector2 buff = new Vector2();

            // Orientation + translation                
            // | cos - sen |   | x |     | x * cos - y * sen |
            // | sen   cos | * | y |  =  | x * sen + y * cos |
            buff.X = position.X * (float)Math.Cos(orientation) - position.Y * (float)Math.Sin(orientation);
            buff.Y = position.X * (float)Math.Sin(orientation) + position.Y * (float)Math.Cos(orientation);

            // Translate
            buff.X += origin.X;
            buff.Y += origin.Y;

            // set the out value
            outPosition = buff;
        }

        public void ResetScroll()
        {
            _scrollOffset = 0;
            _scrollOffsetTarget = 0;
        }


        public void ScrollForward(UpdateState state, float distanceFactor)
        {
            _scrollOffsetOriginal = _scrollOffset;
            _scrollOffsetTarget = _scrollOffset - distanceFactor;


            // The target is recomputed from the current offset on each call, so repeated calls
            // keep pulling. At 60 updates per second the amount is 35/60 ≈ 0.58 and SmoothStep
            // gives ≈ 0.62, so the offset drops by about 0.62 × distanceFactor. From about 29 ms
            // per update, the amount is clamped to 1 and the whole distance is covered.
            _scrollOffset = MathHelper.SmoothStep(_scrollOffsetOriginal, _scrollOffsetTarget, 35 * state.DeltaTimeSeconds);
        }

        public void ScrollBackward(UpdateState state, float distanceFactor)
        {
            _scrollOffsetOriginal = _scrollOffset;
            _scrollOffsetTarget = _scrollOffset + distanceFactor;


            _scrollOffset = MathHelper.SmoothStep(_scrollOffsetOriginal, _scrollOffsetTarget, 35 * state.DeltaTimeSeconds);
        }
    }

    public class Sinusoid : IMenuPositioning
    {
        private float orientation;
        private Vector2 origin;
        private float spacingFactor;
        private float amplitude;
        private float frequency;

        public Sinusoid(Vector2 origin, float orientation, float spacingFactor, float frequency, float amplitude)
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

            // in the relative coordinate system, all the entries are lined with spacing factor, and there is a Y ocillation
            pos.X = (_scrollOffset + numberOfMenus) * spacingFactor;
            pos.Y = amplitude * (float)Math.Sin(pos.X * frequency);

            IMenuPositioning.PerformOrientationAndTranslation(ref orientation, ref origin, ref pos, out pos);
             
            numberOfMenus++;
            return pos;
        }
    }
}
