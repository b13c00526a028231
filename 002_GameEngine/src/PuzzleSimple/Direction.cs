/*
 * Converts grid directions into point offsets and moves points on a grid: Up adds 1 to Y, Down
 * subtracts 1, Right adds 1 to X, Left subtracts 1, and None or any other value gives (0,0).
 * Direction wraps one DirectionEnum value, and its static properties build a new instance on every
 * access, so invert on one instance never alters another. The moving helpers take their offsets
 * from Grid.getPointFromDirection rather than from this file's own switch. DirectionHelper repeats
 * the mapping and inversion and adds a bounds check.
 */
using Microsoft.Xna.Framework;
using PuzzleSimple;

namespace PuzzleSimple
{
    public class Direction
    {
        DirectionEnum dir;
        /// <summary>
        /// Private, so instances come only from the static properties.
        /// </summary>
        Direction(DirectionEnum dir_) 
        {
            dir = dir_;
        }

        public static Direction None { get { return new Direction(DirectionEnum.None); } }
        public static Direction Up { get { return new Direction(DirectionEnum.Up); } }
        public static Direction Down { get { return new Direction(DirectionEnum.Down); } }
        public static Direction Right { get { return new Direction(DirectionEnum.Right); } }
        public static Direction Left { get { return new Direction(DirectionEnum.Left); } }


        public void invert()
        {
            // None has no case in the inversion switch, so it stays None.
            dir = getInvertedDirection(dir);
        }

        public Point applyToPoint(Point origin)
        {
            return getPointMovedInDirection(origin, dir);
        }

        public static Point getPointFromDirection(DirectionEnum dir_)
        {
            Point output = Point.Zero;
            switch (dir_)
            {
                case DirectionEnum.Up:
                    output.Y += 1;
                    break;
                case DirectionEnum.Down:
                    output.Y -= 1;
                    break;
                case DirectionEnum.Right:
                    output.X += 1;
                    break;
                case DirectionEnum.Left:
                    output.X -= 1;
                    break;
            }

            return output;
        }

        public static Point getPointMovedInDirection(Point gridPosition_, DirectionEnum dir_)
        {
            // The offset comes from Grid's mapping, not the switch above.
            Point addition = Grid.getPointFromDirection(dir_);
            return new Point(addition.X + gridPosition_.X, addition.Y + gridPosition_.Y);
        }

        public static Point getPointMovedInDirectionMore(Point gridPosition_, DirectionEnum dir_, int amount)
        {
            Point addition = Grid.getPointFromDirection(dir_);
            // Example: from (2,3) with an offset of (1,0) and amount 3, the result is (5,3).
            return new Point(amount * addition.X + gridPosition_.X, amount * addition.Y + gridPosition_.Y);
        }

        public static DirectionEnum getInvertedDirection(DirectionEnum dir)
        {
            DirectionEnum output = DirectionEnum.None;

            switch (dir)
            {

                case DirectionEnum.Up:
                    output = DirectionEnum.Down;
                    break;
                case DirectionEnum.Down:
                    output = DirectionEnum.Up;
                    break;
                case DirectionEnum.Left:
                    output = DirectionEnum.Right;
                    break;
                case DirectionEnum.Right:
                    output = DirectionEnum.Left;
                    break;
            }
            return output;
        }

        public static void move(ref Point p, DirectionEnum dir_)
        {
            // Changes the caller's point in place through ref instead of returning a new one.
            Point addition = Grid.getPointFromDirection(dir_);
            p.X += addition.X;
            p.Y += addition.Y;
        }

        public static void moveMore(ref Point p, DirectionEnum dir_, int amount)
        {
            Point addition = Grid.getPointFromDirection(dir_);
            p.X += amount * addition.X;
            p.Y += amount * addition.Y;
        }
    }

    public abstract class DirectionHelper
    {
        public static Point getPointFromDirection(DirectionEnum dir_)
        {
            Point output = Point.Zero;
            switch (dir_)
            {
                case DirectionEnum.Up:
                    output.Y += 1;
                    break;
                case DirectionEnum.Down:
                    output.Y -= 1;                
                    break;
                case DirectionEnum.Right:
                    output.X += 1;
                    break;
                case DirectionEnum.Left:
                    output.X -= 1;
                    break;
            }

            return output;
        }

        public static Point getPointMovedInDirection(Point gridPosition_, DirectionEnum dir_)
        {
            Point addition = Grid.getPointFromDirection(dir_);
            return new Point(addition.X + gridPosition_.X, addition.Y + gridPosition_.Y);
        }

        public static bool checkValidPosition(Point position_, Point gridSize_)
        {
            // Bounds are half-open: with gridSize (4,3), (3,2) is valid but (4,0) and (0,3) are
            // not.
            return position_.X >= 0  && position_.Y >= 0 && position_.X < gridSize_.X && position_.Y < gridSize_.Y;
        }

        public static DirectionEnum getInvertedDirection(DirectionEnum dir)
        {
            DirectionEnum output = DirectionEnum.None;

            switch (dir)
            {
                
                case DirectionEnum.Up:
                    output = DirectionEnum.Down;
                    break;
                case DirectionEnum.Down:
                    output = DirectionEnum.Up;
                    break;
                case DirectionEnum.Left:
                    output = DirectionEnum.Right;
                    break;
                case DirectionEnum.Right:
                    output = DirectionEnum.Left;
                    break;
            }
            return output;
        }
    }
}
