/*
 * Pairs a grid layout built from the starting chips with an ordered list of moves used as a stack,
 * where moves are appended and the most recent one is read or removed.
 */
using System;
using System.Collections.Generic;

namespace PuzzleSimple 
{
    public class GridLog
    {
        GridInformation gridInformation;
        List<ChipMovement> movementList;

        public int movementCount { get { return movementList.Count; } }

        public GridLog(Microsoft.Xna.Framework.Point gridSize, List<Chip> chipList)
        {
            gridInformation = new GridInformation(gridSize, chipList);
            movementList = new List<ChipMovement>();
        }

        public void addMovement(ChipMovement movement)
        {
            movementList.Add(movement);
        }

        public void removeLastMovement()
        {
            // Reading or removing from an empty log throws instead of returning a default.
            if (movementList.Count == 0)
                throw new Exception("Movement List empty - Remove impossible");

            movementList.RemoveAt(movementList.Count - 1);
        }

        public ChipMovement getLastMovement()
        {
            if (movementList.Count == 0)
                throw new Exception("Movement List empty - Get impossible");

            
            return movementList[movementList.Count - 1];
        }
    }
}
