// Stand-in for Unity's engine: Object, Component, MonoBehaviour, GameObject and the script attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        // a destroyed GameObject leaves its parent's children
        public static void DestroyImmediate(Object obj)
        {
            (obj as GameObject)?.transform.SetParent(null, false);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        // calls the method, private too, on each component of this GameObject that has it
        public void SendMessage(string methodName)
        {
            // A message that no component has goes unnoticed here, where Unity's SendMessage logs
            // an error by default.
            foreach (Component component in gameObject.components.ToArray())
            {
                MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                method?.Invoke(component, null);
            }
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
        }

        public Transform transform => (Transform)components[0];

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake is not called here, whereas Unity calls it when a component is added to an
            // active GameObject; callers send it themselves.
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            active = value;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
