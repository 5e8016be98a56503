using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RTSUnit1 : MonoBehaviour
{
    public GameObject pointCursor;

    // This is the character's movement speed
    public float moveSpeed = 5;

    // This is the height of our character
    // Affects the movement
    public float agentHeight = 1;

    // Our character's final path
    private List<Vector3> path = new List<Vector3>();

    // Animations we will use to make our movements look more believable
    public AnimationClip idleAnimation;
    public AnimationClip walkAnimation;
    public AnimationClip runAnimation;

    // A reference to our animation component
    private Animation _animation;

    // Should we show our gizmos?
    public bool showGizmo;

    // What color? Tinker around with this until you find a color that suits your map design
    private Color gizmoColor;

    public virtual void Awake()
    {
        _animation = (Animation) gameObject.GetComponent(typeof(Animation));

        // Unity objects overload bool conversion, so a missing Animation component tests false
        // here and every animation call below is skipped.
        if (!_animation)
            Debug.Log("The character you would like to control doesn't have animations. Moving her might look weird.");

        if (!idleAnimation)
        {
            // Any one missing clip disables all animation, because Update crossfades to idle and
            // run clips by name without checking each clip.
            _animation = null;
            Debug.Log("No idle animation found. Turning off animations.");
        }

        if (!walkAnimation)
        {
            _animation = null;
            Debug.Log("No walk animation found. Turning off animations.");
        }

        if (!runAnimation)
        {
            _animation = null;
            Debug.Log("No run animation found. Turning off animations.");
        }
    }

    public virtual void Start()
    {
        // Color components are clamped to the 0..1 range when drawn, so 255 on red shows as full
        // red.
        gizmoColor = new Color(255f, 0f, 0f, 1f);
    }

    // Is the user trying to move the character?
    public virtual void Update()
    {
        // GET INPUT //
        // When the user clicks the left mouse button
        if (Input.GetMouseButtonDown(0))
        {
            // Fire a ray from the camera at the present position of the mouse cursor
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            // Check if we hit something
            RaycastHit hit = new RaycastHit();
            // A click that hits no collider leaves the current path unchanged.
            if (Physics.Raycast(ray, out hit, Mathf.Infinity))
            {
                // Start searching for the best path to the clicked location
                SearchPath(hit.point + new Vector3(0, agentHeight / 2f, 0));
            }
        }

        // MOVE THE CHARACTER //
        Vector3 waypoint = new Vector3();

        // If we have a path to move along
        if (path.Count > 0)
        {
            // Convert our next destination to a Vector 3
            waypoint = path[0];

            // Check if we need to rotate
            Vector3 dir = waypoint - transform.position;
            // LookRotation needs a non-zero vector; this skips turning when the unit already
            // stands exactly on the waypoint.
            if (dir != Vector3.zero)
            {
                // Get the rotation we need to achieve to rotate to the point
                var rot = Quaternion.LookRotation(dir);

                // Rotate over time (instead of instantly) according to how far the character is from the point she is heading towards
                transform.rotation = Quaternion.Slerp(transform.rotation, rot, Time.deltaTime * 15);
            }

            // Calculate the distance between the character's current position and the point
            var distance = Vector3.Distance(transform.position, waypoint);

            // Play run animation
            if (_animation)
                _animation.CrossFade(runAnimation.name);

            // Move in a straight line towards the destination
            var direction = (waypoint - transform.position).normalized;
            // Clamping the step to the remaining distance stops the unit overshooting. At speed 5
            // and 0.02 s per frame the step is 0.1, so a waypoint 0.04 away gets a 0.04 step.
            transform.Translate(direction * Mathf.Min(distance, moveSpeed * Time.deltaTime),
                Space.World);

            // If we're at the destination, pop it off the path and move to the next destination (if available)
            if (Vector3.Distance(transform.position, waypoint) < 0.1f)
                path.RemoveAt(0);
        }

        // Stop animation when we're close to our final destination
        if (Vector3.Distance(transform.position, waypoint) < 0.1f && _animation)
            _animation.CrossFade(idleAnimation.name);
    }

    // Start searching for the best path to the user's intended destination
    public virtual void SearchPath(Vector3 point)
    {
        // The path arrives later through SetPath, so the unit keeps following its old path until
        // the callback replaces it.
        PathFinderC.GetPath(transform.position, point, SetPath);
    }

    //  Setter delegate callback
    public virtual void SetPath(List<Vector3> p)
    {
        // The array is stored as given, and Update then removes reached waypoints from it.
        path = p;
    }

    // Show a unique color for the path (Available only in Editor mode)
    public virtual void OnDrawGizmos()
    {
        // A null check is needed because SetPath may store whatever the path search passes back.
        if (showGizmo && path != null && path.Count > 0)
        {
            Gizmos.color = gizmoColor;
            // The first segment runs from the unit to the next waypoint, and the rest join
            // consecutive waypoints.
            Gizmos.DrawLine(transform.position, path[0]);

            for (var i = 1; i < path.Count; ++i)
                Gizmos.DrawLine(path[i - 1], path[i]);
        }
    }

    // Hide circle under unit
    public virtual void hidePoint()
    {
        pointCursor.SetActive(false);
    }
}
