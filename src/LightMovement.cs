/*
 * Moves a player's light marker and runs its small-light cycle. Start reads the PlayerManager
 * count to choose a tint, then colors the marker images, the blur and the health fill, and gives
 * each slot its own marker z. OnMoveLight stores the stick vector, and OnSmallerLight requests
 * small-light mode. FixedUpdate sets the velocity of the marker's Rigidbody and steps the cycle.
 * While the mode is held, the light and its collider shrink and the marker moves faster. Once the
 * light is fully shrunk a timer drains; after that the light grows back while a recharge timer
 * runs, and only when recharge ends can the mode be requested again.
 */
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using UnityEngine;

public class LightMovement : MonoBehaviour
{
    [SerializeField]
    private float mLightSpeed = 110;
    [SerializeField]
    private float mSmallLightSpeed = 185;
    [SerializeField]
    private HealthBar healthFill;
    [SerializeField]
    private GameObject _cube;

    [SerializeField]
    private UnityEngine.Experimental.Rendering.Universal.Light2D mLight;

    private Color mLightColor;
    private int mPlayerNumber;

    private Vector2 mLightMovement;
    [SerializeField]
    private GameObject mMarker;
    [SerializeField]
    private GameObject mMarkerBlur;
    private GameObject mMarkerBackground;
    private GameObject mMarkerLife;
    private Rigidbody mBody;
    /// <summary>
    /// True while small-light mode can be requested. It goes false once mSmallLightTimer is
    /// negative and true again when recharge ends.
    /// </summary>
    private bool mIsSmallLightUp = true;
    /// <summary>
    /// Set by OnSmallerLight and cleared only inside the negative-timer branch of FixedUpdate.
    /// </summary>
    private bool mHeld = false;
    /// <summary>
    /// Set once the light has fully grown back while recharge is still running; while it is set, a
    /// request flashes the icon red instead.
    /// </summary>
    private bool mShowDeny = false;
    private Vector3 myStartPos;

    /// <summary>
    /// Drains by 0.01 per physics step, and only while held and fully shrunk. Starting from 3 it
    /// lasts about 300 steps, which is 6 s with a 0.02 s step.
    /// </summary>
    private float mSmallLightTimer = 3;
    /// <summary>
    /// Drains by 0.01 per step from the moment the small timer goes negative, so 5 lasts about 500
    /// steps.
    /// </summary>
    private float mRechargeTimer = 5;


    // Start is called before the first frame update
    void Start()
    {
        // The light is placed at the cube's x and y but keeps this object's z.
        mLight.transform.position = new Vector3(_cube.transform.position.x, _cube.transform.position.y, transform.position.z);
        mBody = mMarker.GetComponent<Rigidbody>();


        // This reads the current player count rather than an id, so the tint follows whatever the
        // count is when this Start runs.
        mPlayerNumber = FindObjectOfType<PlayerManager>().GetPlayerCount();
        Vector3 temp = mMarker.transform.position;
        // The fill is the slot's tint at 0.2 alpha and goes on child 0. Child 1 and the blur get
        // the same tint at 0.8 alpha.
        Color fillColor = new Color(0, 0, 0, 0);
        switch (mPlayerNumber)
        {
            case 1:
                mLightColor = new Color(255.0f / 255.0f, 177.0f / 255.0f, 185.0f / 255.0f, 0.8f);
                fillColor = new Color(255.0f / 255.0f, 177.0f / 255.0f, 185.0f / 255.0f, 0.2f);
                mMarker.transform.GetChild(0).GetComponent<Image>().color = fillColor;
                mMarker.transform.GetChild(1).GetComponent<Image>().color = mLightColor;
                mMarkerBlur.GetComponent<Image>().color = mLightColor;
                temp = mMarker.transform.position;
                // The four slots get z values from -0.011 to -0.014, so no two markers share a
                // depth.
                mMarker.transform.position = new Vector3(temp.x, temp.y, -0.011f);
                break;
            case 2:
                mLightColor = new Color(236.0f / 255.0f, 251.0f / 255.0f, 166.0f / 255.0f, 0.8f);
                fillColor = new Color(236.0f / 255.0f, 251.0f / 255.0f, 166.0f / 255.0f, 0.2f);
                mMarker.transform.GetChild(0).GetComponent<Image>().color = fillColor;
                mMarker.transform.GetChild(1).GetComponent<Image>().color = mLightColor;
                mMarkerBlur.GetComponent<Image>().color = mLightColor;
                temp = mMarker.transform.position;
                mMarker.transform.position = new Vector3(temp.x, temp.y, -0.012f);
                break;
            case 3:
                mLightColor = new Color(181.0f / 255.0f, 166.0f / 255.0f, 251.0f / 255.0f, 0.8f);
                fillColor = new Color(181.0f / 255.0f, 166.0f / 255.0f, 251.0f / 255.0f, 0.2f);
                mMarker.transform.GetChild(0).GetComponent<Image>().color = fillColor;
                mMarker.transform.GetChild(1).GetComponent<Image>().color = mLightColor;
                mMarkerBlur.GetComponent<Image>().color = mLightColor;
                temp = mMarker.transform.position;
                mMarker.transform.position = new Vector3(temp.x, temp.y, -0.013f);
                break;
            case 4:
                mLightColor = new Color(155.0f / 255.0f, 235.0f / 255.0f, 208.0f / 255.0f, 0.8f);
                fillColor = new Color(155.0f / 255.0f, 235.0f / 255.0f, 208.0f / 255.0f, 0.2f);
                mMarker.transform.GetChild(0).GetComponent<Image>().color = fillColor;
                mMarker.transform.GetChild(1).GetComponent<Image>().color = mLightColor;
                mMarkerBlur.GetComponent<Image>().color = mLightColor;
                temp = mMarker.transform.position;
                mMarker.transform.position = new Vector3(temp.x, temp.y, -0.014f);
                break;
            default:
                break;
        }
        // The health fill takes the 0.8-alpha tint; slots outside 1 to 4 leave mLightColor at its
        // default.
        healthFill.Fill.color = mLightColor;
        // The start position is taken after the z change, so ResetLightPosition restores that z as
        // well.
        myStartPos = mMarker.transform.position;

    }

