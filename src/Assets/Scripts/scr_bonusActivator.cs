/*
 * Spawns three bonus prefabs from Resources around this object once, on a Space press or a click,
 * then fades its sprite. bonusCreated blocks repeats.
 */
using Bolt;
using UnityEngine;

public class scr_bonusActivator : GlobalEventListener
{
    public scr_gameController gmCtrl;

    public bool bonusCreated;
    public string bonus;
    public float x;
    public float y;

    // Use this for initialization
    void Start()
    {
        // The position is cached at start, so the spawn offsets stay tied to the starting spot.
        x = transform.position.x;
        y = transform.position.y;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space) & !bonusCreated)
        {
            TapBonus();
        }
    }

    void OnMouseDown()
    {
        Debug.Log("bonus activated");
        if (!bonusCreated)
        {
            TapBonus();
        }
    }
    public void TapBonus()
    {
        // The offsets place the bonuses in an arc to the right: up two, level, and down two.
        Instantiate(Resources.Load("obj_bonus1"), new Vector2(x + 1, y + 2), Quaternion.identity);
        Instantiate(Resources.Load("obj_bonus2"), new Vector2(x + 2, y), Quaternion.identity);
        Instantiate(Resources.Load("obj_bonus3"), new Vector2(x + 1, y - 2), Quaternion.identity);
        // The 0.2 alpha leaves the activator faint once it has been used.
        gameObject.GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 0.2f);
        bonusCreated = true;
    }
}
