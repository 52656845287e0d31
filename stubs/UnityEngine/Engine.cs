// Stand-in for the Unity engine's player loop. The start (example/) and the tests drive it:
// NewScene begins a fresh, empty scene, Frame runs one frame, Collide reports a physics contact.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the scene's objects, behaviours, coroutines, pending destroys and internal per-frame
    /// tasks in static lists that NewScene replaces; Frame walks them in a fixed order and drops a
    /// per-frame task once it returns false.
    /// </summary>
    public static class Engine
    {
        public const float Step = 1f / 60f;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<Func<bool>> frameTasks = new List<Func<bool>>();
        private static bool running;

        public static void NewScene()
        {
            objects = new List<GameObject>();
            behaviours = new List<MonoBehaviour>();
            coroutines = new List<Coroutine>();
            destroyQueue = new List<Object>();
            frameTasks = new List<Func<bool>>();
            running = false;
            Time.time = 0;
            Time.unscaledTime = 0;
            Time.timeScale = 1;
            Input.Press(false, KeyCode.None);
            PlayerPrefs.Reload();
            Social.Reset();
        }

        // First frame: Awake for all, then Start for all, in the order they were added. Then
        // Update on enabled behaviours of active objects, coroutines, tweens, and the destroys.
        public static void Frame()
        {
            Time.deltaTime = Step * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledDeltaTime = Step;
            Time.unscaledTime += Step;
            for (int i = 0; i < behaviours.Count; i++)
            {
                Awake(behaviours[i]);
            }
            running = true;
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (b.awoken && !b.started && Live(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            // Only Update is sent: FixedUpdate, LateUpdate and OnDestroy never are, unlike Unity.
            foreach (MonoBehaviour b in behaviours.ToList())
            {
                if (b.started && Live(b))
                {
                    Send(b, "Update");
                }
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                // A coroutine stops only when its owner is destroyed, not when the owner's object
                // is deactivated as in Unity.
                if (c.owner.destroyed)
                {
                    c.stopped = true;
                }
                if (!c.stopped && Time.time >= c.resumeTime && Time.unscaledTime >= c.resumeRealtime)
                {
                    Advance(c);
                }
            }
            coroutines.RemoveAll(c => c.stopped);
            frameTasks.RemoveAll(task => !task());
            List<Object> queue = destroyQueue;
            destroyQueue = new List<Object>();
            foreach (Object obj in queue)
            {
                Remove(obj);
            }
            Input.Press(false, KeyCode.None);
        }

        // What physics reports when two bodies touch: OnCollisionEnter on both.
        public static void Collide(GameObject a, GameObject b)
        {
            foreach (MonoBehaviour m in a.GetComponents<MonoBehaviour>())
            {
                Send(m, "OnCollisionEnter", new Collision(b));
            }
            foreach (MonoBehaviour m in b.GetComponents<MonoBehaviour>())
            {
                Send(m, "OnCollisionEnter", new Collision(a));
            }
        }

        internal static void Register(Component component)
        {
            if (component is MonoBehaviour b)
            {
                behaviours.Add(b);
                // Before the first Frame, a new behaviour's Awake waits for that Frame, unlike
                // Unity, where AddComponent calls Awake at once; OnEnable is never sent.
                if (running)
                {
                    Awake(b);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine c in coroutines.Where(c => match(c)))
            {
                c.stopped = true;
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            return type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }

        private static void Advance(Coroutine c)
        {
            if (!c.routine.MoveNext())
            {
                c.stopped = true;
                return;
            }
            object wait = c.routine.Current;
            // Any other yielded value, WaitForEndOfFrame or a nested Coroutine included, resumes
            // on the next Frame, unlike Unity, which resumes those at the end of the current frame
            // or when the nested one ends.
            c.resumeTime = wait is WaitForSeconds scaled ? Time.time + scaled.seconds : 0;
            c.resumeRealtime = wait is WaitForSecondsRealtime real ? Time.unscaledTime + real.seconds : 0;
        }

        private static void Awake(MonoBehaviour b)
        {
            if (!b.awoken && b.gameObject.activeInHierarchy)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
        }

        private static bool Live(MonoBehaviour b)
        {
            return b.enabled && !b.destroyed && b.gameObject.activeInHierarchy;
        }

        private static void Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo method = FindMethod(b.GetType(), message);
            if (method != null)
            {
                method.Invoke(b, args.Length == 0 ? null : args);
            }
        }

        private static void Remove(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList())
                {
                    Remove(child.gameObject);
                }
                go.transform.SetParentLocal(null);
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                    behaviours.Remove(c as MonoBehaviour);
                }
                objects.Remove(go);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                if (component is MonoBehaviour b)
                {
                    behaviours.Remove(b);
                }
            }
            obj.destroyed = true;
        }
    }
}
