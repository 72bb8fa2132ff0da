// Stand-in for the Unity engine: objects, their components and the scene's hierarchy.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static implicit operator bool(Object theObject)
        {
            // Only null gives false here; in Unity an object that has been destroyed also converts
            // to false.
            return theObject is not null;
        }

        public static T[] FindObjectsOfType<T>()
        {
            return PlayerLoop.RefObjects().Where(theObject => theObject.activeInHierarchy).SelectMany(theObject => theObject.itsComponents.OfType<T>()).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> itsComponents = new List<Component>();
        private bool isActive = true;

        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            PlayerLoop.Add(this);
        }

        public bool activeSelf => isActive;
        public bool activeInHierarchy => isActive && (!transform.parent || transform.parent.gameObject.activeInHierarchy);

        public static GameObject Find(string name)
        {
            // Only a whole-name match is found; Unity's Find also accepts a slash-separated path
            // through the hierarchy.
            return PlayerLoop.RefObjects().FirstOrDefault(theObject => theObject.name == name && theObject.activeInHierarchy);
        }

        /// <summary>
        /// Unity calls Awake on an added MonoBehaviour at once when its object is active; here
        /// Awake waits for the next RunFrame or SetActive(true).
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var theComponent = new T { gameObject = this };
            itsComponents.Add(theComponent);
            return theComponent;
        }

        public T GetComponent<T>()
        {
            return itsComponents.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// No OnEnable or OnDisable is sent here, unlike Unity, which sends them when the active
        /// state changes.
        /// </summary>
        public void SetActive(bool value)
        {
            isActive = value;
            foreach (MonoBehaviour theBehaviour in RefBehaviours().ToList())
            {
                if (value)
                {
                    theBehaviour.Awaken();
                }
                else
                {
                    theBehaviour.StopAllCoroutines();
                }
            }
        }

        private IEnumerable<MonoBehaviour> RefBehaviours()
        {
            return itsComponents.OfType<MonoBehaviour>().Concat(transform.itsChildren.SelectMany(theChild => theChild.gameObject.RefBehaviours()));
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        /// <summary>
        /// The options are ignored, so no error is raised when no behaviour has the method, unlike
        /// Unity with RequireReceiver.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            foreach (MonoBehaviour theBehaviour in gameObject.itsComponents.OfType<MonoBehaviour>().ToList())
            {
                PlayerLoop.Call(theBehaviour, methodName, value);
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        private readonly List<Coroutine> itsCoroutines = new List<Coroutine>();
        internal bool isAwake;
        internal bool isStarted;

        public static void print(object message)
        {
            System.Console.WriteLine(message);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)PlayerLoop.Call(this, methodName));
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var theCoroutine = new Coroutine(routine);
            itsCoroutines.Add(theCoroutine);
            Resume(theCoroutine);
            return theCoroutine;
        }

        public void StopAllCoroutines()
        {
            itsCoroutines.Clear();
        }

        internal void Awaken()
        {
            if (!isAwake && gameObject.activeInHierarchy)
            {
                isAwake = true;
                PlayerLoop.Call(this, "Awake");
            }
        }

        internal void StepCoroutines()
        {
            foreach (Coroutine theCoroutine in itsCoroutines.ToList())
            {
                if (Time.frameCount > theCoroutine.itsFrame && Time.time >= theCoroutine.itsTime)
                {
                    Resume(theCoroutine);
                }
            }
        }

        private void Resume(Coroutine theCoroutine)
        {
            if (theCoroutine.itsRoutine.MoveNext())
            {
                theCoroutine.itsFrame = Time.frameCount;
                // Any yielded value other than WaitForSeconds waits one frame here, a nested
                // coroutine included; Unity waits for a nested coroutine to finish.
                theCoroutine.itsTime = Time.time + (theCoroutine.itsRoutine.Current is WaitForSeconds theWait ? theWait.seconds : 0);
            }
            else
            {
                itsCoroutines.Remove(theCoroutine);
            }
        }
    }

    public sealed class Coroutine
    {
        internal readonly IEnumerator itsRoutine;
        internal int itsFrame;
        internal float itsTime;

        internal Coroutine(IEnumerator theRoutine)
        {
            itsRoutine = theRoutine;
        }
    }

    public record WaitForSeconds(float seconds);

    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity => default;
    }

    public class Transform : Component
    {
        internal readonly List<Transform> itsChildren = new List<Transform>();
        private float itsAngle;

        public Vector3 localPosition { get; set; }
        public Transform parent { get; private set; }

        private float RefWorldAngle()
        {
            return itsAngle + (parent ? parent.RefWorldAngle() : 0);
        }

        public Vector3 position
        {
            get => parent ? parent.position + Turn(localPosition, parent.RefWorldAngle()) : localPosition;
            set => localPosition = parent ? Turn(value - parent.position, -parent.RefWorldAngle()) : value;
        }

        public Quaternion rotation
        {
            get => new Quaternion { eulerAngles = new Vector3(0, 0, RefWorldAngle()) };
            set => itsAngle += value.eulerAngles.z - RefWorldAngle();
        }

        public Vector3 localEulerAngles
        {
            get => new Vector3(0, 0, Mathf.Repeat(itsAngle, 360));
            set => itsAngle = value.z;
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 thePosition = position;
            Quaternion theRotation = rotation;
            this.parent?.itsChildren.Remove(this);
            this.parent = parent;
            parent?.itsChildren.Add(this);
            if (worldPositionStays)
            {
                position = thePosition;
                rotation = theRotation;
            }
        }

        /// <summary>
        /// Only direct children with that exact name match; Unity's Find also takes a
        /// slash-separated path.
        /// </summary>
        public Transform Find(string n)
        {
            return itsChildren.FirstOrDefault(theChild => theChild.gameObject.name == n);
        }

        public void Translate(Vector3 translation)
        {
            position += Turn(translation, RefWorldAngle());
        }

        public void Rotate(Vector3 eulers)
        {
            itsAngle += eulers.z;
        }

        private static Vector3 Turn(Vector3 theVector, float theAngle)
        {
            float theCos = System.MathF.Cos(theAngle * System.MathF.PI / 180);
            float theSin = System.MathF.Sin(theAngle * System.MathF.PI / 180);
            return new Vector3(theVector.x * theCos - theVector.y * theSin, theVector.x * theSin + theVector.y * theCos, theVector.z);
        }
    }
}
