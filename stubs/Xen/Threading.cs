// Stand-in for Xen's task pool (Xen.Threading). Tasks queued here run on the application's own
// thread at the start of the next update, or at once when somebody waits for them, so content and
// graphics resources are always created on the thread that owns the graphics device.
using System.Collections.Generic;

namespace Xen.Threading
{
	public interface IAction
	{
		void PerformAction(object data);
	}

	/// <summary>A handle on a queued task.</summary>
	public struct WaitCallback
	{
		readonly ThreadPool.Task _task;

		internal WaitCallback(ThreadPool.Task task)
		{
			_task = task;
		}

		public bool TaskComplete { get { return _task == null || _task.Complete; } }

		public void WaitForCompletion()
		{
			if (_task != null)
				_task.Perform();
		}
	}

	public class ThreadPool
	{
		internal class Task
		{
			public IAction Action;
			public object Data;
			public bool Complete;

			public void Perform()
			{
				if (Complete)
					return;
				Complete = true;
				Action.PerformAction(Data);
			}
		}

		readonly Queue<Task> _queue = new Queue<Task>();

		public WaitCallback QueueTask(IAction action, object data)
		{
			Task task = new Task { Action = action, Data = data };
			_queue.Enqueue(task);
			return new WaitCallback(task);
		}

		public void RunBackgroundTask(IAction action, object data)
		{
			QueueTask(action, data);
		}

		internal void RunQueued()
		{
			int count = _queue.Count;
			for (int i = 0; i < count; i++)
				_queue.Dequeue().Perform();
		}
	}
}
