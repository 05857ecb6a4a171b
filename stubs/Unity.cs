// Stand-in for the Unity engine, the host program of the game: it is not rebuilt. It holds only
// the members that src/, the start in example/ and the tests call, doing their plain work so that
// the game's own code runs.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Component
    {
        public GameObject gameObject { get; internal set; }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
    }

    /// <summary>
    /// Holds components; its active state is all that is shown of it.
    /// </summary>
    public class GameObject
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject()
        {
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }

        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        /// <summary>
        /// Calls the method of that name, private or public, on each MonoBehaviour of this object.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach(MonoBehaviour script in components.OfType<MonoBehaviour>())
            {
                MethodInfo method = script.GetType().GetMethod(methodName,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                method?.Invoke(script, null);
            }
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    /// <summary>
    /// Keeps the animation parameters; there is nothing to draw.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }

        /// <summary>
        /// Returns to the default pose: every bool back to false.
        /// </summary>
        public void Rebind()
        {
            bools.Clear();
        }
    }

    public static class Time
    {
        /// <summary>
        /// Seconds since the game started; the host advances it each frame.
        /// </summary>
        public static float time { get; set; }
    }

    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        /// <summary>
        /// A whole number from min up to max, max excluded.
        /// </summary>
        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text { get; set; } = "";
    }

    public class Image : Component
    {
    }

    /// <summary>
    /// Takes pointer down and up; pressed is its pressed look.
    /// </summary>
    public class Button : Component, IPointerDownHandler, IPointerUpHandler
    {
        public bool pressed { get; private set; }

        public void OnPointerDown(PointerEventData eventData)
        {
            pressed = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            pressed = false;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The scene last asked for, which the host loads after the frame and then clears.
        /// </summary>
        public static string sceneToLoad { get; set; }

        public static void LoadScene(string sceneName)
        {
            sceneToLoad = sceneName;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current { get; set; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T>(T handler, BaseEventData eventData);

        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } =
            (handler, eventData) => handler.OnPointerDown((PointerEventData)eventData);

        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } =
            (handler, eventData) => handler.OnPointerUp((PointerEventData)eventData);

        /// <summary>
        /// Calls the function on each component of the target that implements T.
        /// </summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor)
            where T : IEventSystemHandler
        {
            bool handled = false;
            foreach(Component component in target.components)
            {
                if(component is T handler)
                {
                    functor(handler, eventData);
                    handled = true;
                }
            }
            return handled;
        }
    }
}
