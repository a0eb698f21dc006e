using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace Zalmelin.Security.SecurityHealthCheck.Results
{
	/// <summary>
	/// Represents the <see cref="ITest"/> implementations results in serialized format.
	/// </summary>
	public sealed class TestResult : IJsonSerializable, IComparable<TestResult>, IEquatable<TestResult>
    {
        /// <summary>
        /// Static and shared by all results. Every serialization adds or overwrites the name for an
        /// ID, and entries are never removed.
        /// </summary>
        static readonly Dictionary<Guid, string> s_guidDic = new Dictionary<Guid, string>();

        /// <summary>
        /// Placeholder holding ID, Name and the other forwarded values until a real TestInfo is
        /// assigned.
        /// </summary>
        [JsonIgnore]// Workaround for letting TestResult.Name be visible
        public TestInfo TestInfo { get; set; } = new TestInfo(default, string.Empty, string.Empty, Category.None, string.Empty, new List<Severity>());

		/// <summary>
		/// To store tests that have not been run
		/// </summary>
		[JsonIgnore]
		public bool WasRun { get; set; } = true;

        /// <summary>
        /// Gets or sets the result severity.
        /// </summary>
        public Severity Severity { get; set; } = Severity.None;

        /// <summary>
        /// Gets or sets the collection of test parameters and their associated values.
        /// </summary>
        /// <result>A collection of test parameters and test result values.</result>
        public IDictionary<string, object> Parameters { get; set; } = new Dictionary<string, object>();

		/// <summary>
		/// Gets or sets the time at which the test was completed.
		/// </summary>
		public DateTimeOffset CompletionTime { get; set; } = DateTimeOffset.Now;

		/// <summary>
		/// Gets or sets result remediation information.
		/// </summary>
		public ICollection<string> Recommendations { get; set; } = new List<string>();

		/// <summary>
		/// Gets or sets a collection of informational result properties.
		/// </summary>
		public IDictionary<string, object> Summary { get; set; } = new Dictionary<string, object>();

		/// <summary>
		/// Gets or sets a collection of detailed informational result properties.
		/// </summary>
		public IDictionary<string, object> Details { get; set; } = new Dictionary<string, object>();

        /// <summary>
        /// Initializes a new instance of the <see cref="TestResult"/> class.
        /// </summary>
        public TestResult(int flaggedItemCount, Severity severity, ICollection<string> recommendations, IDictionary<string, object> summary, IDictionary<string, object> details)
        {
            // Collections are stored as passed, not copied. A null argument replaces the empty
            // default.
            FlaggedItemCount = flaggedItemCount;
            Severity = severity;
            Recommendations = recommendations;
            Summary = summary;
            Details = details;
        }

        /// <summary>
        /// These write through to TestInfo, so results sharing one TestInfo also share these
        /// values.
        /// </summary>
        public Guid ID { get => TestInfo.ID; set => TestInfo.ID = value; }
        public string Name { get => TestInfo.Name; set => TestInfo.Name = value; }
        public string Description { get => TestInfo.Description; set => TestInfo.Description = value; }
        public Category Category { get => TestInfo.Category; set => TestInfo.Category = value; }
        public IReadOnlyList<Severity> PossibleSeverities { get => TestInfo.PossibleSeverities; set => TestInfo.PossibleSeverities = value; }
        public string PossibleProfiles { get => TestInfo.PossibleProfiles; set => TestInfo.PossibleProfiles = value; }
        public string TimeTaken { get; set; }

        /// <summary>
        /// Number of flagged items
        /// </summary>
        public int FlaggedItemCount { get; set; }

        /// <summary>
        /// To indicate whether to serialize the <see cref="Details"/> property
        /// </summary>
		[JsonIgnore]
        public bool FullSerializingMode { get; set; }

        #region DataTable Properties (Don't serialize)
        [JsonIgnore]
        public bool IsSelected { get; set; }

       
        #endregion

        #region Serializing Controls
		/// <summary>
		/// Creates a Guid to Name mapping in <see cref="s_guidDic"/>.
		/// </summary>
		/// <param name="context"></param>
		[OnSerializing]
        void OnSerializingMethod(StreamingContext context)
		{
            // Newtonsoft calls this before each serialization, so the map holds the name current
            // at the last write.
            s_guidDic[ID] = Name;
        }

		/// <summary>
		/// Results of the below method should always be used when serializing an object of this type
		/// </summary>
		/// <returns></returns>
		public string ToJson(bool formatting = true)
		{
			return JsonConvert.SerializeObject(this, formatting ? Formatting.Indented : Formatting.None);
		}

        #endregion

		/// <summary>
		/// Allows the collection of <see cref="TestResult"/>s to be sorted
		/// 1. by severity
		/// 2. by number of flagged items
		/// 3. alphabetically
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public int CompareTo(TestResult other)
		{
			// 1. Sort by severity
			if (Severity == other.Severity) // Severities are equal, but we still haven't checked number of flagged items
			{
				// 2. Sort by number of flagged items
				if (FlaggedItemCount == other.FlaggedItemCount) // Num Flags are also equal
				{
					// 3. Sort alphabetically
					return other.Name.CompareTo(Name);
				}
				else
				{
					// Fewer flagged items sorts first. The name step above compares other to this,
					// so names run reversed: "B" sorts before "A". That comparison is
					// culture-sensitive and throws on a null Name.
					return FlaggedItemCount.CompareTo(other.FlaggedItemCount);
				}
			}
			// Lower severity value sorts first. A null other throws.
			return Severity.CompareTo(other.Severity);
		}

        public bool Equals(TestResult other)
        {
            // For this sealed class without an operator overload, == compares references.
            if (other == null)
                return false;

            // Only ID is compared, matching GetHashCode.
            return ID.Equals(other.ID);
        }

        /// <summary>
        /// By ID, as Equals compares, so a set or dictionary finds an equal result.
        /// </summary>
        public override int GetHashCode() => ID.GetHashCode();

        /// <summary>
        /// An extra overload rather than an override. It returns the same value as GetHashCode on
        /// tr and throws on null.
        /// </summary>
        public int GetHashCode(TestResult tr)
        {
            return tr.ID.GetHashCode();
        }

        /// <summary>
        /// Newtonsoft's ShouldSerialize convention: Details is written only in full mode, which
        /// defaults to false.
        /// </summary>
        public bool ShouldSerializeDetails() { return FullSerializingMode; }
    }
}
