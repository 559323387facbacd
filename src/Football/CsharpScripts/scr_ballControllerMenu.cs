/*
 * Drives the menu ball. The ball stores its start position, then resets and relaunches itself
 * after it passes a menuGate trigger. It sets menuPlayer.canKick while it overlaps a HitBox and
 * spawns the Hit prefab when it touches a playerMenu object. Gate stops extra gate triggers during
 * the reset coroutine from starting a second reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class scr_ballControllerMenu : Bolt.GlobalEventListener
{
    public Vector2 origPos;
    public Rigidbody2D rb;
    public scr_playerControllerMenu menuPlayer;
	public int hitMultiplier;
    public GameObject Hit;
    public GameObject Test;
	public int CoinCount = 0;

    public bool Gate = false;

    // Use this for initialization
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        origPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// The body is made non-kinematic first so that AddForce moves it.
    /// </summary>
    void LaunchBall()
    {
        rb.isKinematic = false;
        rb.AddForce(Vector2.up * 100);
    }
    /// <summary>
    /// Waits 0.6 s, then freezes the ball at origPos as kinematic. It waits another second,
    /// relaunches the ball and clears Gate, so a reset takes about 1.6 s.
    /// </summary>
    public IEnumerator ResetBall()
    {
        yield return new WaitForSeconds(.6f);
        rb.velocity = Vector2.zero;
        transform.position = origPos;
        rb.isKinematic = true;
        yield return new WaitForSeconds(1);
        LaunchBall();
        Gate = false;
        Debug.Log("BALL RESET");

    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.tag == "menuGate")
        {
            if (Gate != true)
            {
                StartCoroutine(ResetBall());
                Gate = true;
                // Halving the velocity and dividing the rotation by five slow the ball for the 0.6
                // s before it snaps back.
                rb.velocity = rb.velocity / 2;
                rb.rotation = rb.rotation / 5;
            }
        }
        if (coll.gameObject.tag == "HitBox")
        {
			menuPlayer.canKick = true;
        }
    } 
    void OnTriggerExit2D(Collider2D coll)
    {
        if (coll.gameObject.tag == "HitBox")
        {
            menuPlayer.canKick = false;
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {

           if (coll.gameObject.tag=="playerMenu")
            {
                Instantiate(Hit, transform.position, transform.rotation);
            }
        }


}
