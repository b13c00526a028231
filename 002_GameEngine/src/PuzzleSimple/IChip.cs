/*
 * Animates a chip toward its grid cell and through queued half-turn flips. flipChip only toggles a
 * flag, records the direction and raises a pending count. updateOrientation later turns that count
 * into a half-turn added to the target angle, then eases the current angle toward the target and
 * rebuilds Orientation. updatePosition maps gridPosition to a centred position and eases Position
 * toward it. isFlipping stays true while flips are pending or either angle is more than one degree
 * from its target.
 */
using System;
using Xen;
using Xen.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameEngine;

namespace PuzzleSimple
{
    public class IChip : CubeDTDrawer
    {
        // A generic chip of any kind
        private Grid _grid;

        #region Variables
        public Point gridPosition;
        /// <summary>
        /// This value is overwritten on every updatePosition call, so setting it directly has no
        /// lasting effect.
        /// </summary>
        public Vector3 targetPosition;

        /// <summary>
        /// The horizontal flag also sets the sign of each new vertical half-turn in
        /// updateOrientation.
        /// </summary>
        protected bool isChipVerticallyFlipped = false;
        protected bool isChipHorizontalyFlipped = false;
        bool _lastVerticalFlipDirection;
        bool _lastHorizontalFlipDirection;

        /// <summary>
        /// Only the parity of this count matters, and updateOrientation resets it to zero.
        /// </summary>
        protected int verticalFlips = 0;
        float desiredVerticalAngle = 0.0f;
        float currentVerticalAngle = 0.0f;

        protected int horizontalFlips = 0;
        float desiredHorizontalAngle = 0.0f;
        float currentHorizontalAngle = 0.0f;

        #endregion

        #region Properties

        static float rotationSpeed = 3f;
        public static float translationSpeed = 13f;

        /// <summary>
        /// Returns true if any kind of flipping is in progress.
        /// </summary>
        /// <remarks>
        /// In other words, it checks whether the current animation progress is not equal to the desired one.
        /// </remarks>
        public bool isFlipping
        {
            get
            {
                // The tolerance is one degree, about 0.01745 radians.
                if (MathHelper.Distance(desiredHorizontalAngle, currentHorizontalAngle) > MathHelper.ToRadians(1.0f) ||
                    MathHelper.Distance(desiredVerticalAngle, currentVerticalAngle) > MathHelper.ToRadians(1.0f) ||
                    verticalFlips != 0 ||
                    horizontalFlips != 0)
                    return true;
                return false;
            }
        }


        #endregion

        public IChip(Vector3 ChipSize, Grid parentGrid):base(ChipSize)
        {
            _grid = parentGrid;
        }

        #region Update

        protected void updatePosition(UpdateState state)
        {
            // At 60 frames per second the step is 13 × 0.0167 ≈ 0.22, so each call covers part of
            // the remaining distance rather than moving at a fixed speed.
            float step = translationSpeed * state.DeltaTimeSeconds;
            
            targetPosition = GetScreenPositionFromGridPosition(gridPosition);
            Vector3.SmoothStep(ref Position, ref targetPosition, step, out Position);
        }

        protected void updateOrientation(UpdateState state)
        {
            // The step is 3.5 × rotationSpeed × dt, so 10.5 × 0.0167 ≈ 0.175 at 60 frames per
            // second.
            float step = 7.0f / 2f * rotationSpeed * state.DeltaTimeSeconds;

            #region Vertical flips update

            if (verticalFlips > 0)
            {
                // Pairs of flips cancel: three pending flips become one half-turn, and two become
                // none.
                verticalFlips = verticalFlips % 2 == 0 ? 0 : 1;

                // Three ±1 factors set the direction. For example, horizontally flipped, last flip
                // Up and camera not switched gives +π.
                desiredVerticalAngle += verticalFlips * (float)Math.PI * (isChipHorizontalyFlipped ? 1 : -1) * (_lastVerticalFlipDirection ? 1.0f : -1.0f) * (_grid.cameraHelper.isSwitched ? -1 : 1);

                verticalFlips = 0;
            }

            // The angles are normalized before easing, so the target stays in one 2π range.
            NormalizeFlipRotation(ref desiredVerticalAngle, ref currentVerticalAngle);
            currentVerticalAngle = MathHelper.SmoothStep(currentVerticalAngle, desiredVerticalAngle, step);
            #endregion

            #region Horizontal flips update

            if (horizontalFlips > 0)
            {
                horizontalFlips = horizontalFlips % 2 == 0 ? 0 : 1;
                desiredHorizontalAngle += horizontalFlips * (float)Math.PI * (_lastHorizontalFlipDirection? 1:-1);

                horizontalFlips = 0;
            }

            NormalizeFlipRotation(ref desiredHorizontalAngle, ref currentHorizontalAngle);
            currentHorizontalAngle = MathHelper.SmoothStep(currentHorizontalAngle, desiredHorizontalAngle, step);
            #endregion

            Orientation = Quaternion.CreateFromYawPitchRoll(currentHorizontalAngle, currentVerticalAngle, 0);
        }

