// Stand-in for NGUI (third-party Unity asset): EventDelegate, a callback kept in a widget's event list. It keeps its
// target behaviour and method's name (as NGUI serializes it: set in a prefab, or taken from a callback), so that a copy
// made by Instantiate calls the method on the copy's behaviour.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] private MonoBehaviour mTarget;
    [SerializeField] private string mMethodName;

    private readonly Callback _callback;

    public EventDelegate()
    {
    }

    public EventDelegate(Callback call)
    {
        _callback = call;
        mTarget = call != null ? call.Target as MonoBehaviour : null;
        mMethodName = call != null ? call.Method.Name : null;
    }

    public void Execute()
    {
        if (_callback != null)
        {
            _callback();
        }
        else if (mTarget != null && !string.IsNullOrEmpty(mMethodName))
        {
            MethodInfo method = mTarget.GetType().GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method != null)
            {
                method.Invoke(mTarget, null);
            }
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        foreach (EventDelegate existing in list)
        {
            if (existing._callback == callback)
            {
                return existing;
            }
        }
        EventDelegate added = new EventDelegate(callback);
        list.Add(added);
        return added;
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i]._callback == callback)
            {
                list.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        foreach (EventDelegate item in list.ToArray())
        {
            item.Execute();
        }
    }
}
