// Stand-in for the Unity engine: objects, components and the scene they live in, with only the
// members that the game's scripts and the start call. A destroyed object compares equal to null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Dead(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            return ReferenceEquals(a, b) || (Dead(a) && Dead(b));
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !Dead(o);
        }

        public static GameObject Instantiate(GameObject original)
        {
            return Instantiate(original, original.transform.position, Quaternion.identity);
        }

        /// <summary>
        /// Copies the object, its components' public fields and its children into the scene at the
        /// position, and awakes the copy at once.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // The rotation argument is ignored and the copy keeps the original's angle, unlike
            // Unity. Copy moves public fields only, and a reference to an object inside the
            // original keeps pointing there, where Unity would remap it to the copy.
            GameObject copy = Copy(original);
            copy.transform.position = position;
            Engine.Show(copy, " shown at (" + Number(position.x) + ", " + Number(position.y) + ")");
            Wake(copy);
            return copy;
        }

        static string Number(float f)
        {
            return f.ToString("0.##;-0.##;0", CultureInfo.InvariantCulture);
        }

        static GameObject Copy(GameObject original)
        {
            GameObject copy = new GameObject(original.name);
            copy.tag = original.tag;
            copy.transform.position = original.transform.position;
            copy.transform.eulerAngles = original.transform.eulerAngles;
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                Component made = (Component)Activator.CreateInstance(component.GetType());
                foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    field.SetValue(made, field.GetValue(component));
                made.gameObject = copy;
                copy.components.Add(made);
            }
            foreach (Transform child in original.transform.children)
                Copy(child.gameObject).transform.SetParent(copy.transform);
            return copy;
        }

        static void Wake(GameObject gameObject)
        {
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
                Engine.Send(behaviour, "Awake");
            foreach (Transform child in gameObject.transform.children.ToList())
                Wake(child.gameObject);
        }

        /// <summary>
        /// Removes the object at the end of the frame, or t seconds later.
        /// </summary>
        public static void Destroy(GameObject obj, float t = 0f)
        {
            Engine.doomed.Add((obj, Time.time + t));
        }

        public static void DestroyImmediate(GameObject obj)
        {
            Engine.Remove(obj);
        }

        public static void DontDestroyOnLoad(GameObject target)
        {
            target.kept = true;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool kept;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf
        {
            get { return active; }
        }

        internal bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value != active)
                Engine.Show(this, value ? " shown" : " hidden");
            active = value;
        }

        /// <summary>
        /// A behaviour added while a scene is built gets Awake once the whole scene stands.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            // Unity sends Awake from AddComponent at once on an active object. Here Awake comes
            // only when a scene load finishes, so a behaviour added during play gets none unless
            // its object survives the next load.
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour)
                Engine.fresh.Add(component as MonoBehaviour);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public static GameObject Find(string name)
        {
            return Engine.Live().FirstOrDefault(o => o.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        /// <summary>
        /// A tag that no object uses gives an empty array here, while Unity throws for a tag that
        /// is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.Live().Where(o => o.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get { return on; }
            set
            {
                if (value != on)
                    Engine.Show(gameObject, " " + GetType().Name + (value ? " enabled" : " disabled"));
                on = value;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>
        /// Runs the routine to its first yield now, then one step a frame after Update.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            // The yielded value is never read, and the engine steps each routine once a frame, so
            // any yielded wait lasts exactly one frame here, unlike Unity.
            if (routine.MoveNext())
                Engine.routines.Add((this, routine));
        }
    }

    /// <summary>
    /// Position and z angle in 2D; the world position is the parent's plus the local position
    /// turned by the parent's angle. Angles are not wrapped.
    /// </summary>
    public class Transform : Component
    {
        internal Transform parent;
        internal List<Transform> children = new List<Transform>();
        Vector3 local;
        float angle;

        float worldAngle
        {
            get { return parent == null ? angle : parent.worldAngle + angle; }
        }

        public Vector3 position
        {
            get { return parent == null ? local : parent.position + Turn(local, parent.worldAngle); }
            set { local = parent == null ? value : Turn(value - parent.position, -parent.worldAngle); }
        }

        public Vector3 eulerAngles
        {
            get { return new Vector3(0f, 0f, worldAngle); }
            set { angle = parent == null ? value.z : value.z - parent.worldAngle; }
        }

        public void SetParent(Transform p)
        {
            Vector3 at = position;
            float z = worldAngle;
            if (parent != null)
                parent.children.Remove(this);
            parent = p;
            // A null parent throws here, while Unity's SetParent(null) moves the object to the
            // root.
            p.children.Add(this);
            position = at;
            eulerAngles = new Vector3(0f, 0f, z);
        }

        static Vector3 Turn(Vector3 v, float degrees)
        {
            double r = degrees * Math.PI / 180.0;
            return new Vector3((float)(v.x * Math.Cos(r) - v.y * Math.Sin(r)), (float)(v.x * Math.Sin(r) + v.y * Math.Cos(r)), v.z);
        }
    }
}
