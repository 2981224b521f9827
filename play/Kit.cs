using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// What a scene file gives the scripts: objects, their children and wired fields. Every public
/// field of a script that a builder leaves empty gets a child object of its type, named after the
/// field; art and sounds are blank placeholders.
/// </summary>
public static class Kit
{
    /// <summary>A new object under parent (a UI object when the parent is one), with its parts wired.</summary>
    public static GameObject Make(string name, Transform parent, params Type[] components)
    {
        GameObject obj = new GameObject(name);
        if (parent != null)
        {
            if (parent is RectTransform)
            {
                obj.AddComponent<RectTransform>();
            }
            obj.transform.SetParent(parent, false);
        }
        foreach (Type type in components)
        {
            Add(obj, type);
        }
        return obj;
    }

    /// <summary>A UI root, placed so that UI positions are screen pixels.</summary>
    public static GameObject Canvas(string name)
    {
        GameObject canvas = new GameObject(name);
        canvas.AddComponent<RectTransform>().position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        return canvas;
    }

    public static T Add<T>(GameObject obj) where T : Component
    {
        return (T)Add(obj, typeof(T));
    }

    public static Component Add(GameObject obj, Type type)
    {
        Component component = obj.GetComponent(type) ?? obj.AddComponent(type);
        Fill(component, 0);
        return component;
    }

    /// <summary>T on a new object under parent (on the parent itself for a null name): its own fields set first, then the rest wired.</summary>
    public static T Part<T>(string name, Transform parent, Action<T> set) where T : Component
    {
        GameObject obj = name == null ? parent.gameObject : Make(name, parent);
        T part = obj.AddComponent<T>();
        set(part);
        return Add<T>(obj);
    }

    public static void Hide(params GameObject[] objs)
    {
        foreach (GameObject obj in objs)
        {
            obj.SetActive(false);
        }
    }

    /// <summary>The object at path under root, made where missing.</summary>
    public static GameObject Child(Transform root, string path)
    {
        Transform at = root;
        foreach (string name in path.Split('/'))
        {
            Transform next = at.Find(name);
            at = next != null ? next : Make(name, at).transform;
        }
        return at.gameObject;
    }

    /// <summary>The component T on the object at path under root, added where missing.</summary>
    public static T Get<T>(Transform root, string path) where T : Component
    {
        GameObject obj = Child(root, path);
        return obj.GetComponent<T>() ?? Add<T>(obj);
    }

    public static AudioClip Clip(string name, float seconds = 1f)
    {
        AudioClip clip = AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
        return clip;
    }

    public static Sprite Picture(string name)
    {
        Sprite sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f), 100f);
        sprite.name = name;
        return sprite;
    }

    /// <summary>Blank placeholders named after the list, one an item.</summary>
    public static List<Sprite> Pictures(string name, int count)
    {
        List<Sprite> list = new List<Sprite>();
        for (int i = 0; i < count; i++)
        {
            list.Add(Picture(name + i));
        }
        return list;
    }

    static void Fill(Component component, int depth)
    {
        if (!(component is MonoBehaviour) || component.GetType().Assembly == typeof(GameObject).Assembly || depth > 3)
        {
            return;
        }
        foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            object value = field.GetValue(component);
            if (value != null && (!(value is UnityEngine.Object unityObject) || unityObject != null))
            {
                continue;
            }
            Type type = field.FieldType;
            if (type == typeof(GameObject))
            {
                field.SetValue(component, Make(field.Name, component.transform));
            }
            else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                GameObject child = Make(field.Name, component.transform);
                Component part = child.GetComponent(type) ?? child.AddComponent(type);
                Fill(part, depth + 1);
                field.SetValue(component, part);
            }
            else if (type == typeof(Sprite))
            {
                field.SetValue(component, Picture(field.Name));
            }
            else if (type == typeof(AudioClip))
            {
                field.SetValue(component, Clip(field.Name));
            }
        }
    }
}
