namespace PredictionModels
{
    /// <summary>
    /// The player's own place on a prediction leaderboard.
    /// </summary>
    public class MyPosition
    {
    }
}
