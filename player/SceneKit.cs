using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Video;

/// <summary>
/// Small helpers that build scene objects in code as the Unity editor would: objects, labels,
/// menu pages and rows, private serialized fields, and a filler for references left empty.
/// </summary>
public static class SceneKit
{
    public static GameObject Obj(string name, Transform parent)
    {
        GameObject obj = new GameObject(name);
        if (parent != null)
        {
            obj.transform.SetParent(parent, false);
        }
        return obj;
    }

    public static T Add<T>(string name, Transform parent) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    public static TextMeshProUGUI Label(Transform parent, string name, string text = "")
    {
        TextMeshProUGUI label = Add<TextMeshProUGUI>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// Sets a field by name, private and inherited ones included (the inspector's work); an int
    /// goes into an enum.
    /// </summary>
    public static void Set(object target, string field, object value)
    {
        FieldInfo info = FieldOf(target.GetType(), field);
        if (value is int && info.FieldType.IsEnum)
        {
            value = Enum.ToObject(info.FieldType, value);
        }
        info.SetValue(target, value);
    }

    // A field by name, private and inherited ones included.
    public static FieldInfo FieldOf(Type type, string name)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo info = t.GetField(name, BindingFlags.Instance | BindingFlags.Public
                | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (info != null)
            {
                return info;
            }
        }
        throw new MissingFieldException(type.Name, name);
    }

    /// <summary>
    /// A menu page under parent (the menu itself unless given), owned by menu.
    /// </summary>
    public static T Page<T>(Menu menu, string name, Transform parent = null) where T : MenuRoot
    {
        T page = Add<T>(name, parent != null ? parent : menu.transform);
        page.MenuParent = menu;
        return page;
    }

    /// <summary>
    /// One row of a page: its label, what Decide does, the page it opens and the methods it calls.
    /// </summary>
    public static MenuItem Row(MenuRoot page, string text, MenuItem.Kind kind = MenuItem.Kind.NextMenu,
        MenuRoot target = null, params UnityAction[] callbacks)
    {
        return Row<MenuItem>(page, text, kind, target, callbacks);
    }

    public static T Row<T>(MenuRoot page, string text, MenuItem.Kind kind = MenuItem.Kind.NextMenu,
        MenuRoot target = null, params UnityAction[] callbacks) where T : MenuItem
    {
        T item = Add<T>("Item", page.transform);
        item.TextObj = item.gameObject.AddComponent<TextMeshProUGUI>();
        item.Text = text;
        item.CurrentKind = kind;
        item.MoveTargetObj = target;
        foreach (UnityAction callback in callbacks)
        {
            item.Callbacks.AddListener(callback);
        }
        return item;
    }

    /// <summary>
    /// A text with key icons: the raw text is kept hidden, the shown text is textOpen.
    /// </summary>
    public static TextMeshKeyIcon KeyIcon(Transform parent, string name)
    {
        TextMeshKeyIcon keyIcon = Add<TextMeshKeyIcon>(name, parent);
        TextMeshProUGUI textHide = Label(keyIcon.transform, "TextHide");
        textHide.gameObject.SetActive(false);
        Set(keyIcon, "textHide", textHide);
        Set(keyIcon, "textOpen", Label(keyIcon.transform, "TextOpen"));
        Set(keyIcon, "IconPrefab", Prefabs.KeyIcon);
        return keyIcon;
    }

    // Types never filled: templates, map parts and things the code checks for null.
    static readonly Type[] NotFilled =
    {
        typeof(BattlePlayer), typeof(Map), typeof(MapEventTile), typeof(CharacterBase), typeof(ScrollBar),
        typeof(VideoPlayer), typeof(MapSaveData), typeof(EnemyImage), typeof(Camera)
    };

    /// <summary>
    /// Fills each still-empty serialized reference of the game's components under root: the
    /// scene's one object for manager types, else a new child object carrying the type. Null
    /// entries of arrays that have a length are filled the same way. Lists and assets are left.
    /// </summary>
    public static void FillReferences(GameObject root, Type[] singletonTypes)
    {
        fillRoot = root;
        fillSingletonTypes = singletonTypes;
        singletons = new Dictionary<Type, Component>();
        depth = new Dictionary<Component, int>();
        queue = new Queue<Component>();
        foreach (Component component in root.GetComponentsInChildren<Component>(true))
        {
            if (Array.IndexOf(singletonTypes, component.GetType()) >= 0 && !singletons.ContainsKey(component.GetType()))
            {
                singletons[component.GetType()] = component;
            }
            depth[component] = 0;
            queue.Enqueue(component);
        }
        while (queue.Count > 0)
        {
            Component owner = queue.Dequeue();
            if (owner.GetType().Assembly != typeof(RPGSceneManager).Assembly || depth[owner] > 4)
            {
                continue;
            }
            foreach (FieldInfo field in SerializedFields(owner.GetType()))
            {
                Type type = field.FieldType;
                if (type.IsArray && Fillable(type.GetElementType()))
                {
                    Array array = (Array)field.GetValue(owner);
                    for (int i = 0; array != null && i < array.Length; i++)
                    {
                        if (IsNull(array.GetValue(i)))
                        {
                            array.SetValue(Make(type.GetElementType(), owner, field.Name + i), i);
                        }
                    }
                }
                else if (Fillable(type) && IsNull(field.GetValue(owner)) && field.Name != "MoveTargetObj")
                {
                    field.SetValue(owner, Make(type, owner, field.Name));
                }
            }
        }
    }

