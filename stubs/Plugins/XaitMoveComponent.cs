// Stands for the path-finding middleware's move component (xaitMap's XaitMoveComponent), which
// walks its entity over the navigation map to a target. Only the members the game calls. This
// replacement has no navigation map: once started the entity counts as connected, and it moves
// straight toward its target, MaxSpeed units a second, facing the way it goes (turning about the
// vertical only), and stops on the target. MaxAcceleration is kept as set: the entity goes at
// MaxSpeed from the first frame.
using UnityEngine;

public class XaitMoveComponent : MonoBehaviour
{
	public float MaxSpeed = 2f;
	public float MaxAcceleration = 2f;

	private bool connected;
	private bool moving;
	private Vector3 target;

	/// <summary>Whether the entity is on the navigation map, so that it can be given targets.</summary>
	public bool IsConnected
	{
		get { return connected && enabled; }
	}

	/// <summary>The move component on this transform or the nearest of its parents; null if none has one.</summary>
	public static XaitMoveComponent FindInParentRecursively(Transform transform)
	{
		for (Transform t = transform; t != null; t = t.parent)
		{
			XaitMoveComponent mover = t.GetComponent<XaitMoveComponent>();
			if (mover != null)
				return mover;
		}
		return null;
	}

	/// <summary>Sends the entity to a new target, from where it is now.</summary>
	public void SetNewTarget(Vector3 newTarget)
	{
		target = newTarget;
		moving = true;
	}

	/// <summary>Stops the entity where it is and forgets its target.</summary>
	public void StopEntity()
	{
		moving = false;
	}

	void Start()
	{
		connected = true;
	}

	void Update()
	{
		if (!moving)
			return;
		Vector3 position = transform.position;
		Vector3 toTarget = target - position;
		float step = MaxSpeed * Time.deltaTime;
		if (toTarget.magnitude <= step)
		{
			transform.position = target;
			moving = false;
			return;
		}
		transform.position = position + toTarget.normalized * step;
		Vector3 heading = new Vector3(toTarget.x, 0f, toTarget.z);
		if (heading.sqrMagnitude > 0f)
			transform.rotation = Quaternion.LookRotation(heading);
	}
}
