/*
 * Stores the player information it is built with and, on every update, runs its input step and
 * asks to keep being updated.
 */
using Xen;

namespace GameEngine.AI
{
    public class AIPlayer : IUpdate
    {
        public PlayerInformation Player;

        public AIPlayer(PlayerInformation player)
        {
            Player = player;

            setAILevel();
        }

        private void setAILevel()
        {

        }

        public UpdateFrequency Update(UpdateState state)
        {
            SetInput();

            return UpdateFrequency.Run;
        }


        private void SetInput()
        {
        }
    }
}
