/*
 * Shifts a perspective camera's projection off-center so the apparent vanishing point follows a
 * target object, and optionally widens the view to fit a two-rectangle gate. Start resolves the
 * camera, records the base field of view, looks for the gate pair under a sibling
 * GatePivot/GateOffset, and sets the initial offsets. OnGUI refits the gate whenever the screen
 * size changes. It then either eases the offsets toward values mapped from the target's position
 * (Track) or applies manual zoom and field-of-view rules (ManualControl). Each path ends in
 * SetVanishingPoint, which rebuilds the matrix from the current one, so fov, fovRatio and the two
 * current offsets are the state they all share.
 */
using System;
using UnityEngine;

[AddComponentMenu("ZallaVia/Common/PanCamera")]
public class PanCamera : MonoBehaviour
{
	public float minZoom;
	public GameObject target;
	public float targetXOffset;
	public float targetYOffset;
	public float dampPercentage;
	public Camera cam;
	public bool zoom;
	public float fov;
	public float currentXOffset;
	public float currentYOffset;
	public bool trackVertically;
	public bool manualControl;
	public bool trackFOV;
	private float originalFOV;
	private bool useGate;
	private GameObject outerGate;
	/// <summary>
	/// Width and height parsed from the gate object's name by GetDim; only their ratios are used.
	/// </summary>
	private Vector2 outerGateDim;
	private GameObject innerGate;
	private Vector2 innerGateDim;	
	private Vector2 originalGatePosition;
	/// <summary>
	/// Screen size at the last UpdateGate; OnGUI compares against it so the gate is refit only
	/// after a resize.
	/// </summary>
	private Vector2 lastScreenDim;
	public float leftX = 5f;
	public float rightX = -6f;
	public float bottomY = 15f;
	public float topY = -15f;
	public float xMinOffset = -0.05f;
	public float xMaxOffset = 0.05f;
	public float yMinOffset = -0.05f;
	public float yMaxOffset = 0.05f;
	public float zoomFactor = 2f;
	public float maxZoom = 13.3f;
	public float speedMultiplier = 0.5f;
	public float minSpeed = 0.005f;
	public float maxSpeed = 0.05f;
	public bool trackHorizontally = true;
	private bool warned;
	/// <summary>
	/// Inner-gate local y at which SetVanishingPoint applies the full half of the extra frustum
	/// height; smaller y values shift proportionally.
	/// </summary>
	public float gateMaxHeight = 1.25E-3f;
	/// <summary>
	/// Multiplier on fov; it stays 1 without a gate, so the camera then uses fov unchanged.
	/// </summary>
	private float fovRatio = 1f;

