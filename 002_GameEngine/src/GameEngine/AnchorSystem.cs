/*
 * Converts between an anchor point on a rectangle and the rectangle's normalized (0,0) corner, and
 * moves an anchor position from one anchor point to another, rotating each result. Every method
 * looks up a normalized coefficient in GetAnchorNormalizedPosition and scales the rectangle's size
 * by it to get an offset. The unrotated result then goes to MyMathHelper.RotatePosition together
 * with the anchor position and the rotation.
 */
using Microsoft.Xna.Framework;

namespace GameEngine
{
    public static class AnchorSystem
    {
        public static void AnchorCompensation(Vector2 anchorPosition, Vector2 mediumSize, AnchorPoint anchorPoint, out Vector2 mediumPosition)
        {
            AnchorCompensation(anchorPosition, 0, mediumSize, anchorPoint, out mediumPosition);
        }


        /// <summary>
        /// Subtracts the size scaled by the anchor's coefficient. For example, a Center anchor at
        /// (100, 50) with size (40, 20) gives (100, 50) - (20, 10) = (80, 40) before rotation; a
        /// rotation of 0, as the other overload passes, goes through the same RotatePosition call.
        /// </summary>
        public static void AnchorCompensation(Vector2 anchorPosition, float rotation, Vector2 mediumSize, AnchorPoint anchorPoint, out Vector2 mediumPosition)
        {
            Vector2 anchorCoeficient;

            anchorCoeficient = GetAnchorNormalizedPosition(anchorPoint);

            mediumPosition = anchorPosition - mediumSize * anchorCoeficient;

            MyMathHelper.RotatePosition(rotation, ref anchorPosition, ref mediumPosition, out mediumPosition);
        }


        /// <summary>
        /// Adds the size scaled by the difference of the two normalized positions. For example,
        /// moving from BottomLeft to TopRight with size (40, 20) takes (10, 10) to (10, 10) + (40,
        /// 20) * (1, 1) = (50, 30). The result is then rotated by orientation, with the initial
        /// anchor position also passed to RotatePosition.
        /// </summary>
        public static void ChangeAnchorPoint(AnchorPoint initialAnchorPoint, AnchorPoint finalAnchorPoint, Vector2 initialAnchorPosition,
            out Vector2 finalAnchorPosition, float orientation, Vector2 mediumSize)
        {
            Vector2 initialNormalizedPosition, finalNormalizedPosition;

            initialNormalizedPosition = GetAnchorNormalizedPosition(initialAnchorPoint);     // Calculating the normalized position of the anchor points
            finalNormalizedPosition   = GetAnchorNormalizedPosition(finalAnchorPoint);       //

            finalAnchorPosition = initialAnchorPosition + mediumSize * (finalNormalizedPosition - initialNormalizedPosition);


            MyMathHelper.RotatePosition(orientation, ref initialAnchorPosition, ref finalAnchorPosition, out finalAnchorPosition);
        }


        /// <summary>
        /// Normalized anchor coordinates: x runs from 0 on the left edge to 1 on the right, and y
        /// from 0 on the bottom edge to 1 on the top.
        /// </summary>
        private static Vector2 BottomLeft = new Vector2(0, 0);
        private static Vector2 Bottom = new Vector2(0.5f, 0);
        private static Vector2 BottomRight = new Vector2(1, 0);
        private static Vector2 TopLeft = new Vector2(0, 1);
        private static Vector2 Top = new Vector2(0.5f, 1);
        private static Vector2 TopRight = new Vector2(1, 1);
        private static Vector2 Left = new Vector2(0, 0.5f);
        private static Vector2 Center = new Vector2(0.5f, 0.5f);
        private static Vector2 Right = new Vector2(1, 0.5f);


        /// <summary>
        /// Any AnchorPoint value that no case matches falls through to Vector2.Zero, the same
        /// coefficient as BottomLeft.
        /// </summary>
        private static Vector2 GetAnchorNormalizedPosition(AnchorPoint anchorPoint)
        {
            Vector2 returnValue = Vector2.Zero;
            switch (anchorPoint)
            {
                case AnchorPoint.BottomLeft:
                    returnValue = BottomLeft;
                    break;

                case AnchorPoint.Bottom:
                    returnValue = Bottom;
                    break;

                case AnchorPoint.BottomRight:
                    returnValue = BottomRight;
                    break;

                case AnchorPoint.Left:
                    returnValue = Left;
                    break;

                case AnchorPoint.Center:
                    returnValue = Center;
                    break;
                    
                case AnchorPoint.Right:
                    returnValue = Right;
                    break;

                case AnchorPoint.TopLeft:
                    returnValue = TopLeft;
                    break;

                case AnchorPoint.Top:
                    returnValue = Top;
                    break;

                case AnchorPoint.TopRight:
                    returnValue = TopRight;
                    break;
            }

            return returnValue;
        }
    }
}
