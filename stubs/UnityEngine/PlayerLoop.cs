// Stand-in for the Unity engine: the player's frame loop that runs the scene's scripts, with its time and input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        private static readonly List<GameObject> itsObjects = new List<GameObject>();
        private static readonly PlayerSynchronizationContext itsContext = new PlayerSynchronizationContext();
        private static Collider2D[] itsMouseOver = new Collider2D[0];

        internal static void Add(GameObject theObject)
        {
            itsObjects.Add(theObject);
        }

        internal static GameObject[] RefObjects()
        {
            return itsObjects.ToArray();
        }

        public static void Clear()
        {
            itsObjects.Clear();
            itsMouseOver = new Collider2D[0];
        }

        public static void RunFrame(float deltaTime)
        {
            SynchronizationContext.SetSynchronizationContext(itsContext);
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;

            itsContext.Drain();

            MonoBehaviour[] theBehaviours = itsObjects.ToArray().SelectMany(theObject => theObject.itsComponents.OfType<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour theBehaviour in theBehaviours)
            {
                theBehaviour.Awaken();
            }
            foreach (MonoBehaviour theBehaviour in theBehaviours.Where(theBehaviour => theBehaviour.isAwake && !theBehaviour.isStarted && theBehaviour.isActiveAndEnabled))
            {
                theBehaviour.isStarted = true;
                if (Call(theBehaviour, "Start") is System.Collections.IEnumerator theRoutine)
                {
                    theBehaviour.StartCoroutine(theRoutine);
                }
            }
            foreach (MonoBehaviour theBehaviour in theBehaviours.Where(theBehaviour => theBehaviour.isStarted && theBehaviour.isActiveAndEnabled))
            {
                Call(theBehaviour, "Update");
            }

            Camera theCamera = Camera.main;
            Collider2D[] theMouseOver = theCamera ? Physics2D.OverlapPointAll(theCamera.ScreenToWorldPoint(Input.mousePosition)) : new Collider2D[0];
            foreach (Collider2D theCollider in itsMouseOver.Except(theMouseOver))
            {
                theCollider.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
            }
            foreach (Collider2D theCollider in theMouseOver.Except(itsMouseOver))
            {
                theCollider.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
            }
            itsMouseOver = theMouseOver;

            foreach (MonoBehaviour theBehaviour in theBehaviours.Where(theBehaviour => theBehaviour.gameObject.activeInHierarchy))
            {
                theBehaviour.StepCoroutines();
            }

            Input.EndFrame();
        }

        internal static object Call(MonoBehaviour theBehaviour, string theName, object theValue = null)
        {
            MethodInfo theMethod = theBehaviour.GetType().GetMethod(theName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            object[] theArguments = theMethod?.GetParameters().Length == 1 ? new[] { theValue } : null;
            return theMethod?.Invoke(theBehaviour, BindingFlags.DoNotWrapExceptions, null, theArguments, null);
        }

        private sealed class PlayerSynchronizationContext : SynchronizationContext
        {
            private readonly ConcurrentQueue<(SendOrPostCallback, object)> itsQueue = new ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state)
            {
                itsQueue.Enqueue((d, state));
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }

            public void Drain()
            {
                while (itsQueue.TryDequeue(out (SendOrPostCallback theCallback, object theState) theWork))
                {
                    theWork.theCallback(theWork.theState);
                }
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Time moves only by the deltaTime passed to RunFrame, not by the clock as in Unity; with
        /// 0.25 per frame, a WaitForSeconds(1) resumes on the fifth frame after its yield.
        /// </summary>
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        private static readonly bool[] itsButton = new bool[3];
        private static readonly bool[] itsLastButton = new bool[3];

        /// <summary>
        /// Settable here but read-only in Unity, which reads it from the pointer; with
        /// SetMouseButton it lets a caller drive the input.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        public static bool GetMouseButton(int button)
        {
            return itsButton[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return itsButton[button] && !itsLastButton[button];
        }

        public static void SetMouseButton(int button, bool value)
        {
            itsButton[button] = value;
        }

        internal static void EndFrame()
        {
            Array.Copy(itsButton, itsLastButton, itsButton.Length);
        }
    }
}
