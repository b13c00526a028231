/*
 * Declares a LoadStatus class whose only member is an empty parameterless constructor.
 */
using Xen.Ex.Graphics.Content;
using Xen.Graphics;
using Microsoft.Xna.Framework.Graphics;
using Xen.Ex.Graphics;
using Microsoft.Xna.Framework;

namespace GameEngine
{
    public class LoadStatus
    {
        public LoadStatus()
        {

        }
    }
}
