/*
 * A puzzle tile drawn as a box whose front and back faces show the image slice of the tile's home
 * cell, with the back face mirrored across the grid. It records its home cell and the mirrored
 * cell, and reports from its grid position and flip flags whether it is placed correctly either
 * way. Each Update moves and turns it and colours its side faces by the grid's state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PuzzleSimple
{
    public class Chip : IChip
    {
        /// <summary>
        /// Static, so all chips share one grid and each constructor call replaces it.
        /// </summary>
        private static Grid grid;
        public int chipId;
        public Point correctGridPosition;
        public Point correctSymetricGridPosition;
        /// <summary>
        /// Counts as moving while farther than 5% of Scale.X from its target.
        /// </summary>
        public bool isMoving { get { return (this.Position - this.targetPosition).Length() > 0.05f * Scale.X; } }
        public bool isCorrect { get { return (this.gridPosition == this.correctGridPosition && this.isChipVerticallyFlipped == false && this.isChipHorizontalyFlipped == false); } }
        /// <summary>
        /// Also solved in the mirrored column of its home row, flipped horizontally but not
        /// vertically; on a 4-wide grid, a chip from column 1 counts in column 2.
        /// </summary>
        public bool isSymetricCorrect { get { return (this.gridPosition.Y == this.correctGridPosition.Y && 
            this.gridPosition.X == Grid.gridSize.X - this.correctGridPosition.X - 1 && 
            this.isChipVerticallyFlipped == false && this.isChipHorizontalyFlipped == !false); } }
        public int numberOfFlips { get { return (isChipVerticallyFlipped ? 1 : 0) + (isChipHorizontalyFlipped ? 1 : 0); } }
        /// <summary>
        /// Counts flips away from the mirrored solution, which expects only a horizontal flip.
        /// </summary>
        public int numberOfFlipsSymetric { get { return (isChipVerticallyFlipped ? 1 : 0) + ((isChipHorizontalyFlipped == false) ? 1 : 0); } }
        /// <summary>
        /// True when exactly one axis is flipped; flipping both cancels out.
        /// </summary>
        public bool IsChipFlipped { get { return isChipHorizontalyFlipped ^ isChipVerticallyFlipped; } }

        public Chip(Grid grid_, int chipId_, Point gridPosition_, Vector3 chipSize_, GameEngine.MediaProvider2D mediaProviderA, GameEngine.MediaProvider2D mediaProviderB)
            : base(chipSize_, grid_)
        {
            grid = grid_;
            this.chipId = chipId_;
            this.gridPosition = gridPosition_;
            this.correctGridPosition = this.gridPosition;
            this.correctSymetricGridPosition = new Point(Grid.gridSize.X - this.correctGridPosition.X - 1, this.correctGridPosition.Y);
            this.targetPosition = GetScreenPositionFromGridPosition(this.gridPosition);
            // Starts at its target, so isMoving is false until the target changes.
            this.Position = this.targetPosition;
            this.isChipVerticallyFlipped = false;
            this.isChipHorizontalyFlipped = false;

            setupBox(mediaProviderA, mediaProviderB);
        }

        private void setupBox(GameEngine.MediaProvider mediaProviderA, GameEngine.MediaProvider mediaProviderB)
        {
            DisableFaceColor(CubeMapFace.PositiveZ);
            DisableFaceColor(CubeMapFace.NegativeZ);

            EnableFaceTexture(CubeMapFace.PositiveZ, true, false);
            EnableFaceTexture(CubeMapFace.NegativeZ, false, true);

            this.AlphaEnabled = true;
            this.DepthTestEnabled = false;

            // Rows run opposite to grid rows. On a 4x3 grid the chip at 1,0 gets texCoord
            // 0.25,0.667 and increment 0.25,0.333, so grid row 0 takes the last third of the
            // texture height.
            Vector2 texCoord = new Vector2((float)gridPosition.X / (float)Grid.gridSize.X, (float)(Grid.gridSize.Y - (gridPosition.Y + 1)) / (float)Grid.gridSize.Y);
            Vector2 increment = new Vector2(1.0f / (float)Grid.gridSize.X, 1.0f / (float)Grid.gridSize.Y);

            this.SetTextureCoordinates(CubeMapFace.PositiveZ, texCoord, increment);

            // The back face uses the mirrored column, 2/4 = 0.5 in that example, matching
            // correctSymetricGridPosition.
            texCoord.X = (float)(Grid.gridSize.X - (gridPosition.X + 1)) / (float)Grid.gridSize.X;
            this.SetTextureCoordinates(CubeMapFace.NegativeZ, texCoord, increment);
        }

        public override Xen.UpdateFrequency Update(Xen.UpdateState state)
        {
            this.updatePosition(state);
            this.updateOrientation(state);
            this.setBordersColor(state);
            return base.Update(state);
        }

        private void setBordersColor(Xen.UpdateState state)
        {
            var borderColor = GameEngine.Core.GraphicsEngine.ColorTheme.MenuChipBorderColor;
            // Play, Scramble and ViewSolution keep the theme border colour, Start, Complete,
            // Finish and Peek make it transparent, and any other state keeps the theme colour.
            if (grid.GridState == GridState.Play || grid.GridState == GridState.Scramble || grid.GridState == GridState.ViewSolution)
            {
            }
            else if (grid.GridState == GridState.Start || grid.GridState == GridState.Complete ||
                grid.GridState == GridState.Finish || grid.GridState == GridState.Peek)
            {
                borderColor = Color.Transparent;
            }

            // Only the four side faces get the border colour; the Z faces carry the image.
            SetFaceColor(CubeMapFace.PositiveY, borderColor);
            SetFaceColor(CubeMapFace.NegativeY, borderColor);

            SetFaceColor(CubeMapFace.NegativeX, borderColor);
            SetFaceColor(CubeMapFace.PositiveX, borderColor);

        }
    }
}
