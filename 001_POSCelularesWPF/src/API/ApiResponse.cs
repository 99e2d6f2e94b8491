namespace POSCelulares_WPF.API
{
    /// <summary>
    /// Body of the v2 routes: the payload travels in Data, and IsSuccess/Message tell whether the
    /// server accepted the request.
    /// </summary>
    public class ApiResponse<T>
    {
        public T Data { get; set; }
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
    }
}
