// The scenes of the build order and the prefabs, built in code as the editor's scenes would hold them
// (shared/SCENES.md). Art and sound are blank placeholders: a named clip, material or animator controller.
// The stand-in has no walls: ChangePlayerLightCollider keeps bodies and NPCs inside the arena as well.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityMovementAI;

public static class Scenes
{
    /// <summary>
    /// Static fields are initialized in the order written, so BlackoutItemPrefab is built before
    /// Player() reads it; placed below PlayerPrefab, it would still be null there. Each prefab is
    /// built once and shared by every load of the arena.
    /// </summary>
    public static readonly GameObject BlackoutItemPrefab = BlackoutItem();
    public static readonly GameObject PlayerPrefab = Player();
    public static readonly GameObject NpcPrefab = Npc();
    public static readonly GameObject Event1Prefab = LightEvent<Event1>("Event1", 1.5f);
    public static readonly GameObject Event2Prefab = LightEvent<Event2>("Event2", 3);
    /// <summary>
    /// Each entry builds a fresh set of root objects when called, so loading a scene again makes
    /// new objects. Index 0 is the intro and index 1 is the arena.
    /// </summary>
    public static readonly Func<GameObject[]>[] BuildOrder = { Intro, Arena };

    /// <summary>
    /// The intro holds its control script and the Next and Exit buttons, each on a root object of
    /// its own.
    /// </summary>
    private static GameObject[] Intro()
    {
        GameObject intro = Make("Intro");
        intro.AddComponent<IntroControl>();
        GameObject next = Make("Next");
        next.AddComponent<NextSceneOnClick>();
        GameObject exit = Make("Exit");
        exit.AddComponent<Menu.ExitOnClick>();
        return new[] { intro, next, exit };
    }

    private static GameObject[] Arena()
    {
        GameObject inputManager = Make("PlayerInputManager");
        // JoinPlayer makes each new player from this prefab.
        inputManager.AddComponent<PlayerInputManager>().playerPrefab = PlayerPrefab;
        GameObject globalLight = Make("GlobalLight");
        globalLight.AddComponent<Light2D>();
        GameObject plane = Make("Plane");
        // The menu background is shown first. All three materials reach GameManager below as
        // _backgroundMenu, _backgroundGame and _backgroundEnd.
        Material[] backgrounds = new[] { "backgroundMenu", "backgroundGame", "backgroundEnd" }.Select(n => new Material { name = n }).ToArray();
        plane.AddComponent<MeshRenderer>().material = backgrounds[0];
        // Each clip's name, with a leading underscore, must match a GameManager field, so heal
        // goes into _heal. A name with no such field makes Set throw.
        var clips = new[] { "gameMusic", "buzz", "heal", "blackout", "blackin", "death", "npcDeath", "menuMusic", "joinSound", "gameStart", "gameEnd", "pause", "resume" }
            .ToDictionary(n => n, n => new AudioClip { name = n });
        GameObject music = Make("BackgroundMusicPlayer");
        music.AddComponent<AudioSource>().clip = clips["menuMusic"];

        GameObject manager = Make("GameManager");
        // GameManager's own source holds the buzz clip, while the background music player starts
        // with menuMusic.
        manager.AddComponent<AudioSource>().clip = clips["buzz"];
        // Set returns the component, so the fields can be chained. Only the winner idle carries a
        // tag, WinnerAnim; the four colour idles stay Untagged.
        GameManager gameManager = manager.AddComponent<GameManager>()
            .Set("_inputManager", inputManager.GetComponent<PlayerInputManager>())
            .Set("_globalLight", globalLight.GetComponent<Light2D>())
            .Set("_plane", plane)
            .Set("_WinnerAnim", Idle("WinnerAnim", "WinnerAnim"))
            .Set("_redEnd", Idle("RedEnd"))
            .Set("_blueEnd", Idle("BlueEnd"))
            .Set("_yellowEnd", Idle("YellowEnd"))
            .Set("_greenEnd", Idle("GreenEnd"))
            .Set("_blackoutItem", BlackoutItemPrefab);
        foreach (var clip in clips)
        {
            gameManager.Set("_" + clip.Key, clip.Value);
        }
        foreach (Material background in backgrounds)
        {
            gameManager.Set("_" + background.name, background);
        }

        GameObject events = Make("EventManager");
        // EventManager gets both event prefabs and the GameManager's object, not its component.
        events.AddComponent<EventManager>().Set("event1", Event1Prefab).Set("event2", Event2Prefab).Set("gameManager", manager);
        GameObject managers = Make("Managers");
        managers.AddComponent<PlayerManager>();
        managers.AddComponent<MarkerManager>();
        managers.AddComponent<NPCSpawner>().Set("preset", NpcPrefab);

        // Host.Show checks this tag to tell whether the pause menu is up. The three buttons hang
        // below the canvas, so only the canvas is a root.
        GameObject pause = Make("PauseCanvas", null, "PauseMenuButton");
        Make("Resume", pause).AddComponent<ResumeOnClick>();
        Make("Menu", pause).AddComponent<MenuOnClick>();
        Make("Exit", pause).AddComponent<Menu.ExitOnClick>();
        return new[] { inputManager, globalLight, plane, music, manager, events, managers, pause };
    }

