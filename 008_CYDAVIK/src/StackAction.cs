/*
 * A command carrying a named callback that receives the command itself, plus a string-to-string
 * parameter map. All three default to null.
 */
using CYDAVIK.Core.Synapse.V1;
using System;
using System.Collections.Generic;

public class StackAction : SynapseCommand
{
	public string lastActionName;
	public Action<StackAction> lastAction;
	public Dictionary<string, string> lastActionParameters;
	public StackAction(string lastActionName = null, Action<StackAction> lastAction = null, Dictionary<string, string> arguments = null)
	{
		this.lastActionName = lastActionName;
		this.lastAction = lastAction;
		this.lastActionParameters = arguments;
	}
}
