namespace Zalmelin.Security.SecurityHealthCheck.Results
{
    /// <summary>
    /// Event arguments that carry one value.
    /// </summary>
    public class BasicEventArgs<T> : EventArgs
    {
        public BasicEventArgs(T data)
        {
            Data = data;
        }

        public T Data { get; }
    }
}
