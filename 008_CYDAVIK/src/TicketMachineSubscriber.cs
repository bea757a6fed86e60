/*
 * Holds a ticket machine prefab reference and subscribes to key-value signals from Awake until it
 * is destroyed.
 */
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;

public class TicketMachineSubscriber : UnityEngine.MonoBehaviour
{
	[SerializeField] private GameObject m_ticketMachinePrefab;

	private void Awake()
	{
		Transmitter.instance.AddListener<KeyValuePairSC>(HandleSC);
	}

	private void OnDestroy()
	{
		Transmitter.instance.RemoveListener<KeyValuePairSC>(HandleSC);
	}

	public void HandleSC(KeyValuePairSC command)
	{
	}
}
