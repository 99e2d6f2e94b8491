using System;

namespace POSCelulares_WPF.API
{
    public class ApiException : Exception
    {
        public ApiException(string message) : base(message)
        { }
    }
}
