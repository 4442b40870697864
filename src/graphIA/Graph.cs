/*
 * Generic graph for the AI. Nodes are kept in a NodeList, and each GraphNode stores its edges as
 * parallel neighbor and cost lists, so the cost of reaching Neighbors[i] is Costs[i]. Adding an
 * edge appends to both lists together, and removing a node deletes the matching pair from every
 * remaining node, which keeps the two lists aligned. Enumerating the graph yields node values
 * rather than nodes.
 */
namespace graphIA {
	using System;
	using System.Collections.Generic;

	public class Graph<T> : System.Collections.Generic.IEnumerable<T> {
		private NodeList<T> nodeSet;

		public Graph() : this(null) {
		}

		/// <summary>
		/// A null argument gets a new empty NodeList; a given list is stored by reference, so
		/// changes made through either reference affect both.
		/// </summary>
		public Graph(NodeList<T> nodeSet) {
			if (nodeSet == null)
				this.nodeSet = new NodeList<T>();
			else
				this.nodeSet = nodeSet;
		}

		public void AddNode(GraphNode<T> node) {
			nodeSet.Add(node);
		}

		public GraphNode<T> AddNode(T value) {
			GraphNode<T> node = new GraphNode<T>(value);
			nodeSet.Add(node);
			return node;
		}

		/// <summary>
		/// Adds nothing to `to`, so the edge runs one way only; repeated calls add duplicate
		/// neighbor entries.
		/// </summary>
		public void AddDirectedEdge(GraphNode<T> from, GraphNode<T> to, int cost) {
			from.Neighbors.Add(to);
			from.Costs.Add(cost);
		}

		public void AddUndirectedEdge(GraphNode<T> from, GraphNode<T> to, int cost) {
			from.Neighbors.Add(to);
			from.Costs.Add(cost);

			to.Neighbors.Add(from);
			to.Costs.Add(cost);
		}

		public bool Contains(T value) {
			return nodeSet.FindByValue(value) != null;
		}

		/// <summary>
		/// Removes only the node FindByValue returns, and in each remaining node drops only the
		/// first link to it, at the same index in Neighbors and Costs.
		/// </summary>
		public bool Remove(T value) {
			GraphNode<T> nodeToRemove = (GraphNode<T>)nodeSet.FindByValue(value);

			if (nodeToRemove == null)
				return false;

			nodeSet.Remove(nodeToRemove);

			foreach (GraphNode<T> gnode in nodeSet) {
				int index = gnode.Neighbors.IndexOf(nodeToRemove);
				if (index != -1) {
					gnode.Neighbors.RemoveAt(index);
					gnode.Costs.RemoveAt(index);
				}
			}

			return true;
		}

		public NodeList<T> Nodes {
			get {
				return nodeSet;
			}
		}

		public int Count {
			get { return nodeSet.Count; }
		}

		/// <summary>
		/// Yields each node's Value in NodeList order.
		/// </summary>
		public System.Collections.Generic.IEnumerator<T> GetEnumerator() {
			foreach (Node<T> node in nodeSet)
				yield return node.Value;
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
