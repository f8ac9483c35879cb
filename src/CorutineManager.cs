/*
 * Drives every registered IUpdatable from one Update. Registration is static, so components may
 * register before the manager exists; UpdateMe may add or remove updatables while it runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class CorutineManager : MonoBehaviour
{
    static readonly List<IUpdatable> updatables = new List<IUpdatable>();

    public static void AddUpdatable(IUpdatable updatable)
    {
        if (!updatables.Contains(updatable))
        {
            updatables.Add(updatable);
        }
    }

    public static void RemoveUpdatable(IUpdatable updatable)
    {
        updatables.Remove(updatable);
    }

    void Update()
    {
        foreach (var updatable in updatables.ToArray())
        {
            if (updatables.Contains(updatable))
            {
                updatable.UpdateMe();
            }
        }
    }
}
