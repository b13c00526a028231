using Microsoft.Xna.Framework;

using Xen;
using Xen.Ex.Graphics;
using Xen.Ex.Graphics2D;
using Xen.Graphics;
using Xen.Threading;

namespace GameEngine
{
	#region PhysicsEngine

	 /// <summary>
	 /// Implements IUpdate so Xen can schedule it, and IAction so it can be run as a threaded task.
	 /// </summary>
	 public class PhysicsEngine : IUpdate, IAction
	 {
		  private WaitCallback _updateTask;
		  private GameTime _gameTime;

        #region Constructors / Initialize

        /// <summary>
        /// Initializes a new instance of the <see cref="PhysicsEngine"/> class.
        /// </summary>
        public PhysicsEngine()
        {
        }

        /// <summary>
        /// Does the initialize.
        /// </summary>
        public void Initialize()
        {
        }

         #endregion

        #region Methods

        /// <summary>
        /// Performs the update.
        /// </summary>
        /// <param name="state">The update state.</param>
        /// <returns></returns>
        public UpdateFrequency Update(UpdateState state)
        {
	        // Medium matches the GameObject default, so physics is asked to update at the same
	        // rate as game objects.
	        return UpdateFrequency.Medium;
        }

        /// <summary>
        /// Clears the game objects.
        /// </summary>
        public void clearGameObjects()
        {
        }

        public void PreUpdate()
        {
        }

        public void PostUpdate(UpdateState state)
        {
        }

        public void PerformAction(object data)
        {
        }
    #endregion
    }
	#endregion
}
