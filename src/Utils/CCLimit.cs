namespace Zalmelin.Security.SecurityHealthCheck.Utils;

/// <summary>
/// Licensed item counts of the server that the tests ask about.
/// </summary>
public enum CCLimit
{
    SchlageDoors,
    SagemFingerprintReaders,
}
