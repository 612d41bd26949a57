// Stand-in for Unity's editor: Editor, CustomEditor, EditorGUILayout, EditorUtility and Undo; nothing is drawn, no undo is kept.
using System;
using System.Reflection;
using Object = UnityEngine.Object;

namespace UnityEditor
{
    [AttributeUsage(AttributeTargets.Class)]
    public class CustomEditor : Attribute
    {
        public readonly Type inspectedType;

        public CustomEditor(Type inspectedType)
        {
            this.inspectedType = inspectedType;
        }
    }

    public class Editor : Object
    {
        public Object target;

        // makes the editor class whose [CustomEditor] names obj's type
        public static Editor CreateEditor(Object obj)
        {
            // Only the target's own assembly is searched. With no matching [CustomEditor], this
            // stub gives null, where Unity returns a default inspector.
            foreach (Type type in obj.GetType().Assembly.GetTypes())
            {
                if (type.GetCustomAttribute<CustomEditor>()?.inspectedType == obj.GetType())
                {
                    Editor editor = (Editor)Activator.CreateInstance(type);
                    editor.target = obj;
                    return editor;
                }
            }
            return null;
        }

        public virtual void OnInspectorGUI()
        {
            DrawDefaultInspector();
        }

        public bool DrawDefaultInspector()
        {
            return false;
        }
    }

    public static class EditorGUILayout
    {
        public static void Space()
        {
        }
    }

    public static class EditorUtility
    {
        public static void SetDirty(Object target)
        {
        }
    }

    public static class Undo
    {
        public static void RegisterCreatedObjectUndo(Object objectToUndo, string name)
        {
        }
    }
}
