/*
 * Singleton component that listens for ticket machine data signals, finds or creates the ticket
 * machine, shows it with that data, and broadcasts the ticket total. Create builds the manager
 * together with its own screen-space camera canvas. Awake registers the signal listener and claims
 * the static instance, and OnDestroy undoes both. Subclasses share the instance field, the stored
 * data, and the instantiate and finish steps.
 */
using CYDAVIK.Core.V1.TicketMachine;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UI.V1;

public class TicketMachineManager : UnityEngine.MonoBehaviour
{
	protected static TicketMachineManager m_instance;
	protected static string GAMEOBJECT_NAME = "TicketMachineManager";
	protected static string TICKETMAHINE_CANVAS_NAME = "TMCanvas";
	protected TicketMachineData m_tmData;

	[UnityEngine.SerializeField]
	private TicketMachineSettings m_tmSettings = new TicketMachineSettings
	{
		isBlockingWindow = true,
		sortingOrder = 2,
		overrideSorting = false,
	};

	public UnityEngine.Canvas ticketMachineCanvas { get; protected set; }

	public static TicketMachineManager Instance { get { return m_instance; } }

	protected virtual void Awake()
	{
		// A second manager logs an error and removes only this component, leaving its GameObject
		// in place. It returns before subscribing, so only the first instance handles signals.
		if (m_instance != null)
		{
			UnityEngine.Debug.LogError("TicketMachineManager duplicate!");
			UnityEngine.Object.Destroy(this);
			return;
		}

		Transmitter.instance.AddListener<TicketMachineDataSC>(HandleSC);
		m_instance = this;
	}

	protected void InitCanvasAndScaler()
	{
		var canvasScaler = GetComponent<UnityEngine.UI.CanvasScaler>();
		// A matchWidthOrHeight of 1 makes the CanvasScaler scale by screen height alone.
		canvasScaler.matchWidthOrHeight = 1.0f;
	}

	public static void Create()
	{
		if (m_instance)
		{
			UnityEngine.Debug.LogError("TicketMachineManager duplicate!");
			return;
		}

		var gameobject = new UnityEngine.GameObject(GAMEOBJECT_NAME);
		// AddComponent runs Awake immediately on an active object, so the listener is registered
		// and m_instance is already this component before the assignment.
		m_instance = gameobject.AddComponent<TicketMachineManager>();
		m_instance.InitCanvas();
	}

	private UnityEngine.GameObject InitCanvas()
	{
		var go = new UnityEngine.GameObject(TICKETMAHINE_CANVAS_NAME);
		m_instance.ticketMachineCanvas = go.AddComponent<UnityEngine.Canvas>();
		m_instance.ticketMachineCanvas.renderMode = UnityEngine.RenderMode.ScreenSpaceCamera;

		var camera = InitCamera();
		camera.gameObject.transform.SetParent(go.transform, false);
		m_instance.ticketMachineCanvas.worldCamera = camera;

		var scaler = go.AddComponent<UnityEngine.UI.CanvasScaler>();
		scaler.uiScaleMode = UnityEngine.UI.CanvasScaler.ScaleMode.ScaleWithScreenSize;
		// Uses a 1024x768 reference with height matching. For example, on a 1536-pixel-tall screen
		// the UI scales by 1536 / 768 = 2.
		scaler.referenceResolution = new UnityEngine.Vector2(1024, 768);
		scaler.screenMatchMode = UnityEngine.UI.CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
		scaler.matchWidthOrHeight = 1.0f;
		scaler.referencePixelsPerUnit = 1.0f;

		go.AddComponent<UnityEngine.UI.GraphicRaycaster>();

		return go;
	}

