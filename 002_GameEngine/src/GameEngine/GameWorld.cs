/*
 * Container for every game object in a level. Each object sits in ListObject and is indexed by
 * ObjectId and, when its name is non-empty, by name. Drawable objects are also in ListDrawable,
 * and physical ones are in both ListPhysical and ListDrawable; the AddGameObject and
 * RemoveGameObject overloads keep these collections in step. Per-frame work is split into passes:
 * PreUpdate and PostUpdate go over physical objects, Update over all objects, and PreDraw and Draw
 * over drawable ones. ClearAndDispose empties everything and replaces the content register so the
 * same world can be filled again.
 */
using System.Collections.Generic;
using Xen;

namespace GameEngine
{
    //-------------------------------------------------------------------------
    public class GameWorld : IUpdate, IDraw, ICullable
    {
        //-------------------------------------------------------------------------
        // Game Objects List
        public List<GameObject> ListObject = new List<GameObject>();
        /// <summary>
        /// Drawable subset of ListObject, walked by PreDraw and Draw; physical objects are added
        /// here too.
        /// </summary>
        public List<GameObjectDrawable> ListDrawable = new List<GameObjectDrawable>();
        /// <summary>
        /// Physical subset, walked by PrepareMatch, PreUpdate and PostUpdate.
        /// </summary>
        public List<GameObjectPhysical> ListPhysical = new List<GameObjectPhysical>();
        
        // ID Map
        readonly private System.Collections.Generic.Dictionary<uint, GameObject> _gameObjectIdMap = new System.Collections.Generic.Dictionary<uint, GameObject>();
        // Name map
        readonly private System.Collections.Generic.Dictionary<string, GameObject> _gameObjectNameMap = new System.Collections.Generic.Dictionary<string, GameObject>();
        // Physical Object Map
        readonly private System.Collections.Generic.Dictionary<int, GameObjectPhysical> _gameObjectPhysicalRigidIdMap = new System.Collections.Generic.Dictionary<int, GameObjectPhysical>();
        
        //-------------------------------------------------------------------------
        public ContentRegister Content;

        //-------------------------------------------------------------------------
        // Constructor
        public GameWorld()
        {
            // Content register bound to Core.GameEngine; ClearAndDispose disposes it and creates a
            // new one.
            Content = new ContentRegister(Core.GameEngine);
        }


        //-------------------------------------------------------------------------
        // Init
        public void PrepareMatch()
        {
            // Turns on the body of each physical object present at this moment; objects added
            // after this call are not enabled by it.
            foreach (GameObjectPhysical currentGameObject in this.ListPhysical)
            {
                currentGameObject.EnableBody();
            }

        }

        //-------------------------------------------------------------------------
        // Update
        //-------------------------------------------------------------------------
        public void PreUpdate()
        {
            foreach (GameObjectPhysical currentGameObject in this.ListPhysical)
            {
                currentGameObject.PreUpdate();
            }
        }

        public void PostUpdate()
        {
            foreach (GameObjectPhysical currentGameObject in this.ListPhysical)
            {
                currentGameObject.PostUpdate();
            }
        }


        // Update Game Objects
        public UpdateFrequency Update(UpdateState state)
        {
            // These passes use foreach over List, so adding or removing objects in this world from
            // inside a callback throws InvalidOperationException.
            foreach (GameObject currentGameObject in this.ListObject)
            {
                currentGameObject.Update(state);
            }
            return UpdateFrequency.Full;
        }

        //-------------------------------------------------------------------------
        // Draw
        //-------------------------------------------------------------------------
        // Draw Game Objects 
        public void PreDraw(FrameState state)
        {
            foreach (GameObjectDrawable currentGameObject in this.ListDrawable)
            {
                currentGameObject.PreDraw(state);
            }
        }

        public void Draw(DrawState state)
        {
            foreach (GameObjectDrawable currentGameObject in this.ListDrawable)
            {
                // Each drawable is culled on its own; the world's own CullTest below always
                // passes.
                if (currentGameObject.CullTest(state))
                    currentGameObject.Draw(state);
            }
        }

        /// <summary>
        /// Returns true, so whatever culls the world never skips it as a whole; per-object culling
        /// happens in Draw.
        /// </summary>
        bool ICullable.CullTest(ICuller culler)
        {
            return true;
        }

        //-------------------------------------------------------------------------
        // List & Name Add&Remove methods
        //-------------------------------------------------------------------------

        private void AddGameObjectInternal(GameObject gameObject)
        {
            // Dictionary.Add throws ArgumentException for an ObjectId already in the map and for a
            // non-empty name already taken.
            this.ListObject.Add(gameObject);

            // add to GameWorld maps
            this._gameObjectIdMap.Add(gameObject.ObjectId, gameObject);
            // An object with an empty name can only be found by ObjectId.
            if (gameObject.Name != "")
                this._gameObjectNameMap.Add(gameObject.Name, gameObject);
        }

