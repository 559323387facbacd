// Code Bolt would generate for this game from its Bolt assets (states/events/commands/prefabs).

using System.Runtime.CompilerServices;

/// <summary>
/// Each prefab gets its own numeric PrefabId, from 1 to 7, so no two prefabs here share an id.
/// </summary>
public static class BoltPrefabs
{
    public static readonly Bolt.PrefabId obj_player_left = new Bolt.PrefabId(1);
    public static readonly Bolt.PrefabId obj_player_right = new Bolt.PrefabId(2);
    public static readonly Bolt.PrefabId obj_ball_game = new Bolt.PrefabId(3);
    public static readonly Bolt.PrefabId obj_gate_left = new Bolt.PrefabId(4);
    public static readonly Bolt.PrefabId obj_gate_right = new Bolt.PrefabId(5);
    public static readonly Bolt.PrefabId obj_counter = new Bolt.PrefabId(6);
    public static readonly Bolt.PrefabId FootballPlayerSyncer = new Bolt.PrefabId(7);
}

namespace Bolt
{
    /// <summary>
    /// Holds one empty virtual OnEvent per global event type. A subclass overrides only the events
    /// it handles, and the rest do nothing. Each event's Dispatch casts the listener to this class
    /// and calls the overload for its own type, so adding an event means adding an overload here
    /// too.
    /// </summary>
    public class GlobalEventListener : GlobalEventListenerBase
    {
        public virtual void OnEvent(GameReadyEvent evnt) { }
        public virtual void OnEvent(PlayerReadyEvent evnt) { }
        public virtual void OnEvent(StartGame evnt) { }
        public virtual void OnEvent(StartTime evnt) { }
        public virtual void OnEvent(SetNameEvent evnt) { }
        public virtual void OnEvent(KickEvent evnt) { }
        public virtual void OnEvent(PlayAnimation evnt) { }
        public virtual void OnEvent(GoalEvent evnt) { }
        public virtual void OnEvent(PlaySound evnt) { }
        public virtual void OnEvent(ResetPositionsEvent evnt) { }
        public virtual void OnEvent(NextTimeEvent evnt) { }
        public virtual void OnEvent(EndGameEvent evnt) { }
        public virtual void OnEvent(RemoveRoomEvent evnt) { }
        public virtual void OnEvent(ErrorEvent evnt) { }
        public virtual void OnEvent(BonusTapEvent evnt) { }
        public virtual void OnEvent(ActivateBonusEvent evnt) { }
        public virtual void OnEvent(CreateSyncerEvent evnt) { }
    }

    // Bolt would add one OnEvent overload per entity event here; this game has none.
    public class EntityEventListener<TState> : EntityEventListenerBase<TState> { }
}

// Lets the stand-in create states, events and commands by the name they travel under.
static class BoltFactory
{
#pragma warning disable CA2255 // generated registration runs when the game assembly loads
    /// <summary>
    /// ModuleInitializer makes the runtime call Register when the module is first loaded, before
    /// any other code in it runs. Factory.Create is therefore set before anything asks it for a
    /// state, event or command.
    /// </summary>
    [ModuleInitializer]
    internal static void Register()
    {
        // Each key is the name the object travels under. For states that is the interface name,
        // such as "IBallState", which is the same string each state class passes to its base
        // constructor. Events and commands use their class names. A name with no match yields
        // null, so renaming a class or state means changing its key here as well.
        Bolt.Factory.Create = name => name switch
        {
            "IBallState" => new BallState(),
            "IPlayersState" => new PlayersState(),
            "IBonusState" => new BonusState(),
            "IBombState" => new BombState(),
            "ICounterState" => new CounterState(),
            "IFootballPlayerSyncerState" => new FootballPlayerSyncerState(),
            "GameReadyEvent" => new GameReadyEvent(),
            "PlayerReadyEvent" => new PlayerReadyEvent(),
            "StartGame" => new StartGame(),
            "StartTime" => new StartTime(),
            "SetNameEvent" => new SetNameEvent(),
            "KickEvent" => new KickEvent(),
            "PlayAnimation" => new PlayAnimation(),
            "GoalEvent" => new GoalEvent(),
            "PlaySound" => new PlaySound(),
            "ResetPositionsEvent" => new ResetPositionsEvent(),
            "NextTimeEvent" => new NextTimeEvent(),
            "EndGameEvent" => new EndGameEvent(),
            "RemoveRoomEvent" => new RemoveRoomEvent(),
            "ErrorEvent" => new ErrorEvent(),
            "BonusTapEvent" => new BonusTapEvent(),
            "ActivateBonusEvent" => new ActivateBonusEvent(),
            "CreateSyncerEvent" => new CreateSyncerEvent(),
            "PlayerCommands" => new PlayerCommands(),
            "Ball" => new Ball(),
            "JumpCommand" => new JumpCommand(),
            "SidesweepCommand" => new SidesweepCommand(),
            "HitupCommand" => new HitupCommand(),
            _ => null
        };
    }
}
