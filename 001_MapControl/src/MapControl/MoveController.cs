using UnityEngine;
namespace MapControl
{
	/// <summary>
	/// Move controller.
	/// </summary>
	public class MoveController : BaseController
	{
		/// <summary>
		/// The last finger position.
		/// </summary>
		Vector3 lastFingerPos;
		/// <summary>
		/// The last move dir and speed.
		/// </summary>
		Vector3 lastMoveDirAndSpeed;
		/// <summary>
		/// The inertia speed.
		/// </summary>
		float inertiaSpeed; 
		/// <summary>
		/// The is in inertia moving.
		/// </summary>
		bool IsInInertiaMoving;
		/// <summary>
		/// Initializes a new instance of the <see cref="MapControl.MoveController"/> class.
		/// </summary>
		/// <param name="_camera">Camera.</param>
		/// <param name="mapController">Map controller.</param>
		public MoveController(Camera _camera , MapCameraController mapController) : base(_camera, mapController)
		{
			// On mobile the constructor reads touch 0, so it must only be called while at least
			// one touch exists.
			if(Application.isMobilePlatform)
				lastFingerPos = Input.GetTouch(0).position;
			else
				lastFingerPos = Input.mousePosition;
			// The drag target starts from the camera's current position so the first frame does
			// not jump.
			target = _camera.transform.position;
			if (mc.touchMark1 != null)
			{
				mc.touchMark1.SetActive(true);
				mc.touchMark1.transform.position = GetWorldPos(lastFingerPos);
			}
			if (mc.touchMark2 != null)
			{
				mc.touchMark2.SetActive(false);
			}
			IsCanEnd = true;
		}

		Vector3 target = Vector3.zero;
		/// <summary>
		/// The finger position used for panning is eased toward the real pointer by this fraction
		/// each frame, smoothing jitter.
		/// </summary>
		float lerp = 0.4f;	//MoveView时，采用差值滑动，以前是直接滑动的，容易晃动。
		
		/// <summary>
		/// Update this instance.
		/// </summary>
		public override void Update ()
		{
		if(Application.isMobilePlatform)
			MobileInputUpdate();
		else
			PCInputUpdate();
		}
		/// <summary>
		/// Inertias the moving UpDate.
		/// </summary>
		void InertiaMovingUpdate()
		{
			if (inertiaSpeed > 0)
			{
				// Inertia keeps moving the camera along the last drag step, scaled by the
				// remaining speed and frame time.
				Vector3 newPos = camera.transform.position - lastMoveDirAndSpeed * (inertiaSpeed * Time.deltaTime);
				inertiaSpeed -= mc.Move_Deceleration * Time.deltaTime;
				camera.transform.position = mc.CameraViewSize.Clamp(mc, newPos);
			}
			else
			{
				// The controller ends once inertia speed reaches zero or below; a release with no
				// movement ends on the next update.
				IsEnd = true;
			}
		}
		/// <summary>
		/// PCs the input UpDate.
		/// </summary>
		void PCInputUpdate()
		{
			if (IsInInertiaMoving)
			{
				InertiaMovingUpdate();
				return;
			}
			// Touching UI counts as a release, so a drag that reaches a UI element stops and goes
			// into inertia.
			if (Input.GetMouseButtonUp(0) || IsTouchUI())
			{
				OnMouseUp();
				return;
			}

			Vector3 currentMousePos = GetWorldPos(Input.mousePosition);
			if (mc.touchMark1 != null)
			{
				mc.touchMark1.transform.position = currentMousePos;
			}
			Vector3 lastPos = GetWorldPos(lastFingerPos);
			// The direction comes from the real pointer, while the step length comes from the
			// eased position, so the drag eases but still points where the pointer went.
			Vector3 dir = (currentMousePos - lastPos).normalized;

			lastFingerPos = Vector3.Lerp(lastFingerPos, Input.mousePosition, lerp);
			Vector3 currentPos = GetWorldPos(lastFingerPos);
			float speed = Vector3.Distance(lastPos, currentPos);
			lastMoveDirAndSpeed = dir * speed;
			// Subtracting the step moves the camera against the drag, so the map follows the
			// finger.
			target -= lastMoveDirAndSpeed;

			// The unclamped target keeps building up, so dragging back from an edge has to undo
			// any distance pushed past the bound first.
			camera.transform.position = mc.CameraViewSize.Clamp(mc, target);
		}
		/// <summary>
		/// Mobiles the input UpDate.
		/// </summary>
		void MobileInputUpdate()
		{
			if (IsInInertiaMoving)
			{
				InertiaMovingUpdate();
				return;
			}
			if (Input.touchCount == 0 || IsTouchUI())
			{
				OnMouseUp();
				return;
			}
			Touch mouse = Input.GetTouch(0);
			Vector3 currentMousePos = GetWorldPos(mouse.position);
			if (mc.touchMark1 != null)
			{
				mc.touchMark1.transform.position = currentMousePos;
			}

			Vector3 lastPos = GetWorldPos(lastFingerPos);
			Vector3 dir = (currentMousePos - lastPos).normalized;

			lastFingerPos = Vector3.Lerp(lastFingerPos, mouse.position, lerp);
			Vector3 currentPos = GetWorldPos(lastFingerPos);
			float speed = Vector3.Distance(lastPos, currentPos);
			lastMoveDirAndSpeed = dir * speed;

		target -= lastMoveDirAndSpeed;
		camera.transform.position = mc.CameraViewSize.Clamp(mc, target);
		}
		/// <summary>
		/// Raises the mouse up event.
		/// </summary>
		void OnMouseUp()
		{
			IsInInertiaMoving = true;
			// Speed grows with the square of the last step's length; a step of 0.5 with force 30
			// gives 7.5, and the result is capped at Move_MaxInertiaSpeed.
			inertiaSpeed = mc.Move_InertiaForce * lastMoveDirAndSpeed.sqrMagnitude;
			if (inertiaSpeed > mc.Move_MaxInertiaSpeed)
			{
				inertiaSpeed = mc.Move_MaxInertiaSpeed;
			}
			if (mc.touchMark1 != null)
			{
				mc.touchMark1.SetActive(false);
			}
		}
		/// <summary>
		/// Determines whether this instance is in map rect the specified newPos.
		/// </summary>
		/// <param name="newPos">New position.</param>
		bool IsInMapRect(Vector3 newPos)
		{
			return THelper.IsContains(mc.MapRect, new Vector2(newPos.x, newPos.y));
		}
	}
}
