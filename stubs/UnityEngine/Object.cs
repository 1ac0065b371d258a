// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour). Nothing is drawn; scenes and prefabs are blank placeholders, so a component that is
// asked for and missing is added, and a new MonoBehaviour's scene fields are filled with blank children.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        // A destroyed object tests false, as in Unity.
        public static implicit operator bool(Object o)
        {
            return o != null && !o.destroyed;
        }

        // The prefabs are blank placeholders, so a copy is a blank object named as Unity names it.
        public static GameObject Instantiate(GameObject original)
        {
            // Components, children and the active state of original are not copied, unlike Unity,
            // which clones the whole hierarchy.
            return new GameObject(original.name + "(Clone)");
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            EngineLoop.destroyAfter(obj, t);
        }

        internal virtual void destroyNow()
        {
            destroyed = true;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        bool active = true;

        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform, where Unity gives a plain Transform to objects
            // outside a UI.
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            EngineLoop.objects.Add(this);
        }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            // No OnEnable or OnDisable message is sent, unlike Unity.
            active = value;
            // Deactivating stops the coroutines of every behaviour below, as Unity does.
            if (was && !activeInHierarchy)
            {
                stopCoroutines(this);
            }
        }

        static void stopCoroutines(GameObject go)
        {
            EngineLoop.coroutines.RemoveAll(c => c.owner.gameObject == go);
            foreach (Transform child in go.transform)
            {
                stopCoroutines(child.gameObject);
            }
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        // A blank placeholder has none of the scene's components: the one asked for is added.
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return AddComponent(type);
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T found = findInChildren<T>(this);
            // When nothing is found, the component is added to this object, where Unity returns
            // null; this object's own components are also checked when it is inactive, which Unity
            // skips.
            return found ?? AddComponent<T>();
        }

        static T findInChildren<T>(GameObject go) where T : Component
        {
            foreach (Component c in go.components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            foreach (Transform child in go.transform)
            {
                T t = child.gameObject.activeInHierarchy ? findInChildren<T>(child.gameObject) : null;
                if (t != null)
                {
                    return t;
                }
            }
            return null;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                fillFields(b);
                EngineLoop.behaviours.Add(b);
                // Awake runs at once even on an inactive object, where Unity waits until the
                // object is activated; no OnEnable follows.
                EngineLoop.message(b, "Awake");
            }
            return c;
        }

        // What a scene would have wired: GameObjects and engine components get a blank child named
        // after the field, arrays of them 16 (or their null elements), lists become empty, strings "".
        static void fillFields(MonoBehaviour b)
        {
            foreach (FieldInfo f in b.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Type t = f.FieldType;
                object value = f.GetValue(b);
                if (t == typeof(string) && value == null)
                {
                    f.SetValue(b, "");
                }
                else if (isSceneType(t) && value == null)
                {
                    f.SetValue(b, blankChild(b, f.Name, t));
                }
                else if (t.IsArray && isSceneType(t.GetElementType()))
                {
                    Array array = (Array)value ?? Array.CreateInstance(t.GetElementType(), 16);
                    for (int i = 0; i < array.Length; i++)
                    {
                        if (array.GetValue(i) == null)
                        {
                            array.SetValue(blankChild(b, f.Name, t.GetElementType()), i);
                        }
                    }
                    f.SetValue(b, array);
                }
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && value == null)
                {
                    f.SetValue(b, Activator.CreateInstance(t));
                }
            }
        }

        static bool isSceneType(Type t)
        {
            return t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !typeof(MonoBehaviour).IsAssignableFrom(t));
        }

        static object blankChild(MonoBehaviour b, string name, Type t)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(b.transform, false);
            if (t == typeof(GameObject))
            {
                return child;
            }
            return child.GetComponent(t);
        }

        // Calls the named method on every MonoBehaviour of this object, private ones too.
        public void SendMessage(string methodName, object value)
        {
            // A name that no behaviour has is passed over silently; by default, Unity's
            // SendMessage logs an error when a message has no receiver.
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour b)
                {
                    EngineLoop.message(b, methodName, value);
                }
            }
        }

        internal override void destroyNow()
        {
            if (destroyed)
            {
                return;
            }
            // No OnDestroy message is sent to the behaviours, unlike Unity.
            SetActive(false);
            foreach (Transform child in transform)
            {
                child.gameObject.destroyNow();
            }
            foreach (Component c in components.ToArray())
            {
                c.destroyNow();
            }
            transform.SetParent(null, false);
            EngineLoop.objects.Remove(this);
            base.destroyNow();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public string tag => gameObject.tag;

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return gameObject.GetComponentInChildren<T>();
        }

        internal override void destroyNow()
        {
            gameObject.components.Remove(this);
            if (this is MonoBehaviour b)
            {
                EngineLoop.behaviours.Remove(b);
                EngineLoop.coroutines.RemoveAll(c => c.owner == b);
            }
            base.destroyNow();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // Runs to the first yield at once; an inactive object cannot start one, as in Unity.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + gameObject.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            EngineLoop.coroutines.Add(c);
            c.resume();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            EngineLoop.coroutines.Remove(routine);
        }
    }
}
