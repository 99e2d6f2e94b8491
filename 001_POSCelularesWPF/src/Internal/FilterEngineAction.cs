/*
 * Lists three filter-engine operations: Add, AddOrUpdate and Remove.
 */
namespace POSCelulares_WPF.Internal
{
    public enum FilterEngineAction
    {
        Add,
        AddOrUpdate,
        Remove
    }
}
