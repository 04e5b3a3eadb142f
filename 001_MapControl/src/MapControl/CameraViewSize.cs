using UnityEngine;
namespace MapControl
{
	/// <summary>
	/// What the map camera sees: its zoom against the size it started with, and where it may stand
	/// so the view stays inside the map rectangle (world x/z).
	/// </summary>
	public class CameraViewSize
	{
		public Camera Camera { get; private set; }

		private float startOrthographicSize;

		/// <summary>
		/// Current orthographicSize over the starting one: 2 when zoomed out to twice the view.
		/// </summary>
		public float cameraOrtSizePrec
		{
			get
			{
				return Camera.orthographicSize / startOrthographicSize;
			}
		}

		public CameraViewSize(Camera camera)
		{
			Camera = camera;
			startOrthographicSize = camera.orthographicSize;
		}

		/// <summary>
		/// Keeps pos.x and pos.z so the visible half width (orthographicSize * aspect) and half height
		/// (orthographicSize) stay inside the map bounds; a map smaller than the view centres the
		/// camera on it. pos.y is kept.
		/// </summary>
		public Vector3 Clamp(MapCameraController mc, Vector3 pos)
		{
			float halfHeight = Camera.orthographicSize;
			float halfWidth = halfHeight * Camera.aspect;
			pos.x = ClampAxis(pos.x, mc.MapXMin + halfWidth, mc.MapXMax - halfWidth);
			pos.z = ClampAxis(pos.z, mc.MapYMin + halfHeight, mc.MapYMax - halfHeight);
			return pos;
		}

		private float ClampAxis(float value, float min, float max)
		{
			if (min > max)
			{
				return (min + max) * 0.5f;
			}
			return Mathf.Clamp(value, min, max);
		}
	}
}
