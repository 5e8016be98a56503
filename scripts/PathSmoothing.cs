/*
 * Shortens or smooths a list of path points, with SmoothPath picking the method. LOSPathSmoothing
 * drops a middle point when an agent-sized sphere passes straight between its neighbours over
 * walkable ground. WeightedMeanSmoothPath5 averages inner points with nearby ones.
 * MeanLOSSmoothing runs the first, pads long segments, then runs the second. Grid size, radius and
 * walkability come from NodeGeneratorC and PathFinderC.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PathSmoothing : MonoBehaviour
{
	public static List<Vector3> SmoothPath (List<Vector3> p, _PathSmoothing method)
	{
		switch (method) {
		
		case _PathSmoothing.Mean:
			p = WeightedMeanSmoothPath5 (p);			
			break;
		
		case _PathSmoothing.LOS:
			p = LOSPathSmoothing (p);			
			break;
		
		case _PathSmoothing.MeanLOS:
			p = MeanLOSSmoothing (p);			
			break;
			
		// Any other value smooths only on an AGrid graph, by LOSPathSmoothing alone; otherwise the
		// path returns unchanged.
		default:
			if (NodeGeneratorC.GetGraphType() == _GraphType.AGrid) {
				p = LOSPathSmoothing (p);
			}
			break;
		}
		
		return p;
	}
	
	/// <summary>
	/// Keeps inner points where the direction changes, by Unity's approximate Vector3 equality,
	/// plus the last point; the first point is not added.
	/// </summary>
	public static UnityScript.Lang.Array GetKeyNodes1 (UnityScript.Lang.Array p)
	{
		UnityScript.Lang.Array keyNodes = new UnityScript.Lang.Array ();
				
		for (int i = 1; i < p.length - 1; i++) {
			Vector3 _p1 = (Vector3)p [i - 1];
			Vector3 _p2 = (Vector3)p [i];
			Vector3 _p3 = (Vector3)p [i + 1];
			
			Vector3 _d1 = (_p2 - _p1).normalized;
			Vector3 _d2 = (_p3 - _p2).normalized;
			
			if (_d1 != _d2)
				keyNodes.Add (p [i]);
		}
		keyNodes.Add (p [p.length - 1]);
		
		return keyNodes;
	}
	
	public static List<Vector3> LOSPathSmoothing (List<Vector3> p)
	{		
		int i = 0;
		
		float gridSize = NodeGeneratorC.GetGridSize ();
		float agentRadius = NodeGeneratorC.nodeGenerator.agentRadius;

		bool isOld = false;
		Vector3 _si = new Vector3 ();
		Vector3 _sii = new Vector3 ();

		// Tests windows of three points from i; after a removal the next point is tested against
		// the same start, so one start can skip several points. The passed list is changed in
		// place.
		while (i + 2 < p.Count) {
			isOld = false;
			_si = p [i];
			_sii = p [i + 2];
				
			Vector3 _d = _sii - _si;
			RaycastHit hit = new RaycastHit ();

			if (!Physics.SphereCast (_si, agentRadius, _d, out hit, Vector3.Distance (_sii, _si))) {
				// get maximum number of intermediate points
				int maxSamples = (int)Mathf.Max (1, Mathf.Ceil (Vector3.Distance (_si, _sii) / (gridSize * 2f)));

				bool flagOutside = false;
				
				for (int j = 0; j < maxSamples; j++) {
					// Samples at j/maxSamples along the shortcut: with length 5 and gridSize 1,
					// maxSamples is ceil(2.5) = 3, giving points at 0, 1/3 and 2/3 of the way.
					Vector3 iPoint = _si + (_sii - _si) * ((float)j / (float)maxSamples);
										
					// if graph node is outside walkable area
					if (NodeGeneratorC.GetGraphType() == _GraphType.Grid) {
						if (!PathFinderC.IsWithinWalkableArea (iPoint)) {
							flagOutside = true;
							break;
						}
					} else if (NodeGeneratorC.GetGraphType() == _GraphType.AGrid) {
						if (!PathFinderC.IsWithinWalkableAreaA (iPoint)) {
							flagOutside = true;
							break;
						}
					}
				}
				
				if (!flagOutside)
					p.RemoveAt (i + 1);					
				else
					isOld = true;
				
			} else {
				isOld = true;
			}
			
			if (isOld)
				i++;
		}
		
		return p;	
	}
	
	public static List<Vector3> MeanLOSSmoothing (List<Vector3> p)
	{
		if (p.Count < 2)
			return p;

		float gridSize = NodeGeneratorC.GetGridSize ();

		p = LOSPathSmoothing (p);
		
		List<Vector3> _pathSm = new List<Vector3> ();
		_pathSm.Add (p [0]);
		
		float _d = Vector3.Distance (p [0], p [1]);
		
		// A first segment over two cells long gets points one and two cells out from the start;
		// with gridSize 1 and length 6, they land at 1 and 2 units.
		if (_d > (gridSize * 2f)) {

			Vector3 _p1 = p [1];
			Vector3 _p2 = p [0];
			
			Vector3 _d1 = (_p1 - _p2).normalized;
			
			_pathSm.Add (_p2 + _d1 * (gridSize * 1f));
			_pathSm.Add (_p2 + _d1 * (gridSize * 2f));
			
		}
		
		for (int i = 1; i < p.Count - 1; i ++) {
			Vector3 _p1 = p [i - 1];
			Vector3 _p2 = p [i];
			Vector3 _p3 = p [i + 1];
			
			float _nd1 = Vector3.Distance (_p2, _p1);
			float _nd2 = Vector3.Distance (_p2, _p3);

			// Points two then one cell back go before each inner point on a segment over five
			// cells, and points one then two cells ahead go after it on one over two cells,
			// keeping path order.
			if (_nd1 > (gridSize * 5f)) {
				Vector3 _d1 = (_p1 - _p2).normalized;
				
				_pathSm.Add (_p2 + _d1 * (gridSize * 2f));
				_pathSm.Add (_p2 + _d1 * (gridSize * 1f));
			}
			
			_pathSm.Add (p [i]);
			
			if (_nd2 > (gridSize * 2f)) {
				Vector3 _d2 = (_p3 - _p2).normalized;
				
				_pathSm.Add (_p2 + _d2 * (gridSize * 1f));
				_pathSm.Add (_p2 + _d2 * (gridSize * 2f));
			}
		}
		
		_pathSm.Add (p [p.Count - 1]);
		
		_pathSm = WeightedMeanSmoothPath5 (_pathSm);
		return _pathSm;
	}
	
	/// <summary>
	/// Works on an array copy and returns a new list; the endpoints never change, and each point
	/// is averaged with neighbours already smoothed earlier in the loop.
	/// </summary>
	public static List<Vector3> WeightedMeanSmoothPath5 (List<Vector3> path)
	{
		Vector3[] _ps = path.ToArray ();
		
		for (int i = 1; i < _ps.Length - 1; i++) {
			
			// first point
			if (i == 0) {
				if (_ps.Length >= 3) {
					_ps [i] = (_ps [i] + _ps [i + 1] + _ps [i + 2]) / 3.0f;
				} else {
					break;
				}				
			} else if (i == 1) { // second points
			
				if (_ps.Length == 3)
					_ps [i] = (_ps [i - 1] + _ps [i] + _ps [i + 1]) / 3.0f;
				
				if (_ps.Length >= 4) {
					_ps [i] = (_ps [i - 1] + _ps [i] + _ps [i + 1] + _ps [i + 2]) / 4.0f;
				} else {
					break;
				}
			} else if (i == _ps.Length - 2) { // second last point
				
				if (_ps.Length == 3)
					_ps [i] = (_ps [i - 1] + _ps [i] + _ps [i + 1]) / 3.0f;
				
				if (_ps.Length >= 4) {
					_ps [i] = (_ps [i - 2] + _ps [i - 1] + _ps [i] + _ps [i + 1]) / 4.0f;
				} else {
					break;
				}
				
			} else if (i == _ps.Length - 1) { // last
				if (_ps.Length >= 3) {
					_ps [i] = (_ps [i - 2] + _ps [i - 1] + _ps [i]) / 3.0f;
				} else {
					break;
				}
			} else {
				
				// Weights 0.5, 1.25, 5, 1.25 and 0.5 add to 8.5, so dividing by it gives a
				// weighted average where the centre point holds about 59 percent.
				_ps [i] = (_ps [i - 2] * 0.5f + _ps [i - 1] * 1.25f + _ps [i] * 5 + _ps [i + 1] * 1.25f + _ps [i + 2] * 0.5f) / 8.5f;
			}
		}
		
		return new List<Vector3> (_ps);
	}
}
