// Code Bolt would generate for this game from its Bolt assets (states/events/commands/prefabs).

using UnityEngine;

public interface IPlayerCommandsInput : Bolt.INetworkCommandData
{
    bool Kick { get; set; }
    bool Jump { get; set; }
    bool Left { get; set; }
    bool Right { get; set; }
}

public interface IPlayerCommandsResult
{
    Vector3 Position { get; set; }
}

/// <summary>
/// The base receives the result data and then one default per input slot. The four false values
/// belong, in order, to Kick, Jump, Left and Right, which are slots 0 to 3 below.
/// </summary>
public class PlayerCommands : Bolt.Command, IPlayerCommandsInput
{
    /// <summary>
    /// Holds the command's result with a single slot, Position, at index 0, which starts at
    /// Vector3.zero.
    /// </summary>
    class Results : Bolt.NetworkData, IPlayerCommandsResult
    {
        internal Results() : base(Vector3.zero) { }
        public Vector3 Position { get => Get<Vector3>(0); set => Set(0, value); }
    }

    internal PlayerCommands() : base(new Results(), false, false, false, false) { }
    public bool Kick { get => Get<bool>(0); set => Set(0, value); }
    public bool Jump { get => Get<bool>(1); set => Set(1, value); }
    public bool Left { get => Get<bool>(2); set => Set(2, value); }
    public bool Right { get => Get<bool>(3); set => Set(3, value); }
    public IPlayerCommandsInput Input => this;
    /// <summary>
    /// Casts ResultData back to the interface. This works only because the constructor passed a
    /// Results object.
    /// </summary>
    public IPlayerCommandsResult Result => (IPlayerCommandsResult)ResultData;
    /// <summary>
    /// Returns only the input interface, so callers set Kick, Jump, Left and Right but do not reach
    /// Result through this reference.
    /// </summary>
    public static IPlayerCommandsInput Create() { return new PlayerCommands(); }
}

public interface IBallInput : Bolt.INetworkCommandData
{
    float HInput { get; set; }
}

public class Ball : Bolt.Command, IBallInput
{
    /// <summary>
    /// Passes null as the result data, so Ball has no result, plus one float slot, HInput, that
    /// starts at 0.
    /// </summary>
    internal Ball() : base(null, 0f) { }
    public float HInput { get => Get<float>(0); set => Set(0, value); }
    public IBallInput Input => this;
    public static IBallInput Create() { return new Ball(); }
}

public interface IJumpCommandInput : Bolt.INetworkCommandData { }

public class JumpCommand : Bolt.Command, IJumpCommandInput
{
    /// <summary>
    /// Passes only null as the result data and declares no input slots, so the command carries
    /// nothing beyond its type.
    /// </summary>
    internal JumpCommand() : base(null) { }
    public IJumpCommandInput Input => this;
    public static IJumpCommandInput Create() { return new JumpCommand(); }
}

public interface ISidesweepCommandInput : Bolt.INetworkCommandData { }

public class SidesweepCommand : Bolt.Command, ISidesweepCommandInput
{
    internal SidesweepCommand() : base(null) { }
    public ISidesweepCommandInput Input => this;
    public static ISidesweepCommandInput Create() { return new SidesweepCommand(); }
}

public interface IHitupCommandInput : Bolt.INetworkCommandData { }

public class HitupCommand : Bolt.Command, IHitupCommandInput
{
    internal HitupCommand() : base(null) { }
    public IHitupCommandInput Input => this;
    public static IHitupCommandInput Create() { return new HitupCommand(); }
}
