// Code Bolt would generate for this game from its Bolt assets (states/events/commands/prefabs).

using UnityEngine;

/// <summary>
/// Has no payload; the event's type alone is the message.
/// </summary>
public class GameReadyEvent : Bolt.Event
{
    internal GameReadyEvent() : base() { }
    /// <summary>
    /// With no argument, the event targets Everyone.
    /// </summary>
    public static GameReadyEvent Create(Bolt.GlobalTargets targets = Bolt.GlobalTargets.Everyone) { return Init(new GameReadyEvent(), targets); }
    /// <summary>
    /// Addresses the event to the given connection instead of a GlobalTargets group.
    /// </summary>
    public static GameReadyEvent Create(BoltConnection connection) { return Init(new GameReadyEvent(), connection); }
    /// <summary>
    /// When the listener is not a GlobalEventListener, `as` gives null and `?.` skips the call, so
    /// no other listener type gets the event. The overload is chosen by the static type of this,
    /// which is OnEvent(GameReadyEvent).
    /// </summary>
    protected override void Dispatch(Bolt.GlobalEventListenerBase listener) { (listener as Bolt.GlobalEventListener)?.OnEvent(this); }
}

public class PlayerReadyEvent : Bolt.Event
{
    /// <summary>
    /// Has one string slot, token, at index 0, which starts empty.
    /// </summary>
    internal PlayerReadyEvent() : base("") { }
    public string token { get => Get<string>(0); set => Set(0, value); }
    public static PlayerReadyEvent Create(Bolt.GlobalTargets targets = Bolt.GlobalTargets.Everyone) { return Init(new PlayerReadyEvent(), targets); }
    public static PlayerReadyEvent Create(BoltConnection connection) { return Init(new PlayerReadyEvent(), connection); }
    protected override void Dispatch(Bolt.GlobalEventListenerBase listener) { (listener as Bolt.GlobalEventListener)?.OnEvent(this); }
}

public class StartGame : Bolt.Event
{
    internal StartGame() : base() { }
    public static StartGame Create(Bolt.GlobalTargets targets = Bolt.GlobalTargets.Everyone) { return Init(new StartGame(), targets); }
    public static StartGame Create(BoltConnection connection) { return Init(new StartGame(), connection); }
    protected override void Dispatch(Bolt.GlobalEventListenerBase listener) { (listener as Bolt.GlobalEventListener)?.OnEvent(this); }
}

public class StartTime : Bolt.Event
{
    internal StartTime() : base() { }
    public static StartTime Create(Bolt.GlobalTargets targets = Bolt.GlobalTargets.Everyone) { return Init(new StartTime(), targets); }
    public static StartTime Create(BoltConnection connection) { return Init(new StartTime(), connection); }
    protected override void Dispatch(Bolt.GlobalEventListenerBase listener) { (listener as Bolt.GlobalEventListener)?.OnEvent(this); }
}

public class SetNameEvent : Bolt.Event
{
    /// <summary>
    /// The base arguments give each slot its default and type in index order: Ball (0), Player1Name
    /// (1) and Player2Name (2).
    /// </summary>
    internal SetNameEvent() : base((BoltEntity)null, "", "") { }
    public BoltEntity Ball { get => Get<BoltEntity>(0); set => Set(0, value); }
    public string Player1Name { get => Get<string>(1); set => Set(1, value); }
    public string Player2Name { get => Get<string>(2); set => Set(2, value); }
    public static SetNameEvent Create(Bolt.GlobalTargets targets = Bolt.GlobalTargets.Everyone) { return Init(new SetNameEvent(), targets); }
    public static SetNameEvent Create(BoltConnection connection) { return Init(new SetNameEvent(), connection); }
    protected override void Dispatch(Bolt.GlobalEventListenerBase listener) { (listener as Bolt.GlobalEventListener)?.OnEvent(this); }
}

public class KickEvent : Bolt.Event
{
    /// <summary>
    /// The single Vector3 slot, direction, starts at Vector3.zero.
    /// </summary>
    internal KickEvent() : base(Vector3.zero) { }
    public Vector3 direction { get => Get<Vector3>(0); set => Set(0, value); }
    public static KickEvent Create(Bolt.GlobalTargets targets = Bolt.GlobalTargets.Everyone) { return Init(new KickEvent(), targets); }
    public static KickEvent Create(BoltConnection connection) { return Init(new KickEvent(), connection); }
    protected override void Dispatch(Bolt.GlobalEventListenerBase listener) { (listener as Bolt.GlobalEventListener)?.OnEvent(this); }
}

