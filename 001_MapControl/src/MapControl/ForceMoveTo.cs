using UnityEngine;
namespace MapControl
{
	/// <summary>
	/// A scripted camera move: glides the camera to the target's x/z (keeping its own height) over
	/// MoveTime seconds, easing in and out, then calls onOver once.
	/// </summary>
	public class ForceMoveTo
	{
		private const float MoveTime = 0.8f;

		private GameObject cameraObj;
		private Vector3 startPos;
		private Vector3 targetPos;
		private NoParameterDel onOver;
		private float time;

		public ForceMoveTo(GameObject cameraObj, Vector3 targetWorldPos, NoParameterDel onOver)
		{
			this.cameraObj = cameraObj;
			this.onOver = onOver;
			startPos = cameraObj.transform.position;
			targetPos = new Vector3(targetWorldPos.x, startPos.y, targetWorldPos.z);
		}

		public void Update()
		{
			if (onOver == null)
			{
				return;
			}
			time += Time.deltaTime;
			float t = Mathf.Clamp01(time / MoveTime);
			cameraObj.transform.position = Vector3.Lerp(startPos, targetPos, t * t * (3f - 2f * t));
			if (t >= 1f)
			{
				NoParameterDel over = onOver;
				onOver = null;
				over();
			}
		}
	}
}
