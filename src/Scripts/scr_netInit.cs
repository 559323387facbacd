using UnityEngine;


/// <summary>
/// Класс, выполняющий функции по инициализации матча и созданию соответствующих объектов
/// </summary>
/// <seealso cref="Bolt.GlobalEventListener" />
public class scr_netInit : Bolt.GlobalEventListener
{
    /// <summary>
    /// Мяч
    /// </summary>
    public scr_ball_game ball;

    /// <summary>
    /// Объект контроллера матча
    /// </summary>
    public scr_gameController gmCtrl;

    /// <summary>
    /// Игрок, присоединившийся последним
    /// </summary>
    public BoltEntity rightplayer;

    /// <summary>
    /// Игрок, создавший комнату
    /// </summary>
    public BoltEntity leftPlayer;

    /// <summary>
    /// Метод, выполняемый после создания игрового объекта
    /// </summary>
    void Start()
    {
        gmCtrl = BoltUtils.FindComponent<scr_gameController>(gameObject);
    }

    /// <summary>
    /// Метод, выполняемый при создании матча
    /// </summary>
    /// <param name="map">The map.</param>
    public override void SceneLoadLocalDone(string map)
    {
        if (BoltNetwork.isServer)
        {
            BoltEntity counter = BoltNetwork.Instantiate(BoltPrefabs.obj_counter);

            leftPlayer = BoltNetwork.Instantiate(BoltPrefabs.obj_player_left);
            ball.GetComponent<scr_ball_game>().init = this;
            leftPlayer.TakeControl();
        }
        else
        {
            GameObject.Find("timer").GetComponent<scr_timer>().timeGoes = true;
        }
    }

    /// <summary>
    /// Метод, выполняемый при подключении вторго игрока к комнате
    /// </summary>
    /// <param name="connection">The connection.</param>
    public override void SceneLoadRemoteDone(BoltConnection connection)
    {
        if (BoltNetwork.isServer)
        {
            rightplayer = BoltNetwork.Instantiate(BoltPrefabs.obj_player_right);
            rightplayer.AssignControl(connection);
            ball.LaunchBall();

            StartGame startGame = StartGame.Create(Bolt.GlobalTargets.AllClients);
            startGame.Send();
        }
    }

}