    static bool Fillable(Type type)
    {
        if (type == typeof(GameObject))
        {
            return true;
        }
        if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
        {
            return false;
        }
        foreach (Type notFilled in NotFilled)
        {
            if (notFilled.IsAssignableFrom(type) && type != typeof(Player))
            {
                return false;
            }
        }
        return true;
    }

    static bool IsNull(object value)
    {
        return value == null || (value is UnityEngine.Object obj && obj == null);
    }

    // State of one fill run.
    static GameObject fillRoot;
    static Type[] fillSingletonTypes;
    static Dictionary<Type, Component> singletons;
    static Dictionary<Component, int> depth;
    static Queue<Component> queue;

    static object Make(Type type, Component owner, string name)
    {
        if (singletons.TryGetValue(type, out Component singleton))
        {
            return singleton;
        }
        // A manager goes under the scene root, named after its type; anything else under its owner.
        bool isSingleton = Array.IndexOf(fillSingletonTypes, type) >= 0;
        Transform parent = isSingleton ? fillRoot.transform : owner.transform;
        string objName = isSingleton ? type.Name : name;
        Component made;
        if (type == typeof(GameObject))
        {
            GameObject obj = Obj(name, parent);
            obj.AddComponent<SpriteRenderer>();
            return obj;
        }
        if (typeof(Menu).IsAssignableFrom(type))
        {
            Menu menu = (Menu)Obj(objName, parent).AddComponent(type);
            MenuRoot first = Page<MenuRoot>(menu, "FirstMenuGroup");
            Row(first, "もどる", MenuItem.Kind.BackMenu);
            menu.FirstMenuRoot = first;
            made = menu;
        }
        else if (typeof(MenuRoot).IsAssignableFrom(type))
        {
            Menu menu = ParentMenu(owner.transform);
            MenuRoot page = (MenuRoot)Obj(name, menu != null ? menu.transform : parent).AddComponent(type);
            page.MenuParent = menu;
            Row(page, "もどる", MenuItem.Kind.BackMenu);
            made = page;
        }
        else if (typeof(MenuItem).IsAssignableFrom(type))
        {
            MenuItem item = (MenuItem)Obj(name, parent).AddComponent(type);
            item.TextObj = item.gameObject.AddComponent<TextMeshProUGUI>();
            made = item;
        }
        else if (type == typeof(TextMeshKeyIcon))
        {
            made = KeyIcon(parent, name);
        }
        else
        {
            made = Obj(objName, parent).AddComponent(type);
            if (made is TMP_Text)
            {
                // Labels that draw over sprites sit on their own canvas (BattleImage.SetLayer reads it).
                made.gameObject.AddComponent<Canvas>();
            }
        }
        if (isSingleton)
        {
            singletons[type] = made;
        }
        foreach (Component component in made.GetComponentsInChildren<Component>(true))
        {
            if (!depth.ContainsKey(component))
            {
                depth[component] = depth[owner] + 1;
                queue.Enqueue(component);
            }
        }
        return made;
    }

    static Menu ParentMenu(Transform transform)
    {
        for (Transform t = transform; t != null; t = t.parent)
        {
            Menu menu = t.GetComponent<Menu>();
            if (menu != null)
            {
                return menu;
            }
        }
        return null;
    }

    /// <summary>
    /// Fields Unity serializes, declared by the game's classes: public or [SerializeField], not
    /// static, const, readonly or [NonSerialized].
    /// </summary>
    public static IEnumerable<FieldInfo> SerializedFields(Type type)
    {
        for (Type t = type; t != null && t.Assembly == typeof(RPGSceneManager).Assembly; t = t.BaseType)
        {
            foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public
                | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute)))
                {
                    continue;
                }
                if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                {
                    yield return field;
                }
            }
        }
    }
}
