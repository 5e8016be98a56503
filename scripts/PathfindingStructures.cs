using UnityEngine;
using System.Collections.Generic;

/*
*	Area class - used to hold information about a specific
*	region or section of the scene.
*
*	The class is simpler than Bounds which could be used in
*	in it's place.
*/
[System.Serializable]
public class Area {
	public float startX;
	public float startZ;
	public float widthX;
	public float widthZ;
	
	/** Constructor for the Area class */
	public Area(float sx, float sz, float wx, float wz) {
		startX = sx;
		startZ = sz;
		widthX = wx;
		widthZ = wz;
	}
}

/*
*	Node class - contains information about a single cell of the
*	grid or a single waypoint, with its links to the neighbouring
*	nodes and the scoring and state information of the search.
*/
[System.Serializable]
public class Node {
	public int ID;

	public Vector3 pos;					// Node position in 3D space
	public bool walkable;				// Whether the agent can stand on this node
	public int section;					// Connected region of the node, 0 before clustering
	public int aNodeID;					// A* node this node was merged into, -1 if none

	/** Linked nodes, with the cost to each at the same index */
	public Node[] neighbourNode;
	public float[] neighbourCost;
	public UnityScript.Lang.Array neighbourANodeID;	// IDs of the A* nodes this node borders

	public Node parent;					// Parent node in the search
	public float scoreG;				// Distance from the waypoint
	public float scoreH;				// Distance from the end point
	public float scoreF;				// Total score from components scoreG and scoreH
	public _ListState listState;		// State of the node in the search

	public float tempScoreG;			// Used to store a G score temporarily

	/** Constructor for the Node class */
	public Node(Vector3 pos, int id) {
		this.pos = pos;
		ID = id;
		walkable = true;
		section = 0;
		aNodeID = -1;
		neighbourNode = new Node[0];
		neighbourANodeID = new UnityScript.Lang.Array();
		listState = _ListState.Unassigned;
	}

	/** Sets the linked nodes and their costs, paired by index */
	public virtual void SetNeighbour(UnityScript.Lang.Array nodes, UnityScript.Lang.Array costs) {
		neighbourNode = (Node[])nodes.ToBuiltin(typeof(Node));
		neighbourCost = (float[])costs.ToBuiltin(typeof(float));
	}

	/** Processes the neighbour nodes. Primarily sets the scores
		of the nodes, with the link cost as the step cost. */
	public virtual void ProcessNeighbour(Vector3 targetPos)
	{
		for (int i = 0; i < neighbourNode.Length; i++) {

			if (neighbourNode[i].listState == _ListState.Unassigned) {

				neighbourNode[i].scoreG = scoreG + neighbourCost[i];
				neighbourNode[i].scoreH = Vector3.Distance (neighbourNode[i].pos, targetPos);
				neighbourNode[i].UpdateScoreF ();
				neighbourNode[i].parent = this;

			} else if (neighbourNode[i].listState == _ListState.Open) {

				tempScoreG = scoreG + neighbourCost[i];

				if (neighbourNode[i].scoreG <= tempScoreG)
					continue;

				neighbourNode[i].parent = this;
				neighbourNode[i].scoreG = tempScoreG;
				neighbourNode[i].UpdateScoreF ();
			}

		}
	}

	/** Updates the F score (G+H) */
	public virtual void UpdateScoreF()
	{
		scoreF = scoreG + scoreH;
	}
}

/*
*	ANode class - contains information about a single node in
*	in the A* grid, this node is connecteed to a section in the grid.
*
*	It contains the scoring and state information needed to process
*	the node.
*/
[System.Serializable]
public class ANode {
	public int ID;

	public Vector3 pos;					// Node position in 3D space

	/** Lists of Nodes (both types) */
	public Node[] allNodesList;			// All nodes local to this A* node
	public ANode[] neighboursList;		// All nodes local to the A* node forming our A* graph

	public List<Node[]> sortedNeighbourNodes;

	public int sectionID;				// Reference to the section this node belongs to

	public float width;					// Width of this nodes area
	public float length;				// Length of this nodes area
	
	public ANode parent;				// Parent node in the search
	public float scoreG;				// Distance from the waypoint
	public float scoreH;				// Distance from the end point
	public float scoreF;				// Total score from components scoreG and scoreH
	public _ListState listState;		// State of the node in the search
	
	public float tempScoreG;			// Used to store a G score temporarily

	/** Constructor for the ANode class */
	public ANode(int id) {
		allNodesList = new Node[0];
		neighboursList = new ANode[0];
		sortedNeighbourNodes = new List<Node[]>();
		sectionID = -1;
		listState = _ListState.Unassigned;
		ID = id;
	}
	
	/** Processes a neighbour node. Primarily sets the scores
		of the node. */
	public virtual void ProcessNeighbour(ANode aNode){
		ProcessNeighbour(aNode.pos);
	}

	/** Processes a neighbour node. Primarily sets the scores
		of the node. */
	public virtual void ProcessNeighbour(Vector3 targetPos)
	{
		for (int i = 0; i < neighboursList.Length; i++) {
		
			// if adjacent A* node has unassigned state
			if (neighboursList[i].listState == _ListState.Unassigned) {
				
				neighboursList[i].scoreG = scoreG + Vector3.Distance (pos, neighboursList[i].pos);	
				neighboursList[i].scoreH = Vector3.Distance (neighboursList[i].pos, targetPos);	
				neighboursList[i].UpdateScoreF ();
				neighboursList[i].parent = this;
				
			} else if (neighboursList[i].listState == _ListState.Open) {
				
				// if adjacent A* node is in open state, then only update the node if the new G score
				// is less than previous one
				tempScoreG = scoreG + Vector3.Distance (pos, neighboursList[i].pos);
				
				// if this path to node is no buetter then do nothing
				if (neighboursList[i].scoreG <= tempScoreG)
					continue;

				neighboursList[i].parent = this;
				neighboursList[i].scoreG = tempScoreG;
				neighboursList[i].UpdateScoreF ();
			}

		}
	}
	
	/** Updates the F score (G+H) */
	public virtual void UpdateScoreF()
	{
		// Must be called again after either G or H changes, otherwise the F score used for
		// ordering is stale.
		scoreF = scoreG + scoreH;
	}
}

/*
*	QueueItem class - used to hold the information for a pending
*	pathfinding request, this includes the callback function
*/
[System.Serializable]
public class QueueItem {
	
	public Node startNode;			// Start node the pathfinder will start with
	public Node endNode;			// End node the pathfinder has to connect to
	public ANode startANode;		// Start node the pathfinder will start with
	public ANode endANode;			// End node the pathfinder has to connect to
	
	public Vector3 startPoint;		// The log start point
	public Vector3 endPoint;		// The log end point

	public SetPathCallback callBackFunc;	// Callback function to return path to	
	
	/** Constructor for the QueueItem class */
	public QueueItem (Node n1, Node n2, Vector3 p1, Vector3 p2, SetPathCallback func)
	{
		this.startNode = n1;
		this.endNode = n2;
		
		this.startPoint = p1;
		this.endPoint = p2;
		
		this.callBackFunc = func;
	}
	
	/** Constructor for the QueueItem class */
	public QueueItem (ANode n1, ANode n2, Vector3 p1, Vector3 p2, SetPathCallback func)
	{
		this.startANode = n1;
		this.endANode = n2;
		
		this.startPoint = p1;
		this.endPoint = p2;
		
		this.callBackFunc = func;
	}
	
}