        protected void NormalizeFlipRotation(ref float desiredAngle, ref float currentAngle)
        {
            // For a target of 3π, norm is 1, so the target becomes π. For a target of −π, norm is
            // −1, so the target becomes π. The current angle shifts by the same amount, which
            // keeps their gap and avoids a spin back.
            float norm = (float)Math.Floor(desiredAngle / (2 * (float)Math.PI));
            if (Math.Abs(norm) > 0)
            {
                desiredAngle = desiredAngle - norm * 2 * (float)Math.PI;
                currentAngle = currentAngle - norm * 2 * (float)Math.PI;
            }
        }

        #endregion

        /// <summary>
        /// Flips the chip in the given direction.
        /// </summary>
        /// <param name="dir"></param>
        public void flipChip(DirectionEnum dir)
        {
            // When the static Grid switch forbids flips, this throws a plain Exception with a
            // randomly chosen message, and no state changes.
            if(!Grid.allowFlipChips)
            {
                Random rnd = new Random();
                string head = "Stupid exception of the day: ";
                if (rnd.NextDouble() > 0.5)
                    throw new Exception(head + "Can't do that Sir!");
                else
                    throw new Exception(head + "Sir, NO, Sir!");
            }

            // Directions other than Up, Down, Left and Right are ignored.
            if (dir == DirectionEnum.Up || dir == DirectionEnum.Down) //Vertical flip
            {
                _lastVerticalFlipDirection = dir == DirectionEnum.Up;
                // The flag toggles at once, while the visible rotation is applied later in
                // updateOrientation.
                isChipVerticallyFlipped = !isChipVerticallyFlipped;
                verticalFlips++;
            }
            else if (dir == DirectionEnum.Left || dir == DirectionEnum.Right) 
            {
                _lastHorizontalFlipDirection = dir == DirectionEnum.Right;
                isChipHorizontalyFlipped = !isChipHorizontalyFlipped;
                horizontalFlips++;
            }
        }

        #region Static methods

        public static Vector3 GetScreenPositionFromGridPosition(Point gridPosition)
        {
            // A grid 4 chips wide gives 3 here.
            Vector2 gridSizeInChipSizes = new Vector2(Grid.gridSize.X, Grid.gridSize.Y) - Vector2.One; // remove 1 chip size since it is used to compute the parameter

            Vector2 gridPos = new Vector2(gridPosition.X, gridPosition.Y);
            
            // With width 4, chipSize 1 and padding 0.2, the first chip sits at −(1.5 + 0.3) =
            // −1.8.
            Vector2 firstChipXY = -((gridSizeInChipSizes * Grid.chipSize / 2f) + (gridSizeInChipSizes * Grid.chipPadding / 2f));
                                   
            // Continuing that example, column 3 gives 3 + 0.6 = 3.6. Adding −1.8 puts it at 1.8,
            // so the grid is centred on the origin.
            Vector2 xyNewPosition = Grid.chipSize * gridPos //Chip counter in chipSizes (1,2,3,..)
                                    + gridPos * Grid.chipPadding
                                    ;
            
            return new Vector3(xyNewPosition + firstChipXY, 0);
        }

        #endregion
    }
}
