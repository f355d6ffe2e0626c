/// <summary>
/// The tutorial hints, in the order of the children of a player's tutorial sprites: move, grab,
/// dodge, aim and throw.
/// </summary>
public enum ETutSprites
{
    LeftStick,
    RightBumper,
    LeftBumper,
    RightStick,
    RightTrigger
}
