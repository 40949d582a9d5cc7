// Part of the stand-in for the Unity engine: the built-in components the scripts use (Camera, Canvas, CanvasGroup, Animator, AudioSource).
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        // the first live camera on an object tagged MainCamera
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                    foreach (Camera cam in go.GetComponents<Camera>())
                        if (cam.enabled) return cam;
                return null;
            }
        }
    }

    public sealed class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    // plays nothing: remembers the state it was told to play
    public sealed class Animator : Behaviour
    {
        public string lastState { get; private set; }

        public void Play(string stateName)
        {
            lastState = stateName;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = (object)clip != null;
        public void Stop() => isPlaying = false;
    }
}
