using Xen;
using Xen.Graphics;
using Xen.Graphics.ShaderSystem;
using GameEngine.GlobalComponents;

namespace GameEngine
{
    public class MenuBackgroundID
    {
    }
}
