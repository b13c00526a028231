/*
 * Queues game objects added through Add and, on the next PreUpdate, initialises all of them, then
 * loads content for each, then empties the queue so each object is handled once.
 */
using System.Collections.Generic;
using Xen;

namespace GameEngine
{
    public class GameObjectManager
    {
        readonly List<GameObject> _listObjects;

        public GameObjectManager()
        {
            // The 32 is only a starting capacity; the list grows past it.
            _listObjects = new List<GameObject>(32);
        }


        public void PreUpdate(UpdateState state)
        {
            //Initiallize
            foreach (GameObject g in _listObjects)
            {
                g.Initialise();
            }
            //LoadContent
            foreach (GameObject g in _listObjects)
            {
                Core.LoaderManager.SynchronousLoadContent(g, Core.GameEngine.Content);
            }

            // Clearing after both passes means an object is never loaded before every queued
            // object has been initialised.
            _listObjects.Clear();
        }


        public void Add(GameObject g)
        {
            _listObjects.Add(g);
        }
    }
}
