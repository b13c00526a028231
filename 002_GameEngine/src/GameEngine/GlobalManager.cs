/*
 * Holds the game-wide objects and drives them every frame through the Xen update and draw
 * callbacks. Update ticks every registered object and only then applies the queued additions and
 * removals, so the live lists never change while they are being enumerated, and anything added
 * takes part from the next tick on. PreDraw first serves one-shot requests and then visible
 * drawables. Draw draws the visible drawables in the order they were added. Drawables sit in both
 * lists, so they are updated as well as drawn.
 */
using System;
using System.Collections.Generic;
using Xen;
using Xen.Graphics;
using GameEngine.GlobalComponents;


namespace GameEngine
{
    public class GlobalManager : IDraw
    {
        /// <summary>
        /// The HUD component created in Initialise; other code reaches it through this field, for
        /// example the options menu refreshing its button hints.
        /// </summary>
        public GamePadFunctionComponent GamePadHud;

        private readonly List<GameObject> listObject = new List<GameObject>();
        private readonly List<GameObjectDrawable> listDrawable = new List<GameObjectDrawable>();
        private readonly List<IPreDraw> listPreDrawOnlyOnce = new List<IPreDraw>();
        /// <summary>
        /// Pending removals, applied in SolveQueuedObjects only after the pending additions.
        /// </summary>
        private readonly List<GameObject> queueObjectsToRemove = new List<GameObject>();
        private readonly List<GameObjectDrawable> queueDrawablesToRemove = new List<GameObjectDrawable>();
        private readonly List<GameObject> queueObjectsToAdd = new List<GameObject>();
        private readonly List<GameObjectDrawable> queueDrawablesToAdd = new List<GameObjectDrawable>();

        public GlobalManager()
        {
            listObject = new List<GameObject>();
            listDrawable = new List<GameObjectDrawable>();
            listPreDrawOnlyOnce = new List<IPreDraw>();
            queueObjectsToRemove = new List<GameObject>();
            queueDrawablesToRemove = new List<GameObjectDrawable>();
        }

        public void Initialise()
        {
            // Adding itself to the screen target is how PreDraw and Draw get called each frame.
            Core.GameEngine.DrawTargetScreen.Add(this);

            GamePadHud = new GamePadFunctionComponent();;
            // These only enter the add queues, so none of them is updated or drawn until the first
            // Update applies the queues.
            AddGameObject(GamePadHud);
            AddGameObject(new TransitionComponent());
            AddGameObject(new GameIntroComponent());
            AddGameObject(new MediaLoaderComponent());         
        }

        public UpdateFrequency Update(UpdateState state)
        {
            foreach (GameObject gameObject in listObject)
                gameObject.Update(state);

            // Applied after the loop because changing listObject during the foreach would throw;
            // an object queued during this pass first updates on the next tick.
            SolveQueuedObjects();

            return UpdateFrequency.Fixed;                
        }

        public void PreDraw(FrameState state)
        {
            foreach (IPreDraw gameObject in listPreDrawOnlyOnce)
            {
                gameObject.PreDraw(state);
            }
            // Cleared after the pass so each request gets exactly one PreDraw; a later request for
            // the same object is accepted again.
            listPreDrawOnlyOnce.Clear();

            foreach (GameObjectDrawable gameObject in listDrawable)
            {
                if (gameObject.IsVisible)
                {
                    gameObject.PreDraw(state);
                }
            }
        }

        public bool CullTest(Xen.ICuller culler)
        {
            // Always true, so the manager is never culled.
            return true;
        }

        public void Draw(DrawState state)
        {
            foreach (GameObjectDrawable gameObject in listDrawable)
            {
                if (gameObject.IsVisible)
                {
                    gameObject.Draw(state);
                }
            }
        }

        public void RequestPreDrawOnce(IPreDraw gameObject)
        {
            // The Contains check stops an object that asks repeatedly from being pre-drawn more
            // than once in the same frame.
            if (!listPreDrawOnlyOnce.Contains(gameObject))
            {
                listPreDrawOnlyOnce.Add(gameObject);
            }
        }

        public void AddGameObject(GameObject gameObject)
        {
            queueObjectsToAdd.Add(gameObject);
        }

        /// <summary>
        /// The overload is chosen by the argument's static type: a drawable passed through a
        /// GameObject variable takes the other overload and is updated but never drawn.
        /// </summary>
        public void AddGameObject(GameObjectDrawable gameObject)
        {
            queueObjectsToAdd.Add(gameObject);
            queueDrawablesToAdd.Add(gameObject);
        }

        public void RemoveGameObject(GameObject gameObject)
        {
            queueObjectsToRemove.Add(gameObject);
        }

        public void RemoveGameObject(GameObjectDrawable gameObject)
        {
            queueObjectsToRemove.Add(gameObject);
            queueDrawablesToRemove.Add(gameObject);
        }

        /// <summary>
        /// Additions run before removals, so an object both added and removed before the same tick
        /// ends up absent; List.Remove drops only the first match, so an object added twice needs
        /// two removals.
        /// </summary>
        private void SolveQueuedObjects()
        {
            foreach (GameObject gameObject in queueObjectsToAdd)
                listObject.Add(gameObject);
            queueObjectsToAdd.Clear();

            foreach (GameObjectDrawable gameObject in queueDrawablesToAdd)
                listDrawable.Add(gameObject);
            queueDrawablesToAdd.Clear();

            foreach (GameObject gameObject in queueObjectsToRemove)
                listObject.Remove(gameObject);
            queueObjectsToRemove.Clear();

            foreach (GameObjectDrawable gameObject in queueDrawablesToRemove)
                listDrawable.Remove(gameObject);
            queueDrawablesToRemove.Clear();
        }

        /// <summary>
        /// Also empties the queues, so pending additions are dropped rather than applied on the
        /// next Update.
        /// </summary>
        public void Clear()
        {
            listObject.Clear();
            listDrawable.Clear();
            listPreDrawOnlyOnce.Clear();
            queueObjectsToAdd.Clear();
            queueObjectsToRemove.Clear();
            queueDrawablesToAdd.Clear();
            queueDrawablesToRemove.Clear();
        }

        public void FadeOutAnnounces()
        {
            foreach (GameObjectDrawable gameObject in listDrawable)
            {
                // Exact type comparison, so subclasses of HudAnnounce are not faded out.
                if (gameObject.GetType() == typeof(HudAnnounce))
                {
                    var announce = (HudAnnounce)gameObject;
                    announce.ForceFadeOut();
                }

            }     
        }
    }
}
