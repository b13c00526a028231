/*
 * Creates a draw-statistics display, loads its font during construction through a synchronous
 * LoadContent pass, and adds it to the screen draw target.
 */
using Xen;
using Xen.Ex.Graphics2D.Statistics;

namespace GameEngine.GlobalComponents
{
    public class DebugComponent : GameObjectDrawable
    {
        /// <summary>
        /// This field is static, so each new DebugComponent replaces the display held here.
        /// </summary>
        private static DrawStatisticsDisplay _stats;

        public DebugComponent(UpdateManager updateManager)
        {
            _stats = new DrawStatisticsDisplay(updateManager);

            // Load the Content while in place
            Core.LoaderManager.SynchronousLoadContent(this, Core.GameEngine.Content);

            Core.GameEngine.DrawTargetScreen.Add(_stats);
        }

        public override void LoadContent(Xen.ContentState state)
        {
            _stats.Font = state.Load<Microsoft.Xna.Framework.Graphics.SpriteFont>("Fonts/WascoSans");
        }
    }
}
