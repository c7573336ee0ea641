// Stand-in for Unity's built-in components, assets and static services that src/ calls: no renderer,
// no sound. AudioSource prints what it plays; Debug.Log prints; Input's keys are fed by the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// In this stub the value is fixed at 0.02 s and read-only, unlike Unity, where
        /// fixedDeltaTime can be set.
        /// </summary>
        public static float fixedDeltaTime { get; } = 0.02f;
        public static float timeScale { get; set; } = 1;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// Only three keys exist here, while Unity's KeyCode names every key.
    /// </summary>
    public enum KeyCode
    {
        A,
        Escape,
        Return
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        /// <summary>
        /// Stand-in for the keyboard: the key is down for the next frame.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            quitting?.Invoke();
        }
    }

    public class Collider : Component
    {
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        private readonly Dictionary<string, float> mParameters = new Dictionary<string, float>();

        /// <summary>
        /// Any parameter name is stored, and an unset one reads as 0 or false. Unity's Animator has
        /// only the parameters its controller defines.
        /// </summary>
        public void SetBool(string name, bool value) => mParameters[name] = value ? 1 : 0;
        public void SetFloat(string name, float value) => mParameters[name] = value;
        public bool GetBool(string name) => mParameters.GetValueOrDefault(name) != 0;
        public float GetFloat(string name) => mParameters.GetValueOrDefault(name);
    }

    public class Material : Object
    {
    }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine($"sound: {clip?.name}");
        }

        public void Stop()
        {
            if (isPlaying)
            {
                Console.WriteLine($"sound stopped: {clip?.name}");
            }
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            Console.WriteLine($"sound: {oneShot?.name}");
        }
    }
}
