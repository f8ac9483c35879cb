/*
 * Extension helpers shared across the game: integer loops, random rolls and percent checks, child
 * destruction, component add or replace, a per-object cache of ObjectPart lookups, a HashSet-aware
 * intersection, and localized text read from enum Description attributes. Only the part cache and
 * the System.Random inside EnumerableHelper keep state between calls. Text depends on the saved
 * language index held by PlayingDataSaveManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GlobalEnum;

public static class ExClass
{
    public static void For(this int val, Action<int> action)
    {
        for (int i = 0; i < val; i++)
            action.Invoke(i);
    }

    /// <summary>
    /// Counts down from val to 0 inclusive, so val = 3 invokes the action with 3, 2, 1, 0, which is
    /// four calls and one more than For makes.
    /// </summary>
    public static void ReverseFor(this int val, Action<int> action)
    {
        for (int i = val; i >= 0; i--)
            action.Invoke(i);
    }

    /// <summary>
    /// The integer overload of UnityEngine.Random.Range excludes its upper bound, so 5.Random()
    /// yields 0 to 4.
    /// </summary>
    public static int Random(this int val, int start = 0)
    {
        return UnityEngine.Random.Range(start, val);
    }

    public static float Random(this float val, float start = 0)
    {
        return UnityEngine.Random.Range(start, val);
    }

    /// <summary>
    /// Rolls 0 to max-1 and passes when the roll is at most val; for val 30 and max 100 the rolls 0
    /// to 30 pass, which is 31 chances in 100.
    /// </summary>
    public static bool IsPercentPass(this int val, int max = 100)
    {
        return Random(max) <= val;
    }

    public static Transform Clear(this Transform transform)
    {
        // Destroying children while enumerating them can leave some unvisited, so the outer loop
        // re-enumerates until childCount reaches zero; DestroyImmediate is what lets childCount
        // drop inside the loop.
        while (transform.childCount > 0)
            foreach (Transform item in transform)
                UnityEngine.Object.DestroyImmediate(item.gameObject);
        return transform;
    }

    public static GameObject Clear(this GameObject gameObject)
    {
        while (gameObject.transform.childCount > 0)
            foreach (Transform item in gameObject.transform)
                UnityEngine.Object.DestroyImmediate(item.gameObject);
        return gameObject;
    }

    public static Color ToColor(this string s)
    {
        return MonoSingleton<WindowsManager>.Instance.hexToColor(s.Replace("#", string.Empty));
    }

    /// <summary>
    /// Keyed by instance ID; entries are never removed, and a null result from GetComponent is
    /// cached too.
    /// </summary>
    private static Dictionary<int, ObjectPart> partsCache = new Dictionary<int, ObjectPart>();

    public static ObjectPart Parts(this GameObject gameObject)
    {
        int instanceID = gameObject.GetInstanceID();
        if (!partsCache.ContainsKey(instanceID))
            partsCache.Add(instanceID, gameObject.GetComponent<ObjectPart>());
        return partsCache[instanceID];
    }

    public static void SetActiveNonDub(this GameObject gameObject, bool active)
    {
        if (gameObject.activeSelf != active)
            gameObject.SetActive(active);
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so the old component still exists alongside the
    /// new one until then.
    /// </summary>
    public static T AddOrReplaceComponent<T>(this GameObject gameObject) where T : MonoBehaviour
    {
        T component = gameObject.GetComponent<T>();
        if (component != null)
            UnityEngine.Object.Destroy(component);
        return gameObject.AddComponent<T>();
    }

    public static T GetOrAddComponent<T>(this GameObject gameObject) where T : MonoBehaviour
    {
        T component = gameObject.GetComponent<T>();
        if (component == null)
            component = gameObject.AddComponent<T>();
        return component;
    }

    public static string NameWithoutClone(this GameObject gameObject)
    {
        return gameObject.name.Replace("(Clone)", string.Empty);
    }

    /// <summary>
    /// Nulls every slot of the caller's array in place; a null array is ignored.
    /// </summary>
    public static void ClearThenNull(this UnityEngine.Object[] obj)
    {
        if (obj != null)
        {
            for (int i = 0; i < obj.Length; i++)
                obj[i] = null;
        }
    }

    /// <summary>
    /// When both inputs are HashSets, the smaller one is enumerated and probed against the larger.
    /// The hash-based branches yield lazily in the enumerated sequence's order and repeat its
    /// duplicates; only the final branch uses LINQ Intersect, which returns distinct items.
    /// </summary>
    public static IEnumerable<T> MyIntersect<T>(this IEnumerable<T> first, IEnumerable<T> second)
    {
        if (first is HashSet<T> && second is HashSet<T>)
        {
            HashSet<T> f = first as HashSet<T>;
            HashSet<T> s = second as HashSet<T>;
            if (f.Count > s.Count)
                return f.Intersect(second);
            return s.Intersect(first);
        }
        else
        {
            if (first is HashSet<T>)
                return (first as HashSet<T>).Intersect(second);
            if (second is HashSet<T>)
                return (second as HashSet<T>).Intersect(first);
            return first.Intersect(second);
        }
    }

    private static IEnumerable<T> Intersect<T>(this HashSet<T> firstHashset, IEnumerable<T> second)
    {
        foreach (var i in second)
            if (firstHashset.Contains(i))
                yield return i;
    }

    public static string GetEnumDescription(this Enum value)
    {
        // Finds the enum field by its name through reflection and falls back to the name itself
        // when no Description is present.
        System.Reflection.FieldInfo fieldInfo = value.GetType().GetField(value.ToString());
        System.ComponentModel.DescriptionAttribute[] attributes = (System.ComponentModel.DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
        if (attributes != null && attributes.Length > 0)
            return attributes[0].Description;
        return value.ToString();
    }

    public static IOrderedEnumerable<TSource> Shuffle<TSource>(this IEnumerable<TSource> source)
    {
        // Sorts by a fresh Guid per element, so each enumeration of the result gives a new random
        // order.
        return source.OrderBy(x => Guid.NewGuid());
    }

    public static bool CheckPercent(this int val)
    {
        // Range(0, 101) yields 0 to 100, so val 0 still passes on a roll of 0 and val 100 always
        // passes.
        return UnityEngine.Random.Range(0, 101) <= val;
    }

    public static bool CheckPercent(this float val)
    {
        return UnityEngine.Random.Range(0f, 101f) <= val;
    }

    public static int RandomMeFrom0(this int val)
    {
        return UnityEngine.Random.Range(0, val + 1);
    }

    public static int RandomBetweenMeFrom0(this int val)
    {
        return UnityEngine.Random.Range(0, val);
    }

    public static float RandomMeFrom0(this float val)
    {
        return UnityEngine.Random.Range(0f, val);
    }

    public static T Random<T>(this IEnumerable<T> input)
    {
        return EnumerableHelper<T>.Random(input);
    }

    public static class EnumerableHelper<E>
    {
        /// <summary>
        /// One System.Random per closed E type, created once by the static constructor.
        /// </summary>
        private static System.Random r;

        static EnumerableHelper()
        {
            r = new System.Random();
        }

        public static T Random<T>(IEnumerable<T> input)
        {
            // Enumerates input twice, first for Count and then for ElementAt; an empty sequence
            // makes ElementAt(0) throw.
            return input.ElementAt(r.Next(input.Count()));
        }
    }

    public static string Text(this GlobalEnum.TextKey value)
    {
        // The Description holds one translation per language separated by '#', indexed by the
        // saved language; for "Start#Begin" and language index 1 the result is "Begin".
        return value.GetEnumDescription().Split('#')[(int)MonoSingleton<PlayingDataSaveManager>.Instance.pData.currentLang];
    }

}
