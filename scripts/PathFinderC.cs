/*
 * Finds walkable routes across a node graph built by NodeGeneratorC. The graph comes in one of
 * three layouts: Line and Grid graphs of Node, or AGrid blocks of ANode. GetPath first tries a
 * direct sphere-cast route, then snaps both ends to graph nodes. It then either starts an A*
 * coroutine (Search or SearchA) on the single scene instance or adds a QueueItem to a static
 * queue, which Update drains one item per frame. Only one search runs at a time, guarded by the
 * searching flag, and a shared per-frame time budget decides when searching and smoothing yield.
 * Finished paths are smoothed, reversed so startPos comes first, handed to the caller's callback,
 * and then every node's A* state is reset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Receives the path found by GetPath.
public delegate void SetPathCallback(List<Vector3> path);

public class PathFinderC : MonoBehaviour {
	
	private bool searching;						//boolean to check if script is searching for path
	/// <summary>
	/// Seconds of real time used since Update last stamped thisFrameStartTime. Update zeroes it,
	/// searches refresh it, and both GetPath and Update refuse to start a search once it reaches
	/// MAX_SEARCH_TIME_PER_FRAME.
	/// </summary>
	private float thisFrameSearchedTime;
	private float thisFrameStartTime;
	/// <summary>
	/// Per-frame budget of 0.01 s (10 ms). Once it is spent, new requests queue, and a running
	/// search waits a frame before smoothing.
	/// </summary>
	private const float MAX_SEARCH_TIME_PER_FRAME = 0.01f;
	
	public _PathSmoothing pathSmoothing = _PathSmoothing.MeanLOS;	//variable to determine if path smoothing is going to be performed
	public bool showDebugMessage = false;
	/// <summary>
	/// A search yields once its loop counter exceeds this value, so with 3000 it pauses after 3001
	/// expansions and resumes the next frame.
	/// </summary>
	public int searchLimitPerFrame = 3000;	//the number of exploration per frame. lower the value to eliminate possible lag if pathfinding use too much path per frame
	/// <summary>
	/// When start and goal lie in different sections, true retargets the goal to the nearest node
	/// of the start's section, and false returns an empty path.
	/// </summary>
	public bool searchToNearestCluster = true;
	
	/// <summary>
	/// Set in Awake and used by the static GetPath for settings and coroutines, so a PathFinderC
	/// must have woken before GetPath is called.
	/// </summary>
	private static PathFinderC pathFinder;		//PathFinder object
	/// <summary>
	/// Pending requests in arrival order. Update starts the head item only when no search is
	/// running, so requests are served first in, first out, at most one per frame.
	/// </summary>
	private static List<QueueItem> queue = new List<QueueItem>();
	
	void Awake () {
		pathFinder = this;
	}
	
	void Update () {
		//if the queue is not empty, if it is not searching and check that this frame has searched less than a specific time
		if(queue.Count>0 && !searching && (pathFinder.thisFrameSearchedTime < MAX_SEARCH_TIME_PER_FRAME))
		{
			// The graph type at drain time picks which pair of QueueItem fields to read: Node for
			// Line and Grid, ANode for AGrid.
			if(NodeGeneratorC.GetGraphType() == _GraphType.Line 
				|| NodeGeneratorC.GetGraphType() == _GraphType.Grid)
			{
				QueueItem queueItem = queue[0];
				GetPathQueue(queueItem.startNode,queueItem.endNode, 
					queueItem.startPoint, queueItem.endPoint, queueItem.callBackFunc);
				// Removed after starting. StartCoroutine runs the search up to its first yield, so
				// searching is already true when this line runs.
				queue.RemoveAt(0);
			}
			else if(NodeGeneratorC.GetGraphType() == _GraphType.AGrid)
			{
				QueueItem queueItem = queue[0];
				GetPathQueue(queueItem.startANode,queueItem.endANode, 
					queueItem.startPoint, queueItem.endPoint, queueItem.callBackFunc);
				queue.RemoveAt(0);
			}
		}
		// Stamped at the end of Update, so coroutines resumed later in the frame and later GetPath
		// calls measure their used time from here.
		thisFrameStartTime = Time.realtimeSinceStartup;
		thisFrameSearchedTime = 0;
	}
	
	/// <summary>
	/// Tests the point against the block's rectangle on the x-z plane, edges included, ignoring y.
	/// For pos.x 10 and width 4, the accepted x range is 8 to 12.
	/// </summary>
	public static bool IsPointWithinANode(Vector3 point, ANode aNode)
	{
		float maxX = aNode.pos.x + aNode.width/2;
		float minX = aNode.pos.x - aNode.width/2;
		float maxZ = aNode.pos.z + aNode.length/2;
		float minZ = aNode.pos.z - aNode.length/2;
		if(point.x >= minX && point.x <= maxX && 
			point.z >= minZ && point.z <= maxZ)
		{
			return true;
		}
		return false;
	}
	
	public static bool IsWithinWalkableAreaA(Vector3 point)
	{
		Area gridArea = NodeGeneratorC.GetGridArea();
		float gridSize = NodeGeneratorC.GetGridSize();
		bool[] walkableList = NodeGeneratorC.GetWalkableList();
		int gridSizeZ =  (int)Mathf.Ceil(gridArea.widthZ/gridSize);
		
		// Far edges are excluded, so a point exactly at startX + widthX counts as outside and
		// returns false.
		if(point.x >= gridArea.startX && point.x < gridArea.startX + gridArea.widthX && 
			point.z >= gridArea.startZ && point.z < gridArea.startZ + gridArea.widthZ )
		{
			// Cells are laid out x-major: index = x * gridSizeZ + z. With startX and startZ 0,
			// widthZ 10 and gridSize 2, gridSizeZ is 5, and point (3, y, 7) gives x 1, z 3, index
			// 8.
			int x = (int)((point.x - gridArea.startX) / gridSize);
			int z = (int)((point.z - gridArea.startZ) / gridSize);
			int index = x*gridSizeZ + z;
			
			if(index >= 0 && index < walkableList.Length && walkableList[index] == true)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Uses the same cell mapping as IsWithinWalkableAreaA, but reads the walkable flag from the
	/// Node graph instead of the flag array.
	/// </summary>
	public static bool IsWithinWalkableArea(Vector3 point)
	{
		Area gridArea = NodeGeneratorC.GetGridArea();
		float gridSize = NodeGeneratorC.GetGridSize();
		Node[] allNode = NodeGeneratorC.GetNodeGraph();
		int gridSizeZ =  (int)Mathf.Ceil(gridArea.widthZ/gridSize);
		
		if(point.x >= gridArea.startX && point.x < gridArea.startX + gridArea.widthX && 
			point.z >= gridArea.startZ && point.z < gridArea.startZ + gridArea.widthZ )
		{
			int x = (int)((point.x - gridArea.startX) / gridSize);
			int z = (int)((point.z - gridArea.startZ) / gridSize);
			int index = x*gridSizeZ + z;
			
			if(index >= 0 && index < allNode.Length)
				point.y = allNode[index].pos.y;
			if(index >= 0 && index < allNode.Length && allNode[index].walkable == true)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns the walkable node of the point's cell. Otherwise it returns the nearest walkable
	/// node on the first ring of cells around that cell holding any walkable node. It falls back to
	/// scanning every node when the point is outside the area or no ring has a walkable node.
	/// </summary>
	public static Node GetNearestNode(Vector3 point)
	{
		Area gridArea = NodeGeneratorC.GetGridArea();
		float gridSize = NodeGeneratorC.GetGridSize();
		Node[] allNode = NodeGeneratorC.GetNodeGraph();
		int gridSizeZ =  (int)Mathf.Ceil(gridArea.widthZ/gridSize);
		int gridSizeX =  (int)Mathf.Ceil(gridArea.widthX/gridSize);
		
		if(point.x >= gridArea.startX && point.x < gridArea.startX + gridArea.widthX && 
			point.z >= gridArea.startZ && point.z < gridArea.startZ + gridArea.widthZ )
		{
			int x = (int)((point.x - gridArea.startX) / gridSize);
			int z = (int)((point.z - gridArea.startZ) / gridSize);
			int index = x*gridSizeZ + z;
			
			// The point lies inside the area, far edges excluded, so index is in range.
			if(allNode[index].walkable == true)
			{
				return allNode[index];
			}
			else
			{
				// Ring i is the square border at distance i + 1 cells. With gridSizeX 40 and
				// gridSizeZ 20, at most 20 rings are tried.
				for (int i = 0; i < Mathf.Max(gridSizeZ/2,gridSizeX/2); i++)
				{
					List<Node> surroundingNodes = GetSurroundingNodes(index, i);
					// Distances are compared only within one ring, and the search returns as soon
					// as any ring yields a walkable node.
					float nearestDistance = Mathf.Infinity;
					Node nearest = null;
					foreach(Node neighbour in surroundingNodes)
					{
						if(neighbour.walkable)
						{
							float currentDistance = Vector3.Distance(neighbour.pos,point);
							if(currentDistance < nearestDistance)
							{
								nearestDistance = currentDistance;
								nearest = neighbour;
							}
						}
					}
					if(nearest != null)
					{
						return nearest;
					}
				}
			}
		}
		// Also reached when every ring tried is blocked. The result is null only if no node is
		// walkable.
		return GetNearestNodeBruteForce(point);
	}
	
	/// <summary>
	/// Lists the cells on the square ring around ID at distance iteration + 1. Iteration is
	/// doubled, and ID is moved back iteration/2 + 1 cells in both z and x to the ring's first
	/// corner. Input 0 gives corner ID - gridSizeZ - 1, a 3-cell side and the eight neighbours.
	/// Input 1 gives a 5-cell side and sixteen cells.
	/// </summary>
	public static List<Node> GetSurroundingNodes(int ID, int iteration)
	{
		List<Node> surroundingNodes = new List<Node>();
		Area gridArea = NodeGeneratorC.GetGridArea();
		float gridSize = NodeGeneratorC.GetGridSize();
		Node[] allNode = NodeGeneratorC.GetNodeGraph();
		int gridSizeZ =  (int)Mathf.Ceil(gridArea.widthZ/gridSize);
		iteration = iteration *2;
		ID -= (iteration/2 +1 + (gridSizeZ * iteration/2) + gridSizeZ);
		
		// Outer index i steps x by gridSizeZ per row, and j steps z within the row.
		for (int i = 0; i < iteration+3; i++)
		{
			if(i == 0)		//very first line
			{
				for (int j = 0; j < iteration+3; j++)
				{		
					int index = ID + j + (i*gridSizeZ);  //ID + j = go through the column, (i*gridSizeZ) = go through the row
					// Indexes outside the array are skipped, so rings near the grid edge come back
					// with fewer cells.
					if(index >= 0 && index < allNode.Length)
					{
						surroundingNodes.Add(allNode[index]);
					}
				}
			}
			else if (i == iteration+2)		//last line
			{
				for (int j = 0; j < iteration+3; j++)
				{		
					int index = ID + j + (i*gridSizeZ);
					if(index >= 0 && index < allNode.Length)
					{
						surroundingNodes.Add(allNode[index]);
					}
				}
			}
			else			//inner lines
			{
				// The step of iteration + 2 visits only j = 0 and the last column, which are the
				// ring's two side cells on each inner row.
				for (int j = 0; j < iteration+3; j+= (iteration+2))		//only add the first and last character
				{		
					int index = ID + j + (i*gridSizeZ);
					if(index >= 0 && index < allNode.Length)
					{
						surroundingNodes.Add(allNode[index]);
					}
				}
			}
			
		}
		return surroundingNodes;
	}
	
	/// <summary>
	/// Returns the first block in graph order whose rectangle contains the point on the x-z plane.
	/// If none does, it returns the block whose centre is nearest in 3D distance, and null only for
	/// an empty graph.
	/// </summary>
	public static ANode GetNearestOccupiedANode(Vector3 point)
	{
		foreach(ANode aNode in NodeGeneratorC.GetNodeGraphA())
		{
			float maxX = aNode.pos.x + aNode.width/2;
			float minX = aNode.pos.x - aNode.width/2;
			float maxZ = aNode.pos.z + aNode.length/2;
			float minZ = aNode.pos.z - aNode.length/2;
			if(point.x >= minX && point.x <= maxX && 
				point.z >= minZ && point.z <= maxZ)
			{
				return aNode;
			}
		}
		
		float smallestDistance = Mathf.Infinity;
		ANode nearestANode = null;
		
		foreach(ANode aNode in NodeGeneratorC.GetNodeGraphA())
		{
			float currentDistance = Vector3.Distance(aNode.pos,point);
			if(currentDistance < smallestDistance)
			{
				smallestDistance = currentDistance;
				nearestANode = aNode;
			}
		}
		return nearestANode;
	}
	
	/// <summary>
	/// Picks the nearest walkable node that Physics.Linecast finds no collider in front of. It
	/// returns null when none is visible, which GetPath turns into an empty path.
	/// </summary>
	public static Node GetNearestNodeLine(Vector3 point)
	{
		float currentDistance = Mathf.Infinity;
		float smallestDistance = Mathf.Infinity;
		Node nearest = null;
		foreach(Node aNode in NodeGeneratorC.GetNodeGraph())
		{
			//only walkable nodes are searched
			if(aNode.walkable == true)			
			{
				if(Physics.Linecast(point,aNode.pos) == false)
				{
					currentDistance = Vector3.Distance(point, aNode.pos);
					if(currentDistance < smallestDistance)
					{
						smallestDistance = currentDistance;
						nearest = aNode;
					}
				}
			}
		}
		return nearest;
	}
	
	/// <summary>
	/// Linear scan of every node that ignores obstacles. Returns null when no node is walkable.
	/// </summary>
	public static Node GetNearestNodeBruteForce(Vector3 point)
	{
		float currentDistance = Mathf.Infinity;
		float smallestDistance = Mathf.Infinity;
		Node nearest = null;
		foreach(Node aNode in NodeGeneratorC.GetNodeGraph())
		{
			//only walkable nodes are searched
			if(aNode.walkable == true)			
			{
				currentDistance = Vector3.Distance(point, aNode.pos);
				if(currentDistance < smallestDistance)
				{
					smallestDistance = currentDistance;
					nearest = aNode;
				}
			}
		}
		return nearest;
	}
	
	//get the nearestNode which is in the section/cluster with the targetNode
	private static Node GetNearestNodeToCluster(Node targetNode, int section)
	{
		float currentDistance = Mathf.Infinity;
		float smallestDistance = Mathf.Infinity;
		Node nearest = null;
		foreach(Node aNode in NodeGeneratorC.GetNodeGraph())
		{
			// Distance is measured from the original goal node, so the new goal is the node of the
			// start's section closest to it.
			if(aNode.walkable == true && aNode.section == section)
			{
				currentDistance = Vector3.Distance(targetNode.pos, aNode.pos);
				if(currentDistance < smallestDistance)
				{
					smallestDistance = currentDistance;
					nearest = aNode;
				}
			}
		}
		return nearest;
	}
	
	/// <summary>
	/// Works like GetNearestNodeToCluster for blocks, but measures from the goal point and makes no
	/// walkable check.
	/// </summary>
	private static ANode GetNearestANodeToCluster(Vector3 targetPos, int section)
	{
		float currentDistance = Mathf.Infinity;
		float smallestDistance = Mathf.Infinity;
		ANode nearest = null;
		foreach(ANode aNode in NodeGeneratorC.GetNodeGraphA())
		{
			if(aNode.sectionID == section)
			{
				currentDistance = Vector3.Distance(targetPos, aNode.pos);
				if(currentDistance < smallestDistance)
				{
					smallestDistance = currentDistance;
					nearest = aNode;
				}
			}
		}
		return nearest;
	}
	
	public static bool CheckIfStraightPathExist(Vector3 p1, Vector3 p2)
	{
		float gridSize = NodeGeneratorC.GetGridSize();
		float radius = NodeGeneratorC.nodeGenerator.agentRadius;
		Vector3 direction = p2 - p1;
		RaycastHit hit;
		
		// Sphere cast with the agent radius from p1 toward p2. Any hit means there is no straight
		// path.
		if(!Physics.SphereCast(p1, radius, direction, out hit, Vector3.Distance(p2,p1)))
		{
			// Samples the segment every two cells. Distance 10 with gridSize 1 gives 5 jumps,
			// checked at 0, 0.2, 0.4, 0.6 and 0.8 of the way. p2 itself is never sampled, and a
			// zero-length segment checks only p1.
			var jumps = (int)Mathf.Max(1, Mathf.Ceil(Vector3.Distance(p1,p2)/ (gridSize*2) ));
			bool isNegative = false;
			for (int i = 0 ; i < jumps ; i ++)
			{
				Vector3 checkPoint = p1 + (p2-p1)*((float)i/(float)jumps);
				// Line graphs get no walkable check here, so for them the sphere cast alone
				// decides.
				if(NodeGeneratorC.GetGraphType() == _GraphType.Grid)
				{
					if(!IsWithinWalkableArea(checkPoint))
					{
						isNegative = true;
						break;
					}
				}
				else if (NodeGeneratorC.GetGraphType() == _GraphType.AGrid)
				{
					if(!IsWithinWalkableAreaA(checkPoint))
					{
						isNegative = true;
						break;
					}
				}
			}
			if(isNegative)
			{
				return false;
			}
			else
			{
				return true;
			}
		}
		else
		{
			return false;
		}
	}
	
	/// <summary>
	/// Crosses one block from the neighbour with ID start to the neighbour with ID end. It uses the
	/// node lists stored in sortedNeighbourNodes at those neighbours' indexes. Returns two or three
	/// points, or null when either ID is not a neighbour.
	/// </summary>
	private Vector3[] GetShortestPathWithinANode(Vector3 originPos, ANode aNode, int start, int end)
	{
		int startIndex = -1;
		for (int i = 0 ; i < aNode.neighboursList.Length; i++)
		{
			if(aNode.neighboursList[i].ID == start)
			{
				startIndex = i;
				break;
			}
		}
		
		int endIndex = -1;
		for (int i = 0 ; i < aNode.neighboursList.Length; i++)
		{
			if(aNode.neighboursList[i].ID == end)
			{
				endIndex = i;
				break;
			}
		}
		
		if(startIndex == -1 || endIndex == -1)
		{
			if(showDebugMessage)
				Debug.Log("error! aNode doesnt consist the start and end ID");
			return null;
		}

		float smallestDistance = Mathf.Infinity;
		float nextSmallestDistance = Mathf.Infinity;
		Vector3 intermediatePoint = Vector3.zero;
		Vector3 finalPoint = Vector3.zero;

			// intermediatePoint is the start-side node nearest originPos, which is the last point
			// already on the path.
			for (int i = 0 ; i < aNode.sortedNeighbourNodes[startIndex].Length; i++)
			{
				Node neighbour = aNode.sortedNeighbourNodes[startIndex][i];
				float currentDistance = Vector3.Distance(originPos, neighbour.pos);
				if(currentDistance < smallestDistance)
				{
					smallestDistance = currentDistance;
					intermediatePoint = neighbour.pos;
				}
			}

			// finalPoint is the end-side node nearest intermediatePoint.
			for (int i = 0 ; i < aNode.sortedNeighbourNodes[endIndex].Length; i++)
			{
				Node neighbour = aNode.sortedNeighbourNodes[endIndex][i];
				float currentDistance = Vector3.Distance(intermediatePoint, neighbour.pos);
				if(currentDistance < nextSmallestDistance)
				{
					finalPoint = neighbour.pos;
					nextSmallestDistance = currentDistance;
				}
			}

				
		Vector3 pointTwo = Vector3.zero;
		bool hasPointTwo = false;
		// pointTwo is another start-side node closer to finalPoint than intermediatePoint is. The
		// bound is not lowered, so the last qualifying node in list order is taken.
		for (int j = 0 ; j < aNode.sortedNeighbourNodes[startIndex].Length; j++)
		{
			Node neighbour = aNode.sortedNeighbourNodes[startIndex][j];
			if(neighbour.pos != intermediatePoint)
			{
				
				float currentDistance = Vector3.Distance(finalPoint, neighbour.pos);
				if(currentDistance < nextSmallestDistance)
				{
					hasPointTwo = true;
					pointTwo = neighbour.pos;
				}
			}
		}
		
		Vector3[] path = new Vector3[2];
		if(hasPointTwo)
		{
			path = new Vector3[3];
			path[0] = intermediatePoint;
			path[1] = pointTwo;
			path[2] = finalPoint;
		}
		else
		{
			path[0] = intermediatePoint;
			path[1] = finalPoint;
		}
		
		return path;
	}
	
	/// <summary>
	/// Finds target's slot in source.neighboursList and returns the node in that slot's
	/// sortedNeighbourNodes list nearest pos. Slot 0 is used when target is not found.
	/// </summary>
	private Node GetNearestNodeFromNeighbourANode(Vector3 pos, ANode source, ANode target)
	{
		float nearestDistance = Mathf.Infinity;
		Node nearest = null;
		
		int targetNeighbourIndex = 0;
		for (int i = 0 ; i < source.neighboursList.Length; i++)
		{
			if(source.neighboursList[i] == target)
			{
				targetNeighbourIndex = i;
				break;
			}
		}
		
		foreach(Node aNode in source.sortedNeighbourNodes[targetNeighbourIndex])
		{
			float currentDistance = Vector3.Distance(pos, aNode.pos);
			if(currentDistance < nearestDistance)
			{
				nearest = aNode;
				nearestDistance = currentDistance;
			}
		}
		return nearest;
	}
	
	/// <summary>
	/// Results are always delivered through callBack. A clear straight route gives a single-point
	/// list at once, a start and goal in different sections with searchToNearestCluster off, or a
	/// line-graph point that sees no waypoint, give an empty list, and anything else is searched now
	/// or queued.
	/// </summary>
	public static void GetPath(Vector3 startPoint, Vector3 endPoint, SetPathCallback callBack)
	{
		
		// A clear route skips the graph: the list holds only endPoint, and the callback runs
		// before GetPath returns.
		if(CheckIfStraightPathExist(startPoint, endPoint))
		{
			List<Vector3> path = new List<Vector3>();
			path.Add(endPoint);
			callBack(path);
			return;
		}
		
		if(NodeGeneratorC.GetGraphType() == _GraphType.Grid)
		{
			Node startNode = GetNearestNode(startPoint);
			Node endNode = GetNearestNode(endPoint);
			if(startNode.section != endNode.section)
			{
				if(pathFinder.searchToNearestCluster)
				{
					// The goal is moved into the start's section, and endPoint becomes that node's
					// position, so the path ends there rather than at the requested point.
					endNode = GetNearestNodeToCluster(endNode, startNode.section);
					endPoint = endNode.pos;
				}
				else
				{
					List<Vector3> path = new List<Vector3>();
					callBack(path);
					return;
				}
			}
			// Starts at once only when no search runs and the frame's budget is unspent. Otherwise
			// the request waits in the queue for Update.
			if(!pathFinder.searching && pathFinder.thisFrameSearchedTime < MAX_SEARCH_TIME_PER_FRAME )
			{
				pathFinder.StartCoroutine(pathFinder.Search(startNode, endNode, startPoint, endPoint, callBack));
			}
			else
			{
				queue.Add(new QueueItem(startNode,endNode,startPoint,endPoint,callBack));
			}
		}
		else if (NodeGeneratorC.GetGraphType() == _GraphType.Line)
		{
			Node startNode = GetNearestNodeLine(startPoint);
			Node endNode = GetNearestNodeLine(endPoint);
			if(startNode == null || endNode == null)
			{
				callBack(new List<Vector3>());
				return;
			}
			if(startNode.section != endNode.section)
			{
				if(pathFinder.searchToNearestCluster)
				{
					endNode = GetNearestNodeToCluster(endNode, startNode.section);
					endPoint = endNode.pos;
				}
				else
				{
					List<Vector3> path = new List<Vector3>();
					callBack(path);
					return;
				}
			}
			if(!pathFinder.searching && pathFinder.thisFrameSearchedTime < MAX_SEARCH_TIME_PER_FRAME)
			{
				pathFinder.StartCoroutine(pathFinder.Search(startNode, endNode, startPoint, endPoint, callBack));
			}
			else
			{
				queue.Add(new QueueItem(startNode,endNode,startPoint,endPoint,callBack));
			}
		}
		else if(NodeGeneratorC.GetGraphType() == _GraphType.AGrid)
		{
			ANode startNode = GetNearestOccupiedANode(startPoint);
			ANode endNode = GetNearestOccupiedANode(endPoint);
			if(startNode.sectionID != endNode.sectionID)
			{
				if(pathFinder.searchToNearestCluster)
				{
					// Unlike the Node graphs, endPoint is kept here. SearchA later drops it from
					// the path because it lies outside the new goal block.
					endNode = GetNearestANodeToCluster(endPoint, startNode.sectionID);
				}
				else
				{
					List<Vector3> path = new List<Vector3>();
					callBack(path);
					return;
				}
			}
			if(!pathFinder.searching && pathFinder.thisFrameSearchedTime < MAX_SEARCH_TIME_PER_FRAME)
			{
				pathFinder.StartCoroutine(pathFinder.SearchA(startNode, endNode, startPoint, endPoint, callBack));
			}
			else
			{
				queue.Add(new QueueItem(startNode,endNode,startPoint,endPoint,callBack));
			}
		}
	}
	
	
	/// <summary>
	/// Entry points used by Update for queued items. Each starts the matching search coroutine on
	/// this instance.
	/// </summary>
	void GetPathQueue(Node startNode, Node endNode, Vector3 startPos, Vector3 endPoint, SetPathCallback callBack)
	{
		StartCoroutine(Search(startNode,endNode,startPos,endPoint, callBack));
	}
	
	void GetPathQueue(ANode startANode, ANode endANode, Vector3 startPos, Vector3 endPoint, SetPathCallback callBack)
	{
		StartCoroutine(SearchA(startANode,endANode,startPos,endPoint, callBack));
	}
	
	/// <summary>
	/// A* over blocks: expands currentANode, opens its unassigned neighbours and pops the best open
	/// block. This repeats until the goal block is popped or the open list empties.
	/// </summary>
	private IEnumerator SearchA(ANode startANode, ANode endANode, Vector3 startPos, Vector3 endPos, SetPathCallback callBack)
	{
		float timeStart = Time.realtimeSinceStartup;
		float timeUsed = 0;
		searching = true;
		bool pathFound = true;
		int searchCounter = 0;
		int loopCounter = 0;
		List<ANode> closeList = new List<ANode>();
		List<ANode> openList = new List<ANode>();
		
		BinaryHeap.ResetList();
		ANode[] nodeGraphMacro = NodeGeneratorC.GetNodeGraphA();
		ANode currentANode = startANode;
		
			while(currentANode != endANode)
			{
				closeList.Add(currentANode);
				// States persist on the shared block objects and only Unassigned neighbours are
				// opened. ResetA must therefore run after every search, or the next one would skip
				// these blocks.
				currentANode.listState = _ListState.Close;
				currentANode.ProcessNeighbour(endPos);
				
				foreach(ANode neighbour in currentANode.neighboursList)
				{
					if(neighbour.listState == _ListState.Unassigned)
					{
						neighbour.listState = _ListState.Open;
						openList.Add(neighbour);
						openList = BinaryHeap.InsertToListA(openList, neighbour.scoreF);
					}
				}
				
				if(openList.Count == 0)
				{
					pathFound = false;
					break;
				}
				
				// Pop step: the head is taken, the last item moves into slot 0, and
				// BinaryHeap.RemoveFromListA is given index 0 to reorder from there.
				currentANode = openList[0];
				openList[0] = openList[openList.Count-1];
				openList.RemoveAt(openList.Count-1);
				openList = BinaryHeap.RemoveFromListA(openList , 0);
				searchCounter ++;
				loopCounter ++;
				if(currentANode == endANode)
				{
					break;
				}
				
				// Counted per expansion. Past searchLimitPerFrame the coroutine yields a frame,
				// banking the elapsed time for the debug message.
				if(loopCounter > searchLimitPerFrame)
				{
					timeUsed += Time.realtimeSinceStartup - timeStart;
					timeStart = Time.realtimeSinceStartup;
					loopCounter = 0;
					yield return null;
				}
			}
		
		List<Vector3> completePath = new List<Vector3>();
		if(pathFound)
		{
			// The path is built from goal to start and reversed later. It begins with the goal
			// point and, when the goal's block is not the start's, the nearest border node toward
			// the parent.
			completePath.Add(endPos);
			if(currentANode.parent != null)
				completePath.Add(GetNearestNodeFromNeighbourANode(endPos,currentANode,currentANode.parent).pos);
			// Walks parents from the goal block toward the start block. For each middle block,
			// GetShortestPathWithinANode adds the crossing from the child's side to the parent's
			// side, starting from the last point added.
			while(currentANode.parent != null)
			{
				int previousID = currentANode.ID;
				currentANode = currentANode.parent;
					if(currentANode.parent != null)
					{
						Vector3[] aNodePath = GetShortestPathWithinANode(completePath[completePath.Count-1],currentANode,previousID ,currentANode.parent.ID);
						if(aNodePath != null)
						{
							foreach(Vector3 point in aNodePath)
							{
								completePath.Add(point);
							}
						}
						else if(showDebugMessage)
						{
							Debug.Log("error");
						}
					}
					
			}
			// Ends with the start block's centre and startPos. When the goal block has no parent,
			// the list is endPos, its centre and startPos.
			completePath.Add(currentANode.pos);
			completePath.Add(startPos);
		}
		if(IsPointWithinANode(endPos,endANode) == false && completePath.Count > 1)
		{
			completePath.RemoveAt(0);
		}
		#region path smoothing
		// Measured against the stamp Update set this frame. If the 10 ms budget is spent, the
		// coroutine waits a frame before smoothing.
		thisFrameSearchedTime = Time.realtimeSinceStartup - thisFrameStartTime;
		if(thisFrameSearchedTime > MAX_SEARCH_TIME_PER_FRAME)
		{
			yield return null;		//avoid smoothpath to be performed twice in the same frame
		}
		
		completePath = PathSmoothing.SmoothPath(completePath,pathSmoothing);
		
		thisFrameSearchedTime = Time.realtimeSinceStartup - thisFrameStartTime;
		if(thisFrameSearchedTime > MAX_SEARCH_TIME_PER_FRAME)
		{
			yield return null;		//avoid smoothpath to be performed twice in the same frame
		}
		
		// Reversing puts startPos first before the second smoothing pass.
		completePath = InvertArray(completePath);
		completePath = PathSmoothing.SmoothPath(completePath,pathSmoothing);
		#endregion
		
		// The callback runs while searching is still true, so a GetPath call made inside it is
		// queued instead of started.
		callBack(completePath);
		
		// Clears listState and parent on every block, ready for the next search.
		ResetA(nodeGraphMacro);
		
		searching = false;
		
		if(showDebugMessage){
		timeUsed += Time.realtimeSinceStartup - timeStart;
		if(pathFound)
			Debug.Log("Path Found. Searched " + searchCounter + " nodes, used " + timeUsed + "seconds");
		
		else if(pathFound == false)
			Debug.Log("No Path. Searched " + searchCounter + " nodes, used " + timeUsed + "seconds");
		}
		
		thisFrameSearchedTime = Time.realtimeSinceStartup - thisFrameStartTime;
	}
	
	/// <summary>
	/// A* over Node cells. It opens only Unassigned walkable neighbours, pops the best open node,
	/// and yields after searchLimitPerFrame expansions.
	/// </summary>
	private IEnumerator Search(Node start, Node end, Vector3 startPos, Vector3 endPos, SetPathCallback callBack)
	{
		
		float timeStart = Time.realtimeSinceStartup;
		float timeUsed = 0;
		searching = true;
		bool pathFound = true;
		int searchCounter = 0;
		int loopCounter = 0;
		List<Node> closeList = new List<Node>();
		List<Node> openList = new List<Node>();
		
		BinaryHeap.ResetList();
		Node currentNode = start;
		
		while(currentNode != end)
		{
			closeList.Add(currentNode);
			// Same state rule as SearchA: Reset must clear these marks after each search, or later
			// searches would skip the nodes.
			currentNode.listState = _ListState.Close;
			currentNode.ProcessNeighbour(end.pos);
			foreach(Node neighbour in currentNode.neighbourNode)
			{
				//make sure nodes neighbour to unwalkable nodes wont be pathable if there is an obstacle
				if(neighbour.listState == _ListState.Unassigned && neighbour.walkable == true)
				{
					neighbour.listState = _ListState.Open;
					openList.Add(neighbour);
					openList = BinaryHeap.InsertToList(openList, neighbour.scoreF);
				}
			}
			
			if(openList.Count == 0)
			{
				pathFound = false;
				break;
			}
			
			// Pop step: the head becomes the next node, the last item moves into slot 0, and
			// BinaryHeap.RemoveFromList is given index 0 to reorder from there.
			currentNode = openList[0];
			openList[0] = openList[openList.Count-1];
			openList.RemoveAt(openList.Count-1);
			openList = BinaryHeap.RemoveFromList(openList , 0);
			searchCounter ++;
			loopCounter ++;
			if(currentNode == end)
			{
				break;
			}
			
			if(loopCounter > searchLimitPerFrame)
			{
				timeUsed += Time.realtimeSinceStartup - timeStart;
				timeStart = Time.realtimeSinceStartup;
				loopCounter = 0;
				yield return null;
			}
		}
		
		List<Vector3> pathToReturn = new List<Vector3>();
		if(pathFound)
		{
			// Follows parent links from the goal node back to the start, giving positions
			// goal-first.
			while(currentNode != null)
			{
				pathToReturn.Add(currentNode.pos);
				currentNode = currentNode.parent;
			}
		}
		
		thisFrameSearchedTime = Time.realtimeSinceStartup - thisFrameStartTime;
		if(thisFrameSearchedTime > MAX_SEARCH_TIME_PER_FRAME)
		{
			yield return null;	//avoid path to be return twice in the same frame
		}
		
		// With no path found, the list is empty here. After startPos, the reversal and endPos, the
		// smoothing receives just startPos and endPos.
		pathToReturn.Add(startPos);
		pathToReturn = PathSmoothing.SmoothPath(pathToReturn, pathSmoothing);
		
		thisFrameSearchedTime = Time.realtimeSinceStartup - thisFrameStartTime;
		if(thisFrameSearchedTime > MAX_SEARCH_TIME_PER_FRAME)
		{
			yield return null;	//avoid path to be return twice in the same frame
		}
		
		pathToReturn = InvertArray(pathToReturn);
		// endPos is added after reversing so it lands last. For Grid and Line goals moved to
		// another section, it is that node's position.
		pathToReturn.Add(endPos);
		pathToReturn = PathSmoothing.SmoothPath(pathToReturn, pathSmoothing);
		
		callBack(pathToReturn);
		
		// Clears the whole Node graph, not only the visited nodes, so its cost grows with the
		// graph size.
		Reset();
		
		searching = false;
		
		if(showDebugMessage){
		timeUsed += Time.realtimeSinceStartup - timeStart;
		if(pathFound)
			Debug.Log("Path Found. Searched " + searchCounter + " nodes, used " + timeUsed + "seconds");
		
		else if(pathFound == false)
			Debug.Log("No Path. Searched " + searchCounter + " nodes, used " + timeUsed + "seconds");
		}
		// Refreshed so Update and GetPath see the time this search used in the current frame.
		thisFrameSearchedTime = Time.realtimeSinceStartup - thisFrameStartTime;
	}
	
	/// <summary>
	/// Returns a new reversed list and leaves the input unchanged: [a, b, c] gives [c, b, a].
	/// </summary>
	private List<Vector3> InvertArray(List<Vector3> array)
	{
		List<Vector3> newArray = new List<Vector3>();
		for (int i = array.Count-1 ; i >= 0 ; i--)
		{
			newArray.Add(array[i]);
		}
		return newArray;
	}
	
	//reset A* properties
	private void Reset()
	{
		Node[] nodeGraphMicro = NodeGeneratorC.GetNodeGraph();
		if(nodeGraphMicro == null)
			return;
		
		foreach(Node aNode in NodeGeneratorC.GetNodeGraph())
		{
			aNode.listState = _ListState.Unassigned;
			aNode.parent = null;
		}
	}
	
	//reset A* properties for entire macro path
	private void ResetA(ANode[] nodeGraphMacro)
	{
		if(nodeGraphMacro == null)
			return;
		
		foreach(ANode aNode in nodeGraphMacro)
		{
			aNode.listState = _ListState.Unassigned;
			aNode.parent = null;
		}
	}
}
