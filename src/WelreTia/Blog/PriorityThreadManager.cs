/*
 * Runs queued work items on at most one thread-pool worker at a time, passing each item's context
 * to the injected handler. StartHandling enqueues an item and calls Start, which, under _runLock,
 * schedules a worker only when the handler is enabled, no worker is running and the queue is
 * non-empty. The worker drains the queue until Dequeue returns null or the handler becomes
 * disabled, which also discards the remaining items.
 */
using System;
using System.Threading;
using Zenmevio.Client.Base;
using Zenmevio.Client.Utils;

namespace WelreTia.Blog
{
	public class PriorityThreadManager:IPriorityThreadManager
	{
		private PriorityThreadQueue _queue;
		private bool _isRunning = false;
		private readonly object _runLock = new object();
        private IPriorityThreadHandler _threadHanlder;

		public PriorityThreadManager(IPriorityThreadHandler manager)
		{
            _queue = new PriorityThreadQueue();
            _threadHanlder = manager;
		}

        public void StartHandling(object context, int priority)
        {
            _queue.Enqueue(new PriorityThreadQueueItem(context, priority));

	        Start();
        }

		private void Start()
		{
			lock (_runLock)
			{
				if (_threadHanlder.Disabled || _isRunning || _queue.Count == 0)
					return;

				_isRunning = true;
			}

            ThreadPool.QueueUserWorkItem(new WaitCallback(ThreadHandler));			
		}

        public void Stop()
        {
            try
            {
				_queue.Clear();
            }
            catch (Exception)
            {
            }
        }

        private void ThreadHandler(Object data)
        {
            try
            {
				try
				{
					if (string.IsNullOrEmpty(Thread.CurrentThread.Name))
                        Thread.CurrentThread.Name = _threadHanlder.ThreadName;

					while (true)
					{
						PriorityThreadQueueItem item = _queue.Dequeue();

						if (item == null)
							return;

						if (_threadHanlder.Disabled)
						{
							_queue.Clear();
							return;
						}

                        _threadHanlder.ThreadHandle(item.Context);
					}
				}
				catch (Exception e)
				{
					ClientLogger.WriteException(e);
				}
            }
            finally
            {
                lock (_runLock)
                {
                    _isRunning = false;
                }

                // Calling Start again after clearing the flag picks up items enqueued while the
                // worker was finishing, which Start would otherwise have turned away.
                Start();
            }
        }
    }
}
