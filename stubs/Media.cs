// Stand-in for the Unity engine and its TextMeshPro package (no registry serves them): camera,
// sound, sprites, text and events keep what they are given; nothing is drawn or heard. See README.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect => 16f / 9f;

        /// <summary>
        /// The enabled camera on an active object tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
    }

    public class AudioClip : Object
    {
        public float length { get; }

        /// <summary>
        /// A blank placeholder clip of that length in seconds.
        /// </summary>
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        /// <summary>
        /// Plays on a temporary "One shot audio" object that is destroyed when the clip ends.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            GameObject oneShot = new GameObject("One shot audio");
            oneShot.transform.position = position;
            AudioSource source = oneShot.AddComponent<AudioSource>();
            source.clip = clip;
            source.Play();
            Destroy(oneShot, clip.length);
        }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// A blank placeholder sprite.
        /// </summary>
        public Sprite(string name) { this.name = name; }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.RemoveAll(c => c == call);

        public void Invoke()
        {
            // As in the engine, a listener on a destroyed object is skipped.
            foreach (UnityAction call in calls.ToArray().Where(c => c.Target is not Object target || target))
            {
                call();
            }
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.RemoveAll(c => c == call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray().Where(c => c.Target is not Object target || target))
            {
                call(arg0);
            }
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
    }
}
