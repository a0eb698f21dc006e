namespace Zalmelin.Security.SecurityHealthCheck.Results
{
    /// <summary>
    /// An object that writes itself as JSON text.
    /// </summary>
    public interface IJsonSerializable
    {
        string ToJson(bool formatting = true);
    }
}
