/*
 * Tests the pathfinding scene's three graph kinds (Grid, AGrid and Line), along with the path
 * requests, smoothing, binary heap, node scoring, unit movement and gizmo drawing that use them,
 * plus the heap demo scene. Some tests change fields of Scenes.Generator after Scenes.Load and
 * before the first frame, so that the graph is built with other settings. A path comes back
 * through a callback, so Request runs 20 frames before it reads what the callback stored. The heap
 * and node-scoring tests build their own nodes and load no scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// The pathfinding scene: ground x 0..20 with a wall x 9..11 from z 0 to 14, an island x 23..30,
// units at (3, 0.5, 3) and (3, 0.5, 8).
public class PathfindingTests
{
	/// <summary>
	/// Start is where Unit 1 stands. BehindWall is on the far side of the wall, south of the wall's
	/// end at z 14, and Island lies on the separate island.
	/// </summary>
	static readonly Vector3 Start = new Vector3(3, 0.5f, 3), BehindWall = new Vector3(16, 0.5f, 4), Island = new Vector3(26, 0.5f, 10);

	/// <summary>
	/// Cells are stored by column with 20 per x, so Cell(4, 8) is index 88. This holds only for the
	/// default one-unit cells over the 30 by 20 area.
	/// </summary>
	static Node Cell(int x, int z) { return NodeGeneratorC.GetNodeGraph()[x * 20 + z]; }

	static void AssertClearOfWall(Vector3 from, List<Vector3> path)
	{
		foreach (Vector3 to in path)
		{
			// Each leg is sampled 51 times, at t 0, 0.02, and so on up to 1. A sample fails the
			// test if it lies strictly inside the wall's footprint.
			for (float t = 0; t <= 1; t += 0.02f)
			{
				Vector3 p = from + (to - from) * t;
				Assert.False(p.x > 9 && p.x < 11 && p.z < 14, "through the wall at " + p);
			}
			// Chaining the legs makes each one start where the previous ended, and the first start
			// at the caller's point.
			from = to;
		}
	}

	static List<Vector3> Request(Vector3 from, Vector3 to)
	{
		// The result stays null if the callback has not run within the 20 frames.
		List<Vector3> path = null;
		PathFinderC.GetPath(from, to, p => path = p);
		Play.Run("frames 20");
		return path;
	}

	[Fact]
	public void GridGraphLinksGroundCellsErodesEdgesAndNumbersIslands()
	{
		Play.Start("pathfinding", "Grid");
		Assert.Equal(600, NodeGeneratorC.GetNodeGraph().Length);
		Node open = Cell(4, 8);
		Assert.True(open.walkable);
		Assert.Equal(new Vector3(4.5f, 1, 8.5f), open.pos);
		// The IDs follow the storage index, so the four neighbours sort as 68, 87, 89, 108: (3,8),
		// (4,7), (4,9), (5,8).
		Assert.Equal(new[] { Cell(3, 8), Cell(4, 7), Cell(4, 9), Cell(5, 8) }, open.neighbourNode.OrderBy(n => n.ID));
		Assert.False(Cell(9, 5).walkable);
		// Cell (8, 5) is open ground but lies beside the wall. It is unwalkable, as are the ground
		// edge at x 0 and x 21, past the ground.
		Assert.False(Cell(8, 5).walkable);
		Assert.False(Cell(0, 8).walkable);
		Assert.False(Cell(21, 8).walkable);
		// A cell behind the wall shares the start's section, since the two are joined around the
		// wall's end. The island has a section of its own.
		Assert.Equal(open.section, Cell(15, 5).section);
		Assert.True(Cell(26, 8).walkable);
		Assert.NotEqual(open.section, Cell(26, 8).section);

		Scenes.Load("pathfinding", "Grid");
		Scenes.Generator.connectDiagonalNeighbour = true;
		Play.Run("frames 1");
		Assert.Equal(8, Cell(4, 8).neighbourNode.Length);

		Scenes.Load("pathfinding", "Grid");
		Scenes.Generator.area = new Area(-1, 0, 31, 20);
		Scenes.Generator.erodeIteration = 0;
		Play.Run("frames 1");
		// With the area moved and erosion off, the corner cell at (0.5, 0.5) becomes walkable.
		Assert.True(PathFinderC.IsWithinWalkableArea(new Vector3(0.5f, 1, 0.5f)));
	}

	[Theory]
	[InlineData(1.5f)]
	[InlineData(0.8f)]
	public void GridOfCellsThatDoNotFitTheAreaExactlyStillLinksAndFindsEachCell(float gridSize)
	{
		Scenes.Load("pathfinding", "Grid");
		Scenes.Generator.gridSize = gridSize;
		Play.Run("frames 1");
		// With 1.5 units, the area holds 20 × 14 = 280 cells. With 0.8 units, it holds 38 × 25 =
		// 950, because 20/1.5 and 30/0.8 are rounded up.
		Assert.Equal((int)Mathf.Ceil(30 / gridSize) * (int)Mathf.Ceil(20 / gridSize), NodeGeneratorC.GetNodeGraph().Length);
		Vector3 point = new Vector3(4.5f, 1, 8.5f);
		Node open = PathFinderC.GetNearestNode(point);
		Assert.InRange(Mathf.Abs(open.pos.x - point.x), 0, gridSize / 2);
		Assert.InRange(Mathf.Abs(open.pos.z - point.z), 0, gridSize / 2);
		Assert.Equal(4, open.neighbourNode.Length);
		// Each of the four neighbours is exactly one cell size away, to three decimals.
		Assert.All(open.neighbourNode, n => Assert.Equal(gridSize, Vector3.Distance(n.pos, open.pos), 3));
	}

	[Theory]
	[InlineData("Grid")]
	[InlineData("AGrid")]
	public void WalkableAreaCountsEveryGroundCellFromTheFirst(string graph)
	{
		Scenes.Load("pathfinding", graph);
		Scenes.Generator.erodeIteration = 0;
		Play.Run("frames 1");
		Func<Vector3, bool> walkable = graph == "Grid" ? PathFinderC.IsWithinWalkableArea : PathFinderC.IsWithinWalkableAreaA;
		// With erosion off, the very first cell counts as walkable area, and a point past the
		// ground at x 21.5 does not.
		Assert.True(walkable(new Vector3(0.5f, 1, 0.5f)));
		Assert.True(walkable(new Vector3(4.5f, 1, 8.5f)));
		Assert.False(walkable(new Vector3(21.5f, 1, 8.5f)));
	}

	[Fact]
	public void AGridMergesCellsIntoLinkedBlocksWithTwoCellBorders()
	{
		Play.Start("pathfinding", "AGrid");
		// AGrid keeps no Node graph, only a walkable flag per grid cell, indexed in the same way
		// as Cell.
		Assert.Null(NodeGeneratorC.GetNodeGraph());
		Assert.True(NodeGeneratorC.GetWalkableList()[4 * 20 + 8]);
		Assert.False(NodeGeneratorC.GetWalkableList()[8 * 20 + 5]);
		ANode left = PathFinderC.GetNearestOccupiedANode(new Vector3(4.5f, 1, 8.5f));
		Assert.Equal(7, left.width);
		// With one-cell erosion, the open ground left of the wall spans cells x 1 to 7 and z 1 to
		// 18. That is 7 by 18, the block checked here.
		Assert.Equal(18, left.length);
		ANode top = Assert.Single(left.neighboursList);
		// The first border list holds the two cells along the block's edge at x 7.5.
		Assert.Equal(2, left.sortedNeighbourNodes[0].Length);
		Assert.All(left.sortedNeighbourNodes[0], n => Assert.Equal(7.5f, n.pos.x));
		Assert.Contains(PathFinderC.GetNearestOccupiedANode(new Vector3(15.5f, 1, 5.5f)), top.neighboursList);
		Assert.Empty(PathFinderC.GetNearestOccupiedANode(Island).neighboursList);
		Assert.NotEqual(left.sectionID, PathFinderC.GetNearestOccupiedANode(Island).sectionID);
		Assert.Equal(4, NodeGeneratorC.GetNodeGraphA().Length);

		Scenes.Load("pathfinding", "AGrid");
		Scenes.Generator.erodeIteration = 0;
		Scenes.Generator.maxANodeSize = 2;
		Play.Run("frames 1");
		// Erosion is off and blocks hold at most 2 cells. The seven island columns, 23 to 29, do
		// not split evenly, and the corner at x 29 ends up in a block 1 cell wide.
		Assert.Equal(1, PathFinderC.GetNearestOccupiedANode(new Vector3(29.5f, 1, 0.5f)).width);
	}

	[Fact]
	public void LineGraphLinksWaypointsInClearSight()
	{
		Play.Start("pathfinding", "Line");
		Node[] nodes = NodeGeneratorC.GetNodeGraph();
		Assert.Equal(5, nodes.Length);
		// Waypoint 0 links only to waypoint 1 at cost 14. Waypoint 1 links back to 0 and on to 2
		// and 3.
		Assert.Equal(new Vector3(3, 1, 17), nodes[1].pos);
		Assert.Equal(new[] { nodes[1] }, nodes[0].neighbourNode);
		Assert.Equal(14, nodes[0].neighbourCost[0]);
		Assert.Equal(new[] { nodes[0], nodes[2], nodes[3] }, nodes[1].neighbourNode);
		Assert.All(nodes, n => Assert.Equal(1, n.section));
	}

	[Theory]
	[InlineData("Grid")]
	[InlineData("AGrid")]
	[InlineData("Line")]
	public void PathGoesStraightInClearSightAndAroundTheWallOtherwise(string graph)
	{
		Play.Start("pathfinding", graph);
		List<Vector3> straight = null;
		// The goal is in clear sight, so the callback runs inside GetPath before any frame. The
		// path holds only the goal.
		PathFinderC.GetPath(Start, new Vector3(6, 0.5f, 8), p => straight = p);
		Assert.Equal(new[] { new Vector3(6, 0.5f, 8) }, straight);

		List<Vector3> around = Request(Start, BehindWall);
		Assert.True(around.Count > 2);
		Assert.Equal(BehindWall, around.Last());
		AssertClearOfWall(Start, around);
	}

	[Theory]
	[InlineData("AGrid", 0.5f, 3, 4, 3)]
	[InlineData("Line", 7, 12, 13, 12)]
	public void StartAndGoalNearestOneNodeStillGetAPathAroundTheWall(string graph, float fromX, float fromZ, float toX, float toZ)
	{
		Play.Start("pathfinding", graph);
		// The smoothing mode is set to LOS before the request.
		Play.Run("smoothing LOS");
		Vector3 from = new Vector3(fromX, 0.5f, fromZ), to = new Vector3(toX, 0.5f, toZ);
		List<Vector3> path = Request(from, to);
		Assert.Equal(to, path.Last());
		AssertClearOfWall(from, path);
	}

	[Fact]
	public void LineGoalThatNoWaypointSeesGetsNoPath()
	{
		Play.Start("pathfinding", "Line");
		GameObject fence = new GameObject("Fence");
		// The box spans x 21 to 22, y 0 to 3 and z 0 to 20, because Physics.Bounds takes half the
		// scale each way. It hides the island from every waypoint, and the request gives an empty
		// path, not null.
		fence.transform.position = new Vector3(21.5f, 1.5f, 10);
		fence.transform.localScale = new Vector3(1, 3, 20);
		fence.AddComponent<BoxCollider>();
		Assert.Empty(Request(Start, Island));
	}

	[Theory]
	[InlineData("Grid")]
	[InlineData("AGrid")]
	public void GoalOnAnotherIslandEndsOnTheStartsGroundOrNowhere(string graph)
	{
		Play.Start("pathfinding", graph);
		Vector3 end = Request(Start, Island).Last();
		// Ground ends at x 20, and erosion leaves cell 18, centred at 18.5, as its last column.
		// The path therefore stops on the start's ground inside 17 to 19.
		Assert.InRange(end.x, 17, 19);
		Assert.InRange(end.z, 10, 15);
		Assert.InRange(Request(Start, new Vector3(30, 0.5f, 10)).Last().x, 17, 19);

		Play.Run("cluster off");
		// With clustering off, the same request returns an empty path.
		Assert.Empty(Request(Start, Island));
	}

	[Fact]
	public void RequestDuringASearchIsQueuedAndServedLater()
	{
		Play.Start("pathfinding", "Grid");
		int first = 0, second = 0;
		PathFinderC.GetPath(Start, BehindWall, p => first = Engine.FrameCount);
		PathFinderC.GetPath(new Vector3(3, 0.5f, 8), BehindWall, p => second = Engine.FrameCount);
		// Neither goal is in clear sight, so neither request is answered at once.
		Assert.Equal(0, first + second);
		Play.Run("frames 30");
		// The second request is answered in a later frame than the first, never in the same one.
		Assert.True(first > 0 && second > first, first + " then " + second);
	}

	[Fact]
	public void SmoothingModesDoWhatTheirCodeSays()
	{
		Play.Start("pathfinding", "Grid");
		Func<float, float, Vector3> at = (x, z) => new Vector3(x, 1, z);
		List<Vector3> zigzag = new List<Vector3> { at(0, 2), at(0, 3), at(10, 4), at(0, 5), at(0, 6) };
		List<Vector3> mean = PathSmoothing.SmoothPath(new List<Vector3>(zigzag), _PathSmoothing.Mean);
		// The first and last points are kept, and the spike at x 10 is spread onto the points
		// beside it.
		Assert.Equal(new[] { 0, 2.5f, 6.25f, 2.1875f, 0 }, mean.Select(p => p.x));

		List<Vector3> open = new List<Vector3> { at(3, 3), at(3, 10), at(6, 10) };
		// The straight line from (3, 3) to (6, 10) stays left of the wall, so the middle point is
		// dropped.
		Assert.Equal(new[] { at(3, 3), at(6, 10) }, PathSmoothing.SmoothPath(new List<Vector3>(open), _PathSmoothing.LOS));
		List<Vector3> corners = new List<Vector3> { at(7, 5), at(7, 16), at(13, 16), at(13, 5) };
		// Each shortcut between these corners crosses the wall. For example, (7, 5) to (13, 16)
		// reaches x 9 at about z 8.7, below 14, so every corner stays.
		Assert.Equal(corners, PathSmoothing.SmoothPath(new List<Vector3>(corners), _PathSmoothing.LOS));
		Assert.Equal(open, PathSmoothing.SmoothPath(new List<Vector3>(open), _PathSmoothing.None));

		// MeanLOS keeps both ends and leaves 4 points for this path.
		List<Vector3> meanLos = PathSmoothing.SmoothPath(new List<Vector3>(open), _PathSmoothing.MeanLOS);
		Assert.Equal(4, meanLos.Count);
		Assert.Equal(at(3, 3), meanLos[0]);
		Assert.Equal(at(6, 10), meanLos[3]);
		List<Vector3> firstLeg = PathSmoothing.SmoothPath(new List<Vector3>(corners), _PathSmoothing.MeanLOS).Take(5).ToList();
		// Along the corners path, the first five points never step back in z.
		for (int i = 1; i < firstLeg.Count; i++) Assert.True(firstLeg[i].z >= firstLeg[i - 1].z, "back from " + firstLeg[i - 1] + " to " + firstLeg[i]);
	}

	[Fact]
	public void BinaryHeapListsPopNodesInCostOrderWithTheirCosts()
	{
		// The heap's lists are reset before any insert.
		BinaryHeap.ResetList();
		List<Node> open = new List<Node>();
		foreach (int cost in new[] { 5, 3, 8, 1, 4, 3 })
		{
			open.Add(new Node(Vector3.zero, cost));
			// Each node's ID equals its cost, so the popped IDs show the order of the costs.
			open = BinaryHeap.InsertToList(open, cost);
		}
		List<int> popped = new List<int>();
		while (open.Count > 0)
		{
			popped.Add(open[0].ID);
			// A pop moves the last entry to the root and then lets RemoveFromList restore heap
			// order from index 0.
			open[0] = open[open.Count - 1];
			open.RemoveAt(open.Count - 1);
			open = BinaryHeap.RemoveFromList(open, 0);
		}
		Assert.Equal(new[] { 1, 3, 3, 4, 5, 8 }, popped);
	}

	[Fact]
	public void NodeScoresNeighboursByLinkCostAndKeepsABetterOpenScore()
	{
		Node a = new Node(Vector3.zero, 0), b = new Node(new Vector3(1, 0, 0), 1), c = new Node(new Vector3(0, 0, 1), 2);
		UnityScript.Lang.Array nodes = new UnityScript.Lang.Array(), costs = new UnityScript.Lang.Array();
		nodes.Add(b); costs.Add(2f);
		nodes.Add(c); costs.Add(5f);
		a.SetNeighbour(nodes, costs);
		c.listState = _ListState.Open;
		c.scoreG = 3;
		// a is linked to b at cost 2 and to c at cost 5. b gets G 2 plus a heuristic of 3, its
		// distance to (4, 0, 0), for F 5. c is already open with G 3, which beats 5, so it keeps G
		// 3 and gets no parent.
		a.ProcessNeighbour(new Vector3(4, 0, 0));
		Assert.Equal(2, b.scoreG);
		Assert.Equal(5, b.scoreF);
		Assert.Same(a, b.parent);
		Assert.Equal(3, c.scoreG);
		Assert.Null(c.parent);
	}

	[Fact]
	public void UnitWalksAroundTheWallToTheClickAndIgnoresClicksOnNothing()
	{
		Play.Start("pathfinding", "Grid");
		Transform unit = Play.Find("Unit 1").transform;
		Play.ClickAt(BehindWall.x, BehindWall.z);
		Play.Run("frames 10");
		// After the first click, the drawn path line starts at the unit's position.
		Assert.Contains("path line " + unit.position, Play.Screen());
		Play.Run("click 430 200", "frames 20");
		Assert.Contains("-> " + BehindWall, Play.Screen());
		List<float> headings = new List<float>();
		int running = 0;
		for (int i = 0; i < 400; i++)
		{
			Play.Run("frames 1");
			Assert.False(unit.position.x > 9 && unit.position.x < 11 && unit.position.z < 14);
			// The z of the unit's facing is stored each frame. Readings below -0.5 and above 0.5
			// show that it faced both ways along z on its way around the wall's end.
			headings.Add((unit.rotation * Vector3.forward).z);
			if (Play.Get<Animation>("Unit 1").IsPlaying("run")) running++;
		}
		Assert.True(Vector3.Distance(unit.position, BehindWall) < 0.1f);
		Assert.True(headings.Min() < -0.5f && headings.Max() > 0.5f);
		// Running takes between 200 and 390 of the 400 frames. The unit ends idle within 0.1 of
		// the goal, with no path line drawn.
		Assert.InRange(running, 200, 390);
		Assert.True(Play.Get<Animation>("Unit 1").IsPlaying("idle"));
		Assert.DoesNotContain("path line", Play.Screen());
	}

	[Fact]
	public void HeapDemoInsertsOnLeftClickAndPopsTheSmallestOnRightClick()
	{
		Play.Start("heap");
		// Debug.Log writes "[frame N] message", and the array's text is its values joined by
		// commas. This parser therefore reads the values that follow "] " on the last line
		// printed.
		Func<string, float[]> heap = output => output.Trim().Split('\n').Last().Split("] ")[1].Split(',').Select(float.Parse).ToArray();
		float[] values = null;
		for (int i = 0; i < 6; i++) values = heap(Play.Run("click 10 10"));
		Assert.Equal(6, values.Length);
		// Each value is at least its parent at index (i - 1) / 2.
		for (int i = 1; i < values.Length; i++) Assert.True(values[(i - 1) / 2] <= values[i]);
		float[] popped = heap(Play.Run("rclick 10 10"));
		// One right click removes the smallest value, and the other five remain.
		Assert.Equal(values.Skip(1).OrderBy(v => v), popped.OrderBy(v => v));
		for (int i = 0; i < 5; i++) Play.Run("rclick 10 10");
		// Six values were inserted and six removed, so the seventh right click prints nothing.
		Assert.Equal("", Play.Run("rclick 10 10"));
	}

	[Fact]
	public void GizmosDrawTheAreaCellsLinksAndBlocksInSectionColours()
	{
		Play.Start("pathfinding", "Grid");
		var cubes = Engine.Drawn.Where(d => d.Source == "NodeGeneratorC").GroupBy(d => d.Color.ToString()).ToDictionary(g => g.Key, g => g.Count());
		// One white cube outlines the area. Each other colour has one cube per walkable cell of
		// its section.
		Assert.Equal(1, cubes[Color.white.ToString()]);
		Assert.Equal(NodeGeneratorC.GetNodeGraph().Where(n => n.walkable).GroupBy(n => n.section).Select(g => g.Count()).OrderBy(n => n),
			cubes.Where(c => c.Key != Color.white.ToString()).Select(c => c.Value).OrderBy(n => n));

		Play.Start("pathfinding", "AGrid");
		Assert.Equal(16, Engine.Drawn.Count(d => d.Kind == "line"));
		// Five colours are drawn: white plus four others. There are four blocks.
		Assert.Equal(5, Engine.Drawn.Where(d => d.Source == "NodeGeneratorC").Select(d => d.Color.ToString()).Distinct().Count());

		Play.Start("pathfinding", "Line");
		Assert.Equal(5, Engine.Drawn.Count(d => d.Kind == "wiresphere"));
		// One wire sphere is drawn per waypoint, and one line per link as seen from each end.
		Assert.Equal(NodeGeneratorC.GetNodeGraph().Sum(n => n.neighbourNode.Length), Engine.Drawn.Count(d => d.Kind == "line"));
	}

	[Fact]
	public void CycleNodeDrawsEachNodeAndItsNeighbours()
	{
		Play.Start("pathfinding", "Line");
		Play.Run("cycle", "frames 6");
		Assert.Equal(4, Engine.Drawn.Count(d => d.Kind == "debugline" && d.Color.b == 1));
		// After 6 frames, the red debug lines are four times node 0's neighbour count. Five frames
		// later, they follow node 1's.
		Assert.Equal(4 * NodeGeneratorC.GetNodeGraph()[0].neighbourNode.Length, Engine.Drawn.Count(d => d.Kind == "debugline" && d.Color.r == 1));
		Play.Run("frames 5");
		Assert.Equal(4 * NodeGeneratorC.GetNodeGraph()[1].neighbourNode.Length, Engine.Drawn.Count(d => d.Kind == "debugline" && d.Color.r == 1));
	}
}
