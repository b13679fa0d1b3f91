public interface IResumeGame
{
    /// <summary>
    /// Reached through the game manager once RegisterResumeComponent has registered it.
    /// </summary>
    void ResumeGame();

    //register so then game manager automatically propagates resume game call
    void RegisterResumeComponent();
}