	private UnityEngine.Camera InitCamera()
	{
		var go = new UnityEngine.GameObject("TicketMachineCamera");
		var camera = go.AddComponent<UnityEngine.Camera>();

		camera.orthographic = true;
		camera.nearClipPlane = -500f;
		camera.farClipPlane = 500f;
		// This is half of the 768 reference height, so the orthographic view is 768 units tall.
		camera.orthographicSize = 384f;
		camera.depth = 100f;
		// The camera clears only depth and uses depth 100. It therefore draws over lower-depth
		// cameras without erasing their image, and the culling mask limits it to the TicketMachine
		// layer.
		camera.clearFlags = UnityEngine.CameraClearFlags.Depth;
		camera.cullingMask = 1 << UnityEngine.LayerMask.NameToLayer("TicketMachine");

		return camera;
	}

	public virtual void HandleSC(TicketMachineDataSC command)
	{
		TicketMachineInstantiate(command.TicketMachineData);
	}

	protected void TicketMachineInstantiate(TicketMachineData ticketMachineData)
	{
		// The data is stored first because OnTMCreateFinish reads m_tmData, whether it runs
		// immediately or later as Create's callback.
		m_tmData = ticketMachineData;
		var tm = CYDAVIK.Core.V1.TicketMachine.TicketMachine.Find();
		if (tm == null)
		{
			// A new machine gets the settings and the finish callback through Create. An existing
			// one has the settings reapplied and the finish step called directly, so both paths
			// end in OnTMCreateFinish.
			CYDAVIK.Core.V1.TicketMachine.TicketMachine.Create(transform, OnTMCreateFinish, m_tmSettings);
			tm = CYDAVIK.Core.V1.TicketMachine.TicketMachine.Find();
		}
		else
		{
			tm.ApplySettings(m_tmSettings);
			OnTMCreateFinish(tm);
		}
	}

	protected void TicketMachineInstantiate(TicketMachineDataSC command)
	{
		m_tmData = command.TicketMachineData;

		var tm = CYDAVIK.Core.V1.TicketMachine.TicketMachine.Find();

		if (tm == null)
		{
			CYDAVIK.Core.V1.TicketMachine.TicketMachine.Create(transform, OnTMCreateFinish, m_tmSettings);
			tm = CYDAVIK.Core.V1.TicketMachine.TicketMachine.Find();
		}
		else
		{
			tm.ApplySettings(m_tmSettings);
			OnTMCreateFinish(tm);
		}

		if (command.ticketMachineRoot != null)
		{
			// Passing false keeps the machine's local position, rotation, and scale relative to
			// the canvas rather than its world placement.
			tm.gameObject.transform.SetParent(ticketMachineCanvas.transform, false);
		}

		// An empty layer name or sort-layer name skips that step, leaving the machine's current
		// layers unchanged.
		if (!string.IsNullOrEmpty(m_tmData.layerToSet))
		{
			Sorting.SetLayerForObjectAndChildren(tm.gameObject,
				UnityEngine.LayerMask.NameToLayer(m_tmData.layerToSet));
		}

		if (!string.IsNullOrEmpty(m_tmData.sortLayerToSet))
		{
			Sorting.SetMeshRendererLayer(
				tm.gameObject, m_tmData.sortLayerToSet, m_tmData.sortLayerDepthToSet);
		}
	}

	protected virtual void OnTMCreateFinish(CYDAVIK.Core.V1.TicketMachine.TicketMachine tm)
	{
		// In the existing-machine path this runs after ApplySettings, so the machine ends
		// non-blocking whatever m_tmSettings.isBlockingWindow holds.
		tm.isBlockingWindow = false;
		tm.Show(m_tmData, null);

		// Broadcasts the stored total ticket count to any listener of TicketSC.
		Transmitter.instance.Send<TicketSC>(new TicketSC(m_tmData.totalNumOfTickets));
	}

	private void OnDestroy()
	{
		Transmitter.instance.RemoveListener<TicketMachineDataSC>(HandleSC);
		// Only the registered instance clears the static, so destroying a duplicate leaves the
		// live manager reachable through Instance.
		if (m_instance == this)
			m_instance = null;
	}
}
