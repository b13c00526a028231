/*
 * Serialises content loading onto the Xen thread pool. BeginLoadContent and BeginMultiLoadContent
 * start a task at once if none is running, and otherwise append it to a first-in, first-out queue.
 * Update, registered with the application's update manager in the constructor, polls the running
 * task, calls its finished-load callback on the update thread and then starts the next queued
 * task. SynchronousLoadContent finishes any running task before loading on the caller's thread.
 * OneLoadTask and MultiLoadTask do their work in PerformAction on a pool thread and report the
 * register and tag through DoCallback.
 */
using Xen;
using Xen.Threading;
using System.Collections.Generic;

namespace GameEngine
{
    public class LoaderManager : IUpdate
    {
        public delegate void FinishedLoad(ContentRegister contentRegister, object tag);
        /// <summary>
        /// Static so the task classes can build a ContentRegister without holding the manager. It
        /// is set by the constructor, so a manager must exist before any task runs.
        /// </summary>
        public static Application Application;
        /// <summary>
        /// The task in flight, or null when idle. It is paired with _currentWaitCallback, the
        /// handle returned by QueueTask that is used to test completion or to block on it.
        /// </summary>
        private ILoadTask _currentLoadTask;
        private WaitCallback _currentWaitCallback;

        /// <summary>
        /// Tasks started by the private X methods are recorded here. They run as background tasks
        /// and are not polled by Update, so their callbacks are not invoked by this class.
        /// </summary>
        private readonly List<ILoadTask> _loadTaskList = new List<ILoadTask>();
        /// <summary>
        /// Tasks waiting for the running one to finish, started by Update in the order they were
        /// added.
        /// </summary>
        private readonly List<ILoadTask> _serialLoadTaskList = new List<ILoadTask>();

        public LoaderManager(Application theApplication)
        {
            Application = theApplication;
            Application.UpdateManager.Add(this);
        }

        private void BeginLoadContentX(IContentOwner contentOwner, FinishedLoad finishedCallback, object tag)
        {
            OneLoadTask lt = new OneLoadTask(contentOwner, finishedCallback, tag);
            _loadTaskList.Add(lt);
            Application.ThreadPool.RunBackgroundTask(lt, null);
        }

        private void BeginMultiLoadContentX(List<IContentOwner> contentOwnerList, FinishedLoad finishedCallback, object tag)
        {
            MultiLoadTask lt = new MultiLoadTask(contentOwnerList, finishedCallback, tag);
            _loadTaskList.Add(lt);
            Application.ThreadPool.RunBackgroundTask(lt, null);
        }

        /// <summary>
        /// Only the running task is finished here. Tasks still in _serialLoadTaskList stay queued,
        /// and Update starts them later.
        /// </summary>
        public void SynchronousLoadContent(IContentOwner contentOwner, ContentRegister contentRegister)
        {
            //This is bad but it will work for syncronous content load
            //If this function is called the assumption is that the level is being initialized at the moment so no gameplay takes place.
            //However, if this interlacing becomes a problem in anyway, there needs to be another solution.
            if (_currentLoadTask != null)
            {
                // Blocks the calling thread until the pool thread finishes. The callback then runs
                // here before the new owner is loaded, so callbacks still fire in the order the
                // tasks were started.
                _currentWaitCallback.WaitForCompletion();
                _currentLoadTask.DoCallback();
                _currentLoadTask = null;
            }

            contentRegister.Add(contentOwner);
        }

        public void BeginLoadContent(IContentOwner contentOwner, ContentRegister contentRegister, FinishedLoad finishedCallback, object tag)
        {
            OneLoadTask lt = new OneLoadTask(contentOwner, finishedCallback, tag);
            lt.ContentRegister = contentRegister; //Set the register.
            if (_currentLoadTask == null) //If there is currently that task being loaded then start making it.
            {
                StartLoadTask(lt);
            }
            else//If there is a task to be loaded add it to the list.
            {
                _serialLoadTaskList.Add(lt);
            }
        }

        public void BeginMultiLoadContent(List<IContentOwner> contentOwnerList, ContentRegister contentRegister, FinishedLoad finishedCallback, object tag)
        {
            MultiLoadTask lt = new MultiLoadTask(contentOwnerList, finishedCallback, tag);
            lt.ContentRegister = contentRegister;
            if (_currentLoadTask == null)
            {
                StartLoadTask(lt);
            }
            else
            {
                _serialLoadTaskList.Add(lt);
            }
        }

        /// <summary>
        /// The task is recorded before it is queued, so a Begin call made meanwhile sees the
        /// manager as busy and queues its task instead.
        /// </summary>
        private void StartLoadTask(ILoadTask loadTask)
        {
            _currentLoadTask = loadTask;
            _currentWaitCallback = Application.ThreadPool.QueueTask(loadTask, null);
        }

        UpdateFrequency IUpdate.Update(UpdateState state)
        {
            if (_currentLoadTask != null)
            {
                // TaskComplete is polled rather than waited on, so the update thread never blocks
                // here.
                if (_currentWaitCallback.TaskComplete)
                {
                    _currentLoadTask.DoCallback();
                    _currentLoadTask = null;
                }
            }

            // This runs after the completion check, so the next queued task starts in the same
            // update in which the previous one finished.
            if (_currentLoadTask == null && _serialLoadTaskList.Count > 0)
            {
                ILoadTask lt = _serialLoadTaskList[0];
                _serialLoadTaskList.RemoveAt(0);
                StartLoadTask(lt);
            }

            // Continuous keeps Update running every frame, which the polling above relies on.
            return UpdateFrequency.Continuous;
        }
    }

    public class OneLoadTask : ILoadTask, IAction
    {
        public ContentRegister ContentRegister;
        public IContentOwner ContentOwner;
        public object Tag;
        public LoaderManager.FinishedLoad CallbackMethod;
        public OneLoadTask(IContentOwner aOwner, LoaderManager.FinishedLoad finishedCallback,object aTag)
        {
            ContentOwner = aOwner;
            CallbackMethod = finishedCallback;
            Tag = aTag;
        }

        void IAction.PerformAction(object data)
        {
            // A register set by BeginLoadContent is used as it is. Only when none was set is a new
            // one created from the shared Application.
            if (ContentRegister == null)
                ContentRegister = new ContentRegister(LoaderManager.Application);//We will use the main thread for managed resources
            ContentRegister.Add(ContentOwner);
        }

        void ILoadTask.DoCallback()
        {
            // Hands over the register the content was added to and the caller's tag. It runs
            // wherever DoCallback is called: in Update or in SynchronousLoadContent.
            CallbackMethod(ContentRegister, Tag);
        }

    }

    public class MultiLoadTask : ILoadTask, IAction
    {
        public ContentRegister ContentRegister;
        public List<IContentOwner> ContentOwnerList;
        public object Tag;
        public LoaderManager.FinishedLoad CallbackMethod;
        public MultiLoadTask(List<IContentOwner> ownerList, LoaderManager.FinishedLoad finishedCallback, object aTag)
        {
            ContentOwnerList = ownerList;
            CallbackMethod = finishedCallback;
            Tag = aTag;
        }

        void IAction.PerformAction(object data)
        {
            if (ContentRegister == null)
                ContentRegister = new ContentRegister(LoaderManager.Application);//We will use the main thread for managed resources
            // All owners go into the same register in list order. An empty list leaves the
            // register empty, but the callback still fires.
            foreach (IContentOwner content in ContentOwnerList)
            {
                ContentRegister.Add(content);
            }
        }

        void ILoadTask.DoCallback()
        {
            CallbackMethod(ContentRegister, Tag);
        }
    }
}
