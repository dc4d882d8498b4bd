using System;
using System.Collections.Generic;

namespace std
{
    /// <summary>
    /// An ordered tree of values, reached through iterators as in a C++ tree container. The tree
    /// has a hidden root node (root) whose children are the top-level values; an iterator with no
    /// node is the end iterator. Walking with ++ goes in pre-order: a node, its children, then its
    /// next sibling.
    /// </summary>
    public class tree<T>
    {
        public class tree_node
        {
            public T data;
            public tree_node parent;
            public tree_node first_child;
            public tree_node last_child;
            public tree_node prev_sibling;
            public tree_node next_sibling;
        }

        public class iterator
        {
            private readonly tree_node m_node;

            /// <summary>An end iterator.</summary>
            public iterator()
            {
            }

            /// <summary>An end iterator; the flag only marks the intent.</summary>
            public iterator(bool fEnd)
            {
            }

            public iterator(tree_node node)
            {
                m_node = node;
            }

            public tree_node node
            {
                get { return m_node; }
            }

            public T data
            {
                get { return m_node == null ? default(T) : m_node.data; }
                set
                {
                    if (m_node == null)
                        throw new InvalidOperationException("end iterator has no data");
                    m_node.data = value;
                }
            }

            public bool is_end
            {
                get { return m_node == null; }
            }

            public bool is_equal(iterator other)
            {
                return is_equal(this, other);
            }

            /// <summary>
            /// Two iterators are equal when they stand on the same node; a null iterator counts as
            /// end.
            /// </summary>
            public static bool is_equal(iterator a, iterator b)
            {
                tree_node na = a == (object)null ? null : a.m_node;
                tree_node nb = b == (object)null ? null : b.m_node;
                return na == nb;
            }

            /// <summary>The next node in pre-order, or end.</summary>
            public static iterator operator ++(iterator it)
            {
                if (it.m_node == null)
                    return it;
                tree_node n = it.m_node;
                if (n.first_child != null)
                    return new iterator(n.first_child);
                return new iterator(next_after_subtree(n));
            }

            public static bool operator ==(iterator a, iterator b)
            {
                if (ReferenceEquals(a, b))
                    return true;
                if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                    return false;
                return a.m_node == b.m_node;
            }

            public static bool operator !=(iterator a, iterator b)
            {
                return !(a == b);
            }

            public override bool Equals(object obj)
            {
                iterator other = obj as iterator;
                return !ReferenceEquals(other, null) && other.m_node == m_node;
            }

            public override int GetHashCode()
            {
                return m_node == null ? 0 : m_node.GetHashCode();
            }
        }

        private readonly tree_node m_root = new tree_node();
        private int m_size;

        /// <summary>The node after n's whole subtree in pre-order; null at the end.</summary>
        private static tree_node next_after_subtree(tree_node n)
        {
            while (n != null)
            {
                if (n.next_sibling != null)
                    return n.next_sibling;
                n = n.parent;
                if (n != null && n.parent == null)
                    return null;
            }
            return null;
        }

        /// <summary>The hidden root: its children are the top-level values.</summary>
        public iterator root
        {
            get { return new iterator(m_root); }
        }

        public iterator begin
        {
            get { return new iterator(m_root.first_child); }
        }

        public iterator end
        {
            get { return new iterator(); }
        }

        /// <summary>Number of values in the tree, at every level.</summary>
        public int size
        {
            get { return m_size; }
        }

        public bool empty
        {
            get { return m_size == 0; }
        }

        private tree_node node_of(iterator it)
        {
            if (ReferenceEquals(it, null) || it.node == null)
                return m_root;
            return it.node;
        }

        /// <summary>Appends a value as the last child of parent (end or root: top level).</summary>
        public iterator append_child(iterator parent, T data)
        {
            tree_node p = node_of(parent);
            tree_node n = new tree_node();
            n.data = data;
            n.parent = p;
            n.prev_sibling = p.last_child;
            if (p.last_child != null)
                p.last_child.next_sibling = n;
            else
                p.first_child = n;
            p.last_child = n;
            m_size++;
            return new iterator(n);
        }

