// Stand-in for Unity's packages that src/ uses: UI (Image, Slider), the Input System (Gamepad,
// InputValue, PlayerInput, PlayerInputManager), scene management, and the 2D light of the Universal
// render pipeline; no rendering and no devices. The host plugs pads in, joins them and loads scenes
// through the members marked as the stand-in's.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public float fillAmount = 1;
    }

    public class Slider : Behaviour
    {
        public float maxValue = 1;
        [SerializeField] private float m_Value;

        /// <summary>
        /// Kept between 0 and maxValue.
        /// </summary>
        public float value
        {
            get => m_Value;
            set => m_Value = Math.Clamp(value, 0, maxValue);
        }

        public float normalizedValue => maxValue == 0 ? 0 : value / maxValue;
    }
}

namespace UnityEngine.InputSystem
{
    public class Gamepad
    {
        private static readonly List<Gamepad> mPads = new List<Gamepad>();

        /// <summary>
        /// Stand-in: a pad plugged in becomes the current one.
        /// </summary>
        public Gamepad()
        {
            mPads.Add(this);
            current = this;
        }

        public static Gamepad current { get; private set; }
        public static IReadOnlyList<Gamepad> all => mPads;

        /// <summary>
        /// Stand-in: the motor speeds last set.
        /// </summary>
        public (float low, float high) motorSpeeds { get; private set; }

        public void SetMotorSpeeds(float lowFrequency, float highFrequency)
        {
            motorSpeeds = (lowFrequency, highFrequency);
        }
    }

    public class InputValue
    {
        private readonly object mValue;

        /// <summary>
        /// Stand-in: the value an action sends with its message.
        /// </summary>
        public InputValue(object value)
        {
            mValue = value;
        }

        public T Get<T>()
        {
            return (T)mValue;
        }
    }

    public class PlayerInput : MonoBehaviour
    {
        /// <summary>
        /// Stand-in: the pad paired with this player; null for a player on the keyboard.
        /// </summary>
        public Gamepad device;

        public TDevice GetDevice<TDevice>() where TDevice : class
        {
            return device as TDevice;
        }
    }

    public class PlayerInputManager : MonoBehaviour
    {
        public GameObject playerPrefab;

        public static PlayerInputManager instance { get; private set; }
        public bool joiningEnabled { get; private set; } = true;

        private void Awake()
        {
            instance = this;
        }

        public void EnableJoining()
        {
            joiningEnabled = true;
        }

        public void DisableJoining()
        {
            joiningEnabled = false;
        }

        /// <summary>
        /// Stand-in for a new pad's join button, or the keyboard's with no pad: joins a player from the
        /// prefab while joining is on.
        /// </summary>
        public PlayerInput JoinPlayer(Gamepad pairWithDevice)
        {
            if (!joiningEnabled)
            {
                return null;
            }
            PlayerInput player = Instantiate(playerPrefab).GetComponent<PlayerInput>();
            player.device = pairWithDevice;
            return player;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>
        /// Stand-in for the build settings: each scene's builder returns its root objects.
        /// </summary>
        public static Func<GameObject[]>[] scenesInBuild = new Func<GameObject[]>[0];

        public static int sceneCountInBuildSettings => scenesInBuild.Length;

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = Engine.sceneIndex };
        }

        /// <summary>
        /// The scene replaces the current one at the start of the next frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.pendingScene = sceneBuildIndex;
        }
    }
}

namespace UnityEngine.Experimental.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        public float intensity = 1;
        public float pointLightInnerRadius;
        public float pointLightOuterRadius = 1;
    }
}

// Namespaces that src/ names in using directives and takes nothing from.
namespace UnityEngine.Serialization
{
    internal class Namespace
    {
    }
}

namespace UnityEngine.Rendering
{
    internal class Namespace
    {
    }
}
