/*
 * Holds graph nodes as a list that can be pre-filled with empty slots and searched by value.
 */
using System;
using System.Collections.ObjectModel;

namespace graphIA
{
    //A list for our Nodes
    public class NodeList<T> : Collection<Node<T>>
    {

        public NodeList() : base() { }

        /// <summary>
        /// Adds initialSize null slots to fill later; zero or less gives an empty list.
        /// </summary>
        public NodeList(int initialSize)
        {
            // Add the specified number of items
            for (int i = 0; i < initialSize; i++)
                base.Items.Add(null);
        }

        public Node<T> FindByValue(T value)
        {
            // Linear search that skips null slots and returns the first match, or null.
            foreach (Node<T> node in Items)
                if (node != null && node.Value.Equals(value))
                    return node;
            return null;
        }
    }
}
