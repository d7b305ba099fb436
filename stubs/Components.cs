// A stand-in for the Unity engine: the built-in components, UI, events, navigation and scene loading
// that the game's scripts use. There is no renderer, no audio device and no navigation mesh.
using UnityEngine.Events;

namespace UnityEngine
{
    // An axis-aligned box of size (in local units) around the object's position.
    public class Collider : Component
    {
        public bool isTrigger;
        public Vector3 size = Vector3.one;
    }

    public class CharacterController : Collider
    {
        public void Move(Vector3 motion) => transform.position += motion;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class Camera : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;

        public void Play() => isPlaying = true;
    }

    public class Sprite : Object
    {
    }

    public class Texture2D : Object
    {
    }

    public class Mesh : Object
    {
    }

    // There is no renderer: gizmos draw nothing.
    public static class Gizmos
    {
        public static Color color;
        public static Matrix4x4 matrix;

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }
    }
}

namespace UnityEngine.AI
{
    // Walks straight toward its destination at speed; Engine moves it each frame.
    public class NavMeshAgent : Behaviour
    {
        public float speed;
        public bool isStopped;
        internal Vector3? destination;

        public float remainingDistance => destination.HasValue ? Vector3.Distance(transform.position, destination.Value) : 0;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene replaces the current one at the end of the frame.
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        UnityAction listeners;

        public void AddListener(UnityAction call) => listeners += call;

        public void Invoke() => listeners?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }
}