    /// <summary>
    /// Goes away if timer runs out, comes back after cooldown
    /// </summary>
    void FixedUpdate()
    {
        if (mHeld)
        {
            LightMoveFast();
            // Each step the light's radii shrink by 0.004 until the inner radius is no longer
            // above 0.87. The collider shrinks by 0.002, half as fast.
            if (mLight.pointLightInnerRadius > 0.87f)
            {
                mLight.pointLightInnerRadius -= 0.004f;
                mLight.pointLightOuterRadius -= 0.004f;
                // The scale is reduced on both of these lines, so the marker loses 0.0044 per axis
                // each step.
                mMarker.transform.localScale -= new Vector3(0.0022f, 0.0022f, 0);
                mMarker.transform.localScale -= new Vector3(0.0022f, 0.0022f, 0);
                mLight.GetComponent<SphereCollider>().radius -= 0.002f;
            }
            else
            {
                // The small timer drains only after the light has fully shrunk.
                mSmallLightTimer -= 0.01f;
            }
        }
        else
        {
            LightMove();
        }
        // Once the small timer is negative, the light grows back each step up to an inner radius
        // of 1.79. Clearing mHeld on every step returns movement to normal speed.
        if (mSmallLightTimer < 0)
        {
            // Growing from 0.87 to 1.79 at 0.004 per step takes 230 steps. With the 500-step
            // recharge, the deny flash is therefore active for roughly the last 270 steps.
            if (mLight.pointLightInnerRadius < 1.79)
            {
                mLight.pointLightInnerRadius += 0.004f;
                mLight.pointLightOuterRadius += 0.004f;
                mMarker.transform.localScale += new Vector3(0.0022f, 0.0022f, 0);
                mMarker.transform.localScale += new Vector3(0.0022f, 0.0022f, 0);
                mLight.GetComponent<SphereCollider>().radius += 0.002f;
            }
            else
            {
                mShowDeny = true;
            }
            // Recharge counts down the whole time the small timer is negative, including while the
            // light is still growing.
            mRechargeTimer -= 0.01f;
            mHeld = false;
            mIsSmallLightUp = false;
        }
        // When recharge ends both timers are restored. Setting the small timer back to 3 also
        // stops the regrow branch from running.
        if (mRechargeTimer < 0)
        {
            mSmallLightTimer = 3;
            mRechargeTimer = 5;
            mIsSmallLightUp = true;
            mMarkerBlur.SetActive(true);
            mShowDeny = false;
        }

    }
    /// <summary>
    /// Reads movement from the controller
    /// </summary>
    /// <param name="value"></param>
    void OnMoveLight(InputValue value)
    {
        mLightMovement = value.Get<Vector2>();
        
    }

    /// <summary>
    /// If cooldown is not done, and you still not trigger a deny, so this changes the icon red, but only for a bit
    /// </summary>
    void OnSmallerLight()
    {
        // Between the start of regrowth and full size, both flags are false, so a request does
        // nothing.
        if(mShowDeny)
        {
            mMarker.transform.GetChild(1).GetComponent<Image>().color = new Color(255.0f / 255.0f, 110.0f / 255.0f, 110.0f / 255.0f, 1);
            // Invoke calls ResetColor by name after 0.5 s of scaled time, which puts child 1 back
            // to the slot tint.
            Invoke("ResetColor", 0.5f);
        }
        else if (mIsSmallLightUp)
        {
            // The blur stays hidden until recharge ends and turns it back on.
            mHeld = true;
            mMarkerBlur.SetActive(false); 
        }
    }

    /// <summary>
    /// Resetting the color... 
    /// </summary>
    public void ResetColor()
    { mMarker.transform.GetChild(1).GetComponent<Image>().color = mLightColor;

    }

    /// <summary>
    /// Normal Movement pace, depending on what state is active
    /// </summary>
    void LightMove()
    {
        // In any state other than Lobby or Game the marker is stopped.
        if (GameManager.Instance.GameState != GameState.Game && GameManager.Instance.GameState != GameState.Lobby)
        {
            mBody.velocity = Vector3.zero;
            return;
        }
        // With the default 110 and a 0.02 s step, full tilt gives a velocity of 2.2 units per
        // second.
        Vector3 movement = new Vector3(mLightMovement.x, mLightMovement.y, 0) * (mLightSpeed * Time.fixedDeltaTime);
        mBody.velocity = movement;

    }

    /// <summary>
    /// Fastere movement pace, depending on what  state is active
    /// </summary>
    void LightMoveFast()
    {
        if (GameManager.Instance.GameState != GameState.Game && GameManager.Instance.GameState != GameState.Lobby)
        {
            mBody.velocity = Vector3.zero;
            return;
        }
        // With the default 185 and a 0.02 s step, full tilt gives 3.7 units per second.
        Vector3 movement = new Vector3(mLightMovement.x, mLightMovement.y, 0) * (mSmallLightSpeed * Time.fixedDeltaTime);
        mBody.velocity = movement;

    }

    public void ResetLightPosition()
    {
        // Only the marker moves back here; the light's own transform is not changed.
        mMarker.transform.position = myStartPos;
    }
}
