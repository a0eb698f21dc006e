/*
 * Marks a test class with its GUID; Guid.Parse throws on malformed text.
 */
namespace Zalmelin.Security.SecurityHealthCheck.Tests.Base;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
internal class TestIDAttribute : Attribute
{
    public Guid TestGuid { get; }

    public TestIDAttribute(string guid)
    {
        TestGuid = Guid.Parse(guid);
    }
}
