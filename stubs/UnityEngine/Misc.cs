// Stands in for the Unity engine: attributes, logging, quitting, waiting, sound, sprites and animation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class Header : Attribute
    {
        public Header(string header)
        {
        }
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }

    public static class Debug
    {
        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }

        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 direction, Color color)
        {
        }
    }

    public static class Application
    {
        // Set by Quit: the start ends when it sees it.
        public static bool quitRequested;

        public static void Quit()
        {
            quitRequested = true;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        [SerializeField] private float _volume = 1;

        public float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp(value, 0, 1); }
        }

        public bool isPlaying { get; private set; }

        // Plays on awake, as a source does by default in Unity.
        private void Awake()
        {
            if (clip)
            {
                Play();
            }
        }

        /// <summary>
        /// Only sets isPlaying here, and no sound plays; unlike Unity, isPlaying stays true after
        /// the clip would have ended, until Stop is called.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public bool enabled = true;
    }

    public class Animator : Component
    {
        public SortedDictionary<string, object> parameters { get; } = new SortedDictionary<string, object>();

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
        }
    }
}
