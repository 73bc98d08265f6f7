/*
 * Positions and orbits a camera in local space around the player's AttackCheckCollider child.
 * RegisterForPlayerInitEvent must run before the player init event fires. OnPlayerInit then caches
 * the target and the offsets. In online games it ends the intro after 0.25 s; offline, it starts a
 * glide from startingLocalPos. Each LateUpdate advances that glide, then handles drag orbiting in
 * the back or top state and eases back to that state's pose after release. SwitchCamera enters the
 * rotating state, which ChangeCameraAngles settles into the other of back and top.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using SWS;
using ExitGames.Client.Photon;

public class KTCamera : MonoBehaviour
{
	public float speed = 0.0f;
	public bool changeZPos = false;
	public bool isRotationInverted = false;
	public Vector3 startingLocalPos = Vector3.zero;
	public Vector3 startingLocalAngles = Vector3.zero;
	public Vector3 targetPos = Vector3.zero;
	public Vector3 targetRotation = Vector3.zero;
	public Vector3 topTargetPos = Vector3.zero;
	public Vector3 topTargetRotation = Vector3.zero;
	public Transform targetTransform = null;

	/// <summary>
	/// Set by any orbit; cleared once RevertCamera brings the position within 0.05 units.
	/// </summary>
	bool shouldRevert = false;
	/// <summary>
	/// True only during the offline intro glide, and it blocks live rotation meanwhile.
	/// </summary>
	[HideInInspector]
	public bool startingRotation = false;
	bool isIndependent = false;
	bool shouldChangeZPos = false;
	Constants.CameraState state = Constants.CameraState.kCameraBack;
	/// <summary>
	/// While state is kCameraRotating, this holds the pose being moved toward.
	/// </summary>
	Constants.CameraState targetState = Constants.CameraState.kCameraBack;
	Transform ragdoll = null;

	Vector3 posDiff = Vector3.zero;
	Vector3 angleDiff = Vector3.zero;

	Vector3 rPosDiff = Vector3.zero;

	Transform myTransform = null;

	public Action onCameraRotationComplete = null;
	MouseOrbitImproved mouseOrbit = null;

	Transform target = null;

	/// <summary>
	/// Unsubscribes itself, so it runs once per registration; until it runs, target stays null and
	/// LateUpdate returns at once.
	/// </summary>
	void OnPlayerInit(bool isOnlineGame)
	{
		GameController.SharedController().onInitPlayer -= OnPlayerInit;
		myTransform = transform;

		target = GameController.SharedController().player.transform.Find("AttackCheckCollider");
		mouseOrbit = GetComponent<MouseOrbitImproved>();

		SetUpDiffs();
		SetMinMaxPositions();

		// Online skips the glide by snapping to the back pose after 0.25 s; offline starts from
		// the starting pose and glides in through GetToRotate.
		if (isOnlineGame)
		{

			Invoke("DisableStartingRotation", 0.25f);
		}
		else
		{
			myTransform.localPosition = startingLocalPos;
			myTransform.localEulerAngles = startingLocalAngles;

			state = Constants.CameraState.kCameraStarting;
			startingRotation = true;
		}
	}

	void OnDestroy()
	{
		onCameraRotationComplete = null;
	}

	/// <summary>
	/// Componentwise local differences, e.g. camera (0,5,-10) minus target (0,1,0) gives (0,4,-10);
	/// the angles are not wrapped, so 350 minus 10 gives 340.
	/// </summary>
	void SetUpDiffs()
	{
		posDiff = new Vector3(myTransform.localPosition.x - target.localPosition.x, myTransform.localPosition.y - target.localPosition.y, myTransform.localPosition.z - target.localPosition.z);
		angleDiff = new Vector3(myTransform.localEulerAngles.x - target.localEulerAngles.x, myTransform.localEulerAngles.y - target.localEulerAngles.y, myTransform.localEulerAngles.z - target.localEulerAngles.z);
	}

	/// <summary>
	/// Ends the intro: snaps to the back pose, refreshes the offsets, then calls
	/// onCameraRotationComplete if it is set.
	/// </summary>
	void DisableStartingRotation()
	{
		SetNormalValues();
		SetUpDiffs();
		SetMinMaxPositions();

		if (onCameraRotationComplete != null)
		{
			onCameraRotationComplete();
		}
	}

	/// <summary>
	/// When SharedController() is falsy, nothing subscribes and the camera never initializes.
	/// </summary>
	public void RegisterForPlayerInitEvent()
	{
		if (GameController.SharedController())
		{
			GameController.SharedController().onInitPlayer += OnPlayerInit;
		}
	}

	/// <summary>
	/// Expects CameraLookAt on this object; when it is enabled, the spline path is hidden and the
	/// look-at turned off before the back pose is applied.
	/// </summary>
	public void SetNormalValues(bool stopSplineMove = false)
	{
		if (GetComponent<CameraLookAt>().enabled)
		{
			GetComponent<splineMove>().pathContainer.gameObject.SetActive(false);
			GetComponent<CameraLookAt>().enabled = false;
		}

		if (stopSplineMove)
		{
			GetComponent<splineMove>().Stop();
		}

		// Reassigned here because this can run before OnPlayerInit has cached it.
		myTransform = transform;
		myTransform.localEulerAngles = targetRotation;
		myTransform.localPosition = targetPos;
		startingRotation = false;

		state = Constants.CameraState.kCameraBack;
	}

	void LateUpdate()
	{
		if (target == null) { return; }
		if (!GetToRotate())
		{
			if (state == Constants.CameraState.kCameraBack || state == Constants.CameraState.kCameraTop)
				CheckForLiveRotation();
		}

		if (state == Constants.CameraState.kCameraRotating)
		{
			ChangeCameraAngles();
		}
	}

	/// <summary>
	/// Moves the position toward targetPos; rotation starts easing only within 25 units, and under
	/// 0.1 units the intro ends. Every branch returns false.
	/// </summary>
	bool GetToRotate()
	{
		bool val = false;
		if (startingRotation)
		{
			myTransform.localPosition = Vector3.Slerp(myTransform.localPosition, targetPos, Time.deltaTime * 1f);
			var distance = Vector3.Distance(targetPos, myTransform.localPosition);
			if (distance <= 25f)
			{
				myTransform.localRotation = Quaternion.Lerp(myTransform.localRotation, Quaternion.Euler(targetRotation), Time.deltaTime * 1f);

				if (distance < 0.1f)

				{
					DisableStartingRotation();
					val = false;
				}
				else
				{
					val = false;
				}
			}
			else
			{
				val = false;
			}
		}
		return val;
	}

	/// <summary>
	/// Orbits about world down by a fixed 2.5 degrees per call on Android and iPhone, and 1 degree
	/// elsewhere.
	/// </summary>
	void CheckForPreDefinedRotation()
	{
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			myTransform.RotateAround(target.position, Vector3.down, 2.5f);
		}
		else
		{
			myTransform.RotateAround(target.position, Vector3.down, 1f);
		}
	}

	/// <summary>
	/// On desktop, a left-button drag orbits the camera; on mobile, one moving touch does. When
	/// that input stops, a displaced camera eases back, but only while GameController is not using
	/// its controls.
	/// </summary>
	void CheckForLiveRotation()
	{
		if (startingRotation)
		{
			return;
		}

		if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
		{
			if (Input.GetMouseButton(0) && !GameController.SharedController().UsingControls)
			{
				RotateCamera(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"), false);
			}
			else if (posDiff != Vector3.zero && !GameController.SharedController().UsingControls && shouldRevert)
			{
				RevertCamera();
			}
		}
		else
		{
			if (!GameController.SharedController().UsingControls && Input.touchCount == 1)
			{
				Touch touch1 = Input.GetTouch(0);
				if (touch1.phase == TouchPhase.Moved)
				{
					// A touch delta in pixels, scaled down: a 20 pixel drag becomes 2, then speed
					// multiplies it in RotateCamera.
					RotateCamera(touch1.deltaPosition.x * 0.1f, touch1.deltaPosition.y * 0.1f, true);
				}
			}
			else if (posDiff != Vector3.zero && !GameController.SharedController().UsingControls && shouldRevert)
			{
				RevertCamera();
			}
		}
	}

	/// <summary>
	/// Holds the world offset captured by SetupForRagdoll and keeps facing the ragdoll.
	/// </summary>
	void CheckForRagdollMovement()
	{
		if (isIndependent)
		{
			Vector3 newPos = new Vector3(ragdoll.position.x + rPosDiff.x, ragdoll.position.y + rPosDiff.y, ragdoll.position.z + rPosDiff.z);
			myTransform.position = newPos;
			myTransform.LookAt(ragdoll.position);
		}
	}

	/// <summary>
	/// Reparents the camera to the player's parent and lifts the pivot one level, then recomputes
	/// offsets against the new target.
	/// </summary>
	void DeAttachCamera()
	{
		myTransform.parent = GameController.SharedController().player.transform.parent;
		target = target.parent;
		SetUpDiffs();
	}

	/// <summary>
	/// Orbits about a world vertical axis by xVal*speed degrees, e.g. 2*3 gives 6. Touch and mouse
	/// default to opposite directions, and isRotationInverted swaps both.
	/// </summary>
	void RotateCamera(float xVal, float yVal, bool touch)
	{
		if (!GameController.SharedController().CanInteract || !GameController.SharedController().HasGameStarted)
		{
			return;
		}

		if (!shouldRevert)
		{
			SetMinMaxPositions();
		}

		Vector3 dir = Vector3.zero;
		Vector3 xDir = Vector3.zero;
		Vector3 rotAround = target.position;

		if (touch)
		{
			dir = Vector3.down;
			xDir = Vector3.left;

			if (isRotationInverted)
			{
				dir = Vector3.up;
				xDir = Vector3.right;
			}
		}
		else
		{
			dir = Vector3.up;
			xDir = Vector3.right;

			if (isRotationInverted)
			{
				dir = Vector3.down;
				xDir = Vector3.left;
			}
		}

		// The pivot becomes targetTransform, which must then be assigned.
		if (changeZPos)
		{
			rotAround = targetTransform.position;
		}

		myTransform.RotateAround(rotAround, dir, xVal * speed);
		shouldRevert = true;
	}

	/// <summary>
	/// Unwraps a single turn only: -400 becomes -40, but 800 becomes 440 and is then clamped to
	/// max.
	/// </summary>
	float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360)
			angle += 360;
		if (angle > 360)
			angle -= 360;
		return Mathf.Clamp(angle, min, max);
	}

	/// <summary>
	/// Eases toward the current state's pose; only the position distance decides when the revert is
	/// finished.
	/// </summary>
	void RevertCamera()
	{
		Vector3 pos = state == Constants.CameraState.kCameraTop ? topTargetPos : targetPos;
		myTransform.localPosition = Vector3.Lerp(myTransform.localPosition, pos, Time.deltaTime * 3.0f);
		Vector3 rot = state == Constants.CameraState.kCameraTop ? topTargetRotation : targetRotation;
		myTransform.localRotation = Quaternion.Slerp(myTransform.localRotation, Quaternion.Euler(rot), Time.deltaTime * 3.0f);

		var distance = Vector3.Distance(myTransform.localPosition, pos);
		if (distance < 0.05f)
		{
			shouldRevert = false;
		}
	}

	void SetMinMaxPositions()
	{

	}

	/// <summary>
	/// Snaps exactly onto the pose once within 0.1 units, then adopts targetState and refreshes the
	/// offsets.
	/// </summary>
	void ChangeCameraAngles()
	{
		Vector3 tmpPos = Vector3.zero;
		Vector3 tmpRotation = Vector3.zero;

		if (targetState == Constants.CameraState.kCameraBack)
		{
			tmpPos = targetPos;
			tmpRotation = targetRotation;
		}
		else if (targetState == Constants.CameraState.kCameraTop)
		{
			tmpPos = topTargetPos;
			tmpRotation = topTargetRotation;
		}

		myTransform.localPosition = Vector3.Lerp(myTransform.localPosition, tmpPos, Time.deltaTime * 2f);
		myTransform.localRotation = Quaternion.Lerp(myTransform.localRotation, Quaternion.Euler(tmpRotation), Time.deltaTime * 2f);

		var distance = Vector3.Distance(myTransform.localPosition, tmpPos);
		if (distance <= 0.1f)
		{
			state = targetState;
			myTransform.localPosition = tmpPos;
			myTransform.localEulerAngles = tmpRotation;
			SetUpDiffs();
			SetMinMaxPositions();
		}
	}

	/// <summary>
	/// Acts only from a settled back or top state, so a transition cannot be reversed partway.
	/// </summary>
	public void SwitchCamera()
	{
		if (state == Constants.CameraState.kCameraBack)
		{
			state = Constants.CameraState.kCameraRotating;
			targetState = Constants.CameraState.kCameraTop;
		}
		else if (state == Constants.CameraState.kCameraTop)
		{
			state = Constants.CameraState.kCameraRotating;
			targetState = Constants.CameraState.kCameraBack;
		}
	}

	/// <summary>
	/// Snaps straight to the back pose without calling onCameraRotationComplete.
	/// </summary>
	public void ResetCamera()
	{
		myTransform.localPosition = targetPos;
		myTransform.localEulerAngles = targetRotation;
		SetUpDiffs();
		SetMinMaxPositions();
		state = Constants.CameraState.kCameraBack;
	}

	/// <summary>
	/// rPosDiff is a world-space offset, unlike the local posDiff.
	/// </summary>
	public void SetupForRagdoll(Transform trg)
	{
		ragdoll = trg;
		rPosDiff = new Vector3(transform.position.x - trg.position.x, transform.position.y - trg.position.y, transform.position.z - trg.position.z);
		isIndependent = true;
	}

	public void RotateEndCamera()
	{

	}
}
