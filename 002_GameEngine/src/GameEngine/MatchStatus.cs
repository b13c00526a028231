/*
 * Defines an empty class with only a parameterless constructor and no state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameEngine
{
    public class MatchStatus
    {
        public MatchStatus() { }
    }
}
