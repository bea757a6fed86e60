/*
 * Wraps an optional callback as a reversible synapse command: reversing it runs the callback given
 * to the constructor, or only logs a warning when none was given, as with the parameterless
 * constructor.
 */
using UnityEngine;
using DG.Tweening;
using System;
using CYDAVIK.BasicsSubpages.MonoMVC.V1;
using CYDAVIK.Core.Synapse.V1;

public class BasicSubpageManagerSC : SynapseCommand, ISynapseReversalCommand
{
	Action m_backAction;

	public BasicSubpageManagerSC() : this(null)
	{ }

	public BasicSubpageManagerSC(Action actionBack) : this(actionBack, BasicSubpageManagerMVC.BasicsSubpageTypes.NONE)
	{
	}

	public BasicSubpageManagerSC(Action actionBack, BasicSubpageManagerMVC.BasicsSubpageTypes currentPage) : base()
	{
		m_backAction = actionBack;
	}

	public void ReverseThisCommand()
	{
		if (m_backAction != null)
		{
			m_backAction.Invoke();
		}
		else
		{
			Debug.LogWarning("Back action is null");
		}
	}
}
