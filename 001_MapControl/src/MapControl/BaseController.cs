using UnityEngine;
using UnityEngine.EventSystems;
namespace MapControl
{
	/// <summary>
	/// Base of the map camera gestures. A plain BaseController is the idle state: it has not ended
	/// and lets any new gesture replace it.
	/// </summary>
	public class BaseController
	{
		protected Camera camera;
		protected MapCameraController mc;

		public bool IsEnd { get; protected set; }
		public bool IsCanEnd { get; protected set; }

		public BaseController(Camera camera, MapCameraController mc)
		{
			this.camera = camera;
			this.mc = mc;
			IsEnd = false;
			IsCanEnd = true;
		}

		public virtual void Update()
		{
		}

		/// <summary>
		/// Screen point to the map ground (world XZ plane, y = 0) seen by the orthographic camera
		/// looking straight down: the screen centre is under the camera, and one pixel is
		/// 2 * orthographicSize / Screen.height world units.
		/// </summary>
		protected Vector3 GetWorldPos(Vector3 screenPos)
		{
			float unit = 2f * camera.orthographicSize / Screen.height;
			Vector3 c = camera.transform.position;
			return new Vector3(c.x + (screenPos.x - Screen.width * 0.5f) * unit, 0f, c.z + (screenPos.y - Screen.height * 0.5f) * unit);
		}

		/// <summary>
		/// True while the mouse or a touch is over UI.
		/// </summary>
		protected bool IsTouchUI()
		{
			if (EventSystem.current == null)
			{
				return false;
			}
			if (Input.touchCount > 0)
			{
				return EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
			}
			return EventSystem.current.IsPointerOverGameObject();
		}
	}
}
