/*
 * Contract for objects whose locked state can be both read and changed.
 */
namespace POSCelulares_WPF.Interfaces
{
    public interface ILockable
    {
        bool IsLocked { get; set; }
    }
}
