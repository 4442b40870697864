/*
 * Value of a node in the AI decision graph: either a yes/no question about the match (question
 * set, answered through the node's first neighbor for yes and second for no) or a final action
 * (question None). The number is the node's place in the graph.
 */
namespace graphIA {
	public enum Question { None, IGot, HeGot, IsHere, IsThere }

	public enum Action {
		Attack,
		EvasiveSearch,
		EvasiveMove,
		DirectSearch,
		AwayFromTheBall,
		Direct_Atck,
		Predictive_Atck,
		Crafty_Atck,
		BallDir_Atck
	}

	public class Act_Qtn {
		public Question question;
		public Action action;
		private int number;

		public Act_Qtn(Question question, int number) {
			this.question = question;
			this.number = number;
		}

		public Act_Qtn(Action action, int number) {
			this.question = Question.None;
			this.action = action;
			this.number = number;
		}
	}
}
