/*
 * Pinch zoom for the map camera. Each frame it turns the change in distance between two points
 * into a change of the camera's orthographic size, clamped to the map controller's limits. On
 * mobile the points are the first two touches. On desktop the first point is the mouse position
 * when the controller was built, and the second is set by clicking with Left Alt held. Two marker
 * objects, when assigned, follow the points and are hidden when the gesture ends, which also sets
 * IsEnd and IsCanEnd.
 */
using UnityEngine;

namespace MapControl
{
	public class ScaleController : BaseController
	{
		/// <summary>
		/// 二本指位置目印用
		/// </summary>
		private Vector3 firstFingerPos;
		/// <summary>
		/// Stays zero on desktop until the first Alt-click, so dragging before that click changes
		/// nothing.
		/// </summary>
		private Vector3 secondFingerPos = Vector3.zero;

		private float fingerStartDis;
		private float lastFingerDis;
		
		private Plane plane = new Plane(new Vector3 (0, 0, -1), Vector3.zero);


		/// <summary>
		/// On mobile it reads touches 0 and 1, so two touches must be down when it is built.
		/// touchMark2 copies touchMark1's position, so it relies on touchMark1 being assigned.
		/// </summary>
		public ScaleController(Camera _camera,MapCameraController mapController):base(_camera,mapController)
		{
			if (Application.isMobilePlatform)
			{
				//mobile platform
				firstFingerPos = Input.GetTouch (0).position;
				lastFingerDis = Vector3.Distance (Input.GetTouch (0).position, Input.GetTouch (1).position);
			}
			else
			{
				firstFingerPos = Input.mousePosition;
			}


			if (null != mc.touchMark1)
			{
				mc.touchMark1.SetActive (true);
				mc.touchMark1.transform.position = GetWorldPos(Input.mousePosition);

			}
			if (null != mc.touchMark2)
			{
				mc.touchMark2.SetActive (true);
				mc.touchMark2.transform.position = mc.touchMark1.transform.position;
			}
			IsCanEnd = false;
		}

		public override void Update ()
		{
			if (Application.isMobilePlatform)
			{
				MobileInputUpdate ();
			}
			else
			{
				PCInputUpdate ();
			}
		}

		private void PCInputUpdate()
		{
			// Releasing Left Alt, or pointing at UI, ends the gesture at once.
			if (Input.GetKey(KeyCode.LeftAlt) && !IsTouchUI())
			{
				if (Input.GetMouseButtonDown(0))
				{
					secondFingerPos = Input.mousePosition;
					fingerStartDis = Vector3.Distance(firstFingerPos, secondFingerPos);
					lastFingerDis = fingerStartDis;

					if (null != mc.touchMark2)
					{
						mc.touchMark2.transform.position = GetWorldPos(secondFingerPos);
					}
				}
				else if (Input.GetMouseButton(0) && secondFingerPos != Vector3.zero)
				{
					secondFingerPos = Input.mousePosition;
					float fingerCurDis = Vector3.Distance(firstFingerPos, secondFingerPos);
					// Here moving the points apart shrinks orthographicSize, which zooms in; this
					// is the same sign as mobile.
					float lenghMul = lastFingerDis - fingerCurDis;
					lastFingerDis = fingerCurDis;

					camera.orthographicSize = Mathf.Clamp (camera.orthographicSize + lenghMul * mc.Scale_Mul, mc.Scale_MinSize, mc.Scale_MaxSize);

					if (null != mc.touchMark2)
					{
						mc.touchMark2.transform.position = GetWorldPos(secondFingerPos);
					}
				}
			}
			else
			{
				OnMouseUp();
			}
		}

		private void MobileInputUpdate()
		{
			if (Input.touchCount >= 2 && !IsTouchUI())
			{
				Touch finger0 = Input.GetTouch(0);
				Touch finger1 = Input.GetTouch(1);

				firstFingerPos = finger0.position;
				secondFingerPos = finger1.position;

				if (null != mc.touchMark1)
				{
					mc.touchMark1.transform.position = GetWorldPos(firstFingerPos);
				}
				if (null != mc.touchMark2)
				{
					mc.touchMark2.transform.position = GetWorldPos(secondFingerPos);
				}

				float fingerCurDis = Vector3.Distance (firstFingerPos, secondFingerPos);
				// Points moving apart grow the distance, so the difference is negative and
				// orthographicSize shrinks. For example, last 100, now 120 and Scale_Mul 0.01 give
				// -0.2.
				float lenghMul = lastFingerDis - fingerCurDis;
				lastFingerDis = fingerCurDis;
				
				camera.orthographicSize = Mathf.Clamp (camera.orthographicSize + lenghMul * mc.Scale_Mul, mc.Scale_MinSize, mc.Scale_MaxSize);

			}
			else
			{
				OnMouseUp();
			}
		}

		/// <summary>
		/// Runs on the first frame the gesture is no longer held, so the controller ends right
		/// there rather than waiting for a button release.
		/// </summary>
		private void OnMouseUp()
		{
			if (null != mc.touchMark1)
			{
				mc.touchMark1.SetActive (false);
			}
			if (null != mc.touchMark2)
			{
				mc.touchMark2.SetActive (false);
			}

			IsCanEnd = true;
			IsEnd = true;
		}
	}
}
