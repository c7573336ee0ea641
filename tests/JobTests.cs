/*
 * Tests the game end to end by feeding text commands to Host.Run and then reading the scene the
 * commands leave behind. xUnit builds a new JobTests for every test, so the constructor and
 * Dispose bracket each one: console output is captured, the player count is reset and scene 1 is
 * loaded. Static helpers find a player by id and then walk its object tree by fixed child indices
 * to reach the marker, health bar, life fill, light and animator. Sounds are counted from the
 * captured console lines, and objects are counted by tag among the active ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// One engine is shared by all tests, as Unity's is: they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of shared/JOBS.md, then the rules the jobs rest on; each starts from a freshly
/// loaded arena, built and driven by the example's host.
/// </summary>
public class JobTests : IDisposable
{
    /// <summary>
    /// The console writer from before the test, restored in Dispose so that later tests do not
    /// write into this test's StringWriter.
    /// </summary>
    private readonly TextWriter mConsole = Console.Out;
    private readonly StringWriter mOutput = new StringWriter();

    /// <summary>
    /// Output is redirected before Host.Load so that anything printed while the arena loads is also
    /// captured; the count is reset first, so the first join of each test gets number 1, as the
    /// corner and colour asserts expect.
    /// </summary>
    public JobTests()
    {
        Console.SetOut(mOutput);
        PlayerManager.ResetPlayerCount();
        Host.Load(1);
    }

    public void Dispose()
    {
        Console.SetOut(mConsole);
    }

    /// <summary>
    /// Commands run strictly in order, each through Host.Run, so a "wait" only covers the commands
    /// after it.
    /// </summary>
    private static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Host.Run(line);
        }
    }

    /// <summary>
    /// The handler is attached only while these lines run and is removed afterwards, so a quit
    /// raised by a later test is not credited here; the result is true if any of the lines raised
    /// Application.quitting.
    /// </summary>
    private static bool Quits(params string[] lines)
    {
        bool quit = false;
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        Run(lines);
        Application.quitting -= onQuit;
        return quit;
    }

    /// <summary>
    /// Output is split on '\n' and every line is trimmed, so "sound: joinSound\r" from a CRLF
    /// writer still counts; only whole lines match, so "sound: joinSoundX" does not.
    /// </summary>
    private int Played(string sound) => mOutput.ToString().Split('\n').Count(line => line.Trim() == "sound: " + sound);
    /// <summary>
    /// Gives null once that player's controller is gone, which the damage test asserts after a
    /// death; the helpers below then throw on that player.
    /// </summary>
    private static CharacterController Player(int number) => Object.FindObjectsOfType<CharacterController>().FirstOrDefault(c => c.GetId() == number);
    private static Transform Body(int number) => Player(number).transform;
    /// <summary>
    /// The rig is the body's grandparent, and the helpers below rely on its child order: 1 is the
    /// marker, 2 the follower read as the blur, 3 the health bar and 4 the life image whose
    /// fillAmount is the remaining life.
    /// </summary>
    private static Transform Rig(int number) => Body(number).parent.parent;
    private static Transform Marker(int number) => Rig(number).GetChild(1);
    private static GameObject HealthBar(int number) => Rig(number).GetChild(3).gameObject;
    private static float Life(int number) => Rig(number).GetChild(4).GetComponent<Image>().fillAmount;
    private static Light2D PlayerLight(int number) => Body(number).parent.GetChild(1).GetComponent<Light2D>();
    private static Animator Animator(int number) => Body(number).GetChild(0).GetComponent<Animator>();
    /// <summary>
    /// Only valid for a player joined with a pad; for a keyboard player the device is null and this
    /// throws.
    /// </summary>
    private static (float, float) Rumble(int number) => Rig(number).GetComponent<PlayerInput>().device.motorSpeeds;
    private static float GlobalLight => GameObject.Find("GlobalLight").GetComponent<Light2D>().intensity;
    private static GameState State => GameManager.Instance.GameState;
    /// <summary>
    /// Counts only active objects in the scene, so objects that are destroyed or deactivated drop
    /// out of the count.
    /// </summary>
    private static int Count(string tag) => GameObject.FindGameObjectsWithTag(tag).Length;
    private static Vector3 Position(string name) => GameObject.Find(name).transform.position;

    [Fact]
    public void Intro_MenuLoadsTheArena_ExitQuits()
    {
        // The menu is scene 0; the arena is scene 1, which "menu" must load.
        Host.Load(0);
        Run("menu");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        // "menu" left the arena loaded, so the menu is loaded again before "exit" is tested.
        Host.Load(0);
        Assert.True(Quits("exit"));
    }

    [Fact]
    public void MenuButtons_NextLoadsTheNextSceneButNotPastTheLast_ExitQuits()
    {
        Host.Load(0);
        Assert.True(Quits("click exit"));
        Run("click next");
        GameManager arena = GameManager.Instance;
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        // The arena is the last scene in the build, so NextScene there must not load anything;
        // after a short wait the same GameManager instance must still be the one in charge.
        new GameObject("Next").AddComponent<NextSceneOnClick>().NextScene();
        Run("wait 0.02");
        Assert.Same(arena, GameManager.Instance);
    }

    [Fact]
    public void Join_EachPadGetsTheNextNumberColourAnimatorAndCorner_NotDuringARound()
    {
        // Four joins are expected to give ids 1 to 4, one join sound each.
        Run("join", "join", "join", "join");
        Assert.Equal(4, Object.FindObjectOfType<PlayerManager>().GetPlayerCount());
        Assert.Equal(4, Played("joinSound"));
        var corners = new[] { new Vector3(-10, 5, 0), new Vector3(10, -5, 0), new Vector3(10, 5, 0), new Vector3(-10, -5, 0) };
        var animators = new[] { "Red", "Yellow", "Blue", "Green" };
        for (int number = 1; number <= 4; number++)
        {
            Assert.Equal(corners[number - 1], Body(number).position);
            Assert.Equal(animators[number - 1], Animator(number).runtimeAnimatorController.name);
            // The marker's z is -0.010 minus 0.001 per player number, so player 1 gets -0.011 and
            // player 4 gets -0.014; it is compared to 5 decimal places.
            Assert.Equal(-0.010f - 0.001f * number, Marker(number).position.z, 5);
            Assert.Equal(0.8f, Marker(number).GetChild(1).GetComponent<Image>().color.a);
            Assert.Equal(0.2f, Marker(number).GetChild(0).GetComponent<Image>().color.a);
        }
        // The four ring colours must all differ, so no two players share a colour.
        Assert.Equal(4, Enumerable.Range(1, 4).Select(n => Marker(n).GetChild(1).GetComponent<Image>().color).Distinct().Count());

        // "key Return" starts the round; a join during it must be refused with the printed message
        // and must leave four controllers.
        Run("key Return", "join");
        Assert.Contains("joining is off", mOutput.ToString());
        Assert.Equal(4, Object.FindObjectsOfType<CharacterController>().Length);
    }

    [Fact]
    public void Move_SticksMoveBodyAndMarker_LightFollowsInsideTheArena_OtherStatesStop()
    {
        // Player 1 moves right from x -10 for one second while player 2's light stick points down.
        Run("join", "join", "1 move 1 0", "2 light 0 -1", "wait 1");
        Assert.InRange(Body(1).position.x, -7.0f, -6.8f);
        Assert.InRange(Marker(2).position.y, -2.3f, -2.1f);
        Assert.Equal(3, Animator(1).GetFloat("LeftRight"), 3);
        Assert.False(Animator(1).GetBool("Switch"));

        // After three more seconds the marker must stop at y -6.1, the edge the test expects, and
        // player 2's light must sit at the same height.
        Run("wait 3");
        Assert.Equal(-6.1f, Marker(2).position.y, 3);
        Assert.Equal(-6.1f, PlayerLight(2).transform.position.y, 3);

        // The state is set directly to End; after that, stick input must leave both the body and
        // the marker at zero velocity.
        GameManager.Instance.GameState = GameState.End;
        Run("1 move 0 1", "wait 0.1");
        Assert.Equal(Vector3.zero, Body(1).GetComponent<Rigidbody>().velocity);
        Assert.Equal(Vector3.zero, Marker(2).GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void StartGame_FromAPadsStartButton_ResetsThePlayersAndLightsTheRound()
    {
        // Both players are first moved away from their starting places and player 2 is hurt, so
        // that the start can be seen to reset them.
        Run("join", "join", "1 move 1 0", "2 light 1 0", "wait 1", "1 move 0 0", "2 light 0 0");
        Body(2).GetComponent<PlayerScript>().DealTrueDamage(3);
        Run("2 start");
        Assert.Equal(GameState.Game, State);
        Assert.Equal(1, Life(2));
        Assert.Equal(new Vector3(-10, 5, 0), Body(1).position);
        // Marker 2 returns to the origin but keeps its own depth, -0.010 - 0.001 * 2.
        Assert.Equal(new Vector3(0, 0, -0.012f), Marker(2).position);
        Assert.Equal(0.55f, PlayerLight(1).intensity);
        Assert.Equal(0.42f, GlobalLight);
        Assert.Equal("backgroundGame", GameObject.Find("Plane").GetComponent<MeshRenderer>().material.name);
        Assert.Equal(1, Played("gameMusic"));
        Assert.False(PlayerInputManager.instance.joiningEnabled);
        Assert.Equal(Vector3.zero, Position("BlackoutItem(Clone)"));
    }

    [Fact]
    public void LightBoost_ShrinksAndSpeedsUp_ThenRegrows_AnEarlyPressShowsTheDenyColour()
    {
        // Player 1's light moves right while "small" boosts it: the marker must move at 3.7 units
        // per second and the inner radius must drop below 1.6.
        Run("join", "key Return", "1 light 1 0", "1 small", "wait 1");
        Assert.Equal(3.7f, Marker(1).GetComponent<Rigidbody>().velocity.x, 3);
        Assert.True(PlayerLight(1).pointLightInnerRadius < 1.6f);

        // Fifteen seconds after the stick is released, the radius must have grown back to about
        // 1.8.
        Run("1 light 0 0", "wait 15");
        Assert.InRange(PlayerLight(1).pointLightInnerRadius, 1.78f, 1.8f);
        Image ring = Marker(1).GetChild(1).GetComponent<Image>();
        Color own = ring.color;
        // A further press at this point must tint the ring with the deny colour (1, 110/255,
        // 110/255, 1), and the player's own colour must come back within 0.6 s.
        Run("1 small");
        Assert.Equal(new Color(1, 110 / 255f, 110 / 255f, 1), ring.color);
        Run("wait 0.6");
        Assert.Equal(own, ring.color);
    }

    [Fact]
    public void Reveal_AfterThreeQuartersOfASecondInAForeignLight_UntilTheBodyLeavesIt()
    {
        Run("join", "join");
        // A third player joins with no pad and is kept out of the rest of the round start.
        PlayerInputManager.instance.JoinPlayer(null);
        Run("key Return");
        // Player 1's marker is put on player 2's body: at 0.5 s player 2 must still be hidden, and
        // by 1 s it must be revealed with its colour, health bar, rumble and a buzz sound.
        Marker(1).position = Body(2).position;
        Run("wait 0.5");
        Assert.Equal("Unseen", Animator(2).runtimeAnimatorController.name);
        Run("wait 0.5");
        Assert.Equal("Yellow", Animator(2).runtimeAnimatorController.name);
        Assert.True(HealthBar(2).activeSelf);
        Assert.Equal((0.25f, 0.5f), Rumble(2));
        Assert.Equal(1, Played("buzz"));
        Assert.Equal(2, Count("BlackOutItem"));

        // Moving the light away must hide player 2 again within 0.1 s and stop its rumble.
        Marker(1).position = Vector3.zero;
        Run("wait 0.1");
        Assert.Equal("Unseen", Animator(2).runtimeAnimatorController.name);
        Assert.False(HealthBar(2).activeSelf);
        Assert.Equal((0f, 0f), Rumble(2));

        // Player 3 is on the keyboard: no pad rumbles, not even the last one joined.
        Marker(1).position = Body(3).position;
        Run("wait 1");
        Assert.Equal("Blue", Animator(3).runtimeAnimatorController.name);
        Assert.Equal((0f, 0f), Rumble(2));
    }

    [Fact]
    public void Damage_InAForeignLight_KillsThePlayerAtZero()
    {
        // Player 3 stands in player 1's light; after one second its life must be 0.9 of full.
        Run("join", "join", "join", "key Return");
        Marker(1).position = Body(3).position;
        Run("wait 1");
        Assert.Equal(0.9f, Life(3), 3);
        // The pad is kept in a local, because Rig(3) can no longer be reached once player 3 is
        // dead.
        Gamepad pad = Rig(3).GetComponent<PlayerInput>().device;
        // Five more seconds must kill player 3: its rumble stops, the player count drops to 2 and
        // the round goes on with the two players who are left.
        Run("wait 5");
        Assert.Equal((0f, 0f), pad.motorSpeeds);
        Assert.Null(Player(3));
        Assert.Equal(2, Object.FindObjectOfType<PlayerManager>().GetPlayerCount());
        Assert.Equal(1, Played("death"));
        Assert.Equal(GameState.Game, State);
    }

    [Fact]
    public void RoundEnd_TheLastPlayerLeftWins_ThenBackToTheLobby()
    {
        Run("join", "join", "key Return");
        // An Event2 light event is added so that the end of the round can be seen to clear events
        // (tag LightPause) as well as players and NPCs.
        Object.Instantiate(Scenes.Event2Prefab);
        Run("wait 0.1");
        Body(2).GetComponent<PlayerScript>().DealTrueDamage(10);
        Run("wait 0.1");
        Assert.Equal(GameState.End, State);
        Assert.Equal("backgroundEnd", GameObject.Find("Plane").GetComponent<MeshRenderer>().material.name);
        Assert.Equal("menuMusic", GameObject.Find("BackgroundMusicPlayer").GetComponent<AudioSource>().clip.name);
        Assert.Equal(0, Count("Player") + Count("NPC") + Count("LightPause"));
        Assert.NotNull(GameObject.FindWithTag("WinnerAnim"));
        // The survivor, player 1 (Red), must take the first podium place at x 2.31; the eliminated
        // player 2 (Yellow) must be second at x -1.5.
        Assert.Equal(new Vector3(2.31f, -0.34f, -1), Position("RedEnd(Clone)"));
        Assert.Equal(new Vector3(-1.5f, -0.34f, -1), Position("YellowEnd(Clone)"));

        // Ten seconds later the game must be back in the lobby, with joining on and the end
        // animations gone.
        Run("wait 10");
        Assert.Equal(GameState.Lobby, State);
        Assert.True(PlayerInputManager.instance.joiningEnabled);
        Assert.Null(GameObject.FindWithTag("WinnerAnim"));
        Assert.Null(GameObject.Find("RedEnd(Clone)"));
    }

    [Fact]
    public void PauseMenu_PausesTheRound_ResumesByButtonOrA_GoesToTheLobby_QuitsFromTheLobby()
    {
        Run("join", "join", "key Return");
        Object.Instantiate(Scenes.Event2Prefab);
        // A rumble is set by hand so the test can check that pausing stops it.
        Rig(1).GetComponent<PlayerInput>().device.SetMotorSpeeds(0.25f, 0.5f);
        Run("wait 0.1", "key Escape");
        Assert.Equal(GameState.Pause, State);
        Assert.NotNull(GameObject.FindWithTag("PauseMenuButton"));
        Assert.Equal((0f, 0f), Rumble(1));
        Assert.Equal(0, PlayerLight(1).intensity);
        Assert.Equal(0, Count("LightPause"));
        Assert.Equal(0, Time.timeScale);

        Run("click resume");
        Assert.Equal(GameState.Game, State);
        Assert.Null(GameObject.FindWithTag("PauseMenuButton"));
        Assert.Equal(0.55f, PlayerLight(1).intensity);
        Assert.Equal(1, Count("LightPause"));
        Assert.Equal(1, Time.timeScale);

        // "key A" must also resume; then Escape followed by Return must go to the lobby and clear
        // the players, markers and events, and Escape in the lobby must quit.
        Run("key Escape", "key A");
        Assert.Equal(GameState.Game, State);
        Run("key Escape", "key Return");
        Assert.Equal(GameState.Lobby, State);
        Assert.Equal(0, Count("Player") + Count("Marker") + Count("LightPause"));
        Assert.True(Quits("key Escape"));
    }

    [Fact]
    public void Blackout_ABodyOnTheItemHidesTheMarkersAndTheLightForThreeSeconds()
    {
        Run("join", "join", "key Return", "wait 0.1");
        // Body 1 is placed at the origin, where the blackout item lies after a start (see
        // StartGame), so it must set off the blackout.
        Body(1).position = Vector3.zero;
        Run("wait 0.1");
        Assert.Equal(1, Played("blackout"));
        Assert.False(Marker(2).GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(0, GlobalLight);
        Assert.Equal(0, Count("BlackOutItem"));
        Run("wait 3");
        Assert.True(Marker(2).GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(0.42f, GlobalLight);
    }

    [Fact]
    public void Npcs_SpawnInThePlayersQuarters_FleeTheLightAndDieInIt()
    {
        Run("join", "key Return");
        GameObject[] npcs = GameObject.FindGameObjectsWithTag("NPC");
        // With one player in the top-left corner (-10, 5), all three NPCs are expected in that
        // quarter.
        Assert.Equal(3, npcs.Count(n => n.transform.position.x < 0 && n.transform.position.y > 0));

        // The NPC nearest the origin is moved to (1, 0, 0), near the marker left at the origin;
        // the farthest one serves as a wanderer that must simply move.
        GameObject npc = npcs.OrderBy(n => n.transform.position.magnitude).First();
        GameObject wanderer = npcs.OrderBy(n => n.transform.position.magnitude).Last();
        Vector3 start = wanderer.transform.position;
        npc.transform.position = new Vector3(1, 0, 0);
        Run("wait 0.2");
        Assert.NotEqual(start, wanderer.transform.position);
        // The fleeing NPC must move away in +x, and its animator's LeftRight must show rightward
        // motion.
        Assert.True(npc.transform.position.x > 1);
        Assert.True(npc.transform.GetChild(0).GetComponent<Animator>().GetFloat("LeftRight") > 0);
        // It must still be alive 0.7 s after the move and dead by 0.8 s; after a short wait the
        // spawner must have brought the count back to 3.
        Run("wait 0.5");
        Assert.True(npc);
        Run("wait 0.1");
        Assert.False(npc);
        Assert.Equal(1, Played("npcDeath"));
        Run("wait 0.02");
        Assert.Equal(3, Count("NPC"));
    }

    [Fact]
    public void LightEvents_OneEveryTwentySeconds_Event1SweepsTheCorners_Event2ShinesAtOne()
    {
        // No light event may exist at 19.9 s, and one must exist by 20.1 s.
        Run("key Return", "wait 19.9");
        Assert.Equal(0, Count("LightPause"));
        Run("wait 0.2");
        Light2D warning = GameObject.FindWithTag("LightPause").transform.GetChild(1).GetComponent<Light2D>();
        Run("wait 1");
        Assert.InRange(warning.intensity, 0.29f, 0.32f);

        // One event of each kind is added by hand; after 5.1 s each must show child 0 and hide
        // child 1.
        GameObject sweep = Object.Instantiate(Scenes.Event1Prefab);
        GameObject flash = Object.Instantiate(Scenes.Event2Prefab);
        Run("wait 5.1");
        foreach (GameObject ev in new[] { sweep, flash })
        {
            Assert.True(ev.transform.GetChild(0).gameObject.activeSelf);
            Assert.False(ev.transform.GetChild(1).gameObject.activeSelf);
        }
        // The flash must sit at a corner, x ±10 and y ±4.6; it must be gone 15 s later, and the
        // sweep 100 s after that.
        Assert.Equal(10, Math.Abs(flash.transform.position.x), 3);
        Assert.Equal(4.6f, Math.Abs(flash.transform.position.y), 3);
        Run("wait 15");
        Assert.False(flash);
        Run("wait 100");
        Assert.False(sweep);
    }

    [Fact]
    public void LightEvents_BothKindsAppearOverManySpawns()
    {
        Run("key Return");
        var kinds = new HashSet<string>();
        // Spawns are sampled each second for up to 400 s, stopping as soon as both event names
        // have been seen.
        for (int second = 0; second < 400 && kinds.Count < 2; second++)
        {
            Run("wait 1");
            kinds.UnionWith(GameObject.FindGameObjectsWithTag("LightPause").Select(e => e.name));
        }
        Assert.Equal(new[] { "Event1(Clone)", "Event2(Clone)" }, kinds.OrderBy(k => k));
    }

    [Fact]
    public void Followers_KeepTheirOffsetFromAMovingTarget()
    {
        Run("join");
        HealthBar(1).SetActive(true);
        Run("1 move 1 0", "1 light 0 1", "wait 1");
        // The health bar must keep its offset of 0.8 above the body, and the blur must follow
        // marker 1 at +0.011 in z; since marker 1 is at z -0.011, that puts the blur at z 0.
        Assert.Equal(Body(1).position + new Vector3(0, 0.8f, 0), HealthBar(1).transform.position);
        Transform blur = Rig(1).GetChild(2);
        Assert.True(blur.position.y > 1);
        Assert.Equal(Marker(1).position + new Vector3(0, 0, 0.011f), blur.position);
    }

    [Fact]
    public void HealthBar_SetsTheSliderAndColoursTheFill()
    {
        Run("join");
        HealthBar bar = HealthBar(1).GetComponent<HealthBar>();
        bar.SetMaxHealth(10);
        Assert.Equal(10, bar.Slider.maxValue);
        Assert.Equal(10, bar.Slider.value);
        bar.SetHealth(5);
        Assert.Equal(5, bar.Slider.value);
        // At half health (5 of 10), the fill must have equal red and green, 0.5 each.
        Assert.Equal(new Color(0.5f, 0.5f, 0, 1), bar.Fill.color);
    }

    [Fact]
    public void Podium_ReadsTheRankingBackwards_SurvivorsFirst()
    {
        // Players 3, 1 and 4 are eliminated in that order; player 2 is never added, so it counts
        // as a survivor.
        foreach (int eliminated in new[] { 3, 1, 4 })
        {
            GameManager.Instance.AddRanking(eliminated);
        }
        GameManager.Instance.SetUpEndAnimations();
        // Read backwards, the podium is 2 (Yellow), 4 (Green), 1 (Red), 3 (Blue), from x 2.31 down
        // to -9.27.
        Assert.Equal(new Vector3(2.31f, -0.34f, -1), Position("YellowEnd(Clone)"));
        Assert.Equal(new Vector3(-1.5f, -0.34f, -1), Position("GreenEnd(Clone)"));
        Assert.Equal(new Vector3(-5.35f, -0.34f, -1), Position("RedEnd(Clone)"));
        Assert.Equal(new Vector3(-9.27f, -0.34f, -1), Position("BlueEnd(Clone)"));
    }

    [Fact]
    public void DamageLandsOncePerWindow_OwnLightHealsTwoSecondsAfterDamageAndApart()
    {
        Run("join", "key Return", "wait 1");
        PlayerScript script = Body(1).GetComponent<PlayerScript>();
        // Two hits at the same moment must land only once; the third hit, 0.5 s later, lands too,
        // which brings life to 0.8.
        script.DealDamage(1);
        script.DealDamage(1);
        Run("wait 0.5");
        script.DealDamage(1);
        Run("wait 0.1");
        Assert.Equal(0.8f, Life(1), 3);

        // In its own light the player must not heal after 1.6 s since the last hit, must heal to
        // 0.9 by 2.1 s, and must heal again to 1 only about 2 s after that, giving two heal
        // sounds.
        Marker(1).position = Body(1).position;
        Run("wait 1.5");
        Assert.Equal(0.8f, Life(1), 3);
        Run("wait 0.5");
        Assert.Equal(0.9f, Life(1), 3);
        Run("wait 1.8");
        Assert.Equal(0.9f, Life(1), 3);
        Run("wait 0.3");
        Assert.Equal(1, Life(1), 3);
        Assert.Equal(2, Played("heal"));
    }

    [Fact]
    public void JoinNumbersStartAgain_AfterARoundEnds_AndAfterTheMenuButton()
    {
        Run("join", "join", "key Return", "wait 0.1");
        Body(2).GetComponent<PlayerScript>().DealTrueDamage(10);
        // The round ends by killing player 2, and 10.2 s later the game is back in the lobby; the
        // next join must again be player 1, in the first corner.
        Run("wait 10.2", "join");
        Assert.Equal(new Vector3(-10, 5, 0), Body(1).position);

        // Quitting a round through the pause menu's menu button must also restart the numbers, so
        // the next join is Red again.
        Run("join", "key Return", "key Escape", "click menu");
        Assert.Equal(GameState.Lobby, State);
        Assert.Null(GameObject.FindWithTag("PauseMenuButton"));
        Run("join");
        Assert.Equal("Red", Animator(1).runtimeAnimatorController.name);
    }

    [Fact]
    public void BlackoutInTheLobby_SwapsThePlayerLightsAndTheGlobalLight()
    {
        Run("join");
        // A blackout item is put on player 1 in the lobby; there, the player light must turn on
        // and the global light off, and 3 s later each must go back the other way.
        Object.Instantiate(Scenes.BlackoutItemPrefab, Body(1).position, Quaternion.identity);
        Run("wait 0.1");
        Assert.Equal(0.55f, PlayerLight(1).intensity);
        Assert.Equal(0, GlobalLight);
        Run("wait 3");
        Assert.Equal(0, PlayerLight(1).intensity);
        Assert.Equal(1, GlobalLight);
    }

    [Fact]
    public void NpcSpawner_FillsAllFourQuarters_ThenTopsUpOneAtATime()
    {
        Run("join", "join", "join", "join", "key Return");
        GameObject[] npcs = GameObject.FindGameObjectsWithTag("NPC");
        Assert.Equal(12, npcs.Length);
        // Four players must give 12 NPCs, three in each quarter of the arena.
        Assert.Equal(new[] { 3, 3, 3, 3 }, npcs.GroupBy(n => (n.transform.position.x > 0, n.transform.position.y > 0)).Select(g => g.Count()));
        // Destroy only queues the objects, so the count is read after a short wait; the spawner
        // must then add back one NPC per step, 10 then 11.
        Object.Destroy(npcs[0]);
        Object.Destroy(npcs[1]);
        Run("wait 0.02");
        Assert.Equal(10, Count("NPC"));
        Run("wait 0.02");
        Assert.Equal(11, Count("NPC"));
    }
}
