// Plain stand-in for the Unity engine (not Unity itself): objects, components, the transform
// hierarchy and the frame loop, with only the members that the game calls. The class Engine is the
// host's side, for the example and the tests: the build's scene list, prefabs, key presses and one
// frame step. Frames are stepped, not timed, so every run repeats.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null and is false, as in the engine.
        private static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();
        internal Object Clone() => (Object)MemberwiseClone();

        /// <summary>
        /// Takes only a GameObject and copies none of its children and not its transform's pose,
        /// since the copy gets a fresh transform; Unity's Instantiate also takes components and
        /// copies the whole hierarchy with its pose.
        /// </summary>
        public static Object Instantiate(Object original) => ((GameObject)original).Copy();

        public static void Destroy(Object obj)
        {
            // Destruction happens at once, OnDestroy included, whereas Unity delays it until after
            // the current frame's Update loop.
            if (!obj)
                return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray())
                    Destroy(child.gameObject);
                foreach (Component c in go.components.ToArray())
                    Destroy(c);
                go.transform.parent?.children.Remove(go.transform);
                Engine.objects.Remove(go);
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                Engine.all.Remove(c);
                Engine.Call(c, "OnDestroy");
            }
            obj.destroyed = true;
        }
    }

    public class GameObject : Object
    {
        public Transform transform;
        public int layer;
        public string tag = "Untagged";
        public bool activeSelf = true;
        internal bool asset;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only sets the flag: Unity also calls OnEnable or OnDisable, and Awake for components
        /// first activated this way, which here never wake.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public bool CompareTag(string tag) => this.tag == tag;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public static GameObject Find(string name) => Engine.objects.Find(o => o.name == name && o.activeInHierarchy);

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes<RequireComponent>(true))
                if (!components.Any(required.type.IsInstanceOfType))
                    AddComponent(required.type);
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            // As the engine's serializer does, events are never null.
            foreach (FieldInfo f in type.GetFields())
                if (f.FieldType == typeof(UnityEvent) && f.GetValue(c) == null)
                    f.SetValue(c, new UnityEvent());
            components.Add(c);
            if (!asset)
                Engine.Wake(c);
            return c;
        }

        // A live copy of a prefab, whose lists are its own, as the engine copies serialized fields.
        internal GameObject Copy()
        {
            GameObject copy = new GameObject(name + "(Clone)") { layer = layer, tag = tag };
            foreach (Component c in components.Skip(1))
            {
                Component n = (Component)c.Clone();
                n.gameObject = copy;
                // Arrays stay shared by the prefab and its copy, where Unity's serializer gives
                // the copy its own.
                foreach (FieldInfo f in n.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (f.GetValue(n) is IList list && !f.FieldType.IsArray)
                        f.SetValue(n, Activator.CreateInstance(f.FieldType, list));
                copy.components.Add(n);
            }
            foreach (Component c in copy.components.Skip(1))
                Engine.Wake(c);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal bool Running => !destroyed && gameObject.activeInHierarchy && (!(this is Behaviour b) || b.enabled);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // Runs to the first yield at once, then on the frames after Update.
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
                Engine.coroutines.Add((this, routine));
        }

        public void StopAllCoroutines()
        {
            Engine.coroutines.RemoveAll(c => c.owner == this);
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class YieldInstruction
    {
        internal virtual bool keepWaiting => false;
    }

    public class WaitForSeconds : YieldInstruction
    {
        private readonly float end;

        public WaitForSeconds(float seconds)
        {
            end = Time.realtimeSinceStartup + seconds;
        }

        internal override bool keepWaiting => Time.realtimeSinceStartup < end;
    }

    public class WaitWhile : YieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        internal override bool keepWaiting => predicate();
    }

    public class RequireComponent : Attribute
    {
        public Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        public Transform parent { get; private set; }
        internal List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get => parent ? parent.TransformPoint(localPosition) : localPosition;
            set => localPosition = parent ? parent.InverseTransformPoint(value) : value;
        }

        public Quaternion rotation
        {
            get => parent ? parent.rotation * localRotation : localRotation;
            set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 lossyScale => parent ? Vector3.Scale(parent.lossyScale, localScale) : localScale;
        public Vector3 forward => rotation * Vector3.forward;

        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                Vector3 o = InverseTransformPoint(Vector3.zero);
                Vector3 x = InverseTransformPoint(Vector3.right) - o, y = InverseTransformPoint(Vector3.up) - o, z = InverseTransformPoint(Vector3.forward) - o;
                return new Matrix4x4 { m00 = x.x, m10 = x.y, m20 = x.z, m01 = y.x, m11 = y.y, m21 = y.z, m02 = z.x, m12 = z.y, m22 = z.z, m03 = o.x, m13 = o.y, m23 = o.z, m33 = 1 };
            }
        }

        private Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        private Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
        }

        // Keeps the world pose.
        public void SetParent(Transform p)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            SetPositionAndRotation(pos, rot);
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            SetPositionAndRotation(point + q * (position - point), q * rotation);
        }
    }

    public static class Engine
    {
        // The build's scenes: each makes the objects that its scene holds.
        public static List<Action> scenes = new List<Action>();
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> all = new List<Component>();
        internal static List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static int activeScene = -1, sceneToLoad = -1;
        // While a scene is built, Awake waits until all its objects are made.
        private static List<Component> asleep;

        // A prefab for Resources.Load: it never wakes itself and outlives scene loads.
        public static GameObject Prefab(string path)
        {
            GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1)) { asset = true };
            objects.Remove(go);
            resources[path] = go;
            return go;
        }

        // Held down during the next frame.
        public static void Press(KeyCode key) => keys.Add(key);

        public static void Step(float seconds)
        {
            Time.deltaTime = seconds;
            Time.realtimeSinceStartup += seconds;
            // Physics runs once per step with the whole frame's time, where Unity steps it at
            // fixed intervals that need not match the frames.
            foreach (Rigidbody body in all.OfType<Rigidbody>().ToArray())
                if (body.Running)
                    body.Fall(seconds);
            foreach (MonoBehaviour b in all.OfType<MonoBehaviour>().ToArray())
                if (!b.started && b.Running)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            // Start and Update are the only messages sent each frame; FixedUpdate, LateUpdate,
            // OnEnable and OnDisable, which Unity calls, are never called here.
            foreach (MonoBehaviour b in all.OfType<MonoBehaviour>().ToArray())
                if (b.started && b.Running)
                    Call(b, "Update");
            // A coroutine ends only when it finishes, when its owner is destroyed or when
            // StopAllCoroutines runs; those of a deactivated GameObject keep running here, while
            // Unity stops them.
            foreach (var c in coroutines.ToArray())
                if (coroutines.Contains(c) && (c.owner == null || !(c.routine.Current is YieldInstruction y && y.keepWaiting) && !c.routine.MoveNext()))
                    coroutines.Remove(c);
            keys.Clear();

            // A scene loads at the end of the frame, in place of the one before.
            if (sceneToLoad < 0)
                return;
            foreach (GameObject go in objects.ToArray())
                Object.Destroy(go);
            activeScene = sceneToLoad;
            sceneToLoad = -1;
            asleep = new List<Component>();
            scenes[activeScene]();
            foreach (Component c in asleep)
                if (c.gameObject.activeInHierarchy)
                    Call(c, "Awake");
            asleep = null;
        }

        internal static void Wake(Component c)
        {
            all.Add(c);
            if (asleep != null)
                asleep.Add(c);
            else if (c.gameObject.activeInHierarchy)
                Call(c, "Awake");
        }

        internal static void Call(Component c, string method)
        {
            c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, null);
        }
    }
}
