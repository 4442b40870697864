/*
 * Chooses an AI action for a dodgeball agent by walking a small yes/no decision graph built in
 * Start. Four flags answer the questions. Setting any flag walks the graph again from its first
 * node and stores the result in currAction. When the value actually changes, it also asks the
 * sibling AIMovement component to plan again. Leaf nodes carry an Action and no question, and they
 * end the walk.
 */
using UnityEngine;
using graphIA;

public class InitializationScript : MonoBehaviour
{
	public enum Level
	{
		Easy,
		Medium,
		Hard,
		Expert
	}
	public Level lvl;
	/// <summary>
	/// Stays null until Start runs, so calculateCurrAction does nothing for flag changes made
	/// before then.
	/// </summary>
	public Graph<Act_Qtn> g;

	public Action currAction;
	//heGot iGot isHere isThere Available

	[SerializeField]
	private bool _heGotIt = false;
	public bool heGotIt
	{
		get { return _heGotIt; }
		set
		{
			bool lastValue = _heGotIt;
			_heGotIt = value;
			calculateCurrAction();
			// currAction is refreshed on every assignment, but replanning only happens when the
			// new value differs from the previous one.
			if (value != lastValue)
				GetComponent<AIMovement>().Planificate();
		}
	}

	[SerializeField]
	private bool _iGotIt = false;
	public bool iGotIt
	{
		get { return _iGotIt; }
		set
		{
			bool lastValue = _iGotIt;
			_iGotIt = value;
			calculateCurrAction();
			if (value != lastValue)
				GetComponent<AIMovement>().Planificate();
		}
	}

	[SerializeField]
	private bool _isHere = false;
	[SerializeField]
	public bool isHere
	{
		get { return _isHere; }
		set
		{
			bool lastValue = _isHere;
			_isHere = value;
			calculateCurrAction();
			if (value != lastValue)
				GetComponent<AIMovement>().Planificate();
		}
	}

	[SerializeField]
	private bool _isThere = false;
	public bool isThere
	{
		get { return _isThere; }
		set
		{
			bool lastValue = _isThere;
			_isThere = value;
			calculateCurrAction();
			if (value != lastValue)
				GetComponent<AIMovement>().Planificate();
		}
	}

	void Start()
    {
		g = new Graph<Act_Qtn>();
		createDodgeballIAGraph(g);
		// Backing fields are reset directly so no setter runs: currAction is not computed and
		// AIMovement is not asked to plan here.
		_iGotIt = false;
		_heGotIt = false;
		_isHere = false;
		_isThere = false;
	}

	public void calculateCurrAction()
	{
		if (g == null)
			return;

		// Starts at g.Nodes[0]; createDodgeballIAGraph adds the IGot question before any other
		// node.
		Act_Qtn nodeValue = calculateBestActionNode((GraphNode<Act_Qtn>)g.Nodes[0]);

		currAction = nodeValue.action;

	}

	private Act_Qtn calculateBestActionNode(GraphNode<Act_Qtn> node)
	{
		if (node.Value.question == Question.None)
		{
			return node.Value;
		}

		if (node.Value.question == Question.IGot)
		{
			// Each question takes Neighbors[0] when its flag is true and Neighbors[1] when it is
			// false, so every question node needs at least two neighbors.
			GraphNode<Act_Qtn> winNode = _iGotIt ? (GraphNode<Act_Qtn>)node.Neighbors[0] : (GraphNode<Act_Qtn>)node.Neighbors[1];
			return calculateBestActionNode(winNode);
		}

		if (node.Value.question == Question.HeGot)
		{
			GraphNode<Act_Qtn> winNode = _heGotIt ? (GraphNode<Act_Qtn>)node.Neighbors[0] : (GraphNode<Act_Qtn>)node.Neighbors[1];
			return calculateBestActionNode(winNode);
		}

		if (node.Value.question == Question.IsHere)
		{
			GraphNode<Act_Qtn> winNode = _isHere ? (GraphNode<Act_Qtn>)node.Neighbors[0] : (GraphNode<Act_Qtn>)node.Neighbors[1];
			return calculateBestActionNode(winNode);
		}

		// Any question not matched above is treated as IsThere.
		GraphNode<Act_Qtn> thereNode = _isThere ? (GraphNode<Act_Qtn>)node.Neighbors[0] : (GraphNode<Act_Qtn>)node.Neighbors[1];
		return calculateBestActionNode(thereNode);
	}

	static void createDodgeballIAGraph(Graph<Act_Qtn> graph)
	{
		// 1 = positivo, 0 = negativo
		GraphNode<Act_Qtn> iGot			= graph.AddNode(new Act_Qtn(Question.IGot,		0));
		GraphNode<Act_Qtn> heGot		= graph.AddNode(new Act_Qtn(Question.HeGot,		1));
		GraphNode<Act_Qtn> heGot2		= graph.AddNode(new Act_Qtn(Question.HeGot,		2));
		GraphNode<Act_Qtn> attack		= graph.AddNode(new Act_Qtn(Action.Attack,		3));
		GraphNode<Act_Qtn> isHere		= graph.AddNode(new Act_Qtn(Question.IsHere,	4));
		GraphNode<Act_Qtn> isThere		= graph.AddNode(new Act_Qtn(Question.IsThere,	5));
		GraphNode<Act_Qtn> evasvSearch	= graph.AddNode(new Act_Qtn(Action.EvasiveSearch, 6));
		GraphNode<Act_Qtn> evasvMove	= graph.AddNode(new Act_Qtn(Action.EvasiveMove, 7));
		GraphNode<Act_Qtn> drctSearch	= graph.AddNode(new Act_Qtn(Action.DirectSearch, 8));
		GraphNode<Act_Qtn> drctMove		= graph.AddNode(new Act_Qtn(Action.AwayFromTheBall, 9));

		// For example, with iGot false, heGot false and isThere true, the walk goes iGot, heGot2,
		// isThere, drctSearch and yields DirectSearch, provided each node's neighbors keep the
		// order in which their edges are added below.
		graph.AddDirectedEdge(iGot, heGot, 1);
		graph.AddDirectedEdge(iGot, heGot2, 0);

		// Both edges from heGot lead to attack, so whenever iGot is true the result is Attack,
		// whatever heGotIt is.
		graph.AddDirectedEdge(heGot, attack, 1);
		graph.AddDirectedEdge(heGot, attack, 0);

		graph.AddDirectedEdge(heGot2, isHere, 1);
		graph.AddDirectedEdge(heGot2, isThere, 0);

		graph.AddDirectedEdge(isHere, evasvSearch, 1);
		graph.AddDirectedEdge(isHere, evasvMove,  0);

		graph.AddDirectedEdge(isThere, drctSearch, 1);
		graph.AddDirectedEdge(isThere, drctMove, 0);
	}
}
