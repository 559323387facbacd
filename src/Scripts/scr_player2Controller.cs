using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Скрипт, управляющий поведением игрока  - junior
/// </summary>
/// <seealso cref="Bolt.EntityBehaviour{IPlayersState}" />
public class scr_player2Controller : Bolt.EntityBehaviour<IPlayersState>
{
    /// <summary>
    /// The move speed
    /// </summary>
    public float moveSpeed = 10f;

    /// <summary>
    /// The jump speed
    /// </summary>
    public float jumpSpeed = 9000f;

    /// <summary>
    /// The kick force
    /// </summary>
    public float kickForce = 500f;

    /// <summary>
    /// The velocity
    /// </summary>
    public float Velocity;

    /// <summary>
    /// The h input
    /// </summary>
    public float hInput;

    /// <summary>
    /// The original speed
    /// </summary>
    public float origSpeed;

    /// <summary>
    /// The grounded
    /// </summary>
    public bool Grounded;

    /// <summary>
    /// The can kick
    /// </summary>
    public bool canKick;

    /// <summary>
    /// The can move
    /// </summary>
    public bool canMove;

    /// <summary>
    /// The injury
    /// </summary>
    public bool injury;

    /// <summary>
    /// The powershot
    /// </summary>
    public bool powershot;

    /// <summary>
    /// The movereverse
    /// </summary>
    public bool movereverse;

    /// <summary>
    /// The rb
    /// </summary>
    public Rigidbody2D rb;

    /// <summary>
    /// The ballrb
    /// </summary>
    public Rigidbody2D ballrb;

    /// <summary>
    /// The dir
    /// </summary>
    public Vector2 dir;

    /// <summary>
    /// The original position
    /// </summary>
    public Vector2 origPos;

    /// <summary>
    /// The original scale
    /// </summary>
    public Vector2 origScale;

    /// <summary>
    /// The right gate orig scale
    /// </summary>
    public Vector2 rightGateOrigScale;

    /// <summary>
    /// The right gate orig position
    /// </summary>
    public Vector2 rightGateOrigPos;

    /// <summary>
    /// The hit box
    /// </summary>
    public GameObject hitBox;

    /// <summary>
    /// The head
    /// </summary>
    public GameObject head;

    /// <summary>
    /// The collar
    /// </summary>
    public GameObject collar;

    /// <summary>
    /// The leg base
    /// </summary>
    public GameObject legBase;

    /// <summary>
    /// The shoe
    /// </summary>
    public GameObject shoe;

    /// <summary>
    /// The right gate
    /// </summary>
    public GameObject rightGate;

    /// <summary>
    /// The left gate
    /// </summary>
    public GameObject leftGate;

    /// <summary>
    /// The original color
    /// </summary>
    public Color origColor;

    /// <summary>
    /// The player
    /// </summary>
    public scr_playerController Player;

    /// <summary>
    /// The timer
    /// </summary>
    public scr_timer timer;

    /// <summary>
    /// The ball
    /// </summary>
    public scr_ball_game ball;

    /// <summary>
    /// The gm control
    /// </summary>
    public scr_gameController gmCtrl;

    /// <summary>
    /// The in game
    /// </summary>
    public scr_inGame inGame;

    /// <summary>
    /// The goals
    /// </summary>
    public int goals;

    /// <summary>
    /// The name1
    /// </summary>
    public string name1;

    /// <summary>
    /// The kn
    /// </summary>
    private static Dictionary<string, int> kn;

    /// <summary>
    /// Метод, выполняемый после инициализации скрипта
    /// </summary>
    void Awake()
    {
        goals = 0;

        // Awake runs before Start, so the rename lets the lookup of "obj_player_right" in Start
        // find this object.
        transform.position = new Vector2(6.47f, -3f);
        gameObject.name = "obj_player_right";
    }

