namespace Zalmelin.Security.SecurityHealthCheck
{
    /// <summary>
    /// Options read from the command line: /test GUID runs one test, /automation marks a run by
    /// the test automation, /cloudurl URL names the report service to upload to.
    /// </summary>
    public class RuntimeOptions
    {
        /// <summary>
        /// Guid.Empty runs the whole set.
        /// </summary>
        public Guid SingleTestToRun { get; private set; } = Guid.Empty;

        public bool InAutomation { get; private set; }

        /// <summary>
        /// Null keeps the default address.
        /// </summary>
        public string CloudUrl { get; private set; }

        /// <summary>
        /// Option names ignore case; an unknown word, or an option without its value, is skipped.
        /// </summary>
        public static RuntimeOptions Parse(string[] args)
        {
            var options = new RuntimeOptions();
            for (var i = 0; i < args.Length; i++)
            {
                var hasValue = i + 1 < args.Length;
                switch (args[i].ToLowerInvariant())
                {
                    case "/test" when hasValue && Guid.TryParse(args[i + 1], out var testId):
                        options.SingleTestToRun = testId;
                        i++;
                        break;
                    case "/automation":
                        options.InAutomation = true;
                        break;
                    case "/cloudurl" when hasValue:
                        options.CloudUrl = args[++i];
                        break;
                }
            }

            return options;
        }
    }
}
