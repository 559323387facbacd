// Code Bolt would generate for this game from its Bolt assets (states/events/commands/prefabs).

using UnityEngine;

public interface IBallState : Bolt.IState
{
    Bolt.NetworkTransform transform { get; }
    Vector3 Scale { get; set; }
    float Timer { get; set; }
    int TimesCount { get; set; }
    BoltEntity lastKickPlayer { get; set; }
    bool kinematic { get; set; }
}

/// <summary>
/// The base gets the state name and then one default per slot. The name "IBallState" is the key
/// under which BoltFactory creates this class.
/// </summary>
class BallState : Bolt.NetworkState, IBallState
{
    internal BallState() : base("IBallState", new Bolt.NetworkTransform(), Vector3.zero, 0f, 0, (BoltEntity)null, false) { }
    /// <summary>
    /// Has no setter: slot 0 holds the NetworkTransform made in the constructor, and callers cannot
    /// replace it through this property.
    /// </summary>
    public Bolt.NetworkTransform transform => Get<Bolt.NetworkTransform>(0);
    public Vector3 Scale { get => Get<Vector3>(1); set => Set(1, value); }
    public float Timer { get => Get<float>(2); set => Set(2, value); }
    public int TimesCount { get => Get<int>(3); set => Set(3, value); }
    public BoltEntity lastKickPlayer { get => Get<BoltEntity>(4); set => Set(4, value); }
    public bool kinematic { get => Get<bool>(5); set => Set(5, value); }
}

public interface IPlayersState : Bolt.IState
{
    Bolt.NetworkTransform transform { get; }
    Bolt.NetworkTransform footRotate { get; }
    bool isLeft { get; set; }
    string nick { get; set; }
    string wearedItems { get; set; }
    string wearedBonuses { get; set; }
    Color color { get; set; }
    bool freeze { get; set; }
    bool moveReverse { get; set; }
    Vector3 scale { get; set; }
    float speed { get; set; }
    float kickForce { get; set; }
    float jumpSpeed { get; set; }
    bool canKick { get; set; }
    bool injured { get; set; }
}

class PlayersState : Bolt.NetworkState, IPlayersState
{
    /// <summary>
    /// Fifteen defaults for slots 0 to 14. Both NetworkTransforms come first, at 0 and 1, and the
    /// order must stay in step with the indexes in the properties below.
    /// </summary>
    internal PlayersState() : base("IPlayersState", new Bolt.NetworkTransform(), new Bolt.NetworkTransform(), false, "", "", "", default(Color), false, false, Vector3.zero, 0f, 0f, 0f, false, false) { }
    public Bolt.NetworkTransform transform => Get<Bolt.NetworkTransform>(0);
    public Bolt.NetworkTransform footRotate => Get<Bolt.NetworkTransform>(1);
    public bool isLeft { get => Get<bool>(2); set => Set(2, value); }
    public string nick { get => Get<string>(3); set => Set(3, value); }
    public string wearedItems { get => Get<string>(4); set => Set(4, value); }
    public string wearedBonuses { get => Get<string>(5); set => Set(5, value); }
    /// <summary>
    /// default(Color) has every channel at 0, so the color starts fully transparent black.
    /// </summary>
    public Color color { get => Get<Color>(6); set => Set(6, value); }
    public bool freeze { get => Get<bool>(7); set => Set(7, value); }
    public bool moveReverse { get => Get<bool>(8); set => Set(8, value); }
    /// <summary>
    /// The lowercase scale here is separate from IBallState.Scale; each state keeps its own slots.
    /// </summary>
    public Vector3 scale { get => Get<Vector3>(9); set => Set(9, value); }
    public float speed { get => Get<float>(10); set => Set(10, value); }
    public float kickForce { get => Get<float>(11); set => Set(11, value); }
    public float jumpSpeed { get => Get<float>(12); set => Set(12, value); }
    public bool canKick { get => Get<bool>(13); set => Set(13, value); }
    public bool injured { get => Get<bool>(14); set => Set(14, value); }
}

public interface IBonusState : Bolt.IState
{
    int id { get; set; }
}

class BonusState : Bolt.NetworkState, IBonusState
{
    /// <summary>
    /// Has a single int slot, id, which starts at 0.
    /// </summary>
    internal BonusState() : base("IBonusState", 0) { }
    public int id { get => Get<int>(0); set => Set(0, value); }
}

public interface IBombState : Bolt.IState
{
    Bolt.NetworkTransform transform { get; }
}

class BombState : Bolt.NetworkState, IBombState
{
    /// <summary>
    /// Has one read-only NetworkTransform slot and nothing else.
    /// </summary>
    internal BombState() : base("IBombState", new Bolt.NetworkTransform()) { }
    public Bolt.NetworkTransform transform => Get<Bolt.NetworkTransform>(0);
}

public interface ICounterState : Bolt.IState { }

class CounterState : Bolt.NetworkState, ICounterState
{
    /// <summary>
    /// Has no slots; the state consists only of its name.
    /// </summary>
    internal CounterState() : base("ICounterState") { }
}

public interface IFootballPlayerSyncerState : Bolt.IState
{
    Quaternion footRotate { get; set; }
}

class FootballPlayerSyncerState : Bolt.NetworkState, IFootballPlayerSyncerState
{
    /// <summary>
    /// Starts at Quaternion.identity, the no-rotation value, rather than default(Quaternion), whose
    /// four components are all zero.
    /// </summary>
    internal FootballPlayerSyncerState() : base("IFootballPlayerSyncerState", Quaternion.identity) { }
    public Quaternion footRotate { get => Get<Quaternion>(0); set => Set(0, value); }
}