    /// <summary>
    /// Метод, выполняемый после создания игрового объекта
    /// </summary>
    void Start()
    {
        inGame = GameObject.Find("obj_counter").GetComponent<scr_inGame>();
        // Relies on the rename in Awake. The found object must carry a scr_playerController.
        inGame.Player2 = GameObject.Find("obj_player_right").GetComponent<scr_playerController>();

        gmCtrl = GameObject.Find("GameController").GetComponent<scr_gameController>();
        name1 = gmCtrl.player2Name;
        inGame.name2.text = name1;
        rb = GetComponent<Rigidbody2D>();
        // Rotating right by 45° gives about (0.707, 0.707), a diagonal up-and-forward direction
        // for HitUp.
        dir = Quaternion.Euler(0, 0, 45) * Vector2.right;
        origPos = transform.position;
        origPos = transform.position;
        // Captured before any bonus applies, so playerReset can undo speed changes.
        origSpeed = moveSpeed;
        origColor = head.GetComponent<SpriteRenderer>().color;
        origScale = gameObject.transform.localScale;
        rightGateOrigPos = rightGate.transform.position;
        rightGateOrigScale = rightGate.transform.localScale;
        ball = GameObject.Find("obj_ball_game").GetComponent<scr_ball_game>();
    }

    /// <summary>
    /// Метод, выполняемый после инициализации состояния
    /// </summary>
    public override void Attached()
    {
        // Binds the networked transform to this object so its position replicates.
        state.SetTransforms(state.transform, transform);
    }

    /// <summary>
    /// Метод, выполняемый на стороне клиента
    /// </summary>
    public override void SimulateOwner()
    {
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            StartMoving(-1f);
        }