public class PlayAnimation : Bolt.Event
{
    /// <summary>
    /// The cast gives the null default the BoltEntity type for slot 0, player.
    /// </summary>
    internal PlayAnimation() : base((BoltEntity)null) { }
    public BoltEntity player { get => Get<BoltEntity>(0); set => Set(0, value); }
    public static PlayAnimation Create(Bolt.GlobalTargets targets = Bolt.GlobalTargets.Everyone) { return Init(new PlayAnimation(), targets); }
    public static PlayAnimation Create(BoltConnection connection) { return Init(new PlayAnimation(), connection); }
    protected override void Dispatch(Bolt.GlobalEventListenerBase listener) { (listener as Bolt.GlobalEventListener)?.OnEvent(this); }
}

public class GoalEvent : Bolt.Event
{
    /// <summary>
    /// The slots are leftGoals (0), rightGoals (1) and isLeft (2). Each Get and Set index must
    /// match the position of its default here.
    /// </summary>
    internal GoalEvent() : base(0, 0, false) { }
    public int leftGoals { get => Get<int>(0); set => Set(0, value); }
    public int rightGoals { get => Get<int>(1); set => Set(1, value); }
    public bool isLeft { get => Get<bool>(2); set => Set(2, value); }
    public static GoalEvent Create(Bolt.GlobalTargets targets = Bolt.GlobalTargets.Everyone) { return Init(new GoalEvent(), targets); }
    public static GoalEvent Create(BoltConnection connection) { return Init(new GoalEvent(), connection); }
    protected override void Dispatch(Bolt.GlobalEventListenerBase listener) { (listener as Bolt.GlobalEventListener)?.OnEvent(this); }
}

public class PlaySound : Bolt.Event
{
    /// <summary>
    /// The single string slot, SoundName, starts empty.
    /// </summary>
    internal PlaySound() : base("") { }
    public string SoundName { get => Get<string>(0); set => Set(0, value); }
    public static PlaySound Create(Bolt.GlobalTargets targets = Bolt.GlobalTargets.Everyone) { return Init(new PlaySound(), targets); }
    public static PlaySound Create(BoltConnection connection) { return Init(new PlaySound(), connection); }
    protected override void Dispatch(Bolt.GlobalEventListenerBase listener) { (listener as Bolt.GlobalEventListener)?.OnEvent(this); }
}

public class ResetPositionsEvent : Bolt.Event
{
    internal ResetPositionsEvent() : base() { }
    public static ResetPositionsEvent Create(Bolt.GlobalTargets targets = Bolt.GlobalTargets.Everyone) { return Init(new ResetPositionsEvent(), targets); }
    public static ResetPositionsEvent Create(BoltConnection connection) { return Init(new ResetPositionsEvent(), connection); }
    protected override void Dispatch(Bolt.GlobalEventListenerBase listener) { (listener as Bolt.GlobalEventListener)?.OnEvent(this); }
}

public class NextTimeEvent : Bolt.Event
{
    internal NextTimeEvent() : base() { }
    public static NextTimeEvent Create(Bolt.GlobalTargets targets = Bolt.GlobalTargets.Everyone) { return Init(new NextTimeEvent(), targets); }
    public static NextTimeEvent Create(BoltConnection connection) { return Init(new NextTimeEvent(), connection); }
    protected override void Dispatch(Bolt.GlobalEventListenerBase listener) { (listener as Bolt.GlobalEventListener)?.OnEvent(this); }
}

public class EndGameEvent : Bolt.Event
{
    /// <summary>
    /// Has four slots of three types: goals and gold as int, exp as float and results as string.
    /// The Get&lt;T&gt; type for each index matches the type of the default at that position.
    /// </summary>
    internal EndGameEvent() : base(0, 0, 0f, "") { }
    public int goals { get => Get<int>(0); set => Set(0, value); }
    public int gold { get => Get<int>(1); set => Set(1, value); }
    public float exp { get => Get<float>(2); set => Set(2, value); }
    public string results { get => Get<string>(3); set => Set(3, value); }
    public static EndGameEvent Create(Bolt.GlobalTargets targets = Bolt.GlobalTargets.Everyone) { return Init(new EndGameEvent(), targets); }
    public static EndGameEvent Create(BoltConnection connection) { return Init(new EndGameEvent(), connection); }
    protected override void Dispatch(Bolt.GlobalEventListenerBase listener) { (listener as Bolt.GlobalEventListener)?.OnEvent(this); }
}

