/// <summary>
/// Declares a single OnAwake callback that implementing types provide.
/// </summary>
public interface IAwake
{
    void OnAwake();
}
