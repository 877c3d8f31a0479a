/*
 * Enumerates task states, from Init and Running to Done, Cancelled or Error.
 */
namespace CielaSpike
{
    public enum TaskState
    {
        Init = 0,
        Running = 1,
        Done = 2,
        Cancelled = 3,
        Error = 4,
    }
}
