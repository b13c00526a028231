/*
 * Makes a simple puzzle double-faced, switchable by camera and flippable, with a larger movement
 * total.
 */
using Xen;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace PuzzleDouble
{
    public class PuzzleDouble : PuzzleSimple.PuzzleSimple
    {
        // constructor
        public PuzzleDouble() : base()
        {
            grid.doubleFaced = true;
            cameraHelper.allowSwitch = true;
            // A static Grid setting, so it applies to every grid.
            PuzzleSimple.Grid.allowFlipChips = true;

            // For example, 20 chips give 50 movements.
            grid.totalMovements = grid.chipList.Count * 2.5f;
        }

    }
}
