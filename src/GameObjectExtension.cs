/*
 * Returns the component of type T already on the GameObject, or adds a new one and returns it when
 * none is found.
 */
using SelbeRio.Events;
using UnityEngine;

public static class GameObjectExtension
{
    public static T GetOrAddComponent<T>(this GameObject target) where T : Component
    {
        T component = target.GetComponent<T>();
        if (component != null)
		{
            return component;
        }
        else
		{
            return target.AddComponent<T>();
        }
    }
}
