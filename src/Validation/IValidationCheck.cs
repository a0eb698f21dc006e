namespace Zalmelin.Security.SecurityHealthCheck.Validation;

/// <summary>
/// A check made before a run starts.
/// </summary>
public interface IValidationCheck
{
    /// <summary>
    /// An empty string when the check passes; otherwise the reason it failed.
    /// </summary>
    Task<string> IsValid();
}
