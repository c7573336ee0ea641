/*
 * Runs the round as a state machine over GameState: Update turns Return, Escape and A presses into
 * StartGame, PauseGame, ResumeGame, RestartFromMenu or quitting, and deaths arrive through
 * OnPlayerKilled. Each transition sets the scene by hand: global and player Light2D levels,
 * background material, music, player joining and Time.timeScale. Blackout darkens the scene and
 * hides markers, then restores them through a timed ShowMarkers. At the end of a round
 * SetUpEndAnimations places the coloured figures by ranking, and Restart returns to the lobby ten
 * seconds later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.Rendering;

/// <summary>
/// Update reads this to decide which keys act; Lobby and End are the fully lit states.
/// </summary>
public enum GameState
{
    Lobby,
    Game,
    End,
    Pause
}

public class GameManager : MonoBehaviour
{
    public GameState GameState { get; set; }
    public static GameManager Instance { get; private set; }

    [Header("General")] [SerializeField] private PlayerInputManager _inputManager;
    [SerializeField] private Light2D _globalLight;


    [Header("Game Sounds")] [SerializeField]
    private AudioClip _gameMusic;

    [SerializeField] private AudioClip _buzz;
    [SerializeField] private AudioClip _heal;
    [SerializeField] private AudioClip _blackout;
    [SerializeField] private AudioClip _blackin;
    [SerializeField] private AudioClip _death;
    [SerializeField] private AudioClip _npcDeath;

    [Header("Menu Sounds")] 
    [SerializeField] private AudioClip _menuMusic;
    [SerializeField] private AudioClip _joinSound;
    [SerializeField] private AudioClip _gameStart;
    [SerializeField] private AudioClip _gameEnd;
    [SerializeField] private AudioClip _pause;
    [SerializeField] private AudioClip _resume;

    [Header("Backgrounds")] [SerializeField]
    private Material _backgroundMenu;

    [SerializeField] private Material _backgroundGame;
    [SerializeField] private Material _backgroundEnd;
    [SerializeField] private GameObject _plane;

    [SerializeField] private GameObject _WinnerAnim;

    [SerializeField] private GameObject _redEnd;
    [SerializeField] private GameObject _blueEnd;
    [SerializeField] private GameObject _yellowEnd;
    [SerializeField] private GameObject _greenEnd;
    /// <summary>
    /// Player numbers passed to AddRanking; SetUpEndAnimations adds the one missing number and
    /// places figures reading from the last entry back.
    /// </summary>
    [Header("EndStuff")] private List<int> ranking = new List<int>();
    private List<GameObject> endscreenIdles = new List<GameObject>();
    [SerializeField]private GameObject _blackoutItem;

    private int _buzzCount = 0;
    /// <summary>
    /// Global light level of a running round, saved by StartGame so ShowMarkers can restore it
    /// after a blackout.
    /// </summary>
    private float _ambientIntensity = 0f;

    private bool hasRestartedFromMenuBool = false;

    /// <summary>
    /// Objects tagged LightPause that PauseGame switched off; kept because a tag search no longer
    /// finds them once inactive, and ResumeGame needs them back.
    /// </summary>
    private GameObject[] eventLight;
    private GameObject pauseCanvas;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // The tag search only finds active objects, so the pause canvas must be active at load; it
        // is hidden right after.
        pauseCanvas = GameObject.FindGameObjectWithTag("PauseMenuButton");
        pauseCanvas.SetActive(false);
        // Time.timeScale is global and outlives scene loads, so this undoes a 0 left by PauseGame.
        Time.timeScale = 1;
    }


    /// <summary>
    /// One else-if chain per frame, so at most one action runs. Escape in Game pauses, while Escape
    /// in Pause or Lobby reaches the last branch and quits; in Pause, A resumes and Return resumes
    /// and then returns to the lobby.
    /// </summary>
    void Update()
    {
        //Start Game
        if (GameState == GameState.Lobby && Input.GetKeyDown(KeyCode.Return))
        {
            StartGame();
        }
        
        //Pause Game
        else if (GameState == GameState.Game && Input.GetKeyDown(KeyCode.Escape))
        {
            PauseGame();
        }
        
        //Resume
        else if (GameState == GameState.Pause && Input.GetKeyDown(KeyCode.A))
        {
            ResumeGame();
        }
        else if (GameState == GameState.Pause && Input.GetKeyDown(KeyCode.Return))
        {
            ResumeGame();
            // ResumeGame runs first to set the time scale back to 1 and reactivate the lights
            // saved at pause, then RestartFromMenu removes players, NPCs and events.
            RestartFromMenu();
        }
        else if (GameState == GameState.Pause || GameState == GameState.Lobby)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                foreach (var pad in Gamepad.all)
                {
                    pad.SetMotorSpeeds(0f, 0f);
                }

                Application.Quit();
            }
        }
    }

    public void StartGame()
    {
        PlaySound(Sounds.GameStart);
        GameState = GameState.Game;

        var players = GameObject.FindGameObjectsWithTag("Player");
        for (var i = 0; i < players.Length; i++)
        {
            // Each Player-tagged object must hold PlayerScript, CharacterController and
            // LightMovement on child 0 and its Light2D on child 1.
            players[i].transform.GetChild(0).GetComponent<PlayerScript>().ResetHealth();
            players[i].transform.GetChild(0).GetComponent<CharacterController>().ResetStartPosition();
            players[i].transform.GetChild(0).GetComponent<LightMovement>().ResetLightPosition();
            players[i].transform.GetChild(1).GetComponent<Light2D>().intensity = 0.55f; // zet de verlichting aan
            
            players[i].transform.GetChild(0).GetComponent<CharacterController>().SwitchAnimator();
        }

        AudioSource gameMusic = GameObject.Find("BackgroundMusicPlayer").GetComponent<AudioSource>();
        gameMusic.clip = _gameMusic;
        gameMusic.Play();
        _plane.GetComponent<MeshRenderer>().material = _backgroundGame;

        _globalLight.intensity = 0.42f;

        _inputManager.DisableJoining(); //player's kunnen niet joinen tijdens het spel.
        _ambientIntensity = _globalLight.intensity;

        // One blackout item appears at the world origin each round; Restart and RestartFromMenu
        // destroy any left by tag.
        Instantiate(_blackoutItem, Vector3.zero, Quaternion.identity);
    }
    
    private void PauseGame()
    {
        pauseCanvas.SetActive(true); //gamestate Pause
        foreach (var pad in Gamepad.all)
        {
            pad.SetMotorSpeeds(0f, 0f);
        }
        
        var players = GameObject.FindGameObjectsWithTag("Player");
        foreach (var player in players)
        {
            player.transform.GetChild(1).GetComponent<Light2D>().intensity = 0f; // zet de verlichting uit
        }

        eventLight = GameObject.FindGameObjectsWithTag("LightPause");
        for (int i = 0; i < eventLight.Length; i++)
        {
            eventLight[i].SetActive(false);
        }

        _globalLight.intensity = 1f;

        GameState = GameState.Pause;
        // With a time scale of 0, FixedUpdate stops, so event timers and movement and the event
        // spawn timer freeze; Update still runs, which is how the resume keys are read.
        Time.timeScale = 0;
        PlaySound(Sounds.Pause);
    }

    /// <summary>
    /// Needs PauseGame to have run first, since eventLight is only filled there.
    /// </summary>
    public void ResumeGame()
    { //naar game gaan van pause
        pauseCanvas.SetActive(false);
        _globalLight.intensity = 0.42f;
        var players = GameObject.FindGameObjectsWithTag("Player");
        foreach (var player in players)
        {
            player.transform.GetChild(1).GetComponent<Light2D>().intensity = 0.55f; // zet de verlichting aan
        }

        for (int i = 0; i < eventLight.Length; i++)
        { //alt light wordt weer aangezet.
            eventLight[i].SetActive(true);
        }

        GameState = GameState.Game;
        Time.timeScale = 1;
        PlaySound(Sounds.Resume);
    }

    //wordt uitgevoerd bij botsing met item
    public void Blackout()
    {
        GetComponent<AudioSource>().PlayOneShot(_blackout);
        HideMarkers();
        // Invoke counts scaled time, so a pause during these three seconds delays the restore
        // until the game runs again.
        Invoke(nameof(ShowMarkers), 3f);
    }
    
    //markers worden uitgeschakeld.
    public void HideMarkers()
    {
        // The global light goes to 0; in the lobby the players' own lights are set to 0.55 for the
        // dark spell.
        MarkerManager.Instance.SetVisibilityForAll(false);
        _globalLight.intensity = 0f;
        if (GameState == GameState.Lobby)
        {
            var players = GameObject.FindGameObjectsWithTag("Player");
            foreach (var player in players)
            {
                player.transform.GetChild(1).GetComponent<Light2D>().intensity = 0.55f; // zet de verlichting aan
            }
        }
        
    }

    //markers worden weer ingeschakeld.
    public void ShowMarkers()
    {
        MarkerManager.Instance.SetVisibilityForAll(true);
        // Restores the last in-game level, which is 0 if no game has started; the lobby and the end
        // screen are fully lit.
        _globalLight.intensity = _ambientIntensity;
        GetComponent<AudioSource>().PlayOneShot(_blackin);
        // In Lobby or End the restored level is overridden with full light and the player lights
        // go off again, undoing HideMarkers.
        if (GameState == GameState.Lobby || GameState == GameState.End)
        {
            _globalLight.intensity = 1f;
            var players = GameObject.FindGameObjectsWithTag("Player");
            foreach (var player in players)
            {
                player.transform.GetChild(1).GetComponent<Light2D>().intensity = 0f; // zet de verlichting uit
            }
        }

    }

    //lusje vanuit player, wanneer iemand doodgaat.
    public void OnPlayerKilled(int newPlayerCount)
    {
        // A count of 1 ends the round; any other count, including 0, only plays the death sound.
        if (newPlayerCount == 1) //laatste speler.
        {
            PlaySound(Sounds.GameEnd);
            
            foreach (var pad in Gamepad.all)
            {
                pad.SetMotorSpeeds(0f, 0f);
            }

            GameState = GameState.End;

            _plane.GetComponent<MeshRenderer>().material = _backgroundEnd;
            
            AudioSource gameMusic = GameObject.Find("BackgroundMusicPlayer").GetComponent<AudioSource>();
            gameMusic.clip = _menuMusic;
            gameMusic.Play();
            
            // Runs before the players are destroyed below and reads ranking as filled through
            // AddRanking.
            SetUpEndAnimations();
            
            var players = GameObject.FindGameObjectsWithTag("Player");//pak alle spelers
            var npcs = GameObject.FindGameObjectsWithTag("NPC");
                        
            //remove players
            for (var i = 0; i < players.Length; i++)
            {
                Destroy(players[i].transform.parent.gameObject);
            }

            //remove alle NPCs
            for (var i = 0; i < npcs.Length; i++)
            {
                Destroy(npcs[i].gameObject);
            }
            
            
            if (GameObject.Find("EventManager") != null)
            {
                GameObject.Find("EventManager").GetComponent<EventManager>().StopEvents();
            }
            
            
            Instantiate(_WinnerAnim);
            

            _globalLight.intensity = 1;
            Invoke(nameof(Restart), 10);
        }
        else
        {
            PlaySound(Sounds.Death);
        }
    }

    /// <summary>
    /// Clears the end screen and returns to the lobby: winner animation, figures and blackout items
    /// are destroyed, ranking emptied, player count reset and joining reopened.
    /// </summary>
    public void Restart()
    { //na winnaar ook weer naar main menu
        // The flag is true only while this body runs; Destroy is deferred to the end of the frame,
        // so only code called directly from here reads true through HasRestartedFromMenu.
        hasRestartedFromMenuBool = true;
        
        Destroy(GameObject.FindWithTag("WinnerAnim"));
        
        ranking.Clear();
        
        foreach (var idle in endscreenIdles)
        {
            Destroy(idle);
        }
        
        var blackoutitems = GameObject.FindGameObjectsWithTag("BlackOutItem");
        foreach (var item in blackoutitems)
        {
            Destroy(item);
        }

        endscreenIdles.Clear();

        GameState = GameState.Lobby;
        PlayerManager.ResetPlayerCount();
        _plane.GetComponent<MeshRenderer>().material = _backgroundMenu;
        _globalLight.intensity = 1;
        _inputManager.EnableJoining();
        hasRestartedFromMenuBool = false;
    }

    public bool HasRestartedFromMenu()
    {
        return hasRestartedFromMenuBool;
    }

    //wanneer speler tijdens het spel dood gaat en uit menu gaat, inplaats van dat hij sterft zoals vanouds.
    public void RestartFromMenu()
    {
        // Ends a paused round straight into the lobby without the end screen; as in Restart, the
        // flag is true only during this call.
        hasRestartedFromMenuBool = true;
        var players = GameObject.FindGameObjectsWithTag("Player");
        var npcs = GameObject.FindGameObjectsWithTag("NPC");
        
        for (var i = 0; i < players.Length; i++)
        {
            // As at the end of a round, the tagged player's parent is destroyed to remove the whole
            // player with its input.
            Destroy(players[i].transform.parent.gameObject); //destroy de spelers
        }
        
        for (var i = 0; i < npcs.Length; i++)
        {
            Destroy(npcs[i]); //destroy alle NPCs
        }

        var blackoutitems = GameObject.FindGameObjectsWithTag("BlackOutItem");
        foreach (var item in blackoutitems)
        {
            Destroy(item);
        }
        
        AudioSource gameMusic = GameObject.Find("BackgroundMusicPlayer").GetComponent<AudioSource>();
        gameMusic.clip = _menuMusic;
        gameMusic.Play();
        
        // Unlike OnPlayerKilled, there is no null check here, so an EventManager object must exist
        // in the scene.
        GameObject.Find("EventManager").GetComponent<EventManager>().StopEvents();
        ranking.Clear();

        GameState = GameState.Lobby;
        _plane.GetComponent<MeshRenderer>().material = _backgroundMenu;
        Time.timeScale = 1;
        PlayerManager.ResetPlayerCount();
        _globalLight.intensity = 1;
        _inputManager.EnableJoining();
        hasRestartedFromMenuBool = false;
    }
    
    public void AddRanking(int number){
        ranking.Add(number);
    }

    /// <summary>
    /// Creates the four end figures and places them by ranking: the last entry goes to winnerPos,
    /// the one before to secondPos, and so on; a figure whose number never appears keeps its prefab
    /// position.
    /// </summary>
    public void SetUpEndAnimations()
    {
        Vector3 winnerPos = new Vector3(2.31f, -0.34f, -1);
        Vector3 secondPos = new Vector3(-1.5f, -0.34f, -1);
        Vector3 thirdPos = new Vector3(-5.35f, -0.34f, -1);
        Vector3 fourthPos = new Vector3(-9.27f, -0.34f, -1);

        GameObject red = Instantiate(_redEnd);
        GameObject blue = Instantiate(_blueEnd);
        GameObject green = Instantiate(_greenEnd);
        GameObject yellow = Instantiate(_yellowEnd);
        endscreenIdles.Add(red);
        endscreenIdles.Add(blue);
        endscreenIdles.Add(green);
        endscreenIdles.Add(yellow);

        List<Vector3> positions = new List<Vector3>();
        positions.Add(winnerPos);
        positions.Add(secondPos);
        positions.Add(thirdPos);
        positions.Add(fourthPos);

        int counter = 0;

        //niet alle spelers ranking verdelen, als verlieser
        bool[] doesRankingContain = new bool[ranking.Count+1];
        // Marks which of the numbers 1 to Count+1 are present, so each entry must lie in that
        // range. Unmarked ones are appended: ranking [2, 4, 1] marks indices 1, 3 and 0, leaves 2,
        // and becomes [2, 4, 1, 3].
        foreach (var i in ranking)
        {
            doesRankingContain[i - 1] = true;
        }

        for (int i = 0; i < doesRankingContain.Length; i++)
        {
            if (!doesRankingContain[i])
            {
                GameManager.Instance.AddRanking(i + 1);
            }
        }


        // Walks backwards so the last number added gets the first position; with [2, 4, 1, 3] blue
        // takes winnerPos, then red, green and yellow. positions has four slots, so ranking may
        // hold at most four entries.
        for (int i = ranking.Count-1; i >= 0; i--)
        {
            int playerNumber = ranking[i];
            if (playerNumber == 1)
            {
                red.transform.position = positions[counter];
            }
            else if (playerNumber == 2)
            {
                yellow.transform.position = positions[counter];
            }
            else if (playerNumber == 3)
            {
                blue.transform.position = positions[counter];
            }
            else
            {
                green.transform.position = positions[counter];
            }

            counter++;
        }
    }
    
    /// <summary>
    /// Play uses the clip already set on this AudioSource, unlike PlaySound's one-shots, and
    /// StopBuzz stops it.
    /// </summary>
    public void PlayBuzz()
    {
        GetComponent<AudioSource>().Play();
    }

    public void StopBuzz()
    {
        GetComponent<AudioSource>().Stop();
    }


    /// <summary>
    /// Each case plays its clip as a one-shot on this object's AudioSource, so sounds can overlap;
    /// a Sounds value with no case plays nothing.
    /// </summary>
    public void PlaySound(Sounds sound)
    {
        switch (sound)
        {
            case Sounds.Heal:
                GetComponent<AudioSource>().PlayOneShot(_heal);
                break;
            case Sounds.Death:
                GetComponent<AudioSource>().PlayOneShot(_death);
                break;
            case Sounds.NpcDeath:
                GetComponent<AudioSource>().PlayOneShot(_npcDeath);
                break;
            case Sounds.JoinSound:
                GetComponent<AudioSource>().PlayOneShot(_joinSound);
                break;
            case Sounds.GameStart:
                GetComponent<AudioSource>().PlayOneShot(_gameStart);
                break;
            case Sounds.GameEnd:
                GetComponent<AudioSource>().PlayOneShot(_gameEnd);
                break;
            case Sounds.Pause:
                GetComponent<AudioSource>().PlayOneShot(_pause);
                break;
            case Sounds.Resume:
                GetComponent<AudioSource>().PlayOneShot(_resume);
                break;
        }
    }
}
