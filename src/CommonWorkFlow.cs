/// <summary>
/// Shared delegate types of the game's work flow.
/// </summary>
public class CommonWorkFlow
{
    public delegate void Callback();
}
