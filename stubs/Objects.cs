// A stand-in for the Unity engine: objects, components, transforms and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        // Serialized fields: public, or private with [SerializeField], as a scene file holds them
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (; type != typeof(Object); type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                    {
                        yield return f;
                    }
                }
            }
        }

        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            var map = new Dictionary<Object, Object>();
            bool building = Engine.building;
            Engine.building = true;
            GameObject copy = Clone(original, map);
            foreach (var (from, to) in map)
            {
                if (from is Component)
                {
                    foreach (var f in Fields(from.GetType()))
                    {
                        f.SetValue(to, Map(f.GetValue(from), map));
                    }
                }
            }
            copy.name = original.name + "(Clone)";
            copy.SetParent(parent?.gameObject);
            Engine.building = building;
            copy.Refresh();
            return copy;
        }

        static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { layer = original.layer };
            copy.SetActive(original.activeSelf);
            map[original] = copy;
            foreach (var c in original.components)
            {
                map[c] = c is RectTransform ? copy.components[0] = new RectTransform { gameObject = copy }
                    : c is Transform ? copy.transform : copy.AddComponent(c.GetType());
            }
            foreach (var child in original.children)
            {
                Clone(child, map).SetParent(copy);
            }
            return copy;
        }

        // A reference into the copied tree points at its copy
        static object Map(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o when map.TryGetValue(o, out var copy):
                    return copy;
                case Array array:
                    var copied = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++)
                    {
                        copied.SetValue(Map(array.GetValue(i), map), i);
                    }
                    return copied;
                case UnityEventBase e:
                    return e.Copy(map);
                default:
                    return value;
            }
        }

        public static void Destroy(Object obj)
        {
            // Anything other than a GameObject, such as a component, is ignored in this stub,
            // unlike Unity, where Destroy also removes a single component passed to it.
            if (obj is GameObject gameObject)
            {
                Engine.destroying.Add(gameObject);
            }
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.Prepend<Object>(g)).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        public int layer;
        internal List<Component> components = new List<Component>();
        internal List<GameObject> children = new List<GameObject>();
        internal GameObject parent;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && active && (parent == null || parent.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            if ((c is Canvas || c is Button) && !(transform is RectTransform))
            {
                components[0] = new RectTransform { gameObject = this, localPosition = transform.localPosition, localRotation = transform.localRotation, localScale = transform.localScale };
            }
            foreach (var f in Fields(type))
            {
                if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType) && f.GetValue(c) == null)
                {
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
                }
            }
            components.Add(c);
            if (c is MonoBehaviour behaviour)
            {
                Engine.behaviours.Add(behaviour);
                behaviour.SetEnabled(activeInHierarchy && !Engine.building);
            }
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        internal IEnumerable<GameObject> Tree() => children.ToArray().SelectMany(c => c.Tree()).Prepend(this);

        public void SetActive(bool value)
        {
            active = value;
            Refresh();
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);

        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                var method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method != null)
                {
                    received = true;
                    var parameters = method.GetParameters();
                    method.Invoke(behaviour, parameters.Length == 0 ? null : new[] { Convert.ChangeType(value, parameters[0].ParameterType) });
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        internal void SetParent(GameObject value)
        {
            parent?.children.Remove(this);
            parent = value;
            parent?.children.Add(this);
            Refresh();
        }

        // Calls OnEnable or OnDisable where a behaviour's state changes
        internal void Refresh()
        {
            foreach (var g in Tree())
            {
                foreach (var behaviour in g.components.OfType<MonoBehaviour>().ToArray())
                {
                    behaviour.SetEnabled(g.activeInHierarchy && !Engine.building);
                }
            }
        }

        internal void Kill()
        {
            destroyed = true;
            Refresh();
            foreach (var child in children.ToArray())
            {
                child.Kill();
            }
            foreach (var c in components)
            {
                c.destroyed = true;
                Engine.behaviours.Remove(c as MonoBehaviour);
            }
            Engine.objects.Remove(this);
            parent?.children.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => gameObject.parent?.transform;
            set => gameObject.SetParent(value?.gameObject);
        }

        public Vector3 position
        {
            // Parent scale is left out of position in this stub, in the getter and the setter
            // alike, unlike Unity, where a parent's scale also stretches the child's local offset.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }

        public void LookAt(Transform target)
        {
            rotation = Quaternion.Look(target.position - position);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin;
        public Vector2 anchorMax;
        public Vector3 anchoredPosition3D;
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, enabledNow, started;

        internal void Call(string method)
        {
            var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null)
            {
                Engine.Safe(() => m.Invoke(this, null));
            }
        }

        internal void SetEnabled(bool value)
        {
            if (value == enabledNow)
            {
                return;
            }
            enabledNow = value;
            if (value && !awoken)
            {
                awoken = true;
                Call("Awake");
            }
            Call(value ? "OnEnable" : "OnDisable");
            if (!value)
            {
                Engine.coroutines.RemoveAll(c => ReferenceEquals(c.owner, this));
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The coroutine starts even on an inactive GameObject in this stub, unlike Unity,
            // which refuses with an error when the GameObject is inactive.
            var coroutine = new Coroutine { routine = routine, owner = this };
            Engine.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            Engine.coroutines.Remove(coroutine);
        }
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        object wait;
        double resumeAt;
        int frame;

        internal bool Ready => Engine.frameCount > frame && (wait is WaitUntil until ? until.predicate() : Engine.time >= resumeAt);

        internal void Step()
        {
            frame = Engine.frameCount;
            bool running = false;
            Engine.Safe(() => running = routine.MoveNext());
            if (!running)
            {
                Engine.coroutines.Remove(this);
                return;
            }
            wait = routine.Current;
            resumeAt = Engine.time + (wait is WaitForSeconds w ? w.seconds : 0);
        }
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitUntil
    {
        internal Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public sealed class SerializeField : Attribute { }

    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }
}
