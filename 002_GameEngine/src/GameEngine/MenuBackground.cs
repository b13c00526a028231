/*
 * Meets the draw and cull interfaces while holding no state: drawing does nothing, and the cull
 * test never rejects it.
 */
using Xen;
using Xen.Graphics;
using Microsoft.Xna.Framework;

namespace GameEngine
{
    public class MenuBackground : IDraw, ICullable
    {
        public MenuBackground()
        {
        }
        #region IDraw Members

        public void Draw(DrawState state)
        {
        }
        #endregion

        #region ICullable Members

        public bool CullTest(ICuller culler)
        {
            return true;
        }

        #endregion
    }
}