        if (Input.GetKeyUp(KeyCode.LeftArrow))
        {
            StartMoving(0f);
        }
        // Checked after the left arrow, so holding both arrows leaves hInput at 1.
        if (Input.GetKey(KeyCode.RightArrow))
        {
            StartMoving(1f);
        }
        if (Input.GetKeyUp(KeyCode.RightArrow))
        {
            StartMoving(0f);
        }
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            entity.QueueInput(JumpCommand.Create());
        }
        if (Input.GetKeyDown(KeyCode.RightShift))
        {
            entity.QueueInput(SidesweepCommand.Create());
        }
        if (Input.GetKeyDown(KeyCode.RightControl))
        {
            entity.QueueInput(HitupCommand.Create());
        }

        // Queued every tick even when hInput is 0, so releasing the keys sets x velocity to zero
        // through Move.
        IBallInput input = Ball.Create();
        input.HInput = hInput;

        entity.QueueInput(input);
    }

    /// <summary>
    /// Метод, выполняемый на сервере
    /// </summary>
    /// <param name="command">The command.</param>
    /// <param name="resetState">if set to <c>true</c> [reset state].</param>
    public override void ExecuteCommand(Bolt.Command command, bool resetState)
    {
        // Commands only change physics on the owner. Other peers follow through the transform
        // bound in Attached.
        if (entity.isOwner)
        {
            if (command is Ball)
            {
                Move((command as Ball).Input.HInput);
            }

            if (command is JumpCommand)
            {
                Jump();
            }
            if (command is SidesweepCommand)
            {
                SideSweep();
            }
            if (command is HitupCommand)
            {
                HitUp();
            }
        }
    }

    /// <summary>
    /// Движение игрока
    /// </summary>
    /// <param name="horizontalInput">The horizontal input.</param>
    void Move(float horizontalInput)
    {
        Vector2 velocity = rb.velocity;

        // Only x is overwritten, so gravity and jump velocity in y are kept. For example, hInput
        // -1 with moveSpeed 10 gives -10.
        velocity.x = horizontalInput * moveSpeed;

        rb.velocity = velocity;
    }

    /// <summary>
    /// Прыжок игрока
    /// </summary>
    public void Jump()
    {
        // Freeze clears the opponent's canMove, which blocks jumping until playerReset.
        if (Grounded && canMove)
        {
            rb.AddForce(Vector2.up * jumpSpeed);
        }
    }

    /// <summary>
    /// Запуск движения
    /// </summary>
    /// <param name="horizontalInput">The horizontal input.</param>
    public void StartMoving(float horizontalInput)
    {
        hInput = horizontalInput;
    }

    /// <summary>
    /// Реализация механики подката
    /// </summary>
    public void SideSweep()
    {
        if (canKick)
        {
            // Pushes the ball toward negative x.
            ball.GetComponent<Rigidbody2D>().AddForce(Vector2.right * -1000);
            Debug.Log("SIDESWEEP");
        }
    }

    /// <summary>
    /// Реализация механики удара над головой
    /// </summary>
    public void HitUp()
    {
        if (canKick)
        {
            // With a force of 1250 along dir, this is about (884, 884).
            ball.GetComponent<Rigidbody2D>().AddForce(dir * 1250);
            Debug.Log("HITUP");
        }
    }

    /// <summary>
    /// Проверка на то, находится ли игрок на земле
    /// </summary>
    private void CheckIfGrounded()
    {
        RaycastHit2D[] hit;

        Vector2 position = new Vector2(transform.position.x, GetComponent<Collider2D>().bounds.min.y); // from the player's bottom: a ray from inside its own collider always hits it

        hit = Physics2D.RaycastAll(position, new Vector2(0, -1), 0.01f);

        // The ray starts on this player's own collider edge, so hits on its own rigidbody are
        // ignored. Grounded is only ever set true here and is cleared in OnCollisionExit2D.
        if (System.Array.Exists(hit, h => h.rigidbody != rb))
        {
            Grounded = true;
        }
    }

    /// <summary>
    /// Метод, вызываемый пр овтором коолизии с объекотм
    /// </summary>
    /// <param name="collider">The collider.</param>
    void OnCollisionStay2D(Collision2D collider)
    {
        CheckIfGrounded();
    }

    /// <summary>
    /// Метод, вызываемый при прекращении коллизии с объектом
    /// </summary>
    /// <param name="collider">The collider.</param>
    void OnCollisionExit2D(Collision2D collider)
    {
        // Any contact ending clears Grounded, even if another contact remains. The next
        // OnCollisionStay2D with a ground hit sets it again.
        Grounded = false;
    }

    /// <summary>
    /// Возврат состояния игрока
    /// </summary>
    public void playerReset()
    {
        head.GetComponent<SpriteRenderer>().color = origColor;
        collar.GetComponent<SpriteRenderer>().color = origColor;
        shoe.GetComponent<SpriteRenderer>().color = origColor;
        legBase.GetComponent<SpriteRenderer>().color = origColor;
        // Undoes the kinematic lock set by freeze.
        rb.isKinematic = false;

        // This overrides the origColor set just above, so only the head keeps origColor while the
        // collar, shoe and leg base become opaque white.
        collar.GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 1);
        shoe.GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 1);
        legBase.GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 1);

        canMove = true;
        moveSpeed = origSpeed;

        movereverse = false;
    }

    /// <summary>
    /// Возврат размера и положения ворот
    /// </summary>
    public void gateReset()
    {
        rightGate.transform.localScale = rightGateOrigScale;
        rightGate.transform.position = rightGateOrigPos;
    }

    /// <summary>
    /// Реализация механики возврата размера игрока
    /// </summary>
    public void scaleReset()
    {
        gameObject.transform.localScale = origScale;
    }

    /// <summary>
    /// Возврат состояния мяча
    /// </summary>
    public void ballReset()
    {
        ballrb.isKinematic = false;
        ball.GetComponent<SpriteRenderer>().color = ball.origColor;
        ball.transform.localScale = ball.origScale;
        // sharedMaterial is shared by every collider using it, so this bounciness applies beyond
        // the ball's own collider.
        ball.GetComponent<CircleCollider2D>().sharedMaterial.bounciness = 0.6f;
    }

    /// <summary>
    /// Снятие травмы с соперника
    /// </summary>
    public void player2Reset()
    {
        Player.injury = false;
    }

    /// <summary>
    /// Возврат размера соперника
    /// </summary>
    public void player2scaleReset()
    {
        Player.scaleReset();
    }

    /// <summary>
    /// Timed effects schedule their reset by method name through Invoke, so the strings must match
    /// method names exactly. Effects aimed at the opponent call Player.Invoke so that the reset
    /// runs on the opponent's component.
    /// </summary>
    public void bonusApply(string bonus)
    {
        switch (bonus)
        {
            case "grow":
                Debug.Log("grow");
                transform.localScale *= 2;
                Invoke("scaleReset", 4);
                break;


            case "freeze":
                Debug.Log("freeze");
                Player.canMove = false;
                // This is scheduled first, then the lock is applied, and playerReset clears it
                // after 4 s.
                Player.Invoke("playerReset", 4);
                Player.rb.mass = 9999;
                Player.rb.isKinematic = true;
                Player.GetComponent<SpriteRenderer>().color = Color.cyan;
                break;


            case "smallGoal":
                Debug.Log("smallGoal");

                rightGate.transform.position = new Vector2(7.562318f, -0.7227526f);
                rightGate.transform.localScale = new Vector3(0.6f, 0.5f);
                Invoke("gateReset", 4);
                break;


            case "bigGoal":
                Debug.Log("bigGoal");
                // This changes the left gate but is restored by the opponent's gateReset.
                leftGate.transform.position = new Vector3(-5.287681f, -1.028f);
                leftGate.transform.localScale = new Vector3(-1f, 0.5f);
                Player.Invoke("gateReset", 4);
                break;


            case "freezeBall":
                Debug.Log("freezeBall");
                ballrb.isKinematic = true;
                ball.GetComponent<SpriteRenderer>().color = Color.cyan;
                Invoke("ballReset", 4);
                break;


            case "invisibility":
                head.GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 0.2f);
                collar.GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 0.2f);
                shoe.GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 0.2f);
                legBase.GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 0.2f);
                Invoke("playerReset", 4);
                break;


            case "movereverse":
                Player.movereverse = true;
                Player.Invoke("playerReset", 4);
                break;


            case "powershot":
                powershot = true;
                Debug.Log("POWER SHOT");
                break;


            case "def":
                // The prefab is loaded from Resources by name and is not removed here.
                Instantiate(Resources.Load("obj_rightDef"), new Vector2(11, -5), Quaternion.identity);
                break;


            case "addTime":
                // This adds 30 to the remaining time.
                timer.timeLeftF += 30;
                break;


            case "ballIncrease":
                ball.transform.localScale *= 2;
                Invoke("ballReset", 10);
                // ballReset restores origScale rather than reversing the factor, so stacked
                // changes all return to the original size.
                break;


            case "ballDecrease":
                ball.transform.localScale /= 2;
                Invoke("ballReset", 10);
                break;


            case "ballBounce":
                ball.GetComponent<CircleCollider2D>().sharedMaterial.bounciness = 1;
                Invoke("ballReset", 10);
                break;


            case "injury":
                Player.injury = true;
                Invoke("player2Reset", 10);
                break;


            case "speed":
                // Repeats stack before the reset. For example, 10 becomes 20 and then 40, and the
                // first playerReset returns it to origSpeed.
                moveSpeed *= 2;
                Invoke("playerReset", 5);
                break;


            case "slow_enemy":
                Player.moveSpeed /= 2;
                Player.Invoke("playerReset", 5);
                break;


            case "shrink":
                Debug.Log("grow");
                // This sets an absolute scale. The negative x mirrors the sprite.
                Player.transform.localScale = new Vector3(-0.25f, 0.25f);
                Invoke("player2scaleReset", 4);
                break;
            default: break;
        }
    }
}
