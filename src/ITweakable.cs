/// <summary>
/// Register first so the game manager delivers UpdateTweakables calls.
/// </summary>
public interface ITweakable
{
    //register so then game manager automatically calls UpdateTweakables()
    void RegisterForTweakablesUpdate();

    //invoked on start up and then whenever tweakable parameter changes, gets triggered by game manager
    void UpdateTweakables();
}
