/*
 * A menu screen titled "Blank" that ignores every directional, accept and cancel input, so the
 * player cannot act on it. Only entering and leaving the screen reach the base MenuScreen
 * behaviour.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xen;
using Xen.Graphics;
using Xen.Input;
namespace GameEngine
{
    public class MenuBlank : MenuScreen
    {
        public MenuBlank() : base("Blank") { }

        public override void Up(PlayerInformation player)
        {
        }
        public override void Down(PlayerInformation palyer)
        {
        }
        public override void Left(PlayerInformation player)
        {
        }
        public override void Right(PlayerInformation player)
        {
        }
        public override void Accept(PlayerInformation player)
        {
        }

        public override void Cancel(PlayerInformation player)
        {
        }
        public override void Entering(PlayerInformation player)
        {
            base.Entering(player);
        }
        /// <summary>
        /// This parameterless leave hook is separate from the Left(PlayerInformation) input handler
        /// above.
        /// </summary>
        public override void Left()
        {
            base.Left();
        }
    }
}
