/*
 * Persistent variant of the manager that replaces the base singleton setup. It never claims the
 * static instance and ignores plain data signals. Instead, it shows the machine on persistent
 * data, hides it on play-again, and destroys it on navigation. After the base finish step, it
 * moves the machine's whole hierarchy to the TicketMachine layer, the only layer the base camera's
 * culling mask draws.
 */
using CYDAVIK.Core.V1.TicketMachine;
using CYDAVIK.Core.Synapse.V1;

public class TicketMachineManagerPersistent : TicketMachineManager
{
	/// <summary>
	/// Does not call base Awake, so there is no duplicate check, no instance registration, and no
	/// TicketMachineDataSC listener. InitCanvasAndScaler expects a CanvasScaler already on this
	/// object.
	/// </summary>
	protected override void Awake()
	{
		Transmitter.instance.AddListener<NavigationEventRequestedSC>(HandleSC);
		Transmitter.instance.AddListener<TicketMachinePersistentDataSC>(HandleSC);
		Transmitter.instance.AddListener<PlayAgainSC>(HandleSC);
		InitCanvasAndScaler();
	}

	void OnDestroy()
	{
		Transmitter.instance.RemoveListener<NavigationEventRequestedSC>(HandleSC);
		Transmitter.instance.RemoveListener<TicketMachinePersistentDataSC>(HandleSC);
		Transmitter.instance.RemoveListener<PlayAgainSC>(HandleSC);
	}

	/// <summary>
	/// Overridden with an empty body, so plain data signals never create a machine through this
	/// subclass.
	/// </summary>
	public override void HandleSC(TicketMachineDataSC command)
	{
		//DO Nothing
	}

	public virtual void HandleSC(TicketMachinePersistentDataSC command)
	{
		UnityEngine.Debug.LogError("MBf HandleSC TicketMachinePersistentDataSC " + UnityEngine.Time.time);
		TicketMachineInstantiate(command.TicketMachineData);
	}

	public void HandleSC(NavigationEventRequestedSC command)
	{
		TicketMachineRemove();
	}

	public void HandleSC(PlayAgainSC command)
	{
		var ticketMachine = CYDAVIK.Core.V1.TicketMachine.TicketMachine.Find();
		if (ticketMachine != null)
		{
			ticketMachine.gameObject.SetActive(false);
		}
	}

	protected override void OnTMCreateFinish(CYDAVIK.Core.V1.TicketMachine.TicketMachine tm)
	{
		base.OnTMCreateFinish(tm);
		// Runs after the base has shown the machine and sent the ticket count.
		TicketMachineRenderLayer(tm);
	}

	private void TicketMachineRenderLayer(CYDAVIK.Core.V1.TicketMachine.TicketMachine tm)
	{
		var ticketMachineLayerToSet = UnityEngine.LayerMask.NameToLayer("TicketMachine");
		if (tm != null)
		{
			SetLayerRecursively(tm.gameObject, ticketMachineLayerToSet);
		}
	}

	private void SetLayerRecursively(UnityEngine.GameObject obj, int newLayer)
	{
		if (null == obj)
		{
			return;
		}

		obj.layer = newLayer;

		// Walks every descendant depth-first. For example, a machine with two children that each
		// hold one child gets five layer assignments.
		foreach (UnityEngine.Transform child in obj.transform)
		{
			if (null == child)
			{
				continue;
			}
			SetLayerRecursively(child.gameObject, newLayer);
		}
	}

	private void TicketMachineRemove()
	{
		//Disable video player
		var videoPlayer = UnityEngine.GameObject.Find("VideoPlayer");
		// GameObject.Find matches by name and returns only an active object.
		if (videoPlayer != null)
		{
			videoPlayer.SetActive(false);
		}

		//Disable and destroy the Ticket Machine
		var ticketMachine = CYDAVIK.Core.V1.TicketMachine.TicketMachine.Find();
		if (ticketMachine != null)
		{
			// Deactivated first because Destroy takes effect at the end of the frame. This hides
			// the machine immediately.
			ticketMachine.gameObject.SetActive(false);
			UnityEngine.Object.Destroy(ticketMachine.gameObject);
		}
	}
}