        /// <summary>Inserts a value as the previous sibling of position.</summary>
        public iterator insert(iterator position, T data)
        {
            if (ReferenceEquals(position, null) || position.node == null || position.node == m_root)
                return append_child(root, data);
            tree_node next = position.node;
            tree_node n = new tree_node();
            n.data = data;
            n.parent = next.parent;
            n.next_sibling = next;
            n.prev_sibling = next.prev_sibling;
            if (next.prev_sibling != null)
                next.prev_sibling.next_sibling = n;
            else
                next.parent.first_child = n;
            next.prev_sibling = n;
            m_size++;
            return new iterator(n);
        }

        /// <summary>
        /// Removes the value and its whole subtree, and returns the node that follows the subtree
        /// in pre-order.
        /// </summary>
        public iterator erase(iterator it)
        {
            if (ReferenceEquals(it, null) || it.node == null || it.node == m_root)
                return end;
            tree_node n = it.node;
            tree_node next = next_after_subtree(n);
            unlink(n);
            m_size -= count_subtree(n);
            return new iterator(next);
        }

        private static void unlink(tree_node n)
        {
            tree_node p = n.parent;
            if (n.prev_sibling != null)
                n.prev_sibling.next_sibling = n.next_sibling;
            else
                p.first_child = n.next_sibling;
            if (n.next_sibling != null)
                n.next_sibling.prev_sibling = n.prev_sibling;
            else
                p.last_child = n.prev_sibling;
            n.parent = null;
            n.prev_sibling = null;
            n.next_sibling = null;
        }

        private static int count_subtree(tree_node n)
        {
            int count = 1;
            for (tree_node c = n.first_child; c != null; c = c.next_sibling)
                count += count_subtree(c);
            return count;
        }

        public void clear()
        {
            m_root.first_child = null;
            m_root.last_child = null;
            m_size = 0;
        }

        /// <summary>The parent of it; root for a top-level value, end for end.</summary>
        public iterator parent(iterator it)
        {
            if (ReferenceEquals(it, null) || it.node == null || it.node.parent == null)
                return end;
            return new iterator(it.node.parent);
        }

        public iterator first_child(iterator it)
        {
            return new iterator(node_of(it).first_child);
        }

        public iterator last_child(iterator it)
        {
            return new iterator(node_of(it).last_child);
        }

        public iterator next_sibling(iterator it)
        {
            if (ReferenceEquals(it, null) || it.node == null)
                return end;
            return new iterator(it.node.next_sibling);
        }

        public iterator prev_sibling(iterator it)
        {
            if (ReferenceEquals(it, null) || it.node == null)
                return end;
            return new iterator(it.node.prev_sibling);
        }

        public int child_count(iterator it)
        {
            int count = 0;
            for (tree_node c = node_of(it).first_child; c != null; c = c.next_sibling)
                count++;
            return count;
        }

        /// <summary>Depth of it: 0 for a top-level value.</summary>
        public int depth(iterator it)
        {
            int depth = -1;
            for (tree_node n = ReferenceEquals(it, null) ? null : it.node; n != null && n != m_root; n = n.parent)
                depth++;
            return depth;
        }

        /// <summary>
        /// Orders the children of it (end or root: the top level) by comparer. The sort is stable:
        /// children that compare equal keep their order. The subtrees move with their nodes.
        /// </summary>
        public void sort_children(iterator it, IComparer<T> comparer)
        {
            tree_node p = node_of(it);
            List<tree_node> children = new List<tree_node>();
            for (tree_node c = p.first_child; c != null; c = c.next_sibling)
                children.Add(c);
            if (children.Count < 2)
                return;
            List<KeyValuePair<int, tree_node>> keyed = new List<KeyValuePair<int, tree_node>>();
            for (int i = 0; i < children.Count; i++)
                keyed.Add(new KeyValuePair<int, tree_node>(i, children[i]));
            keyed.Sort(delegate(KeyValuePair<int, tree_node> a, KeyValuePair<int, tree_node> b)
            {
                int r = comparer.Compare(a.Value.data, b.Value.data);
                return r != 0 ? r : a.Key.CompareTo(b.Key);
            });
            tree_node prev = null;
            foreach (KeyValuePair<int, tree_node> pair in keyed)
            {
                tree_node n = pair.Value;
                n.prev_sibling = prev;
                n.next_sibling = null;
                if (prev != null)
                    prev.next_sibling = n;
                else
                    p.first_child = n;
                prev = n;
            }
            p.last_child = prev;
        }
    }
}
