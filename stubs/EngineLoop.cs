// Plain stand-in for the Unity engine's player loop, written for this project: one call runs one
// frame of 1/60 s over the objects made in code.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using InControl;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FRAME_TIME = 1f / 60;

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float resumeAt;
            public int frame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly RenderTexture screen = new RenderTexture();
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        private static bool building;
        private static int frameCount;

        /// <summary>The objects not destroyed, active or not.</summary>
        public static List<GameObject> Objects => objects.Where(o => !o.destroyed).ToList();

        internal static IEnumerable<T> Live<T>() => Objects.Where(o => o.activeSelf).SelectMany(o => o.GetComponents<T>()).ToList();

        /// <summary>Destroys every object and starts time again at zero.</summary>
        public static void Reset()
        {
            objects.ForEach(o => o.destroyed = true);
            routines.Clear();
            Time.time = 0;
        }

        public static void RunFrame()
        {
            if (SceneManager.pending != null)
            {
                // Objects not kept by DontDestroyOnLoad go, the scene is built, then its objects wake.
                objects.ForEach(o => o.destroyed |= !o.kept);
                objects.RemoveAll(o => o.destroyed);
                int first = objects.Count;
                building = true;
                SceneManager.Build();
                building = false;
                objects.Skip(first).ToList().ForEach(Awake);
            }
            Input.down.UnionWith(Input.pending);
            Input.pending.Clear();
            frameCount++;
            Time.deltaTime = FRAME_TIME;
            Time.time += FRAME_TIME;
            foreach (Rigidbody body in Live<Rigidbody>())
            {
                body.transform.position += body.velocity * FRAME_TIME;
            }
            Triggers();
            foreach (MonoBehaviour behaviour in Live<MonoBehaviour>().Where(b => !b.started && Runs(b)))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in Live<MonoBehaviour>().Where(b => b.started && Runs(b)))
            {
                Call(behaviour, "Update");
            }
            foreach (Routine routine in routines.ToList())
            {
                if (!routine.owner || !routine.owner.gameObject.activeSelf)
                {
                    routines.Remove(routine);
                }
                else if (routine.frame < frameCount && Time.time >= routine.resumeAt)
                {
                    Step(routine);
                }
            }
            Tween.Advance(FRAME_TIME);
            foreach (MonoBehaviour behaviour in Live<MonoBehaviour>().Where(Runs))
            {
                Call(behaviour, "OnRenderImage", screen, screen);
            }
            Input.down.Clear();
            InputManager.Devices.ForEach(d => d.EndFrame());
        }

        /// <summary>Awake on the components of an active object that have not had it, outside a scene build.</summary>
        internal static void Awake(GameObject gameObject)
        {
            foreach (Component component in gameObject.components.ToList())
            {
                if (building || !gameObject.activeSelf || gameObject.destroyed)
                {
                    return;
                }
                if (!component.awoken)
                {
                    component.awoken = true;
                    Call(component, "Awake");
                }
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Step(routine);
        }

        private static void Step(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            routine.frame = frameCount;
            routine.resumeAt = Time.time + (routine.body.Current is WaitForSeconds wait ? wait.seconds : 0);
        }

        // Checked again as each one runs, since an earlier script may have turned it off.
        private static bool Runs(MonoBehaviour behaviour) => behaviour && behaviour.gameObject.activeSelf && behaviour.enabled;

        /// <summary>Enter and exit between overlapping spheres where one is a trigger and one has a Rigidbody.</summary>
        private static void Triggers()
        {
            List<Collider> colliders = Live<Collider>().ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                foreach (Collider b in colliders.Skip(i + 1))
                {
                    Collider a = colliders[i];
                    if ((a.isTrigger || b.isTrigger) && (a.GetComponent<Rigidbody>() || b.GetComponent<Rigidbody>())
                        && Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius)
                    {
                        now.Add((a, b));
                    }
                }
            }
            // A collider that was switched off or destroyed leaves without a message, as in Unity.
            Send(now.Except(touching), "OnTriggerEnter");
            Send(touching.Except(now).Where(p => colliders.Contains(p.Item1) && colliders.Contains(p.Item2)), "OnTriggerExit");
            touching = now;
        }

        private static void Send(IEnumerable<(Collider, Collider)> pairs, string message)
        {
            foreach ((Collider a, Collider b) in pairs.ToList())
            {
                a.gameObject.GetComponents<MonoBehaviour>().ToList().ForEach(m => Call(m, message, b));
                b.gameObject.GetComponents<MonoBehaviour>().ToList().ForEach(m => Call(m, message, a));
            }
        }

        /// <summary>The lifecycle methods are private in the scripts, so they are found by reflection.</summary>
        private static void Call(Component component, string name, params object[] args)
        {
            MethodInfo method = component.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(component, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, a script's exception is logged and the frame goes on.
                Debug.LogError(e.InnerException);
            }
        }
    }
}
