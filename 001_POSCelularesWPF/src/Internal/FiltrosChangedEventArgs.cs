using System;

namespace POSCelulares_WPF.Internal
{
    public class FiltrosChangedEventArgs<T> : EventArgs
    {
        public FiltrosChangedEventArgs(FilterEngineAction actionPerformed, string key)
        {
            ActionPerformed = actionPerformed;
            Key = key;
        }

        public FilterEngineAction ActionPerformed { get; }

        public string Key { get; }
    }
}