public class RemoveRoomEvent : Bolt.Event
{
    internal RemoveRoomEvent() : base() { }
    public static RemoveRoomEvent Create(Bolt.GlobalTargets targets = Bolt.GlobalTargets.Everyone) { return Init(new RemoveRoomEvent(), targets); }
    public static RemoveRoomEvent Create(BoltConnection connection) { return Init(new RemoveRoomEvent(), connection); }
    protected override void Dispatch(Bolt.GlobalEventListenerBase listener) { (listener as Bolt.GlobalEventListener)?.OnEvent(this); }
}

public class ErrorEvent : Bolt.Event
{
    /// <summary>
    /// The single string slot, ErrorMessage, starts empty.
    /// </summary>
    internal ErrorEvent() : base("") { }
    public string ErrorMessage { get => Get<string>(0); set => Set(0, value); }
    public static ErrorEvent Create(Bolt.GlobalTargets targets = Bolt.GlobalTargets.Everyone) { return Init(new ErrorEvent(), targets); }
    public static ErrorEvent Create(BoltConnection connection) { return Init(new ErrorEvent(), connection); }
    protected override void Dispatch(Bolt.GlobalEventListenerBase listener) { (listener as Bolt.GlobalEventListener)?.OnEvent(this); }
}

public class BonusTapEvent : Bolt.Event
{
    /// <summary>
    /// The slots are BonusType (0), BonusId (1) and isLegendary (2), starting at 0, 0 and false.
    /// </summary>
    internal BonusTapEvent() : base(0, 0, false) { }
    public int BonusType { get => Get<int>(0); set => Set(0, value); }
    public int BonusId { get => Get<int>(1); set => Set(1, value); }
    public bool isLegendary { get => Get<bool>(2); set => Set(2, value); }
    public static BonusTapEvent Create(Bolt.GlobalTargets targets = Bolt.GlobalTargets.Everyone) { return Init(new BonusTapEvent(), targets); }
    public static BonusTapEvent Create(BoltConnection connection) { return Init(new BonusTapEvent(), connection); }
    protected override void Dispatch(Bolt.GlobalEventListenerBase listener) { (listener as Bolt.GlobalEventListener)?.OnEvent(this); }
}

public class ActivateBonusEvent : Bolt.Event
{
    /// <summary>
    /// Slot 0 is a BoltEntity, targetPlayer, which starts null. Slot 1 is BonusId, which starts at
    /// 0.
    /// </summary>
    internal ActivateBonusEvent() : base((BoltEntity)null, 0) { }
    public BoltEntity targetPlayer { get => Get<BoltEntity>(0); set => Set(0, value); }
    public int BonusId { get => Get<int>(1); set => Set(1, value); }
    public static ActivateBonusEvent Create(Bolt.GlobalTargets targets = Bolt.GlobalTargets.Everyone) { return Init(new ActivateBonusEvent(), targets); }
    public static ActivateBonusEvent Create(BoltConnection connection) { return Init(new ActivateBonusEvent(), connection); }
    protected override void Dispatch(Bolt.GlobalEventListenerBase listener) { (listener as Bolt.GlobalEventListener)?.OnEvent(this); }
}

public class CreateSyncerEvent : Bolt.Event
{
    /// <summary>
    /// Carries a Bolt.NetworkId rather than a BoltEntity, and it starts at its default value.
    /// </summary>
    internal CreateSyncerEvent() : base(default(Bolt.NetworkId)) { }
    public Bolt.NetworkId PlayerEntity { get => Get<Bolt.NetworkId>(0); set => Set(0, value); }
    public static CreateSyncerEvent Create(Bolt.GlobalTargets targets = Bolt.GlobalTargets.Everyone) { return Init(new CreateSyncerEvent(), targets); }
    public static CreateSyncerEvent Create(BoltConnection connection) { return Init(new CreateSyncerEvent(), connection); }
    protected override void Dispatch(Bolt.GlobalEventListenerBase listener) { (listener as Bolt.GlobalEventListener)?.OnEvent(this); }
}
