/*
 * Runs one puzzle scene: a difficulty-sized grid, a camera helper shared with it, and an
 * auto-offset background. Update steps the background, the grid and the camera in that order, then
 * publishes completion progress. PreDraw and Draw handle the background before the grid.
 */
using Xen;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using GameEngine;

namespace PuzzleSimple
{
    public class PuzzleSimple : GameObjectDrawable
    {
        protected Grid grid;
        private FancyBackground background;
        protected CameraHelper cameraHelper;

        public PuzzleSimple()
        {
            // Easy gives 4×3, Normal 5×4 and Hard 7×6; any other difficulty leaves Point.Zero.
            Point gridSize = chooseGridSize();

            grid = new Grid(gridSize);
            cameraHelper = new CameraHelper();
            // The grid holds the same helper this scene updates, so its camera requests take
            // effect in this scene's update.
            grid.cameraHelper = cameraHelper;

            background = new FancyBackground(Core.GameEngine.Content);
            background.useAutoOffset = true;
        }

        private Point chooseGridSize()
        {
            Point size = Point.Zero;
            switch (Core.MatchManager.Configuration.dificulty)
            {
                case GameEngine.Dificulty.Easy:
                    size.X = 4;
                    size.Y = 3;
                    break;
                case GameEngine.Dificulty.Normal:
                    size.X = 5;
                    size.Y = 4;
                    break;
                case GameEngine.Dificulty.Hard:
                    size.X = 7;
                    size.Y = 6;
                    break;
            }
            return size;
        }

        public override UpdateFrequency Update(UpdateState state)
        {
            background.Update(state);

            grid.Update(state);
            cameraHelper.Update(state);

            // Progress is published only while playing or complete, so other grid states leave the
            // score's last value.
            if (grid.GridState == GridState.Play || grid.GridState == GridState.Complete)
                Core.ScoreEngine.progressPercent = grid.getPuzzleCompletedPercentage();

            return base.Update(state);
        }

        public override void Dispose()
        {
            grid.Dispose();
            background.Dispose();
        }

        public override void PreDraw(FrameState state)
        {
            background.PreDraw(state);

            grid.PreDraw(state);            
        }

        public override void Draw(DrawState state)
        {
            // The background is drawn first so the grid is drawn over it.
            background.Draw(state);
            grid.Draw(state);
        }

    }
}
