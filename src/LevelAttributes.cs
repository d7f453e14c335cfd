/*
 * Builds four box-collider walls around the `bounds` rectangle when play starts, and draws the
 * separate `boundsForDraw` rectangle as a Scene-view gizmo. Each wall is a child of one "Created
 * Boundaries" object under this transform, tagged "Walls" and put on layer 13.
 */
using UnityEngine;

public class LevelAttributes : MonoBehaviour {

	public Rect bounds;
	public Rect boundsForDraw;
	public float colliderThickness = 50;
	// For Editor visuals
	private readonly Color _sceneViewDisplayColor = new Color(0.2f, 0.74f, 0.27f, 0.5f);

	private void OnDrawGizmos()
	{
		Gizmos.color = _sceneViewDisplayColor;
		// The corner names don't follow the rectangle's y direction, but the four segments still
		// trace its whole perimeter: the xMin edge, the yMin edge, the xMax edge, then the yMax
		// edge.
		Vector3 bl = new Vector3(boundsForDraw.xMin, boundsForDraw.yMax);
		Vector3 tl = new Vector3(boundsForDraw.xMin, boundsForDraw.yMin);
		Vector3 tr = new Vector3(boundsForDraw.xMax, boundsForDraw.yMax);
		Vector3 br = new Vector3(boundsForDraw.xMax, boundsForDraw.yMin);
		Gizmos.DrawLine (bl, tl);
		Gizmos.DrawLine (tl, br);
		Gizmos.DrawLine (br, tr);
		Gizmos.DrawLine (tr, bl);
	}

	// Use this for initialization
	void Start () {
		GameObject boundaries = new GameObject ("Created Boundaries");
		boundaries.transform.parent = transform;
		boundaries.tag = "Walls";

		GameObject leftBoundary = new GameObject ("Left Boundary");
		leftBoundary.transform.parent = boundaries.transform;
		leftBoundary.tag = "Walls";
		leftBoundary.layer = 13;
		BoxCollider boxCol = leftBoundary.AddComponent<BoxCollider> ();
		// The side walls are taller than the bounds by one thickness at each end, so they also
		// cover the corner squares. With height 60 and thickness 50, each side wall is 160 tall.
		boxCol.size = new Vector3 (colliderThickness, bounds.height + colliderThickness*2, colliderThickness);
		// Offsetting the center by half a thickness puts the wall's inner face exactly on xMin.
		// With xMin 0 and thickness 50, the center is at -25 and the wall spans -50 to 0.
		boxCol.center = new Vector3 (bounds.xMin - colliderThickness*0.5f, bounds.y + bounds.height*0.5f, 0);
		
		GameObject rightBoundary = new GameObject ("Right Boundary");
		rightBoundary.transform.parent = boundaries.transform;
		rightBoundary.tag = "Walls";
		rightBoundary.layer = 13;
		boxCol = rightBoundary.AddComponent<BoxCollider> ();
		boxCol.size = new Vector3 (colliderThickness, bounds.height + colliderThickness*2, colliderThickness);
		boxCol.center = new Vector3 (bounds.xMax + colliderThickness*0.5f, bounds.y + bounds.height*0.5f, 0);
		
		GameObject topBoundary = new GameObject ("Top Boundary");
		topBoundary.tag = "Walls";
		topBoundary.layer = 13;
		topBoundary.transform.parent = boundaries.transform;
		boxCol = topBoundary.AddComponent<BoxCollider> ();
		// Top and bottom walls are also widened by two thicknesses, so they overlap the side walls
		// at the corners.
		boxCol.size = new Vector3 (bounds.width + colliderThickness*2, colliderThickness, colliderThickness);
		boxCol.center = new Vector3 (bounds.x + bounds.width*0.5f, bounds.yMax + colliderThickness*0.5f, 0);
		
		GameObject bottomBoundary = new GameObject ("Bottom Boundary");
		bottomBoundary.transform.parent = boundaries.transform;
		bottomBoundary.tag = "Walls";
		bottomBoundary.layer = 13;
		boxCol = bottomBoundary.AddComponent<BoxCollider> ();
		boxCol.size = new Vector3 (bounds.width + colliderThickness*2, colliderThickness, colliderThickness);
		boxCol.center = new Vector3 (bounds.x + bounds.width*0.5f, bounds.yMin - colliderThickness*0.5f, 0);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
