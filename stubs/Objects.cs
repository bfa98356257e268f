// Stand-in for the Unity engine (UnityEngine): objects, game objects, components, behaviours,
// transforms and the attributes the scripts carry. Messages such as Awake and OnEnable are found
// by name and called as Unity calls them. See README.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

#pragma warning disable 660, 661
public class Object
{
    public string name;
    internal bool destroyed;

    /// <summary>As in Unity, a destroyed object equals null.</summary>
    public static bool operator ==(Object a, Object b)
    {
        bool aIsNull = (object)a == null || a.destroyed;
        bool bIsNull = (object)b == null || b.destroyed;
        return aIsNull || bIsNull ? aIsNull && bIsNull : ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) => !(a == b);

    public static T FindObjectOfType<T>() where T : Object
    {
        T[] found = FindObjectsOfType<T>();
        return found.Length > 0 ? found[0] : null;
    }

    /// <summary>The components of type T on active game objects.</summary>
    public static T[] FindObjectsOfType<T>() where T : Object
    {
        List<T> found = new List<T>();
        foreach (GameObject gameObject in GameObject.all)
        {
            if (gameObject.activeInHierarchy)
            {
                found.AddRange(gameObject.components.OfType<T>());
            }
        }
        return found.ToArray();
    }
}
#pragma warning restore 660, 661

public class ScriptableObject : Object
{
    /// <summary>
    /// This stub only constructs the instance. Unity's CreateInstance also calls the new object's
    /// Awake and OnEnable.
    /// </summary>
    public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
}

public class GameObject : Object
{
    internal static List<GameObject> all = new List<GameObject>();
    internal List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        all.Add(this);
        transform = AddComponent<Transform>();
    }

    public Transform transform { get; }
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    /// <summary>Adds what [RequireComponent] names first; Awake and OnEnable run as in Unity.</summary>
    private Component AddComponent(Type type)
    {
        foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
        {
            if (GetComponent(required.type) == null)
            {
                AddComponent(required.type);
            }
        }
        Component component = (Component)Activator.CreateInstance(type, true);
        component.gameObject = this;
        // Unity's serializer never leaves a serialized Gradient null.
        foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            if (field.FieldType == typeof(Gradient) && (field.IsPublic || field.IsDefined(typeof(SerializeField))) && field.GetValue(component) == null)
            {
                field.SetValue(component, new Gradient());
            }
        }
        components.Add(component);
        (component as Behaviour)?.Refresh(false);
        return component;
    }

    public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

    private Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

    /// <summary>Calls OnDisable or OnEnable on the behaviours here and below whose state this changes.</summary>
    public void SetActive(bool value)
    {
        List<Behaviour> behaviours = new List<Behaviour>();
        CollectBehaviours(transform, behaviours);
        List<bool> wasActive = behaviours.ConvertAll(behaviour => behaviour.isActiveAndEnabled);
        activeSelf = value;
        for (int i = 0; i < behaviours.Count; ++i)
        {
            behaviours[i].Refresh(wasActive[i]);
        }
    }

    private static void CollectBehaviours(Transform transform, List<Behaviour> behaviours)
    {
        behaviours.AddRange(transform.gameObject.components.OfType<Behaviour>());
        transform.children.ForEach(child => CollectBehaviours(child, behaviours));
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

    /// <summary>This object first, then each parent up to the root.</summary>
    public T GetComponentInParent<T>() where T : Component
    {
        T component = GetComponent<T>();
        // This walk never checks whether a game object is active. Unity's GetComponentInParent
        // skips inactive game objects by default.
        return component == null && transform.parent != null ? transform.parent.GetComponentInParent<T>() : component;
    }
}

public class Behaviour : Component
{
    private bool _enabled = true;
    private bool _awoken;
    internal bool started;

    public bool enabled
    {
        get => _enabled;
        set
        {
            bool wasActive = isActiveAndEnabled;
            _enabled = value;
            Refresh(wasActive);
        }
    }

    public bool isActiveAndEnabled => _enabled && !destroyed && gameObject.activeInHierarchy;

    /// <summary>Awake on first activation, then OnEnable or OnDisable where the state changed.</summary>
    internal void Refresh(bool wasActive)
    {
        if (!_awoken && gameObject.activeInHierarchy)
        {
            _awoken = true;
            SendMessage("Awake");
        }
        if (isActiveAndEnabled != wasActive)
        {
            SendMessage(wasActive ? "OnDisable" : "OnEnable");
        }
    }

    /// <summary>Calls the most derived parameterless method of that name, private ones included.</summary>
    internal void SendMessage(string methodName)
    {
        // This calls the method on this behaviour alone. Unity's SendMessage reaches every script
        // on the game object.
        for (Type type = GetType(); type != typeof(Behaviour); type = type.BaseType)
        {
            MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
            if (method != null)
            {
                method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
                return;
            }
        }
    }
}

public class MonoBehaviour : Behaviour
{
}

/// <summary>Position and rotation relative to the parent; no scale.</summary>
public class Transform : Component
{
    private Vector3 _localPosition;
    private Quaternion _localRotation = Quaternion.identity;
    private Transform _parent;
    internal List<Transform> children = new List<Transform>();

    /// <summary>Keeps the world position and rotation, as Unity's parent setter does.</summary>
    public Transform parent
    {
        get => _parent;
        set
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            _parent?.children.Remove(this);
            _parent = value;
            _parent?.children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
        }
    }

    public Vector3 position
    {
        get => _parent == null ? _localPosition : _parent.position + (_parent.rotation * _localPosition);
        set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
    }

    public Quaternion rotation
    {
        get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
        set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
    }

    public Vector3 forward => rotation * Vector3.forward;

    public Vector3 InverseTransformPoint(Vector3 position) => InverseTransformDirection(position - this.position);
    public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;
}

public class SerializeField : Attribute
{
}

public class RangeAttribute : Attribute
{
    /// <summary>
    /// The bounds are dropped here. Unity's RangeAttribute keeps them in its min and max fields.
    /// </summary>
    public RangeAttribute(float min, float max)
    {
    }
}

public class RequireComponent : Attribute
{
    public Type type;

    public RequireComponent(Type type) => this.type = type;
}

public class ExecuteInEditMode : Attribute
{
}
