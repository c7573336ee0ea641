/*
 * Drives one player avatar. Awake registers it with the scene's PlayerManager, and Start turns the
 * resulting count into a player slot that chooses its animator, tint and start corner. Input
 * messages set Rigidbody velocity, and only in the Lobby or Game states. Trigger callbacks against
 * lights tagged PlayerLight or DangerousLight that have a different parent build up timeInLight.
 * After 0.75 s of that exposure the avatar switches to its seen animator, shows its health bar,
 * rumbles the pad and starts the buzz. OnTriggerExit undoes all of it, and OnDestroy reports the
 * player's removal to PlayerManager.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class CharacterController : MonoBehaviour
{
    [SerializeField]
    private float mMoveSpeed = 150;
    [SerializeField]
    private GameObject healthBar;
    [SerializeField]
    private GameObject mPlayerCountManager;
    [SerializeField]
    private RuntimeAnimatorController mAnimatorUnseen;
    [SerializeField]
    private RuntimeAnimatorController mRedAnimator;
    [SerializeField]
    private RuntimeAnimatorController mBlueAnimator;
    [SerializeField]
    private RuntimeAnimatorController mGreenAnimator;
    [SerializeField]
    private RuntimeAnimatorController mYellowAnimator;
    private RuntimeAnimatorController mAnimatorSeen;

    private Animator myAnimator;
    /// <summary>
    /// Seconds spent in another player's light. FixedUpdate adds to it only while switchAnimator is
    /// set, and OnTriggerExit sets it back to 0.
    /// </summary>
    private float timeInLight;
    /// <summary>
    /// Set by Enter and Stay on a foreign light and cleared on Exit; it gates the accumulation of
    /// timeInLight.
    /// </summary>
    private bool switchAnimator;
    /// <summary>
    /// Makes the rumble, buzz and blackout spawn fire once per exposure; OnTriggerExit clears it
    /// again.
    /// </summary>
    private bool buzzStarted;
    private Rigidbody mRigidbody;
    private int mPlayerNumber;
    private Color _color;
    private MeshRenderer _meshRenderer;
    private Vector3 myStartPos;
    private Gamepad myPad;

    private void Awake()
    {
        // Awake overwrites the serialized reference with the scene's PlayerManager. Its counter is
        // static, so the count read right after AddPlayer is this player's slot: the third player
        // to join gets 3.
        mPlayerCountManager = FindObjectOfType<PlayerManager>().gameObject;
        mPlayerCountManager.GetComponent<PlayerManager>().AddPlayer();
        mPlayerNumber = mPlayerCountManager.GetComponent<PlayerManager>().GetPlayerCount();
        Debug.Log(mPlayerNumber);
    }

    // Start is called before the first frame update
    void Start()
    {
        myAnimator = transform.GetChild(0).GetComponent<Animator>();
        _meshRenderer = GetComponent<MeshRenderer>();

        // Start reads the count again and keeps that later value, so any change to the counter
        // after Awake changes this player's slot.
        mPlayerNumber = mPlayerCountManager.GetComponent<PlayerManager>().GetPlayerCount();
        Vector3 c = transform.position;
        // A count of 0 at this point makes the player register again and take slot 1.
        if (mPlayerNumber == 0)
        {
            mPlayerCountManager.GetComponent<PlayerManager>().AddPlayer();
            mPlayerNumber = 1;
        }
        // Slots 1 to 4 each set an animator, a tint at 0.8 alpha and a start corner. Any other
        // number hits the default case, which leaves mAnimatorSeen and myStartPos unset.
        switch (mPlayerNumber)
        {
            case 1:
                Debug.Log("Player 1 was spawned");
                mAnimatorSeen = mRedAnimator;
                _color = new Color(255.0f / 255.0f, 177.0f / 255.0f, 185.0f / 255.0f, 0.8f);
                myStartPos = new Vector3(-10, 5, c.z);
                transform.position = myStartPos;
                break;
            case 2:
                Debug.Log("Player 2 was spawned");
                mAnimatorSeen = mYellowAnimator;
                _color = new Color(236.0f / 255.0f, 251.0f / 255.0f, 166.0f / 255.0f, 0.8f);
                myStartPos = new Vector3(10, -5, c.z);
                transform.position = myStartPos;
                break;
            case 3:
                Debug.Log("Player 3 was spawned");
                mAnimatorSeen = mBlueAnimator;
                _color = new Color(181.0f / 255.0f, 166.0f / 255.0f, 251.0f / 255.0f, 0.8f);
                myStartPos = new Vector3(10, 5, c.z);
                transform.position = myStartPos;
                break;
            case 4:
                Debug.Log("Player 4 was spawned");
                mAnimatorSeen = mGreenAnimator;
                _color = new Color(155.0f / 255.0f, 235.0f / 255.0f, 208.0f / 255.0f, 0.8f);
                myStartPos = new Vector3(-10, -5, c.z);
                transform.position = myStartPos;
                break;
            default:
                break;
        }
        // The seen animator is applied at once, so a player who joins is visible until the first
        // OnTriggerExit during Game swaps in the unseen one.
        myAnimator.runtimeAnimatorController = mAnimatorSeen;
        GameManager.Instance.PlaySound(Sounds.JoinSound);
        mRigidbody = GetComponent<Rigidbody>();
        // The pad paired with this player; a player on the keyboard has none.
        myPad = GetComponentInParent<PlayerInput>().GetDevice<Gamepad>();
    }

    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime returns the fixed step, so timeInLight grows by one
    /// physics step per call.
    /// </summary>
    void FixedUpdate()
    {
        if (switchAnimator)
        {
            timeInLight += Time.deltaTime;
        }
        // Once 0.75 s is reached during Game, the seen animator and health bar are set again on
        // every step until OnTriggerExit resets timeInLight.
        if (GameManager.Instance.GameState == GameState.Game && timeInLight > 0.75f)
        {
            myAnimator.runtimeAnimatorController = mAnimatorSeen;
            healthBar.SetActive(true);
        }
    }

    /// <summary>
    ///  Is started when player presses Start Button
    /// </summary>
    void OnStartGame()
    {
        if (GameManager.Instance.GameState == GameState.Lobby)
        {
            GameManager.Instance.StartGame();
        }
    }

    void OnMove(InputValue value)
    {
        // In any state other than Lobby or Game the avatar is stopped and the input is ignored.
        if (GameManager.Instance.GameState != GameState.Game && GameManager.Instance.GameState != GameState.Lobby)
        {
            mRigidbody.velocity = Vector3.zero;
            return;
        }
        Vector2 movementVec2 = value.Get<Vector2>();
        // The stick vector is scaled by mMoveSpeed times fixedDeltaTime. With the default 150 and
        // a 0.02 s step, full tilt gives a velocity of 3 units per second.
        Vector3 movement = new Vector3(movementVec2.x, movementVec2.y, 0) * (mMoveSpeed * Time.fixedDeltaTime);

        mRigidbody.velocity = movement;
    }


    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("PlayerLight") || other.CompareTag("DangerousLight"))
        {
            // Lights that share this object's parent are ignored.
            if (other.transform.parent != transform.parent)
            {
                switchAnimator = true;
            }
        }
    }
    /// <summary>
    /// Handles sound and vibration stuff
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("PlayerLight") || other.CompareTag("DangerousLight"))
        {
            if (other.transform.parent != transform.parent)
            {
                // This uses the same 0.75 s threshold as FixedUpdate, so the rumble, the buzz and
                // the animator change begin on the same exposure.
                if (timeInLight > 0.75f && !buzzStarted)
                {
                    myPad?.SetMotorSpeeds(0.25f, 0.5f);
                    GameManager.Instance.PlayBuzz();
                    buzzStarted = true;
                    // A DangerousLight rumbles and buzzes but skips SpawnBlackoutItem.Spawn.
                    if(!other.CompareTag("DangerousLight"))
                    GetComponent<SpawnBlackoutItem>().Spawn();
                }
                switchAnimator = true;
            }
        }

    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("PlayerLight") || other.CompareTag("DangerousLight"))
        {
            if (other.transform.parent != transform.parent)
            {
                // Leaving the light hides the bar, stops the rumble and buzz, and clears the timer
                // and both flags, so a new exposure starts again from 0.
                healthBar.SetActive(false);
                myPad?.SetMotorSpeeds(0,0);
                GameManager.Instance.StopBuzz();
                timeInLight = 0;
                // The unseen animator is restored only during Game; in Lobby the avatar keeps its
                // seen one.
                if (GameManager.Instance.GameState == GameState.Game)
                {
                    myAnimator.runtimeAnimatorController = mAnimatorUnseen;
                }
                switchAnimator = false;
                buzzStarted = false;
            }
        }
    }

    private void OnDestroy()
    {
        // OnTriggerExit does not run for a destroyed body, so its rumble is stopped here.
        myPad?.SetMotorSpeeds(0, 0);
        // When GameManager reports a restart from the menu, the player count and the buzz are left
        // alone.
        if(!GameManager.Instance.HasRestartedFromMenu())
        {
            if (mPlayerCountManager.GetComponent<PlayerManager>() != null)
            {
                mPlayerCountManager.GetComponent<PlayerManager>().KillPlayer();
            }
            GameManager.Instance.StopBuzz();
        }
        
    }

    /// <summary>
    /// Returns the slot chosen in Start; PlayerScript reads it in its own Start.
    /// </summary>
    public int GetId() { return mPlayerNumber; }

    /// <summary>
    ///  Debug thingy to switch between unseen Animator and seen Animator, used for debug lighting
    /// </summary>
    public void SwitchAnimator()
    {
        // Toggles the animator: if the seen one is active it switches to unseen, and any other
        // state switches to seen.
        if (myAnimator.runtimeAnimatorController == mAnimatorSeen)
        {
            myAnimator.runtimeAnimatorController = mAnimatorUnseen;
        }
        else
        {
            myAnimator.runtimeAnimatorController = mAnimatorSeen;
        }
    }

    /// <summary>
    /// Moves the avatar back to the corner chosen for its slot in Start.
    /// </summary>
    public void ResetStartPosition()
    {
        transform.position = myStartPos;
    }
}
