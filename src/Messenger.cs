using System;
using System.Collections.Generic;

/// <summary>
/// Message system the scripts talk through: listeners are kept by message name, and a broadcast
/// calls every listener of that name. A name with no listener is no error.
/// </summary>
public static class Messenger
{
	private static MessengerTable<Action> m_EventTable = new MessengerTable<Action>();
	
	public static void AddListener(string eventType, Action handler) { m_EventTable.Add(eventType, handler); }
	public static void RemoveListener(string eventType, Action handler) { m_EventTable.Remove(eventType, handler); }
	
	//Broadcast
	public static void Broadcast(string eventType)
	{
		foreach(Action handler in m_EventTable.GetListeners(eventType))
			handler();
	}
}

/// <summary>
/// The same for messages with one argument; each argument type keeps its own listeners.
/// </summary>
public static class Messenger<T>
{
	private static MessengerTable<Action<T>> m_EventTable = new MessengerTable<Action<T>>();
	
	public static void AddListener(string eventType, Action<T> handler) { m_EventTable.Add(eventType, handler); }
	public static void RemoveListener(string eventType, Action<T> handler) { m_EventTable.Remove(eventType, handler); }
	
	//Broadcast
	public static void Broadcast(string eventType, T arg)
	{
		foreach(Action<T> handler in m_EventTable.GetListeners(eventType))
			handler(arg);
	}
}

/// <summary>
/// Listeners by message name, for both messengers.
/// </summary>
internal class MessengerTable<D>
{
	private Dictionary<string, List<D>> m_Listeners = new Dictionary<string, List<D>>();
	
	public void Add(string eventType, D handler)
	{
		//make a list for a new message name
		if(!m_Listeners.ContainsKey(eventType))
			m_Listeners[eventType] = new List<D>();
		m_Listeners[eventType].Add(handler);
	}
	
	public void Remove(string eventType, D handler)
	{
		if(m_Listeners.ContainsKey(eventType))
			m_Listeners[eventType].Remove(handler);
	}
	
	//a copy, so a listener removed during a broadcast (OnDisable, Destroy) doesn't break that broadcast
	public D[] GetListeners(string eventType)
	{
		return m_Listeners.ContainsKey(eventType) ? m_Listeners[eventType].ToArray() : new D[0];
	}
}
