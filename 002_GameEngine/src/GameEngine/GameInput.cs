/*
 * Registers as an updatable object whose Update does no work and keeps asking for 60 Hz updates.
 */
using Xen;

namespace GameEngine
{
    public class GameInput : IUpdate
    {
        public GameInput()
        {

        }

        public void PrepareMatch()
        {
            
        }

        public UpdateFrequency Update(UpdateState state)
        {
            return UpdateFrequency.FullUpdate60hz;
        }
    }
}
