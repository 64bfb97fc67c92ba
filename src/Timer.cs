/// <summary>
/// Abstract type with no members, declared on its own.
/// </summary>
public abstract class Timer
{
}
