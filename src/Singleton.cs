/*
 * Lazily created singletons: Singleton builds a plain object with new on first access, while
 * MonoSingleton finds the first matching scene component and forgets it when destroyed.
 */
using UnityEngine;

public class Singleton<T> where T : new()
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (object.ReferenceEquals(instance, null))
            {
                instance = new T();
            }

            return instance;
        }
    }

    public static void DeleteInstance()
    {
        instance = default(T);
    }
}

public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            // Unity's bool check treats a destroyed object as false, so a destroyed instance
            // triggers a fresh search; Instance is null when no such component exists.
            if (!instance)
            {
                instance = FindObjectOfType(typeof(T)) as T;
            }

            return instance;
        }
    }

    public static void DeleteInstance()
    {
        instance = null;
    }

    /// <summary>
    /// Subclasses overriding this must call base so the static reference is cleared.
    /// </summary>
    protected virtual void OnDestroy()
    {
        instance = null;
    }
}
