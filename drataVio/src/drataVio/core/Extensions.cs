/*
 * Extension helpers for Unity components and game objects, strings, planes, sequences and promise
 * timers. Each method stands alone and shares no state with the others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RSG;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = System.Random;

namespace drataVio.core
{
    public static class Extensions
    {
        public static void SetActive(this Component c, bool active = true)
        {
            c.gameObject.SetActive(active);
        }

        public static T AddInstance<T>(this GameObject parent, T prefab) where T : Component
        {
            // Passing false for world-space instantiation keeps the prefab's local position,
            // rotation and scale under the new parent.
            return Object.Instantiate(prefab, parent.transform, false);
        }

        public static T AddInstance<T>(this Component parent, T prefab) where T : Component
        {
            return parent.gameObject.AddInstance(prefab);
        }

        public static T AddInstance<T>(this GameObject parent, GameObject prefab) where T : Component
        {
            // Returns null if the spawned object has no T component, but the instance still exists
            // in the scene.
            return Object.Instantiate(prefab, parent.transform, false).GetComponent<T>();
        }

        public static string GetPath(this GameObject go)
        {
            var path = go.name;
            // Walks up to the root, putting each parent's name in front, e.g. a Button under Panel
            // under Canvas gives "Canvas/Panel/Button".
            for (var parent = go.transform.parent; parent != null; parent = parent.parent)
            {
                path = parent.name + "/" + path;
            }
            return path;
        }

        public static string GetPath(this Component c)
        {
            return c.gameObject.GetPath();
        }

        public static bool CheckLength(this string s, int min, int max)
        {
            // Null counts as length 0, and surrounding whitespace is not counted, so "  ab " with
            // min 1 and max 2 passes.
            var length = s == null ? 0 : s.Trim().Length;
            return length >= min && length <= max;
        }

        public static Vector3 GetIntersection(this Plane plane, Ray ray)
        {
            float enter;
            plane.Raycast(ray, out enter);
            return ray.GetPoint(enter);
        }

        public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> source, int seed)
        {
            // This is a Fisher–Yates swap from the end, so the same seed and the same input order
            // give the same permutation.
            var random = new Random(seed);
            var items = source.ToArray();
            for (var i = items.Length - 1; i > 0; i--)
            {
                var j = random.Next(i + 1);
                var tmp = items[i];
                items[i] = items[j];
                items[j] = tmp;
            }
            return items;
        }

        public static Func<IPromise> WaitForFunc(this IPromiseTimer timer, float seconds)
        {
            // Returns a factory, so the wait starts only when it is invoked, e.g. as a step in a
            // promise Then chain.
            return () => timer.WaitFor(seconds);
        }

        public static Func<IPromise> WaitUntilFunc(this IPromiseTimer timer, Func<TimeData, bool> predicate)
        {
            return () => timer.WaitUntil(predicate);
        }
    }
}
