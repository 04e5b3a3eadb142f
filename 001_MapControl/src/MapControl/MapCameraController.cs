using UnityEngine; 
using System;
namespace MapControl
{
	/// <summary>
	/// Map camera controller.
	/// </summary>
	public class MapCameraController : MonoBehaviour
	{
		/// <summary>
		/// The move max inertia speed.
		/// </summary>
		public float Move_MaxInertiaSpeed = 30;
		/// <summary>
		/// The move inertia force.
		/// </summary>
		public float Move_InertiaForce = 30;
		/// <summary>
		/// The move deceleration.
		/// </summary>
		public float Move_Deceleration = 5;

		/// <summary>
		/// The scale mul.
		/// </summary>
		public float Scale_Mul = 1;
		/// <summary>
		/// The scale minimum size.
		/// </summary>
		public float Scale_MinSize = 3;
		/// <summary>
		/// The scale max size.
		/// </summary>
		public float Scale_MaxSize = 12;
		/// <summary>
		/// Gets or sets the map x minimum.
		/// </summary>
		/// <value>The map x minimum.</value>
		public float MapXMin { get; private set; }
		/// <summary>
		/// Gets or sets the map x max.
		/// </summary>
		/// <value>The map x max.</value>
		public float MapXMax { get; private set; }
		/// <summary>
		/// Gets or sets the map y minimum.
		/// </summary>
		/// <value>The map y minimum.</value>
		public float MapYMin { get; private set; }
		/// <summary>
		/// Gets or sets the map y max.
		/// </summary>
		/// <value>The map y max.</value>
		public float MapYMax { get; private set; }
		/// <summary>
		/// The map rect.
		/// </summary>
		public Rect MapRect;
		/// <summary>
		/// Gets or sets the size of the camera view.
		/// </summary>
		/// <value>The size of the camera view.</value>
		public CameraViewSize CameraViewSize { get; private set; }
		/// <summary>
		/// The player controller.
		/// </summary>
		BaseController playerController;
		/// <summary>
		/// Gets the camera position.
		/// </summary>
		/// <value>The camera position.</value>
		public Vector3 CameraPos
		{
			get
			{
				return CameraViewSize.Camera.transform.position;
			}
		}
		/// <summary>
		/// The on move event.
		/// </summary>
		public NoParameterDel OnMoveEvent;
		/// <summary>
		/// The touch mark1.
		/// </summary>
		public GameObject touchMark1;
		/// <summary>
		/// The touch mark2.
		/// </summary>
		public GameObject touchMark2;
		/// <summary>
		/// Init the specified cameraViewSize.
		/// </summary>
		/// <param name="cameraViewSize">Camera view size.</param>
		public void Init(CameraViewSize cameraViewSize)
		{
			CameraViewSize = cameraViewSize;
			// MapRect is treated as centred on its position, so the bounds span half the width and
			// height either side; a rect at (0,0) with width 40 gives MapXMin -20 and MapXMax 20.
			MapXMin = MapRect.position.x - MapRect.width * 0.5f;
			MapXMax = MapRect.position.x + MapRect.width * 0.5f;
			MapYMin = MapRect.position.y - MapRect.height * 0.5f;
			MapYMax = MapRect.position.y + MapRect.height * 0.5f;
			if (touchMark1 != null)
			{
				touchMark1.SetActive(false);
			}
			if (touchMark2 != null)
			{
				touchMark2.SetActive(false);
			}
			// A plain BaseController is created so the update loop always has a controller to
			// query before any input arrives.
			playerController = new BaseController(CameraViewSize.Camera, this);
		}
		/// <summary>
		/// Checks if is active.
		/// </summary>
		public bool IsActive = true;
		/// <summary>
		/// The force move to.
		/// </summary>
		ForceMoveTo forceMoveTo;
		/// <summary>
		/// Mains the UpDate.
		/// </summary>
		public void MCCUpdate()
		{
			if (!IsActive)
			{
				return;
			}
			// While a forced move is running, all player input and the active controller are
			// skipped until its completion callback clears forceMoveTo.
			if (forceMoveTo != null)
			{
				forceMoveTo.Update();
				return;
			}
			if (Application.isMobilePlatform)
				MobileInputUpdate();
			else
				PCInputUpdate();
			// Move events and touch mark rescaling happen only while a controller is still
			// running, not after it has ended.
			if (!playerController.IsEnd)
			{
				playerController.Update();
				if (OnMoveEvent != null)
				{
					OnMoveEvent();
				}
				// Touch marks are scaled by cameraOrtSizePrec so they keep a steady on-screen size
				// as the zoom changes.
				Vector3 tmpS = Vector3.one * CameraViewSize.cameraOrtSizePrec;
				if(touchMark1 != null && touchMark1.activeSelf)
					touchMark1.transform.localScale = tmpS;
				if(touchMark2 != null && touchMark2.activeSelf)
					touchMark2.transform.localScale = tmpS;
			}
		}
		/// <summary>
		/// Forces the move to.
		/// </summary>
		/// <param name="wpos">Wpos.</param>
		public void ForceMoveTo(Vector3 wpos, NoParameterDel onMoveOver = null)
		{
			forceMoveTo = new ForceMoveTo(CameraViewSize.Camera.gameObject, wpos, () => 
			{
				// forceMoveTo is cleared before onMoveOver runs, so the callback can start another
				// forced move without that move being lost.
				forceMoveTo = null;
				if (onMoveOver != null)
				{
					onMoveOver();
				}
			});
		}
		/// <summary>
		/// Sets the camera position.
		/// </summary>
		/// <param name="wpos">Wpos.</param>
		public void SetCameraPos(Vector3 wpos)
		{
			// Only x and z are taken from wpos; the camera keeps its current height.
			CameraViewSize.Camera.transform.position = new Vector3(wpos.x, CameraViewSize.Camera.transform.position.y, wpos.z);
		}
		/// <summary>
		/// PCs the input UpDate.
		/// </summary>
		void PCInputUpdate()
		{
			// A new gesture can replace the current controller only once that controller allows
			// it.
			if (!playerController.IsCanEnd)
			{
				return;
			}
			if (Input.GetKey(KeyCode.LeftAlt))
			{
				if (Input.GetMouseButtonDown(0))
				{
					playerController = new ScaleController(CameraViewSize.Camera, this);
				}
			}
			else
			{
				if (Input.GetMouseButtonDown(0))
				{
					playerController = new MoveController(CameraViewSize.Camera, this);
				}
			}
		}
		/// <summary>
		/// Mobiles the input UpDate.
		/// </summary>
		void MobileInputUpdate()
		{
			if (!playerController.IsCanEnd)
			{
				return;
			}
			// A second finger starts zooming only when no zoom is already running, so an ongoing
			// pinch is not restarted every frame.
			if (!(playerController is ScaleController) || playerController.IsEnd)
			{
				if (Input.touchCount == 2)
				{
					playerController = new ScaleController(CameraViewSize.Camera, this);
				}
			}
			// A fresh single touch always starts a pan, even if a zoom controller was just created
			// in this frame.
			if (Input.touchCount == 1)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Began)
				{
					playerController = new MoveController(CameraViewSize.Camera, this);
				}
			}
		}
		bool isShow;
		string android_Memory = string.Empty;
		
		void OnGUI()
		{
			if (!InspectorField.Values.IsInTestMode)
			{
				return;
			}
			GUIStyle buttonStyle = new GUIStyle("button");
			buttonStyle.fontSize = 20;
			GUIStyle textStyle = new GUIStyle(GUI.skin.textField);
			textStyle.fontSize = 18;
			
			if (GUI.Button(new Rect(0f, 66f, 150f, 40f), "Show Memory", buttonStyle))
			{
				if (Application.platform == RuntimePlatform.Android)
				{
					float tmpF = 0;
					using(AndroidJavaClass js = new AndroidJavaClass("com.solvarel.memorychecker.Main"))
					{
						// The Java call returns a long, which is widened to float here; the result
						// is shown both as KB and divided by 1024 as MB.
						tmpF = js.CallStatic<long>("getUsedMemorySize");
					}
					android_Memory = "\n\n " + tmpF + "KB  " + tmpF / 1024 + "MB";
				}  
				// On other platforms the button only toggles the panel, and the Android line stays
				// empty.
				isShow = !isShow;
			}
			if (!isShow)
			{
				return ;
			}
			// The 0.000001 factor converts bytes to decimal megabytes.
			string str = "Total MemoryUsage : " + UnityEngine.Profiling.Profiler.GetTotalReservedMemory() * 0.000001f;
			str += "Mb \nMemoryUsage:" + UnityEngine.Profiling.Profiler.GetTotalAllocatedMemory() * 0.000001f;
			str += "Mb \nReservedUnused:" + UnityEngine.Profiling.Profiler.GetTotalUnusedReservedMemory() * 0.000001f;;
			str += "Mb \nAllocatedHeap:" + UnityEngine.Profiling.Profiler.GetMonoHeapSize() * 0.000001f;
			str += "Mb \nUsedHeap:" + UnityEngine.Profiling.Profiler.GetMonoUsedSize() * 0.000001f + "Mb";
			str += android_Memory;
			GUI.Label(new Rect(10, 205, Screen.width - 300, 350), str, textStyle);
			GUI.Label(new Rect(10, 170, Screen.width - 300, 40), "MemoryStatus:", textStyle);
		}
	}
}