            /// <summary>
            /// The overload is chosen by the argument's static type, so a physical object passed
            /// through a GameObject reference goes into ListObject and the maps only.
            /// </summary>
            public void AddGameObject(GameObject gameObject)
            {
                AddGameObjectInternal(gameObject);
            }

            public void AddGameObject(GameObjectDrawable gameObject)
            {
                AddGameObjectInternal(gameObject);
                this.ListDrawable.Add(gameObject);
            }

                /// <summary>
                /// Physical objects also go into ListDrawable, so they are drawn as well as
                /// simulated.
                /// </summary>
                public void AddGameObject(GameObjectPhysical gameObject)
                {
                    AddGameObjectInternal(gameObject);
                    this.ListDrawable.Add(gameObject);
                    this.ListPhysical.Add(gameObject);
                }

        //-------------------------------------------------------------------------

        private void RemoveGameObjectInternal(GameObject gameObject)
        {
            // Remove this object from GameObjectIdMap
            this._gameObjectIdMap.Remove(gameObject.ObjectId);
            // Remove this object from GameObjectNameMap
            if (gameObject.Name != "")
                this._gameObjectNameMap.Remove(gameObject.Name);

            // Remove object from the ObjectList
            this.ListObject.Remove(gameObject);
        }

            /// <summary>
            /// As with adding, the static type decides which lists the object leaves. Objects or
            /// keys that are not present are ignored, since Dictionary.Remove and List.Remove just
            /// return false.
            /// </summary>
            public void RemoveGameObject(GameObject gameObject)
            {
                RemoveGameObjectInternal(gameObject);
            }

            public void RemoveGameObject(GameObjectDrawable gameObject)
            {
                RemoveGameObjectInternal(gameObject);
                this.ListDrawable.Remove(gameObject);
            }

                public void RemoveGameObject(GameObjectPhysical gameObject)
                {
                    RemoveGameObjectInternal(gameObject);
                    this.ListDrawable.Remove(gameObject);
                    this.ListPhysical.Remove(gameObject);
                }

        //-------------------------------------------------------------------------

        public void ClearAndDispose()
        {
            // Objects are disposed before the lists are cleared; the rigid-body map is cleared
            // along with the other maps.
            foreach (GameObject currentGameObject in this.ListObject)
                currentGameObject.Dispose();

            this._gameObjectIdMap.Clear();
            this._gameObjectNameMap.Clear();
            this._gameObjectPhysicalRigidIdMap.Clear();
            
            this.ListObject.Clear();
            this.ListDrawable.Clear();
            this.ListPhysical.Clear();
            // The old register is disposed and a new one created, so content loaded afterwards
            // belongs to a fresh register.
            this.Content.Dispose();

            this.Content = new ContentRegister(Core.GameEngine);
        }

        //-------------------------------------------------------------------------
        // Map methods
        //-------------------------------------------------------------------------

        public void AddObjectName(string gameObjectName, GameObject gameObject)
        {
            // Adds an extra name for an object already in ListObject. The check is a linear
            // search, and a name already in the map makes Dictionary.Add throw.
            if (!this.ListObject.Contains(gameObject))
                throw new System.Exception("Game Object not present in GameWorld: " + gameObjectName);

            this._gameObjectNameMap.Add(gameObjectName, gameObject);
        }

        public void RemoveObjectName(string gameObjectName)
        {
            // An unknown name throws rather than being ignored.
            if (this._gameObjectNameMap.ContainsKey(gameObjectName))
            {
                this._gameObjectNameMap.Remove(gameObjectName);
            }
            else
                throw new System.Exception("Game Object not present in GameObjectIdMap: " + gameObjectName);
        }

        public GameObject GetGameObjectByName(string gameObjectName)
        {
            GameObject tempGameObject = null;
            // Returns null when the name is not mapped.
            this._gameObjectNameMap.TryGetValue(gameObjectName, out tempGameObject);
            return tempGameObject;
        }

        public GameObjectPhysical GetGameObjectByRigidBodyId(int rigidBodyId)
        {
            GameObjectPhysical tempGameObjectPhysical = null;
            this._gameObjectPhysicalRigidIdMap.TryGetValue(rigidBodyId, out tempGameObjectPhysical);

            // Unlike the name lookup, a missing rigid-body id throws.
            if (tempGameObjectPhysical == null)
                throw new System.Exception("Game Object by RigidBodyId not present in GameWorld: " + rigidBodyId);

            return tempGameObjectPhysical;
        }


        //-------------------------------------------------------------------------
        // LEVEL EDITOR code
        //-------------------------------------------------------------------------
        public void LevelEditorRemoveObject(GameObjectDrawable go)
        {
            // Takes the object out of the drawing and physics passes only; it stays in ListObject
            // and in the id and name maps, so it is still updated and can still be found.
            this.ListDrawable.Remove(go);
            GameObjectPhysical po = go as GameObjectPhysical;
            if (po != null && this.ListPhysical.Contains(po))
                this.ListPhysical.Remove(po);
        }
    }
}
