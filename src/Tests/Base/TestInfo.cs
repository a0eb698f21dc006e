/*
 * Describes a test for display and JSON: fixed metadata plus a Progress string whose setter raises
 * PropertyChanged, so bound views can follow a running test.
 */
using System.ComponentModel;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Newtonsoft.Json;
using Severity = Zalmelin.Security.SecurityHealthCheck.Results.Severity;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.Base;

public class TestInfo : IJsonSerializable, INotifyPropertyChanged
{
    private string m_progress = "";

    public TestInfo(Guid id, string name, string description, Results.Category category, string possibleProfiles, IReadOnlyList<Severity> possibleSeverities)
    {
        ID = id;
        Name = name;
        Description = description;
        PossibleSeverities = possibleSeverities;
        PossibleProfiles = possibleProfiles;
        Category = category;
    }

    public Guid ID { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }

    public Results.Category Category { get; set; }

    public string PossibleProfiles { get; set; }

    public IReadOnlyList<Severity> PossibleSeverities { get; set; }

    /// <summary>
    /// Raises PropertyChanged on every set, even when the value is unchanged.
    /// </summary>
    public string Progress
    {
        get
        {
            return m_progress;
        }
        set
        {
            m_progress = value;
            OnPropertyChanged(nameof(Progress));
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;
    protected void OnPropertyChanged(string propertyName)
    {
        // Copying the delegate first means a handler removed on another thread between the null
        // check and the call cannot cause a null invocation.
        PropertyChangedEventHandler? handler = PropertyChanged;
        if (handler != null)
        {
            PropertyChangedEventArgs propertyChangedEventArgs = new PropertyChangedEventArgs(propertyName);
            handler(this, propertyChangedEventArgs);
        }
    }

    /// <summary>
    /// Json.NET writes every public property, Progress included; formatting chooses indented or
    /// single-line output.
    /// </summary>
    public string ToJson(bool formatting = true) => JsonConvert.SerializeObject(this, formatting ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None);

    /// <summary>
    /// Test.ToString returns this id, name and description line.
    /// </summary>
    public override string ToString()
    {
        return $"{ID} | {Name} | {Description}";
    }
}
