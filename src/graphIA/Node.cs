/*
 * Base node of the AI graph: a value and the list of neighbor nodes. The list starts as given (or
 * null); subclasses read and replace it through the protected Neighbors property.
 */
namespace graphIA {
	public class Node<T> {
		private T data;
		private NodeList<T> neighbors = null;

		public Node() { }
		public Node(T data) : this(data, null) { }
		public Node(T data, NodeList<T> neighbors) {
			this.data = data;
			this.neighbors = neighbors;
		}

		public T Value {
			get {
				return data;
			}
		}

		protected NodeList<T> Neighbors {
			get {
				return neighbors;
			}
			set {
				neighbors = value;
			}
		}
	}
}
