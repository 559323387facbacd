// The project's own class: the on-screen controls' state (jump, kick, kick-up,
// block-jump, move -1/0/1). The Game scene's buttons set it; the player controllers read it.
public static class ButtonsInput
{
    /// <summary>
    /// Static fields, so the state outlives a scene change until something sets it again.
    /// </summary>
    static bool jump, kick, kickUp, blockJump;
    static int moveValue;

    // The jump button holds it while pressed; a jump is blocked from take-off until the player lands again.
    public static bool GetJumpBool() { return jump && !blockJump; }
    public static void SetJumpBool(bool value) { jump = value; }
    public static void SetBlockJump(bool value) { blockJump = value; }

    // A kick press waits for the reader; read with canKick false (ball out of reach) it is dropped.
    public static bool GetKickBool(bool canKick = true) { if (!canKick) kick = false; return kick; }
    /// <summary>
    /// A true read never clears it, so a press stays pending until it is set false or read with
    /// canKick false.
    /// </summary>
    public static void SetKickBool(bool value) { kick = value; }
    /// <summary>
    /// Follows the same pending and drop rule as the kick.
    /// </summary>
    public static bool GetKickUpBool(bool canKick = true) { if (!canKick) kickUp = false; return kickUp; }
    public static void SetKickUpBool(bool value) { kickUp = value; }

    // The left/right buttons set -1 / 1 while pressed and 0 when released.
    public static int GetMoveValue() { return moveValue; }
    public static void SetMoveValue(int value) { moveValue = value; }
}
