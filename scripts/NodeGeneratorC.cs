/*
 * Builds a navigation graph on Start, either by linking the children of a waypoint transform or by
 * casting rays down over a grid of cells in a rectangular area. It exposes the graph through
 * static getters on the instance that last ran Awake. The grid path samples ground height per cell
 * and rejects cells without headroom. It then links each walkable cell to adjacent cells that pass
 * a line-of-sight and slope test, erodes cells near edges, and flood-fills the result into
 * numbered connected sections. For AGrid it also merges cells into rectangular blocks with
 * centres, sizes, neighbour blocks and boundary cells, then drops the per-cell graph and keeps
 * only a walkable flag array.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Needs a PathFinderC on the same object; Unity adds one when this component is added in the
/// editor.
/// </summary>
[System.Serializable]
[RequireComponent(typeof(PathFinderC))]
public class NodeGeneratorC : MonoBehaviour
{
    /// <summary>
    /// Grid and AGrid both build the raycast grid; AGrid also builds blocks and then clears the
    /// per-cell graph, while Line builds from waypoint children.
    /// </summary>
    public _GraphType graphType = _GraphType.AGrid;
    /// <summary>
    /// Parent whose direct children, in hierarchy order, become the Line graph's nodes; when it is
    /// null the Line type builds nothing.
    /// </summary>
    public Transform waypoint = null;
    /// <summary>
    /// Read as startX and startZ for the corner and widthX and widthZ for the sizes on the ground
    /// plane, in world units.
    /// </summary>
    public Area area=new Area(0, 0, 50, 50);
    /// <summary>
    /// Side of one square cell in world units; also the radius of Line gizmo spheres.
    /// </summary>
    public float gridSize = 1;
    /// <summary>
    /// In degrees: grid links steeper than this are not made, and GenerateMacro derives its slope
    /// tolerance from it.
    /// </summary>
    public float maxSlope = 10f;
    public bool connectDiagonalNeighbour = false;
    /// <summary>
    /// Number of erosion passes; each pass can strip one more ring of cells from every edge.
    /// </summary>
    public int erodeIteration = 1;
    /// <summary>
    /// Radius of the sphere casts for waypoint links and for the headroom test.
    /// </summary>
    public float agentRadius = 1f;
    /// <summary>
    /// Grid nodes sit half this height above the ground hit, and the headroom test sweeps down over
    /// this length.
    /// </summary>
    public float agentHeight = 2f;
    /// <summary>
    /// Only colliders on these layers count as ground, as headroom blockers and as grid link
    /// blockers.
    /// </summary>
    public LayerMask walkableLayer;
    /// <summary>
    /// Caps block growth per axis; a run may take this many cells beyond its first, so 20 allows up
    /// to 21 cells per side.
    /// </summary>
    public float maxANodeSize = 20f;

    public bool showDebugMessage = false;
    /// <summary>
    /// The cell in x column i and z row j sits at index i * length + j, and its Node ID equals that
    /// index. Null after an AGrid build.
    /// </summary>
    Node[] nodeGraph = null;
    /// <summary>
    /// Walkable flag per cell with the same indexing as nodeGraph, kept after nodeGraph is dropped.
    /// </summary>
    bool[] walkableList = null;
    /// <summary>
    /// Indexed by section - 1 after Clustering, but replaced after GenerateMacro by one colour per
    /// block, indexed by ANode ID.
    /// </summary>
    Color[] sectionColor = null;
    /// <summary>
    /// Set in Awake; with several generators, the last one to wake is the one the static getters
    /// use.
    /// </summary>
    public static NodeGeneratorC nodeGenerator = null;
    /// <summary>
    /// Blocks from GenerateMacro; each ANode ID equals its index in this array.
    /// </summary>
    ANode[] nodeGraphMacro = null;
    public bool showGizmo = false;

    public void Awake()
    {
        nodeGenerator = this;
    }

    public void Update()
    {
    }
    public void Start()
    {
		GenerateGraph ();		
	}

    /// <summary>
    /// Each builder ends with Clustering, so section numbers are fresh after any call, and every
    /// call builds new Node objects.
    /// </summary>
    public void GenerateGraph()
    {
        if (graphType == _GraphType.Grid || graphType == _GraphType.AGrid)
            GenerateNode();
        else if (graphType == _GraphType.Line)
            if (waypoint!=null) GenerateWPMap();
    }

    /// <summary>
    /// Links every ordered pair of waypoints that a sphere of agentRadius can travel between
    /// without hitting any collider, since no layer mask is passed. The cost is straight-line
    /// distance with height included. Each direction is cast separately, so A may list B while B
    /// does not list A; n waypoints take n * (n - 1) casts.
    /// </summary>
    public void GenerateWPMap()
    {
        nodeGraph = new Node[waypoint.childCount];
        RaycastHit hit = new RaycastHit();

        int index = 0;
        foreach (Transform w in waypoint)
        {
            // The node ID is the child's position in hierarchy order.
            nodeGraph[index] = new Node(w.position, index);
            index++;
        }

        if (showDebugMessage) Debug.Log(index + " nodes generated");
        index = 0;

        foreach (Node node in nodeGraph)
        {
            UnityScript.Lang.Array neighbourList = new UnityScript.Lang.Array();
            UnityScript.Lang.Array costList = new UnityScript.Lang.Array();
            foreach(Node node2 in nodeGraph)
                if (node!=node2)
                {
                    Vector3 dir = (node2.pos - node.pos);
                    dir = dir.normalized;
                    float dist = Vector3.Distance(node.pos, node2.pos);
                    // The cast stops at dist, so colliders beyond node2 do not block the link.
                    if (!Physics.SphereCast(node.pos, agentRadius, dir, out hit, dist))
                    {
                        neighbourList.Add(node2);
                        costList.Add(dist);
                    }
                }
            // Runs for every waypoint, so a node with no clear path still gets empty lists.
            node.SetNeighbour(neighbourList, costList);
            if (showDebugMessage)
                if (neighbourList.Count == 0) Debug.Log("node " + index + " has zero neighbour");
            index++;
        }
        Clustering();
    }

    /// <summary>
    /// The steps depend on their order. The headroom test must finish before linking, because links
    /// skip unwalkable cells. Erode, Clustering and GenerateMacro all read the links.
    /// </summary>
    public void GenerateNode()
    {
        // Cell count rounds each side up, so a 50 by 50 area with gridSize 3 holds 17 * 17 = 289
        // cells; index runs z fastest within each x column. The neighbour index arithmetic below
        // uses the same counts.
        int width = (int)Mathf.Ceil(area.widthX / gridSize);
        int length = (int)Mathf.Ceil(area.widthZ / gridSize);
        nodeGraph = new Node[width * length];
        float startT = Time.realtimeSinceStartup;
        int index = 0;
        float height = agentHeight / 2;
        RaycastHit hit=new RaycastHit();

        // The loops count cells, not float sums of gridSize, so they make exactly the Ceil count
        // whatever float rounding does.
        for (int i = 0; i < width; i++)
            for (int j = 0; j < length; j++, index++)
            {
                float x = area.startX + i * gridSize, z = area.startZ + j * gridSize;
                // Casts down from y = 500 through the cell centre, so ground above that height is
                // missed. Example: gridSize 1, startX 0 and i = 3 sample x = 3.5.
                if (Physics.Raycast(new Vector3(x + gridSize / 2, 500, z + gridSize / 2), Vector3.down, out hit, Mathf.Infinity, walkableLayer))
                    nodeGraph[index] = new Node(new Vector3(x + gridSize / 2, hit.point.y + height, z + gridSize / 2), index);
                else
                {
                    // A cell with no ground hit still gets a Node so the index arithmetic stays
                    // valid; its position is never used because it is unwalkable.
                    nodeGraph[index] = new Node(new Vector3(), index);
                    nodeGraph[index].walkable = false;
                }
            }

        float endT = Time.realtimeSinceStartup - startT;
        if (showDebugMessage) Debug.Log("generate " + index + " nodes, used " + endT+"seconds");

        index = 0;
        foreach (Node node in nodeGraph)
        {
            // Headroom test: the sphere starts 1.1 * agentHeight above the node, which already
            // sits half a height above ground, and sweeps down agentHeight, ending 0.1 *
            // agentHeight above the node. A walkable-layer collider in that sweep, such as a low
            // ceiling, makes the cell unwalkable.
            if (node.walkable)
                if (Physics.SphereCast(node.pos + new Vector3(0, agentHeight + agentHeight * 0.1f, 0), agentRadius, Vector3.down, out hit, agentHeight, walkableLayer))
                {
                    node.walkable = false;
                    index++;
                }
        }
        
        float dist = 0;
        float maxDist = 0;
        // Orthogonal neighbours are gridSize apart and diagonal ones about 1.414 * gridSize. So
        // 1.5 admits both, and 1.1 admits only the orthogonal four. Example: gridSize 2 gives
        // limits 3 and 2.2 against distances 2 and 2.83.
        if (connectDiagonalNeighbour) maxDist = gridSize*1.5f;
        else maxDist = gridSize * 1.1f;

        startT = Time.realtimeSinceStartup;
        index = 0;
        foreach (Node node2 in nodeGraph)
        {
            if (node2.walkable)
            {
                UnityScript.Lang.Array neighbourList = new UnityScript.Lang.Array();
                UnityScript.Lang.Array costList = new UnityScript.Lang.Array();
                UnityScript.Lang.Array tempList = new UnityScript.Lang.Array();
                int id = node2.ID;
                // Cells outside the first and last x columns take all eight surrounding indices:
                // plus or minus 1 moves along z and plus or minus length moves along x. The two
                // checks skip indices that would fall outside the array.
                if (id > length - 1 && id < length*width-length)
                {
                    if(id!=length)tempList.Add(nodeGraph[id - length - 1]);
                    tempList.Add(nodeGraph[id - length]);
                    tempList.Add(nodeGraph[id - length + 1]);
                    tempList.Add(nodeGraph[id - 1]);
                    tempList.Add(nodeGraph[id + 1]);
                    tempList.Add(nodeGraph[id + length - 1]);
                    tempList.Add(nodeGraph[id + length]);
                    if (id!= length * width - length-1) tempList.Add(nodeGraph[id + length + 1]);
                }
                else if (id <= length - 1)
                {
                    // First x column: only this column and the next one are read, with Length
                    // checks against reading past the array.
                    if (id !=0) tempList.Add(nodeGraph[id - 1]);
                    if (nodeGraph.Length > id + 1) tempList.Add(nodeGraph[id + 1]);
                    if (width > 0)
                    {
                        if (nodeGraph.Length > id + length - 1) tempList.Add(nodeGraph[id + length - 1]);
                        if (nodeGraph.Length > id + length) tempList.Add(nodeGraph[id + length]);
                        if (nodeGraph.Length > id + length + 1) tempList.Add(nodeGraph[id + length + 1]);
                    }
                }
                else if (id >= length * width - length)
                {
                    // Last x column: only this column and the previous one are read.
                    tempList.Add(nodeGraph[id - 1]);
                    if (id != length * width - 1) tempList.Add(nodeGraph[id + 1]);
                    tempList.Add(nodeGraph[id - length - 1]);
                    tempList.Add(nodeGraph[id - length]);
                    tempList.Add(nodeGraph[id - length + 1]);
                }

                // Candidates can include cells that are next in index but not on the ground, such
                // as the far end of a neighbouring column; the horizontal distance test below
                // drops any that are not adjacent.
                Node[] neighbourArray = (Node[])tempList.ToBuiltin(typeof(Node));

                foreach (Node node in neighbourArray)
                    if (node != null && node.walkable)
                    {
                        // nodeGraph[index] is node2, because index follows the same iteration
                        // order and IDs equal indices. The cost is horizontal distance, so height
                        // adds no cost.
                        dist = GetHorizontalDistance(nodeGraph[index].pos, node.pos);
                        // A link needs no walkable-layer collider on the straight line between the
                        // two node centres, and a slope within maxSlope in either direction.
                        // Example: a 1 unit rise over 1 unit is 45 degrees, which maxSlope 10
                        // refuses.
                        if (dist < maxDist)

                            if (!Physics.Linecast(nodeGraph[index].pos, node.pos, walkableLayer)
                                && Mathf.Abs(GetSlope(nodeGraph[index].pos, node.pos)) <= maxSlope)
                            {
                                neighbourList.Push(node);
                                costList.Push(dist);
                            }
                    }
                // Only walkable cells get their lists set here.
                nodeGraph[index].SetNeighbour(neighbourList, costList);
                if (showDebugMessage)
                    if (neighbourList.Count == 0) Debug.Log("no heighbour. node number " + index + "  " + neighbourList.Count);
            }
            index++;
        }

        if (showDebugMessage)
        {
            endT = Time.realtimeSinceStartup - startT;
            Debug.Log("connect neighbour for " + index + " nodes, used " + endT + "seconds");
        }

        // Erode runs after linking because it judges cells by their link counts.
        Erode();

        if (showDebugMessage)
        {
            index = 0;
            foreach (Node node in nodeGraph)
                if (!node.walkable) index++;
            Debug.Log("total unwalkable nodes: " + index);
        }

        Clustering();

        // Copied after erosion, so the flags match the final graph and survive the AGrid clear.
        walkableList = new bool[nodeGraph.Length];
        for (int i = 0; i < nodeGraph.Length; i++) walkableList[i] = nodeGraph[i].walkable;

        if (graphType == _GraphType.AGrid)
        {
            // Passes length, the number of cells per x column, first; GenerateMacro uses it as the
            // stride between columns.
            GenerateMacro(length, width);
            nodeGraph = null;           
        }
    }

    /// <summary>
    /// Scans cells in index order and covers walkable cells greedily with rectangles. Each
    /// unassigned walkable cell seeds a block that first grows along z in its own column, then
    /// takes whole following columns while every cell fits. A cell joins only if it is walkable,
    /// not yet in a block, and close in slope to the reference step. Each block then gets a centre,
    /// size, neighbour blocks and boundary cells, and its cell list is released.
    /// </summary>
    public void GenerateMacro(int rowLength,int columnLength)
    {
        UnityScript.Lang.Array tempML = new UnityScript.Lang.Array();
        // Tolerance on the difference between the y parts of normalized step directions. Example:
        // maxSlope 10 and gridSize 1 give tan(10 degrees) / 4, about 0.044.
        float maxSlopeDif = Mathf.Tan(maxSlope*Mathf.Deg2Rad) * gridSize /4;

        for (int p = 0; p < nodeGraph.Length; p++)
        {
            Node n = nodeGraph[p];
            // An aNodeID of -1 marks a cell that is not yet in a block.
            if (n.walkable && n.aNodeID==-1)
            {
                UnityScript.Lang.Array tempNodeList = new UnityScript.Lang.Array();
                int s1 = 1;
                int s2 = 0;
                int s3 = 0;
                float slopeY = 0;

                tempNodeList.Add(n);

                while (true)
                {
                    // Reference slope: the y of the unit direction from the seed to the next
                    // index, taken once before the first step.
                    if (s2 == 0 && p + 1 < nodeGraph.Length) slopeY = (nodeGraph[p + 1].pos - nodeGraph[p].pos).normalized.y;
                    s2++;
                    // Stops at the end of the x column, since p % rowLength is the seed's z
                    // position. Example: with rowLength 17 and the seed at z 15, only s2 = 1
                    // passes.
                    if ((p % rowLength) + s2 >= rowLength) break;
                    if (nodeGraph[p + s2].walkable)
                    {
                        if (nodeGraph[p + s2].aNodeID == -1)
                        {
                            // Measured from the seed, so the tolerance applies to the average rise
                            // from the start, not to each single step.
                            float slopeY2 = (nodeGraph[p + s2].pos - n.pos).normalized.y;
                            if (Mathf.Abs(slopeY2 - slopeY) < maxSlopeDif)
                            {
                                tempNodeList.Add(nodeGraph[p + s2]);
                                // s1 ends as the block's extent along z, counting the seed.
                                s1++;
                                if (s2 >= maxANodeSize) break;
                            }
                            else break;
                        }
                        else break;
                    }
                    else break;
                }

                while (true)
                {
                    // New reference slope: the direction from the seed to the cell one column
                    // over.
                    if (s3 == 0 && p + rowLength < nodeGraph.Length) slopeY = (nodeGraph[p + rowLength].pos - n.pos).normalized.y;
                    s3++;
                    // No further x column exists.
                    if ((p + s3 * rowLength) >= nodeGraph.Length) break;
                    UnityScript.Lang.Array temp = new UnityScript.Lang.Array();
                    bool isTrue = true;
                    // A column is taken only whole: each of its s1 cells must pass, or growth
                    // stops without adding any of them.
                    for (int q = 0; q < s1; q++)
                    {
                        int ind = p + s3 * rowLength + q;
                        if (nodeGraph[ind].walkable)
                        {
                            if (nodeGraph[ind].aNodeID == -1)
                            {
                                // Each cell is compared with the cell one column back in the same
                                // z row.
                                float slopeY2 = (nodeGraph[ind].pos - nodeGraph[ind - rowLength].pos).normalized.y;
                                if (Mathf.Abs(slopeY2 - slopeY) < maxSlopeDif)
                                    temp.Add(nodeGraph[ind]);
                                else
                                {
                                    isTrue = false;
                                    break;
                                }
                            }
                            else
                            {
                                isTrue = false;
                                break;
                            }
                        }
                        else
                        {
                            isTrue = false;
                            break;
                        }
                    }
                    if (isTrue)
                    {
                        foreach (Node n2 in temp)
                            tempNodeList.Add(n2);
                        if (s3 >= maxANodeSize) break;
                    }
                    else break;
                }

                // IDs are sequential, so each ID is the block's index in nodeGraphMacro.
                ANode an = new ANode(tempML.Count);
                an.allNodesList = (Node[])tempNodeList.ToBuiltin(typeof(Node));
                // The block takes the section of its seed cell.
                an.sectionID = an.allNodesList[0].section;

                // Marking cells now keeps later seeds from claiming them again.
                foreach(Node n3 in an.allNodesList) n3.aNodeID = tempML.Count;

                tempML.Add(an);
            }
        }

        nodeGraphMacro = (ANode[])tempML.ToBuiltin(typeof(ANode));

        foreach (ANode an in nodeGraphMacro)
        {
            UnityScript.Lang.Array neighbourANodes = new UnityScript.Lang.Array();
            UnityScript.Lang.Array borderNodes = new UnityScript.Lang.Array();
            UnityScript.Lang.Array boundaryList = new UnityScript.Lang.Array();

            foreach (Node n in an.allNodesList)
            {
                // Summed here and divided by the cell count below to give the centre.
                an.pos += n.pos;
                foreach (Node n2 in n.neighbourNode)
                    if (n2.aNodeID != an.ID)
                    {
                        // Each border cell records which other blocks it touches; borderNodes
                        // gathers those border cells and neighbourANodes the distinct neighbour
                        // blocks.
                        if (!DoesArrayContainsElement(n.neighbourANodeID, n2.aNodeID)) n.neighbourANodeID.Add(n2.aNodeID);
                        if (!DoesArrayContainsElement(borderNodes, n)) borderNodes.Add(n);
                        if (!DoesArrayContainsElement(neighbourANodes, nodeGraphMacro[n2.aNodeID])) neighbourANodes.Add(nodeGraphMacro[n2.aNodeID]);
                    }
            }

            // For each neighbour block, collects this block's border cells that touch it.
            for (int a = 0; a < neighbourANodes.length; a++)
            {
                UnityScript.Lang.Array bList = new UnityScript.Lang.Array();
                ANode n2 = (ANode)neighbourANodes[a];
                foreach(Node n in borderNodes)
                    if (DoesArrayContainsElement(n.neighbourANodeID,n2.ID))
                        bList.Add(n);

                // Several touching cells are reduced to the two ends of the shared edge, with p1
                // at the larger coordinate. The ends are found along z when the first two cells
                // share x, or along x when they share z. Example: cells at z 4, 5 and 6 with equal
                // x give p1 at 6 and p2 at 4.
                if (bList.Count > 1)
                {
                    Node p1 = null;
                    Node p2 = null;
                    Node n = (Node)bList[0];
                    Node n1 = (Node)bList[1];
                    Vector3 vec = n.pos - n1.pos;
                    float maxV = -Mathf.Infinity;
                    float minV = Mathf.Infinity;
                    if (vec.x == 0)
                    {
                        foreach (Node n3 in bList)
                        {
                            if (n3.pos.z > maxV)
                            {
                                maxV = n3.pos.z;
                                p1 = n3;
                            }
                            if (n3.pos.z < minV)
                            {
                                minV = n3.pos.z;
                                p2 = n3;
                            }
                        }
                    }
                    if (vec.z == 0)
                    {
                        foreach (Node n3 in bList)
                        {
                            if (n3.pos.x > maxV)
                            {
                                maxV = n3.pos.x;
                                p1 = n3;
                            }
                            if (n3.pos.x < minV)
                            {
                                minV = n3.pos.x;
                                p2 = n3;
                            }
                        }
                    }
                    bList = new UnityScript.Lang.Array();
                    bList.Add(p1);
                    bList.Add(p2);
                }
                // Each neighbour block was found through a border cell, so this list is never
                // empty and boundaryList stays in step with neighbourANodes.
                if (bList.Count>0)
                    boundaryList.Add(bList);
            }
            an.pos /= an.allNodesList.Length;
            an.neighboursList = (ANode[])neighbourANodes.ToBuiltin(typeof(ANode));
            foreach (UnityScript.Lang.Array l in boundaryList)
            {
                Node[] n = (Node[])l.ToBuiltin(typeof(Node));
                // sortedNeighbourNodes[k] holds the boundary cells shared with neighboursList[k]:
                // a single cell, or the two ends of the edge.
                an.sortedNeighbourNodes.Add(n);
            }

            float xMax = -Mathf.Infinity;
            float xMin = Mathf.Infinity;
            float zMax = -Mathf.Infinity;
            float zMin = Mathf.Infinity;

            for (int v = 0; v < an.allNodesList.Length; v++)
            {
                Node n = an.allNodesList[v];
                if (n.pos.x > xMax) xMax = n.pos.x;
                if (n.pos.x < xMin) xMin = n.pos.x;
                if (n.pos.z > zMax) zMax = n.pos.z;
                if (n.pos.z < zMin) zMin = n.pos.z;
            }

            // The extent between the outer cell centres plus one cell. Example: centres at x 0.5
            // to 2.5 with gridSize 1 give width 3.
            an.width = xMax-xMin+gridSize;
            an.length = zMax-zMin+gridSize;
            // After this, only the boundary cells stay referenced from the block.
            an.allNodesList = null;
        }
        if (showDebugMessage) Debug.Log("finish generating nodeGraphMacro, total ANode count: " + nodeGraphMacro.Length);
        // Replaces the section colours with one per block plus two, which the gizmo code indexes
        // by ANode ID.
        GenerateColor(tempML.Count+2);
    }

    /// <summary>
    /// Linear scans, so the border gathering above takes time that grows with list sizes. The int
    /// overload compares values.
    /// </summary>
    public bool DoesArrayContainsElement(UnityScript.Lang.Array list,int element)
    {
        foreach (int a in list)
        {
            if (element == a) return true;
        }
        return false;
    }

    /// <summary>
    /// Matches by ID, not by reference; the ANode overload below does the same.
    /// </summary>
    public bool DoesArrayContainsElement(UnityScript.Lang.Array list, Node element)
    {
        foreach (Node a in list)
        {
            if (element.ID == a.ID) return true;
        }
        return false;
    }

    public bool DoesArrayContainsElement(UnityScript.Lang.Array list, ANode element)
    {
        foreach (ANode a in list)
        {
            if (element.ID == a.ID) return true;
        }
        return false;
    }

    /// <summary>
    /// Removes cells with an incomplete set of links, so walkable space keeps a margin from walls,
    /// drops and the area edge. Each pass marks every cell with fewer than 4 links (8 with
    /// diagonals) unwalkable. ResetNeighbour then strips those cells from the remaining lists, so
    /// the next pass sees the next ring. Example: with two passes and orthogonal links, a cell two
    /// cells from a wall goes in the second pass.
    /// </summary>
    public void Erode()
    {
        int target = 4;
        if (connectDiagonalNeighbour) target = 8;

        for (int i = 0; i < erodeIteration; i++)
        {
            foreach (Node node in nodeGraph)
            {
                if (node.neighbourNode.Length < target)
                    node.walkable = false;
            }
            ResetNeighbour();
        }

        // Extra step for orthogonal links only. A cell left with two or fewer links is removed
        // when three or four of its diagonal cells are walkable, and the links are then filtered
        // again. Only cells outside the first and last x columns are tested.
        if (!connectDiagonalNeighbour)
        {
            int width = (int)Mathf.Ceil(area.widthX / gridSize);
            int length = (int)Mathf.Ceil(area.widthZ / gridSize);
            for (int i = 0; i < nodeGraph.Length; i++)
            {
                Node node = nodeGraph[i];
                if (node.walkable && node.neighbourNode.Length <=2)
                {
                    int checker = 0;
                    if (i > length - 1 && i < length * width - length)
                    {
                        if (i - length - 1 >= 0 && nodeGraph[i - length - 1].walkable) checker++;
                        if (i - length + 1 < nodeGraph.Length && nodeGraph[i - length + 1].walkable) checker++;
                        if (i + length - 1 < nodeGraph.Length && nodeGraph[i + length - 1].walkable) checker++;
                        if (i + length + 1 < nodeGraph.Length && nodeGraph[i + length + 1].walkable) checker++;

                        if (checker > 2) node.walkable = false;
                    }
                }
            }
            ResetNeighbour();
        }
    }

    /// <summary>
    /// Keeps, for each walkable cell, only the links to cells that are still walkable. Costs are
    /// filtered by the same index, so each cost stays paired with its neighbour. Unwalkable cells
    /// keep their old lists.
    /// </summary>
    public void ResetNeighbour()
    {
        foreach (Node node in nodeGraph)
        {
            if (node.walkable)
            {
                UnityScript.Lang.Array nList = new UnityScript.Lang.Array();
                UnityScript.Lang.Array cList = new UnityScript.Lang.Array();
                int index = 0;
                foreach (Node n in node.neighbourNode)
                {
                    if (n.walkable)
                    {
                        nList.Add(n);
                        cList.Add(node.neighbourCost[index]);
                    }
                    index++;
                }
                node.SetNeighbour(nList, cList);
            }
        }
    }

    /// <summary>
    /// Breadth-first flood fill over links, with list as the queue, that gives each connected group
    /// of walkable cells a section number from 1 upward; 0 means not yet numbered. When the queue
    /// empties, the next unnumbered walkable cell starts a new section. sum ends as the section
    /// count, and stays 1 when nothing is walkable.
    /// </summary>
    public void Clustering()
    {
        int sum = 1;
        UnityScript.Lang.Array list = new UnityScript.Lang.Array();
        // Null when no node is walkable; then there is nothing to number.
        Node n = GetUnsectionedNode();
        if (n != null) n.section = sum;

        while (n != null)
        {
            foreach (Node n2 in n.neighbourNode)
                if (n2.section == 0 && n2.walkable)
                {
                    n2.section = sum;
                    list.Add(n2);
                }
            if (list.Count > 0)
            {
                n = (Node)list[0];
                list.RemoveAt(0);
            }
            else
                n = null;
            if (n == null)
            {
                n = GetUnsectionedNode();
                if (n != null)
                {
                    sum++;
                    n.section = sum;
                }
            }
        }
        GenerateColor(sum);
        if (showDebugMessage) Debug.Log("Total section count: " + sum);
    }

    /// <summary>
    /// Scans from index 0 on every call, so sections are numbered in index order and each new
    /// section costs a scan of the grid.
    /// </summary>
    public Node GetUnsectionedNode()
    {
        Node temp = null;
        foreach (Node n in nodeGraph)
        {
            if (n.walkable && n.section==0)
            {
                temp = n;
                break;
            }
        }
        return temp;
    }

    /// <summary>
    /// Each channel is drawn between 0.25 and 1, so no colour is near black; alpha is 1, and the
    /// colours change on every call.
    /// </summary>
    public void GenerateColor(int sum)
    {
        sectionColor = new Color[sum];
        for (int i = 0; i < sum; i++)
        {
                sectionColor[i] = new Color(Random.Range(0.25f, 1), Random.Range(0.25f, 1), Random.Range(0.25f, 1), 1);
        }
    }

    /// <summary>
    /// Distance in the x-z plane; Vector3 is a struct passed by value, so the callers' vectors keep
    /// their y.
    /// </summary>
    public float GetHorizontalDistance(Vector3 p1, Vector3 p2)
    {
        p1.y = 0;
        p2.y = 0;
        return Vector3.Distance(p1, p2);
    }

    /// <summary>
    /// Angle in degrees, positive when p1 is higher. Example: a height difference of 1 over a
    /// horizontal distance of 2 gives atan(0.5), about 26.6 degrees.
    /// </summary>
    public float GetSlope(Vector3 p1, Vector3 p2)
    {
        float y1 = p1.y;
        float y2 = p2.y;
        float dis = GetHorizontalDistance(p1, p2);
        float s = (y1 - y2) / dis;
        return Mathf.Atan(s) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// Drops both graphs; walkableList and sectionColor stay.
    /// </summary>
    public void ClearNode()
    {
        nodeGraph = null;
        nodeGraphMacro = null;
    }

    /// <summary>
    /// Unlike the getters that check for null, this one and the grid size and area getters read
    /// nodeGenerator directly, so an Awake must have run first.
    /// </summary>
    public static _GraphType GetGraphType()
    {
        return nodeGenerator.graphType;
    }

    /// <summary>
    /// Returns null after an AGrid build, since that build clears the per-cell graph.
    /// </summary>
    public static Node[] GetNodeGraph()
    {
        if (nodeGenerator != null)
            return nodeGenerator.nodeGraph;
        else
            return null;
    }

    public static bool[] GetWalkableList()
    {
        if (nodeGenerator != null)
            return nodeGenerator.walkableList;
        else
            return null;
    }

    public static ANode[] GetNodeGraphA()
    {
        if (nodeGenerator != null)
            return nodeGenerator.nodeGraphMacro;
        else
            return null;
    }

    public static float GetGridSize()
    {
        return nodeGenerator.gridSize;
    }

    public static Area GetGridArea()
    {
        return nodeGenerator.area;
    }

    /// <summary>
    /// Debug coroutine that steps through nodeGraph every 0.1 seconds, marking the current node
    /// blue and its neighbours red. Each neighbour is raised one unit more than the last, so
    /// overlapping marks stay apart. It loops forever, wrapping to the first node, and needs
    /// nodeGraph to be set, which is not the case after an AGrid build.
    /// </summary>
    public IEnumerator CycleNode()
    {
        int i = 0;
        while (true)
        {
            yield return new WaitForSeconds(.1f);
            Node n = nodeGraph[i];
            DebugDraw.Rect(n.pos, 1, 1, Color.blue, 0.1f);
            int index = 1;
            for (int j = 0; j < n.neighbourNode.Length; j++, index++)
            {
                Node n2 = n.neighbourNode[j];
                DebugDraw.Rect(n2.pos + new Vector3(0, index, 0), 1, 1, Color.red, 0.1f);
            }
            i++;
            if (i == nodeGraph.Length) i = 0;
        }
    }
    
    /// <summary>
    /// Draws the area outline at y 0, then per-cell marks: a flat square at ground level for Grid,
    /// or a sphere with link lines for Line. It then draws each block as a rectangle around its
    /// centre.
    /// </summary>
    public void OnDrawGizmos()
    {
        if (showGizmo)
        {
            float centerX = area.startX + area.widthX / 2;
            float centerZ = area.startZ + area.widthZ / 2;
            Gizmos.DrawWireCube(new Vector3(centerX, 0, centerZ), new Vector3(area.widthX, 0, area.widthZ));

            if (nodeGraph != null)
                foreach (Node node in nodeGraph)
                {
                    if (node != null && node.walkable && node.section >= 0)
                    {
                        if (sectionColor != null)
                            Gizmos.color = sectionColor[node.section-1];
                        if (graphType == _GraphType.Grid)
                            Gizmos.DrawWireCube(node.pos + new Vector3(0, - agentHeight / 2, 0), new Vector3(gridSize, 0, gridSize));
                        else if (graphType == _GraphType.Line)
                        {
                            Gizmos.DrawWireSphere(node.pos + new Vector3(0, - agentHeight / 2, 0), gridSize);
                            foreach (Node n in node.neighbourNode)
                                Gizmos.DrawLine(node.pos, n.pos);
                        }
                    }                       
                }
            if (nodeGraphMacro != null && nodeGraphMacro.Length>0)
            {
                foreach (ANode node in nodeGraphMacro)
                {
                    // Uses the per-block colours set at the end of GenerateMacro.
                    Gizmos.color = sectionColor[node.ID];

                     Vector3 pos=node.pos;
                     float x = node.width / 2;
                     float z = node.length / 2;
                     Gizmos.DrawLine(pos + new Vector3(x, 0, -z), pos + new Vector3(x, 0, z));
                     Gizmos.DrawLine(pos + new Vector3(x, 0, -z), pos + new Vector3(-x, 0, -z));
                     Gizmos.DrawLine(pos + new Vector3(-x, 0, z), pos + new Vector3(-x, 0, -z));
                     Gizmos.DrawLine(pos + new Vector3(-x, 0, z), pos + new Vector3(x, 0, z));
                }
            }
        }
    }
}
