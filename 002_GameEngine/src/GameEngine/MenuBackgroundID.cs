/*
 * Declares a public class with no members.
 */
using Xen;
using Xen.Graphics;
using GameEngine.GlobalComponents;

namespace GameEngine
{
    public class MenuBackgroundID
    {
    }
}
