/*
 * Controls the player in the menu scene. Each frame it reads keyboard input (a/d to move, W to
 * jump, o/p to kick) and the matching on-screen input from `ButtonsInput`. It moves by writing
 * `Rigidbody2D` velocity directly and kicks by adding force to the ball body. Kicking is allowed
 * only while a trigger overlaps an object with `scr_ballControllerMenu`, and only once per
 * contact. `Grounded` is set by triggers tagged "floor" and cleared by a jump. Kicks and leg
 * rotation are suppressed while `ControlButtons.buttonSettings` is true.
 */
using UnityEngine;

public class scr_playerControllerMenu : MonoBehaviour
{
    public float moveSpeed;
    public float jumpSpeed;
    public float Velocity;
    public float kickForce;
    public float hInput;
    public bool Grounded = false;
    public Rigidbody2D rb;
    public Rigidbody2D ball;
    public bool canKick;
    public Vector2 dir;
    public GameObject hitBox; 
    public GameObject foot;
    public GameObject circles;

    // Use this for initialization
    void Start()
    {
        // Rotates right by 45° counterclockwise, giving about (0.707, 0.707), the diagonal
        // up-right direction `HitUp` kicks along.
        dir = Quaternion.Euler(0, 0, 45) * Vector2.right;
    }

    // Update is called once per frame
    void Update()
    {
        // Keeps `circles` 0.5 units to the right of the player horizontally, leaving its own y
        // unchanged.
        circles.transform.localPosition = new Vector3(transform.localPosition.x+0.5f, circles.transform.localPosition.y,0);

        
        if ((Input.GetKey("a")))
        {
            Move(-1);
            RotateLeg(1);
        }
        if ((Input.GetKeyUp("a")))
        {
            Move(0);
            RotateLeg(0);
        }
        if ((Input.GetKey("d")))
        {
            Move(1);
            RotateLeg(-1);
        }
        if ((Input.GetKeyUp("d")))
        {
            Move(0);
            RotateLeg(0);
        }
        if ((Input.GetKeyDown(KeyCode.W) || ButtonsInput.GetJumpBool()))
        {
            Jump();
        }
        if ((Input.GetKeyDown("o")||ButtonsInput.GetKickBool(canKick)==true) && canKick == true)
        {
            SideSweep();
            RotateLeg(1);
        }
        if ((Input.GetKeyDown("p") || ButtonsInput.GetKickUpBool(canKick) == true) && canKick == true)
        {
            HitUp();
        }
        // The on-screen move value is applied only when neither key is held, so the keyboard wins.
        // It also overrides the `Move(0)` from a key released this frame.
        if (!Input.GetKey("a") && !Input.GetKey("d"))
            Move(ButtonsInput.GetMoveValue());
    }
    public void RotateLeg(int side)
    {
        if (!ControlButtons.buttonSettings)
        if (foot.transform.localEulerAngles.z < 25.0f||foot.transform.localEulerAngles.z >-25)
        {
            // A side of 1 gives +25°, -1 gives -25°, and 0 returns the foot to straight.
            foot.transform.localEulerAngles = new Vector3(0, 0, 25 * side);
        }
    }
    /// <summary>
    /// Pushes the ball purely horizontally. Clearing `canKick` allows one kick until the ball's
    /// trigger is entered again.
    /// </summary>
    public void SideSweep()
    {
        if (canKick == true)
            if (!ControlButtons.buttonSettings)
                {
                    ball.GetComponent<Rigidbody2D>().AddForce(Vector2.right * kickForce);
                    Debug.Log("SIDESWEEP");
                    canKick = false;
                }
    }
    public void HitUp()
    {
        if (canKick == true)
            if (!ControlButtons.buttonSettings)
                {
                    ball.GetComponent<Rigidbody2D>().AddForce(dir * kickForce);
                    Debug.Log("HITUP");
                    canKick = false;
                }
    }
    void Move(float horizontalInput)
    {
        Vector2 movementVelocity = rb.velocity;
        // Replaces only the x velocity and keeps y, so falling and jumping continue. For example,
        // `moveSpeed` 500 with a fixed step of 0.02 gives 10 units per second.
        movementVelocity.x = horizontalInput* moveSpeed * Time.fixedDeltaTime;
        rb.velocity = movementVelocity;
    }
    public void Jump()
    {
        if (Grounded == true)
        {
            Vector2 jumpVelocitu = rb.velocity;
            // Adds to the current y velocity rather than replacing it. For example, a `jumpSpeed`
            // of 1 adds 9.8.
            jumpVelocitu.y += jumpSpeed*9.8f;
            rb.velocity = jumpVelocitu;
            ButtonsInput.SetJumpBool(false);
            Grounded = false;
        }
    }
    public void StartMoving(float horizontalInput)
    {
        Debug.Log(2);
        hInput = horizontalInput;
    }
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.GetComponent<scr_ballControllerMenu>())
        {
            canKick = true;
        }
        if (col.tag=="floor")
        {
            Debug.Log("Grounded");
            Grounded = true;
        }
    }
    void OnTriggerExit2D(Collider2D col)
    {
        if (col.GetComponent<scr_ballControllerMenu>())
        {
            canKick = false;
        }
    }
    /// <summary>
    /// Sets `Grounded` back to true on any physics step where the floor trigger still overlaps,
    /// including right after `Jump` cleared it.
    /// </summary>
    void OnTriggerStay2D(Collider2D col)
    {
        if (col.tag == "floor" && Grounded == false)
        {
            Debug.Log("Grounded");
            Grounded = true;
        }
    }

    void OnCollisionExit2D(Collision2D collider)
    {
        
    }
}
