/*
 * Networked bomb that goes off on its first collision. On every peer it hides its images, plays
 * the explosion and drops its physics, while only the server damages a hit player and removes the
 * entity a second later.
 */
using Bolt;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TheBomb : Bolt.EntityEventListener<IBombState>
{
    public List<GameObject> bombImages;
    public ParticleSystem explosion;

    private void Awake()
    {
        if (BoltNetwork.isClient)
        {
            // Clients do not simulate the bomb; its position comes from the replicated transform
            // bound in Attached.
            GetComponent<Rigidbody2D>().isKinematic = true;
        }
    }

    public override void Attached()
    {
        state.SetTransforms(state.transform, transform);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.GetComponent<scr_playerController>())
        {
            if (BoltNetwork.isServer)
            {
                BonusController.SetDamagePlayer(collision.gameObject.GetComponent<BoltEntity>().source);
            }
        }
        foreach (GameObject go in bombImages)
        {
            go.SetActive(false);
        }
        explosion.Play();
        Destroy(GetComponent<Rigidbody2D>());
        GetComponent<Collider2D>().enabled = false;
        if (BoltNetwork.isServer)
        {
            StartCoroutine(Timer());
        }
    }

    IEnumerator Timer()
    {
        yield return new WaitForSeconds(1);
        BoltNetwork.Destroy(this.gameObject);
    }
}
