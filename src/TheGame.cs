/// <summary>
/// Holds the state of the round that the mode scripts and the ball share.
/// </summary>
public class TheGame
{
    private static TheGame instance;

    public static TheGame Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new TheGame();
            }
            return instance;
        }
    }

    public GameState CurrentState { get; set; }
}