    /// <summary>
    /// The rig: Player (body, light), Marker, MarkerBlur, HealthBar, LifeBar.
    /// </summary>
    private static GameObject Player()
    {
        GameObject rig = Make("PlayerRig");
        rig.AddComponent<PlayerInput>();
        // The order of these Make calls fixes the child indexes Host.Show reads. Body is Player's
        // child 0 and Light is child 1, and LifeBar is the rig's child 4.
        GameObject player = Make("Player", rig, "Player");
        GameObject body = Make("Body", player);
        GameObject sprite = Make("Sprite", body);
        GameObject light = Make("Light", player, "PlayerLight");
        GameObject marker = Make("Marker", rig, "Marker");
        GameObject blur = Make("MarkerBlur", rig);
        GameObject healthBar = Make("HealthBar", rig);
        GameObject lifeBar = Make("LifeBar", rig);

        sprite.AddComponent<PlayerAnimationScript>().Set("myAnimator", sprite.AddComponent<Animator>());
        Light2D playerLight = light.AddComponent<Light2D>();
        // The player light starts dark. Its inner radius matches the collider radius set below,
        // 1.79, and its outer edge lies one unit further out.
        playerLight.intensity = 0;
        playerLight.pointLightInnerRadius = 1.79f;
        playerLight.pointLightOuterRadius = 2.79f;
        light.AddComponent<SphereCollider>().radius = 1.79f;
        light.AddComponent<markerLight>().Set("mLight", marker);
        light.AddComponent<ChangePlayerLightCollider>();
        marker.AddComponent<Rigidbody>();
        marker.AddComponent<SpriteRenderer>();
        marker.AddComponent<ChangePlayerLightCollider>();
        Make("Fill", marker).AddComponent<Image>();
        Make("Ring", marker).AddComponent<Image>();
        blur.AddComponent<Image>();
        // The blur follows the marker.
        blur.AddComponent<CameraMovement>().target = marker.transform;
        HealthBar bar = healthBar.AddComponent<HealthBar>();
        bar.Slider = healthBar.AddComponent<Slider>();
        bar.Slider.maxValue = 100;
        // The gradient runs from red at 0 to green at 1, so Evaluate(0.5) gives (0.5, 0.5, 0, 1).
        bar.Gradient = new Gradient { colorKeys = new[] { new GradientColorKey(new Color(1, 0, 0, 1), 0), new GradientColorKey(new Color(0, 1, 0, 1), 1) } };
        bar.Fill = Make("Fill", healthBar).AddComponent<Image>();
        FollowPlayer follow = healthBar.AddComponent<FollowPlayer>();
        follow.PlayerTransform = body.transform;
        follow.Offset = new Vector3(0, 0.8f, 0);
        // The health bar starts inactive, and the engine wakes only active objects, so its scripts
        // stay asleep until it is switched on.
        healthBar.SetActive(false);
        lifeBar.AddComponent<Image>();

        // The body's Rigidbody lets its collider meet the event lights and blackout items, which
        // have none of their own.
        body.AddComponent<Rigidbody>();
        body.AddComponent<SphereCollider>().radius = 0.4f;
        body.AddComponent<ChangePlayerLightCollider>();
        // The controllers are named so Host.Show can print which one the animator holds.
        body.AddComponent<CharacterController>()
            .Set("healthBar", healthBar)
            .Set("mAnimatorUnseen", new RuntimeAnimatorController { name = "Unseen" })
            .Set("mRedAnimator", new RuntimeAnimatorController { name = "Red" })
            .Set("mBlueAnimator", new RuntimeAnimatorController { name = "Blue" })
            .Set("mGreenAnimator", new RuntimeAnimatorController { name = "Green" })
            .Set("mYellowAnimator", new RuntimeAnimatorController { name = "Yellow" });
        // lifebarSlider gets the health bar's Slider, not the life bar's Image.
        body.AddComponent<PlayerScript>().Set("light", light).Set("lifebar", lifeBar).Set("lifebarSlider", bar.Slider);
        body.AddComponent<LightMovement>()
            .Set("healthFill", bar)
            .Set("_cube", body)
            .Set("mLight", playerLight)
            .Set("mMarker", marker)
            .Set("mMarkerBlur", blur);
        // Blackout items spawn at the player's light.
        body.AddComponent<SpawnBlackoutItem>().Set("_blackoutItemPrefab", BlackoutItemPrefab).Set("_spawnAt", light);
        return rig;
    }

