/*
 * Tracks a player's health. While in another player's light, the player takes 1 damage per trigger
 * contact after 0.75 s of exposure, rate-limited by an invulnerability window. Staying in its own
 * light heals 1 at most every 2 s, and only once 2 s have passed since the last damage. Update
 * kills the player when health drops below 1 and refills it in Lobby. FixedUpdate draws health as
 * the lifebar's fill fraction.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class PlayerScript : MonoBehaviour
{

    [SerializeField]
    private int health = 10;
    [SerializeField]
    private GameObject light;
    [SerializeField]
    private GameObject lifebar;
    [SerializeField]
    private float invulnerabilityDurationInSec = 0.5f;
    [SerializeField]
    private Slider lifebarSlider;
    private float mStartScaleLifebar = 2.250988f;
    private float timeInLight = 0;
    private bool canBeDamaged;


    private GameObject mLifeBar;
    /// <summary>
    /// Starts at 10 so that healing is allowed at once instead of after a 2 s wait.
    /// </summary>
    private float timesinceDamage = 10;
    private int mPlayerNumber;
    private int maxHealth;
    private float invulnerabilitytimeLeft;
    private float timesinceHeal = 0;

    // Start is called before the first frame update
    void Start()
    {
        // The serialized starting health becomes the maximum used by healing, the fill and
        // ResetHealth.
        maxHealth = health;
        // The player begins with one full invulnerability window.
        invulnerabilitytimeLeft = invulnerabilityDurationInSec;
        mPlayerNumber = GetComponent<CharacterController>().GetId();
    }

    // Update is called once per frame
    void Update()
    {
        invulnerabilitytimeLeft -= Time.deltaTime;
        timesinceDamage += Time.deltaTime;
        timesinceHeal += Time.deltaTime;
        // Suicide destroys an ancestor of this object, so the check stops once that destruction
        // takes effect.
        if (health < 1)
        {
            Suicide();
        }
        /**
         * Negative Score doesnt work well with the graphical representation
         */
        if (health < 5 && GameManager.Instance.GameState == GameState.Lobby)
        {
            // In Lobby, health below 5 refills to a fixed 10 rather than to maxHealth.
            health = 10;
        }
       
    }

    void FixedUpdate()
    {
        // The cast avoids integer division: 7 out of 10 fills 0.7 instead of 0.
        lifebar.GetComponent<Image>().fillAmount = (float)health / maxHealth;

        if (canBeDamaged)
        {
            timeInLight += Time.deltaTime;
        }
    }

    /// <summary>
    /// Deals Damage if not invulnerability time
    /// </summary>
    /// <param name="i"></param>
    public void DealDamage(int i)
    {
        // OnTriggerStay can call this on every step, but the window limits hits. With the default
        // 0.5 s, a player at 10 health who is hit first at 0.75 s reaches 0 after about 5.25 s.
        if (invulnerabilitytimeLeft < 0)
        {
            health -= i;
            // Set after subtracting, so the slider shows the percentage after this hit, for
            // example 8 of 10 gives 80.
            lifebarSlider.value = ((float)health / maxHealth) * 100;
            timesinceDamage = 0;
            invulnerabilitytimeLeft = invulnerabilityDurationInSec;
        }
    }

    /// <summary>
    /// Calculates gaining + sets new stats
    /// </summary>
    public void Heal(int i)
    {
        // The player must be more than 2 s past both the last damage and the last heal, and the
        // result is clamped to maxHealth.
        if (timesinceDamage > 2 && timesinceHeal > 2)
        {
            if (health < maxHealth)
            {
                health += i;
                if (health > maxHealth)
                {
                    health = maxHealth;
                }
                timesinceHeal = 0;
                GameManager.Instance.PlaySound(Sounds.Heal);
            }
        }
    }

    /// <summary>
    /// Dangerous Light :  will always deal damage with this method
    /// </summary>
    /// <param name="i"></param>
    public void DealTrueDamage(int i)
    {
        // Skips the invulnerability window and the slider update.
        health -= i;

    }

    /// <summary>
    /// Not needed 
    /// </summary>
    /// <param name="i"></param>
    public void TrueHeal(int i)
    {
        health ++;

    }

    /// <summary>
    /// Kills player
    /// </summary>
    public void Suicide()
    {
        // The ranking is recorded before destruction, using the slot read from CharacterController
        // in Start.
        GameManager.Instance.AddRanking(mPlayerNumber);
        // Destroying the grandparent also destroys this object and its CharacterController, whose
        // OnDestroy reports the player to PlayerManager.
        Destroy(transform.parent.parent.gameObject);
    }

    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("PlayerLight") || other.CompareTag("DangerousLight"))
        {
            // Here the player's own light is recognised by its collider, whereas Enter and Exit
            // compare parents.
            if (other != light.GetComponent<Collider>())
            {
                // timeInLight grows only while canBeDamaged is set, so damage starts after 0.75 s
                // of continuous exposure.
                if (timeInLight > 0.75f)
                {
                    DealDamage(1);
                }
            }
            else
            {
                Heal(1); 
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("PlayerLight") || other.CompareTag("DangerousLight"))
        {
            if (other.transform.parent != transform.parent)
            {
                // This arms the exposure timer that FixedUpdate advances.
                canBeDamaged = true;
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("PlayerLight") || other.CompareTag("DangerousLight"))
        {
            if (other.transform.parent != transform.parent)
            {
                // Leaving the light resets the exposure, so the 0.75 s delay applies again on the
                // next entry.
                timeInLight = 0;
                canBeDamaged = false;
            }
        }
    }

    public void ResetHealth()
    {
        health = maxHealth; 
    }
}
