/*
 * Base for world objects: every constructor call takes the next id from one static counter, and
 * all lifecycle hooks are empty virtuals for subclasses to override.
 */
using System;

using Xen;
using Xen.Graphics;
using Xen.Ex.Graphics;

namespace GameEngine
{
	 public abstract class GameObject : IUpdate, IContentOwner, IInit, IDisposable
	 {
		  public uint ObjectId;
		  public string Name = "";
		  public GameObjectType Type = GameObjectType.None;

		  /// <summary>
		  /// Post-incremented in CreateId, so ids run 1, 2, 3 across all subclasses.
		  /// </summary>
		  private static uint _internalObjectId = 1;

		  protected GameObject()
		  {
				ObjectId = CreateId();
		  }

		  public virtual void Initialise()
		  {
		  }

		  public virtual UpdateFrequency Update( UpdateState state )
		  {
				return UpdateFrequency.Medium;
		  }

		  public virtual void LoadContent( ContentState state )
		  {
		  }

		  public virtual void UnloadContent( ContentRegister content, DrawState state )
		  {
		  }

		  public virtual void Dispose()
		  {
		  }

		  private static uint CreateId()
		  {
				return _internalObjectId++;
		  }
	 }
}
