// Stand-in for Unity's scene objects and components (not the real engine): the members the game's
// scripts call and what the example needs to build a scene. Engine.cs runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A named object in the scene that holds components.
    /// </summary>
    public class GameObject
    {
        public string name;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        /// <summary>
        /// A behaviour gets Awake at once, then OnApplicationPause(false) as it starts.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            if (component is Camera camera && Camera.main == null) Camera.main = camera;
            if (component is MonoBehaviour behaviour)
            {
                Engine.Call(behaviour, "Awake");
                Engine.Call(behaviour, "OnApplicationPause", false);
            }
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
    }

    /// <summary>
    /// A part of a game object.
    /// </summary>
    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    /// <summary>
    /// A component that can be switched off.
    /// </summary>
    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// A script: Engine calls its Awake, Start, Update and messages by name.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(routine);

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.time + time));

        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.behaviour == this && i.method == methodName);

        public static void print(object message) => Debug.Log(message);
    }

    /// <summary>
    /// Position and rotation; a child keeps its offset from its parent.
    /// </summary>
    public class Transform : Component
    {
        Vector3 localPosition;
        Vector3 euler;
        Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position;
                parentTransform = value;
                position = world;
            }
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        // Read back in 0..360, as Unity does.
        public Vector3 eulerAngles
        {
            get => euler;
            set => euler = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
        }

        public Vector3 up => Quaternion.Euler(euler) * Vector3.up;
        public Vector3 forward => Quaternion.Euler(euler) * Vector3.forward;

        static float Wrap(float angle)
        {
            angle %= 360;
            return angle < 0 ? angle + 360 : angle;
        }
    }

    /// <summary>
    /// Marks an object that collides: its position entering a BoxCollider sends OnCollisionEnter.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 angularVelocity;
    }

    /// <summary>
    /// An axis-aligned box around the object's position.
    /// </summary>
    public class BoxCollider : Component
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        internal bool Contains(Vector3 point)
        {
            Vector3 d = point - (transform.position + center);
            return Math.Abs(d.x) <= size.x / 2 && Math.Abs(d.y) <= size.y / 2 && Math.Abs(d.z) <= size.z / 2;
        }
    }

    /// <summary>
    /// A view; the first one added is the main camera.
    /// </summary>
    public class Camera : Behaviour
    {
        public static Camera main { get; internal set; }
    }

    /// <summary>
    /// A line through points; nothing draws it.
    /// </summary>
    public class LineRenderer : Component
    {
        readonly Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    /// <summary>
    /// An animation clip player; no renderer is rebuilt, so playing shows nothing.
    /// </summary>
    public class Animation : Behaviour
    {
        public void Play()
        {
        }
    }

    /// <summary>
    /// Resumes a coroutine once this much game time has passed.
    /// </summary>
    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Resumes a coroutine in the next frame.
    /// </summary>
    public class WaitForEndOfFrame
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }
}
