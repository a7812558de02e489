/*
 * Lets the player drag an object across a slanted parallelogram set by three corner points,
 * optionally blending its rotation the same way, and calls a named subroutine once the object
 * comes within allowableError of finalPosition. Start precomputes per-component bounds from the
 * corners. OnGUI, which runs on every GUI event, turns mouse deltas into moves along two corner
 * edges, clamps them into those bounds, then tests for a solution. The puzzle stays inactive while
 * a named global bool is false, and stays idle for good once solved.
 */
using UnityEngine;

public class PosMoeMoveObjectPuzzle : MonoBehaviour
{
    public string VariableToCheck = string.Empty;
    public string SolvedSubroutineName;

    public float allowableError;

    public Vector3 finalPosition;
    public bool moveRotation;
    public Vector3 lowerLeftPoint;
    public Vector3 lowerRightPoint;
    public Vector3 upperLeftPoint;

    public Quaternion lowerLeftRotation;
    public Quaternion lowerRightRotation;
    public Quaternion upperLeftRotation;

    /// <summary>
    /// isDragging and lastMousePos carry the previous held-mouse sample between OnGUI calls, so
    /// only the change since then is applied.
    /// </summary>
    bool isDragging;
    Vector2 lastMousePos;
    Vector3 minPoint;
    Vector3 maxPoint;
    Quaternion minRotation;
    Quaternion maxRotation;

    bool solved;

    public void Start()
    {
        // The bounds form an axis-aligned box around the three corners, so a clamped point can
        // still lie outside the parallelogram. The quaternion bounds below clamp each component on
        // its own in the same way.
        minPoint = new Vector3(
            Mathf.Min(lowerRightPoint.x, upperLeftPoint.x, lowerLeftPoint.x),
            Mathf.Min(lowerRightPoint.y, upperLeftPoint.y, lowerLeftPoint.y),
            Mathf.Min(lowerRightPoint.z, upperLeftPoint.z, lowerLeftPoint.z));
        maxPoint = new Vector3(
            Mathf.Max(lowerRightPoint.x, upperLeftPoint.x, lowerLeftPoint.x),
            Mathf.Max(lowerRightPoint.y, upperLeftPoint.y, lowerLeftPoint.y),
            Mathf.Max(lowerRightPoint.z, upperLeftPoint.z, lowerLeftPoint.z));
        minRotation = new Quaternion(
            Mathf.Min(lowerRightRotation.x, upperLeftRotation.x, lowerLeftRotation.x),
            Mathf.Min(lowerRightRotation.y, upperLeftRotation.y, lowerLeftRotation.y),
            Mathf.Min(lowerRightRotation.z, upperLeftRotation.z, lowerLeftRotation.z),
            Mathf.Min(lowerRightRotation.w, upperLeftRotation.w, lowerLeftRotation.w));
        maxRotation = new Quaternion(
            Mathf.Max(lowerRightRotation.x, upperLeftRotation.x, lowerLeftRotation.x),
            Mathf.Max(lowerRightRotation.y, upperLeftRotation.y, lowerLeftRotation.y),
            Mathf.Max(lowerRightRotation.z, upperLeftRotation.z, lowerLeftRotation.z),
            Mathf.Max(lowerRightRotation.w, upperLeftRotation.w, lowerLeftRotation.w));
    }