	public void Start()
	{
		if (cam == null)
		{
			this.cam = base.gameObject.GetComponent<Camera>();
		}
		if (cam == null)
		{
			this.cam = Camera.main;
		}
		LetterboxCamera letterbox = this.cam.GetComponent<LetterboxCamera>();
		// A perspective camera with a LetterboxCamera gets its projection rebuilt at that
		// component's target aspect before anything reads it, since SetVanishingPoint derives the
		// frustum size from the existing matrix.
		if (!this.cam.isOrthoGraphic && letterbox != null)
		{
			this.cam.projectionMatrix = Matrix4x4.Perspective(this.cam.fieldOfView, letterbox.targetAspect, this.cam.nearClipPlane, this.cam.farClipPlane);
		}
		this.fov = this.cam.fieldOfView;
		this.originalFOV = this.cam.fieldOfView;
		Transform gatePivot = base.gameObject.transform.parent.FindChild("GatePivot");
		if (gatePivot != null)
		{
			Transform gateOffset = gatePivot.FindChild("GateOffset");
			// A gate is used only when GateOffset has exactly two children; with any other count
			// useGate stays false and fovRatio stays 1.
			if (gateOffset != null && gateOffset.GetChildCount() == 2)
			{
				this.outerGate = gateOffset.GetChild(0).gameObject;
				this.outerGateDim = this.GetDim(this.outerGate);
				this.innerGate = gateOffset.GetChild(1).gameObject;
				this.innerGateDim = this.GetDim(this.innerGate);
				// The gate with the narrower width-to-height ratio becomes the outer one whatever
				// the child order, e.g. names ending _4_3 (1.33) and _16_9 (1.78) give 4_3 outer
				// and 16_9 inner.
				if (this.outerGateDim.x / this.outerGateDim.y > this.innerGateDim.x / this.innerGateDim.y)
				{
					GameObject swapGate = this.outerGate;
					this.outerGate = this.innerGate;
					this.innerGate = swapGate;
					Vector2 swapDim = this.outerGateDim;
					this.outerGateDim = this.innerGateDim;
					this.innerGateDim = swapDim;
				}
				this.originalGatePosition = this.innerGate.transform.localPosition;
				this.useGate = true;
				this.UpdateGate();
			}
		}
		if (this.target == null)
		{
			this.target = PosGuiLayers.FindPlayer();
		}
		if (this.target != null)
		{
			// Stored offsets are applied first; when tracking automatically they are replaced by
			// clamped target-derived values, so the camera starts already aimed instead of easing
			// in.
			this.SetVanishingPoint(this.cam, new Vector2(this.currentXOffset, this.currentYOffset));
			if (!this.manualControl)
			{
				if (this.trackHorizontally)
				{
					this.currentXOffset = Mathf.Clamp(this.getXOffset(), this.xMinOffset, this.xMaxOffset);
				}
				if (this.trackVertically)
				{
					this.currentYOffset = Mathf.Clamp(this.getYOffset(), this.yMinOffset, this.yMaxOffset);
				}
				this.SetVanishingPoint(this.cam, new Vector2(this.currentXOffset, this.currentYOffset));
			}
		}
	}
	private Vector2 GetDim(GameObject gate)
	{
		// Reads the last two underscore-separated fields as integers, e.g. "Gate_16_9" gives (16,
		// 9); a name with fewer than two fields or non-integer fields makes the indexer or
		// int.Parse throw.
		string[] nameParts = gate.name.Split(new char[]
		{
			'_'
		});
		float x = (float)int.Parse(nameParts[nameParts.Length - 2]);
		float y = (float)int.Parse(nameParts[nameParts.Length - 1]);
		return new Vector2(x, y);
	}
	public void OnGUI()
	{
		if (this.useGate && !new Vector2((float)Screen.width, (float)Screen.height).Equals(this.lastScreenDim))
		{
			this.UpdateGate();
		}
		if (!this.manualControl)
		{
			if (this.trackHorizontally || this.trackVertically)
			{
				// A missing target logs one error per component (warned latches) and skips
				// tracking, leaving the projection as it was.
				if (this.target == null || this.target.transform == null)
				{
					if (!this.warned)
					{
						UnityEngine.Debug.LogError("Missing target for camera: " + base.name);
						this.warned = true;
					}
				}
				else
				{
					this.Track();
				}
			}
		}
		else
		{
			this.ManualControl();
		}
	}
	private void UpdateGate()
	{
		// Compares the screen aspect with the outer gate's aspect, e.g. a 1280×1024 screen and a
		// 16×9 gate give 1024·16/1280/9 ≈ 1.42, so the field of view grows by that factor, while
		// 1920×1080 gives exactly 1.
		this.fovRatio = (float)Screen.height * this.outerGateDim.x / (float)Screen.width / this.outerGateDim.y;
		// Resetting first applies the new field of view to a plain symmetric matrix before the
		// off-center shift is laid on top of it.
		this.cam.ResetProjectionMatrix();
		this.cam.fieldOfView = this.fovRatio * this.fov;
		this.SetVanishingPoint(this.cam, new Vector2(this.currentXOffset, this.currentYOffset));
		this.lastScreenDim = new Vector2((float)Screen.width, (float)Screen.height);
	}
	public bool HasInnerGate()
	{
		return this.innerGate != null;
	}
	public Vector3 GetInnerGatePosition()
	{
		return this.innerGate.transform.localPosition;
	}
	public Vector3 GetOriginalGatePosition()
	{
		return this.originalGatePosition;
	}
	/// <summary>
	/// Moving the inner gate changes the vertical shift in SetVanishingPoint, so UpdateGate
	/// reapplies the projection at once; a gate must exist.
	/// </summary>
	public void SetInnerGatePosition(Vector3 gatePosition)
	{
		this.innerGate.transform.localPosition = gatePosition;
		this.UpdateGate();
	}
	private void Track()
	{
		bool offsetChanged = false;
		float stepScale = Time.deltaTime * this.speedMultiplier;
		float desiredXOffset = this.getXOffset();
		float desiredYOffset = this.getYOffset();
		float xDelta = 0f;
		if (this.trackHorizontally)
		{
			xDelta = this.currentXOffset - desiredXOffset;
		}
		float yDelta = 0f;
		if (this.trackVertically)
		{
			yDelta = this.currentYOffset - desiredYOffset;
		}
		float distance = Mathf.Sqrt(Mathf.Pow(xDelta, 2f) + Mathf.Pow(yDelta, 2f));
		if (distance == 0f)
		{
			return;
		}
		// The step is distance × deltaTime × speedMultiplier clamped to [minSpeed, maxSpeed], e.g.
		// distance 0.04 at deltaTime 0.02 gives 0.0004, raised to 0.005, then split between x and
		// y in proportion to each delta.
		float step = Mathf.Min(this.maxSpeed, Mathf.Max(this.minSpeed, distance * stepScale));
		float xStep = Mathf.Abs(xDelta / distance * step);
		float yStep = Mathf.Abs(yDelta / distance * step);
		if (this.trackHorizontally && xDelta != 0f)
		{
			// An offset moves only toward its desired value, never past it or past its limit, and
			// the result is scaled by (1 − dampPercentage); with dampPercentage 0 it is the plain
			// step.
			if (this.currentXOffset < this.xMaxOffset && desiredXOffset > this.currentXOffset)
			{
				this.currentXOffset = (1f - this.dampPercentage) * Mathf.Min(desiredXOffset, Mathf.Min(this.xMaxOffset, this.currentXOffset + xStep));
				offsetChanged = true;
			}
			else if (this.currentXOffset > this.xMinOffset && desiredXOffset < this.currentXOffset)
			{
				this.currentXOffset = (1f - this.dampPercentage) * Mathf.Max(desiredXOffset, Mathf.Max(this.xMinOffset, this.currentXOffset - xStep));
				offsetChanged = true;
			}
		}
		if (this.trackVertically && yDelta != 0f)
		{
			if (this.currentYOffset < this.yMaxOffset && desiredYOffset > this.currentYOffset)
			{
				this.currentYOffset = (1f - this.dampPercentage) * Mathf.Min(desiredYOffset, Mathf.Min(this.yMaxOffset, this.currentYOffset + yStep));
				offsetChanged = true;
			}
			else if (this.currentYOffset > this.yMinOffset && desiredYOffset < this.currentYOffset)
			{
				this.currentYOffset = (1f - this.dampPercentage) * Mathf.Max(desiredYOffset, Mathf.Max(this.yMinOffset, this.currentYOffset - yStep));
				offsetChanged = true;
			}
		}
		if (offsetChanged && this.cam.gameObject.active)
		{
			this.SetVanishingPoint(this.cam, new Vector2(this.currentXOffset, this.currentYOffset));
		}
	}
	private float getXOffset()
	{
		// Unclamped linear map of target x from rightX..leftX onto xMinOffset..xMaxOffset, plus
		// targetXOffset: with defaults x = −6 gives −0.05, x = 5 gives 0.05, x = −0.5 gives 0.
		float mappedOffset = (this.target.transform.position.x - this.rightX) * (this.xMaxOffset - this.xMinOffset) / (this.leftX - this.rightX) + this.xMinOffset;
		return mappedOffset + this.targetXOffset;
	}
	private float getYOffset()
	{
		// Same mapping, but on the target's z from topY..bottomY; with defaults z = 0 gives 0.
		float mappedOffset = (this.target.transform.position.z - this.topY) * (this.yMaxOffset - this.yMinOffset) / (this.bottomY - this.topY) + this.yMinOffset;
		return mappedOffset + this.targetYOffset;
	}
	private void ManualControl()
	{
		this.cam.ResetProjectionMatrix();
		if (this.zoom && this.zoomFactor >= 1f)
		{
			// Zoom divides the gate-adjusted fov by zoomFactor and clamps it to [minZoom,
			// maxZoom], e.g. fov 60, ratio 1, factor 2 gives 30, cut to the default maxZoom 13.3;
			// a zoomFactor below 1 skips zoom.
			float zoomedFov = this.fovRatio * this.fov / this.zoomFactor;
			if (zoomedFov < this.minZoom)
			{
				zoomedFov = this.minZoom;
			}
			if (zoomedFov > this.maxZoom)
			{
				zoomedFov = this.maxZoom;
			}
			this.cam.fieldOfView = zoomedFov;
		}
		else if (!this.trackFOV)
		{
			this.cam.fieldOfView = this.fovRatio * this.fov;
		}
		else
		{
			// Works out to fov − x + 0.65·z of the target, floored at 11.75, e.g. fov 30, x 2, z
			// −4 gives 25.4; this branch ignores fovRatio and needs a target.
			this.cam.fieldOfView = this.fov - 1f * (this.target.transform.position.x * 1f) - 0.65f * (this.target.transform.position.z * -1f);
			if (this.cam.fieldOfView < 11.75f)
			{
				this.cam.fieldOfView = 11.75f;
			}
		}
		this.SetVanishingPoint(this.cam, new Vector2(this.currentXOffset, this.currentYOffset));
	}
	private void SetVanishingPoint(Camera cam, Vector2 perspectiveOffset)
	{
		Matrix4x4 projectionMatrix = cam.projectionMatrix;
		// Near-plane width and height come back out of the scale terms (m00 = 2n/width), so
		// repeated calls keep the frustum size and only replace the shift; a positive x offset
		// moves the window left.
		float frustumWidth = 2f * cam.nearClipPlane / projectionMatrix.m00;
		float frustumHeight = 2f * cam.nearClipPlane / projectionMatrix.m11;
		float left = -frustumWidth / 2f - perspectiveOffset.x;
		float right = left + frustumWidth;
		float bottom = -frustumHeight / 2f - perspectiveOffset.y;
		if (this.useGate)
		{
			// With a gate, bottom also moves by half of (height/fovRatio − height) times innerGate
			// y over gateMaxHeight; fovRatio 1 or an inner gate at y 0 gives no shift.
			float extraHeight = frustumHeight / this.fovRatio - frustumHeight;
			float verticalShift = extraHeight / 2f * (this.innerGate.transform.localPosition.y / this.gateMaxHeight);
			bottom += verticalShift;
		}
		float top = bottom + frustumHeight;
		cam.projectionMatrix = this.PerspectiveOffCenter(left, right, bottom, top, cam.nearClipPlane, cam.farClipPlane);
	}
	private Matrix4x4 PerspectiveOffCenter(float left, float right, float bottom, float top, float near, float far)
	{
		// Standard OpenGL-style off-center frustum matrix; a symmetric window (left = −right)
		// gives zero center terms, otherwise m02 and m12 skew the view toward the window's center.
		float xScale = 2f * near / (right - left);
		float yScale = 2f * near / (top - bottom);
		float xCenterOffset = (right + left) / (right - left);
		float yCenterOffset = (top + bottom) / (top - bottom);
		float depthScale = -(far + near) / (far - near);
		float depthOffset = -(2f * far * near) / (far - near);
		float perspectiveDivide = -1f;
		return new Matrix4x4
		{
			m00 = xScale,
			m01 = 0f,
			m02 = xCenterOffset,
			m03 = 0f,
			m10 = 0f,
			m11 = yScale,
			m12 = yCenterOffset,
			m13 = 0f,
			m20 = 0f,
			m21 = 0f,
			m22 = depthScale,
			m23 = depthOffset,
			m30 = 0f,
			m31 = 0f,
			m32 = perspectiveDivide,
			m33 = 0f
		};
	}
	/// <summary>
	/// The new base fov takes effect at the next UpdateGate or ManualControl; Track does not
	/// reapply the field of view.
	/// </summary>
	public void setFOV(float arg1)
	{
		this.fov = arg1;
	}
	public float getOriginalFOV()
	{
		return this.originalFOV;
	}
	public void setManualControl(bool arg1)
	{
		this.manualControl = arg1;
	}
	public bool getManualControl()
	{
		return this.manualControl;
	}
	/// <summary>
	/// Stores offsets without touching the projection; the next SetVanishingPoint call applies
	/// them, and automatic tracking may move them again.
	/// </summary>
	public void setOffset(float arg1, float arg2)
	{
		this.currentXOffset = arg1;
		this.currentYOffset = arg2;
	}
}
