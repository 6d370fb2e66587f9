/// <summary>
/// Phases a round moves through, from waiting to start until game over.
/// </summary>
public enum GameState
{
    WaitForStart, Playing, Pause, WaitForContinue, GameOver
}
