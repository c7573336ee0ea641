using UnityEngine;

public class NPCAnimationScript : MonoBehaviour
{
    [SerializeField] private Animator myAnimator;
    private Rigidbody mBody;
    // Start is called before the first frame update
    void Start()
    {
        // The Rigidbody sits on the parent, so this object must be a child of the moving body.
        mBody = transform.parent.GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        Vector3 velocity = mBody.velocity;
        // Switch is true when vertical speed dominates horizontal speed; squares avoid taking
        // absolute values.
        if (velocity.x * velocity.x < velocity.y * velocity.y)
        {
            myAnimator.SetBool("Switch", true);
        }
        else
        {
            myAnimator.SetBool("Switch", false);
        }

        myAnimator.SetFloat("UpDown", mBody.velocity.y);
        myAnimator.SetFloat("LeftRight", mBody.velocity.x);
    }
}
