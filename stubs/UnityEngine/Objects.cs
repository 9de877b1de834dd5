// Stand-in for the Unity engine's objects and components: only the members the game's scripts
// call. No physics or rendering; positions, flags and colours are only kept.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>Deep copy of the object, its children, tags and components, placed under parent.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            // Unlike Unity, the rotation argument is ignored: the copy keeps the original's
            // localEulerAngles.
            GameObject copy = original.Copy();
            copy.transform.parent = parent;
            copy.transform.position = position;
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public string name;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public Transform transform { get; }
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            // As in Unity, a second Rigidbody is refused.
            if (typeof(T) == typeof(Rigidbody) && GetComponent<Rigidbody>() != null)
                return null;
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        /// <summary>Calls the method of that name, private ones included, on each script of the object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToArray())
            {
                MethodInfo method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                method?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
            }
        }

        internal GameObject Copy()
        {
            GameObject copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            copy.transform.position = transform.position;
            copy.transform.localEulerAngles = transform.localEulerAngles;
            foreach (Component component in components.Skip(1))
                component.CopyTo(copy);
            foreach (Transform child in transform.children)
                child.gameObject.Copy().transform.parent = copy.transform;
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        internal virtual Component CopyTo(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            owner.components.Add(copy);
            return copy;
        }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        private Transform _parent;
        private Vector3 _position;
        /// <summary>
        /// Unlike Unity, which reports Euler angles within 0 to 360, the sum is kept as it is, so
        /// turning by -3 from 0 gives -3, not 357.
        /// </summary>
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get => _parent;
            set { _parent?.children.Remove(this); _parent = value; value?.children.Add(this); }
        }

        /// <summary>World position; children follow their parent's moves.</summary>
        public Vector3 position
        {
            get => _position;
            set
            {
                Vector3 move = value - _position;
                _position = value;
                foreach (Transform child in children)
                    child.position += move;
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Unlike Unity, rotating here changes only these angles; children neither move nor turn
        /// with the parent.
        /// </summary>
        public void Rotate(Vector3 eulers) => localEulerAngles += eulers;
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
    }

    public class MonoBehaviour : Component
    {
        internal static List<(IEnumerator routine, float due)> waiting = new List<(IEnumerator, float)>();

        public void StartCoroutine(IEnumerator routine) => Step(routine);

        private static void Step(IEnumerator routine)
        {
            if (routine.MoveNext())
                waiting.Add((routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        internal static void ResumeDue()
        {
            foreach ((IEnumerator routine, float due) entry in waiting.ToArray())
                if (entry.due <= Time.time && waiting.Remove(entry))
                    Step(entry.routine);
        }
    }

    public enum ForceMode { Force, Impulse }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        /// <summary>Mass 1; a plain force acts for one fixed step of 0.02 s.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += mode == ForceMode.Impulse ? force : force * 0.02f;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class MeshCollider : Collider
    {
        public bool convex;
    }

    public class Material
    {
        public Color color;
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();

        internal override Component CopyTo(GameObject owner)
        {
            MeshRenderer copy = (MeshRenderer)base.CopyTo(owner);
            copy.material = new Material { color = material.color };
            return copy;
        }
    }

    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Here isPlaying stays true once Play is called, unlike Unity, where it turns false when
        /// the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class Camera : Component
    {
        /// <summary>
        /// Unity takes only an enabled camera; this takes the first object tagged MainCamera, even
        /// an inactive one.
        /// </summary>
        public static Camera main => GameObject.all.FirstOrDefault(g => g.tag == "MainCamera")?.GetComponent<Camera>();
    }

    /// <summary>A contact, made by the host for the collider touched.</summary>
    public class Collision
    {
        public Collision(Collider collider) => transform = collider.transform;
        public Transform transform { get; }
    }
}
