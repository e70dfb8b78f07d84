using System;
using System.Collections.Generic;

/// <summary>
/// Passes game events to their listeners by event type. Created on first use, with no scene object.
/// </summary>
public class EventManager
{
    private static EventManager instance;
    public static EventManager Instance => instance ??= new EventManager();

    private readonly Dictionary<Type, Delegate> listeners = new Dictionary<Type, Delegate>();

    public void AddListener<T>(Action<T> listener)
    {
        listeners.TryGetValue(typeof(T), out Delegate current);
        listeners[typeof(T)] = Delegate.Combine(current, listener);
    }

    public void Trigger<T>(T gameEvent)
    {
        if (listeners.TryGetValue(typeof(T), out Delegate listener))
        {
            ((Action<T>)listener).Invoke(gameEvent);
        }
    }
}
