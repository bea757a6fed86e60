/*
 * Orders event log payloads by m_time, ascending, and treats the same reference as equal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace CYDAVIK.Analytics.V1
{
	public class EventLogPayloadComparer : IComparer<EventLogPayload>
	{
		public int Compare(EventLogPayload x, EventLogPayload y)
		{
			if (object.ReferenceEquals(x, y))
			{
				return 0;
			}
			return x.m_time.CompareTo(y.m_time);
		}
	}
}
