namespace POSCelulares_WPF.Internal
{
    /// <summary>
    /// A setting's value with where it is kept: local values go to the SQLite store, the others
    /// back to the online account.
    /// </summary>
    public class ConfigValue<T>
    {
        public ConfigValue(T value, bool isLocal)
        {
            Value = value;
            IsLocal = isLocal;
        }

        public T Value { get; set; }

        public bool IsLocal { get; }
    }
}
