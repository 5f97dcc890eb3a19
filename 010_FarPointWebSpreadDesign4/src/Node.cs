namespace FarPoint.Web.Spread.Design4
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A node of the designer's settings tree. Every node has a name and may hold a value; child
    /// nodes are reached by dotted paths ("Commands.Cell.Font"). A virtual node only gathers
    /// nodes that stay in their own place of the tree. ValueChanged tells of a value that is set
    /// to another one.
    /// </summary>
    internal class Node
    {
        private readonly string _name;
        private readonly bool _virtual;
        private readonly List<Node> _children = new List<Node>();
        private Node _parent;
        private string _key;
        private object _value;

        public event EventHandler ValueChanged;

        private Node(string name, Node parent, object value, bool isVirtual)
        {
            _name = name;
            _value = value;
            _virtual = isVirtual;
            if (parent != null)
            {
                parent[name] = this;
            }
        }

        public static Node Create(string name)
        {
            return new Node(name, null, null, false);
        }

        public static Node CreateValue(object value)
        {
            return new Node(null, null, value, false);
        }

        public static Node CreateValue(string name, Node parent, object value)
        {
            return new Node(name, parent, value, false);
        }

        public static Node CreateVirtual(string name, Node parent, object value)
        {
            return new Node(name, parent, value, true);
        }

        /// <summary>
        /// Calls the action with the value of every node under the given one (at any depth) that
        /// holds a T.
        /// </summary>
        public static void ForEachValue<T>(Node node, Action<T> action)
        {
            if (node == null)
            {
                return;
            }
            foreach (Node child in node._children.ToArray())
            {
                if (child._value is T)
                {
                    action((T)child._value);
                }
                ForEachValue(child, action);
            }
        }

        public string Name
        {
            get { return _name; }
        }

        public Node Parent
        {
            get { return _parent; }
        }

        public object Value
        {
            get { return _value; }
            set
            {
                object old = _value;
                _value = value;
                if (!Equals(old, value) && ValueChanged != null)
                {
                    ValueChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The child nodes. A node added to a virtual node keeps its own parent.
        /// </summary>
        public IList<Node> Children
        {
            get { return _children; }
        }

        /// <summary>
        /// The node at the dotted path below this one, or null. Setting one puts the node at that
        /// place (making the nodes on the way), replacing what was there; setting null removes it.
        /// </summary>
        public Node this[string path]
        {
            get
            {
                Node node = this;
                foreach (string name in path.Split('.'))
                {
                    node = node.Child(name);
                    if (node == null)
                    {
                        return null;
                    }
                }
                return node;
            }
            set
            {
                string[] names = path.Split('.');
                Node node = this;
                for (int i = 0; i < names.Length - 1; i++)
                {
                    Node next = node.Child(names[i]);
                    if (next == null)
                    {
                        next = Create(names[i]);
                        node.Add(names[i], next);
                    }
                    node = next;
                }
                string last = names[names.Length - 1];
                Node old = node.Child(last);
                if (old != null)
                {
                    node._children.Remove(old);
                    old._parent = null;
                }
                if (value != null)
                {
                    node.Add(last, value);
                }
            }
        }

        private Node Child(string name)
        {
            foreach (Node child in _children)
            {
                if (child.Key == name)
                {
                    return child;
                }
            }
            return null;
        }

        private void Add(string key, Node child)
        {
            child._key = key;
            if (!_virtual)
            {
                child._parent = this;
            }
            _children.Add(child);
        }

        private string Key
        {
            get { return _key ?? _name; }
        }
    }
}
