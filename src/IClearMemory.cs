/// <summary>
/// Declares one parameterless void clearMemory method for implementing classes.
/// </summary>
public interface IClearMemory
{
    void clearMemory();
}
