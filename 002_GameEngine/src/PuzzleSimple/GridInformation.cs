/*
 * Keeps a grid of chip ids indexed [x, y] and applies moves to it. A move finds the chip's cell by
 * scanning, takes the neighbouring cell in the move's direction and swaps the two ids. Undo does
 * the same swap along the inverted direction.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace PuzzleSimple 
{
    public class GridInformation
    {
        public Point gridSize;
        private int[,] chipLayout;

        public GridInformation(Point gridSize_, List<Chip> chipList)
        {
            gridSize = gridSize_;
            chipLayout = new int[gridSize.X, gridSize.Y];

            // only enter real values on the chip layout

            foreach (Chip chip in chipList)
                chipLayout[chip.gridPosition.X, chip.gridPosition.Y] = chip.chipId;

        }

        public int getChipIdAtPosition(Point chipPosition)
        {
            return chipLayout[chipPosition.X, chipPosition.Y];
        }

        public Point getChipPositionById(int chipId)
        {
            // (-1, -1) is returned when no cell holds the id; the break only leaves the inner
            // loop, so the scan continues through later columns.
            Point position = new Point(-1, -1);

            for(int i = 0; i < gridSize.X; i++)
                for (int j = 0; j < gridSize.Y; j++)
                    if(chipLayout[i,j] == chipId)
                    {
                        position.X = i;
                        position.Y = j;
                        break;
                    }

            return position;
        }

        public void doMovement(ChipMovement chipMovement)
        {
            Point newPosition;
            Point firtPosition;
            int chipReplacedId;

            firtPosition = getChipPositionById(chipMovement.chipId);
            newPosition = Grid.getPointMovedInDirection(firtPosition, chipMovement.direction);
            chipReplacedId = getChipIdAtPosition(newPosition);

            // Example: chip 5 at (1,1) moving to a neighbour (2,1) that holds 0 leaves (2,1)=5 and
            // (1,1)=0. The array access throws if either cell lies outside the grid.
            chipLayout[newPosition.X, newPosition.Y] = chipMovement.chipId;
            chipLayout[firtPosition.X, firtPosition.Y] = chipReplacedId;
        }

        public void undoMovement(ChipMovement chipMovement)
        {
            Point firtPosition;
            Point newPosition;
            int chipReplacedId;

            firtPosition = getChipPositionById(chipMovement.chipId);
            newPosition = Grid.getPointMovedInDirection(firtPosition, Direction.getInvertedDirection(chipMovement.direction));
            chipReplacedId = getChipIdAtPosition(newPosition);

            chipLayout[newPosition.X, newPosition.Y] = chipMovement.chipId;
            chipLayout[firtPosition.X, firtPosition.Y] = chipReplacedId;

        }
    }
}