    public void OnGUI()
    {
        GUI.depth = 100;

        // An empty VariableToCheck means no gating global is read.
        if (solved
            || (VariableToCheck != string.Empty
                && !PosScript.GetGlobalBool(VariableToCheck)))
            return;

        if (PosGuiLayers.IsLeftMouseHeldDown())
        {
            Rect box = PosUiFitter.GetGUIRect();

            // Mouse position is taken as a fraction of the GUI rect, so dragging across its full
            // width gives movement.x of 1 at any resolution.
            Vector2 normalPos = new Vector2(
            Input.mousePosition.x / box.width,
            Input.mousePosition.y / box.height);

            // On the first held call isDragging is false, so only lastMousePos is recorded and the
            // object does not jump by the distance since the last release.
            if (isDragging)
            {
                Vector2 movement = normalPos - lastMousePos;
                // Horizontal drag moves along the lowerLeft-to-lowerRight edge and vertical drag
                // along the lowerLeft-to-upperLeft edge. For example, with lowerLeft (0,0,0),
                // lowerRight (2,0,0) and movement.x 0.25, x grows by 0.5.
                float x = transform.position.x
                    + (lowerRightPoint.x - lowerLeftPoint.x) * movement.x
                    + (upperLeftPoint.x - lowerLeftPoint.x) * movement.y;
                float y = transform.position.y
                    + (lowerRightPoint.y - lowerLeftPoint.y) * movement.x
                    + (upperLeftPoint.y - lowerLeftPoint.y) * movement.y;
                float z = transform.position.z
                    + (lowerRightPoint.z - lowerLeftPoint.z) * movement.x
                    + (upperLeftPoint.z - lowerLeftPoint.z) * movement.y;
                x = Mathf.Clamp(x, minPoint.x, maxPoint.x);
                y = Mathf.Clamp(y, minPoint.y, maxPoint.y);
                z = Mathf.Clamp(z, minPoint.z, maxPoint.z);
                transform.position = new Vector3(x, y, z);

                if (moveRotation)
                {
                    // Quaternion components shift by the corner rotation differences in the same
                    // way and are clamped one by one, then assigned directly as a new Quaternion.
                    float x1 = transform.rotation.x
                        + (lowerRightRotation.x - lowerLeftRotation.x) * movement.x
                        + (upperLeftRotation.x - lowerLeftRotation.x) * movement.y;
                    float y1 = transform.rotation.y
                        + (lowerRightRotation.y - lowerLeftRotation.y) * movement.x
                        + (upperLeftRotation.y - lowerLeftRotation.y) * movement.y;
                    float z1 = transform.rotation.z
                        + (lowerRightRotation.z - lowerLeftRotation.z) * movement.x
                        + (upperLeftRotation.z - lowerLeftRotation.z) * movement.y;
                    float w = transform.rotation.w
                        + (lowerRightRotation.w - lowerLeftRotation.w) * movement.x
                        + (upperLeftRotation.w - lowerLeftRotation.w) * movement.y;

                    x1 = Mathf.Clamp(x1, minRotation.x, maxRotation.x);
                    y1 = Mathf.Clamp(y1, minRotation.y, maxRotation.y);
                    z1 = Mathf.Clamp(z1, minRotation.z, maxRotation.z);
                    w = Mathf.Clamp(w, minRotation.w, maxRotation.w);

                    transform.rotation = new Quaternion(x1, y1, z1, w);
                }
            }

            lastMousePos = normalPos;
            isDragging = true;
        }
        else
        {
            isDragging = false;
        }

        // The distance test runs on every GUI call, whether or not the mouse is held. solved is
        // set only when the subroutine call is actually made, so the test repeats while the
        // manager is null or the name is empty.
        if ((transform.position - finalPosition).magnitude < allowableError)
        {
            var manager = Phoenix.LogicManager.LogicManager.InterfaceManager;
            if (manager != null && SolvedSubroutineName != null && SolvedSubroutineName != string.Empty)
            {
                solved = true;
                manager.CallSubroutine(SolvedSubroutineName, new ReturnAction());
            }
        }
    }

    /// <summary>
    /// This is the callback handed to CallSubroutine; its Trigger does nothing.
    /// </summary>
    internal class ReturnAction : Phoenix.Gameplay.IAction
    {
        #region IAction
        public string Name { get; protected set; }
        public string ScriptName { get { return Name; } }
        public void Trigger() { }
        #endregion // IAction
    }
}
