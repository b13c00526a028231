using Microsoft.Xna.Framework;
using Xen;
using Xen.Graphics;
using Xen.Camera;
using Xen.Ex.Graphics2D;
using Xen.Ex.Graphics.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using GameEngine.Menus;
using GameEngine.Graphics.Drawables;
using Xen.Ex.Material;
using Xen.Threading;

namespace GameEngine
{
	// a pre draw function
	public interface IPreDraw
	{			
		/// <summary>
		/// Called with the frame state ahead of drawing.
		/// </summary>
		void PreDraw(FrameState state);
	}
	
	// an interface with an extra call back function (for post initialize)
	public interface ILoadTask : IAction
	{
		/// <summary>
		/// Extra step run after the task's action.
		/// </summary>
		void DoCallback();
	}

	/// <summary>
	/// Visible only inside this assembly.
	/// </summary>
	internal interface IInit
	{
		void Initialise();
	}
}
