/// <summary>
/// The states of a round, in order: the ready check, the countdown, the timed game and the end.
/// </summary>
public enum EStates
{
    PreGameState,
    GameCountdownState,
    GameState,
    EndState
}
