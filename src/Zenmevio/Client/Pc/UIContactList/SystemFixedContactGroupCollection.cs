using System;
using System.Collections;
using System.Collections.Generic;
using Zenmevio.Client.Pc.BizControls;

namespace Zenmevio.Client.Pc.UIContactList
{
    /// <summary>
    /// One grouping of the buddy list by a fixed rule (by terminal, presence or contact frequency):
    /// its groups by id, listed in the order they were added or, once Sorted is set, by their
    /// SortIndex. A change in any group's members is passed on as GroupInfoChanged.
    /// </summary>
    public class SystemFixedContactGroupCollection : IEnumerable<SystemFixedContactGroup>
    {
        private readonly List<SystemFixedContactGroup> _groups = new List<SystemFixedContactGroup>();
        private bool _sorted;

        public event EventHandler GroupInfoChanged;

        public void Add(SystemFixedContactGroup group)
        {
            _groups.Add(group);
            if (_sorted)
            {
                Sort();
            }
        }

        public bool Sorted
        {
            get { return _sorted; }
            set
            {
                _sorted = value;
                if (_sorted)
                {
                    Sort();
                }
            }
        }

        private void Sort()
        {
            // A stable sort, so groups with the same index keep the order they were added in.
            List<SystemFixedContactGroup> ordered = new List<SystemFixedContactGroup>(_groups);
            _groups.Clear();
            _groups.AddRange(System.Linq.Enumerable.OrderBy(ordered, g => g.SortIndex));
        }

        public int Count
        {
            get { return _groups.Count; }
        }

        /// <summary>
        /// The group with the given id, or null.
        /// </summary>
        public SystemFixedContactGroup this[int id]
        {
            get { return _groups.Find(g => g.Id == id); }
        }

        /// <summary>
        /// Handler for the member groups' InfoChanged.
        /// </summary>
        public void InnerGroupInfoChanged(object sender, EventArgs e)
        {
            EventHandler handler = GroupInfoChanged;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        public IEnumerator<SystemFixedContactGroup> GetEnumerator()
        {
            return _groups.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
