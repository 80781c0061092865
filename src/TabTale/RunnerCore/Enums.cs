using System;

namespace TabTale.RunnerCore
{
    /// <summary>
    /// The runner's state flags; NONE is contained in every state.
    /// </summary>
    [Flags]
    public enum PlayerState
    {
        NONE = 0,
        IDLE = 1 << 0,
        ALIVE = 1 << 1,
        RUN = 1 << 2,
        JUMP = 1 << 3,
        FALL = 1 << 4,
        ROLL = 1 << 5,
        BOUNCE = 1 << 6,
        AIRWALK = 1 << 7,
        FLY = 1 << 8,
        DEAD = 1 << 9,
        INPUT_DISABLED = 1 << 10,
        INVULNERABLE = 1 << 11,
        TURNING_LEFT = 1 << 12,
        TURNING_RIGHT = 1 << 13
    }

    public enum PlayerCommands
    {
        NONE = 0,
        RUN,
        TURN_LEFT,
        TURN_RIGHT,
        JUMP,
        ROLL,
        KILL
    }

    /// <summary>
    /// A swipe's or a move's direction.
    /// </summary>
    public enum Direction
    {
        LEFT,
        RIGHT,
        UP,
        DOWN,
        FORWARD,
        BACKWARDS
    }

    /// <summary>
    /// The three lanes as bits, so a mask can hold several; (int)lane >> 1 is the lane's index.
    /// </summary>
    [Flags]
    public enum Lane
    {
        NONE = 0,
        LEFT = 1,
        MIDDLE = 2,
        RIGHT = 4
    }

    /// <summary>
    /// CONTROLLER rails belong to the track's lane controller; TEMPORARY ones ride on obstacles.
    /// </summary>
    public enum WaypointType
    {
        CONTROLLER,
        TEMPORARY
    }

    public enum ChaserState
    {
        IDLE,
        FOLLOW,
        CHASE,
        CATCH
    }
}