    private static GameObject Npc()
    {
        GameObject npc = Make("NPC", null, "NPC");
        // The NPC's Rigidbody lets it touch event lights and blackout items by itself.
        npc.AddComponent<Rigidbody>();
        npc.AddComponent<SphereCollider>().radius = 0.3f;
        npc.AddComponent<NPCScript>();
        npc.AddComponent<Wander1>();
        npc.AddComponent<Flee>();
        npc.AddComponent<SteeringBasics>();
        npc.AddComponent<LightAvoidance>();
        npc.AddComponent<ChangePlayerLightCollider>();
        GameObject sprite = Make("Sprite", npc);
        sprite.AddComponent<SpriteRenderer>();
        sprite.AddComponent<NPCAnimationScript>().Set("myAnimator", sprite.AddComponent<Animator>());
        return npc;
    }

    /// <summary>
    /// The root carries the LightPause tag and the event script. The dangerous light's collider
    /// radius equals its outer light radius, 1.5 for Event1 and 3 for Event2. The warning light
    /// starts at 0.2 intensity.
    /// </summary>
    private static GameObject LightEvent<T>(string name, float radius) where T : Component, new()
    {
        GameObject root = Make(name, null, "LightPause");
        root.AddComponent<T>();
        GameObject light = Make("Light", root, "DangerousLight");
        light.AddComponent<Light2D>().pointLightOuterRadius = radius;
        light.AddComponent<SphereCollider>().radius = radius;
        GameObject warning = Make("Warning", root, "PreLight");
        warning.AddComponent<Light2D>().intensity = 0.2f;
        warning.AddComponent<AddIntensityPreLight>();
        return root;
    }

    private static GameObject BlackoutItem()
    {
        GameObject item = Make("BlackoutItem", null, "BlackOutItem");
        // The item has no Rigidbody, so only bodies and NPCs, which have one, can meet it.
        item.AddComponent<SphereCollider>().radius = 0.5f;
        item.AddComponent<BlackoutItem>().Set("_image", item.AddComponent<Image>());
        return item;
    }

    private static GameObject Idle(string name, string tag = "Untagged")
    {
        GameObject idle = Make(name, null, tag);
        // The controller is named after the object.
        idle.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { name = name };
        return idle;
    }

    private static GameObject Make(string name, GameObject parent = null, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        return go;
    }

    /// <summary>
    /// Sets a serialized field, as the editor's inspector does.
    /// </summary>
    private static T Set<T>(this T component, string field, object value) where T : Component
    {
        // Non-public fields are found as well, like [SerializeField] ones. Private fields declared
        // on a base class are not found, though. A wrong name makes GetField return null, and
        // SetValue then throws.
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
        return component;
    }
}
