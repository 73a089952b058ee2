/*
 * Counts Trigger calls per id and fires an event every triggerInterval calls. The counts live in a
 * static dictionary, so components with the same id share one count.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class TriggerCounter : MonoBehaviour 
{
	static Dictionary<string, int> _triggerCounts;
	Dictionary<string, int> triggerCounts
	{
		get
		{
			if (_triggerCounts == null)
			{
				_triggerCounts = new Dictionary<string, int>();
			}
			return _triggerCounts;
		}
		set
		{
			_triggerCounts = value;
		}
	}
	
	public int triggerInterval;
	public UnityEvent triggerEvent;
	public string id;
	
	private int triggerCount
	{
		get
		{
			if (!triggerCounts.ContainsKey(id))
			{
				triggerCounts.Add(id, 0);
			}
			return triggerCounts[id];
		}
		set
		{
			triggerCounts[id] = value;
		}
	}
	
	public void Trigger()
	{
		triggerCount++;
		print("triggerCounter " + id + " " + (triggerCount));
		// An interval of 0 fires on every call, and an interval of 3 fires on counts 3, 6 and 9.
		if (triggerInterval == 0 || triggerCount % triggerInterval == 0)
		{
			if (triggerEvent != null)
			{
				triggerEvent.Invoke();
			}
		}
	}
}
