/*
 * Adds empty drawing hooks to game objects; the cull test passes only while IsVisible is true, so
 * clearing it hides the object.
 */
using Xen;
using Xen.Graphics;

namespace GameEngine
{
	 public abstract class GameObjectDrawable : GameObject, IPreDraw, IDraw, ICullable
	 {
		  public bool IsVisible = true;

		  public virtual void PreDraw( FrameState state )
		  {
		  }

		  public virtual void Draw( DrawState state )
		  {
		  }

		  public virtual bool CullTest( ICuller culler )
		  {
				return IsVisible;
		  }
	 }
}
