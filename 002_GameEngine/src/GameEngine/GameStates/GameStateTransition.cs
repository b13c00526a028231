/*
 * A game state that, on Enter, marks IsComplete false and sets Core.AllowInput to false. Leave
 * does nothing, Update always requests 60 Hz full updates, and nothing here sets IsComplete to
 * true.
 */
using Xen;

namespace GameEngine.GameStates
{
    public class GameStateTransition : GameState
    {
        public bool IsComplete;

        public override void Enter()
        {
            IsComplete = false;
            Core.AllowInput = false;
        }

        public override void Leave()
        {
        }

        public override UpdateFrequency Update(UpdateState state)
        {
            return UpdateFrequency.FullUpdate60hz;
        }


    }

}
