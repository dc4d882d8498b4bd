/*
 * Pairs a queued context object with an integer priority, and orders such items so that higher
 * priorities come first.
 */
using System;
using System.Collections.Generic;

namespace WelreTia.Blog
{
    internal class PriorityThreadQueueItem
    {
        private object _context;
		private int _priority;

        public PriorityThreadQueueItem(object context, int priority)
        {
            this._context = context;
			this._priority = priority;
        }

        public object Context
        {
            get { return _context; }
            set { _context = value; }
        }

		public int Priority
		{
			get { return _priority; }
			set { _priority = value; }
		}
    }

    /// <summary>
    /// The order is for sorting a queue: items with a higher Priority come first, and null items
    /// come last.
    /// </summary>
    internal class PriorityThreadQueueItemCompare : IComparer<PriorityThreadQueueItem>
    {
        int IComparer<PriorityThreadQueueItem>.Compare(PriorityThreadQueueItem x, PriorityThreadQueueItem y)
        {
            // A null x sorts after any item, and two nulls count as equal.
            if (x == null)
            {
                if (y == null)
                    return 0;

                else
                    return 1;
            }
            else
            {
                if (y == null)
                    return -1;

                // Comparing y to x reverses the order: for x=5 and y=2, 2.CompareTo(5) gives -1,
                // so the item with priority 5 sorts first.
                return y.Priority.CompareTo(x.Priority);
            }
        }
    }
}
