/*
 * Serializable display settings passed to the ticket machine: whether sorting is overridden, the
 * sort order, and whether it blocks underlying input.
 */
using UnityEngine;

[System.Serializable]
public struct TicketMachineSettings
{
	public bool overrideSorting;
	public int sortingOrder;
	[Tooltip("Does TicketMachine block input to underlying UI")]
	public bool isBlockingWindow;
}
