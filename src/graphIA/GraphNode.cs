/*
 * Node subclass that adds edge costs, kept in a list parallel to Neighbors. Both lists are created
 * on first access, so callers never see null.
 */
namespace graphIA {
	using System.Collections.Generic;

	public class GraphNode<T> : Node<T> {
		private List<int> costs;

		public GraphNode() : base() { }
		public GraphNode(T value) : base(value) { }
		public GraphNode(T value, NodeList<T> neighbors) : base(value, neighbors) { }

		new public NodeList<T> Neighbors {
			get {
				if (base.Neighbors == null)
					base.Neighbors = new NodeList<T>();

				return base.Neighbors;
			}
		}

		public List<int> Costs {
			get {
				if (costs == null)
					costs = new List<int>();

				return costs;
			}
		}
	}
}
