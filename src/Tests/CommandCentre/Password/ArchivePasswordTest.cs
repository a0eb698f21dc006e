/*
 * Flags archives that have an account name set but no usable password. DoTestAsync first gets a
 * decryption function from the PasswordTest base. It then runs one query over Archive joined to
 * FTItem and hands the reader to ProcessArchivePasswords, which decrypts each stored password and
 * keeps the archives whose password is null or decrypts to empty. The resulting list sets the
 * severity, recommendation, summary and details of the result.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using NLog;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Password
{
    /// <summary>
    /// A test that checks whether any Archive has a blank password
    /// </summary>
    [TestID("A9D792BE-B995-46A0-B576-DEC27FC28CC3")]
    internal class ArchivePasswordTest : PasswordTest
    {
        /// <summary>
        /// Used only to record a decryption failure before it is rethrown as a TestException.
        /// </summary>
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        public ArchivePasswordTest(ITestParams testParams)
            : base(testParams) { }

        protected override Category GetCategory() => Category.ServerSettings;

        protected override string GetDescription() =>
            "Checks for Archives that have an account name associated but a blank password. If any such Archives are found," +
            " the test is flagged with Critical Severity. From vEL7.70 this test can only be run if the site's Recovery Code is entered as it is needed for decryption.";

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities() => new List<Severity>
        {
            Severity.None,
            Severity.Critical
        };

        protected override async Task<TestResult> DoTestAsync()
        {
            var severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            // The function is fetched once, before the query runs, and every row uses it.
            // HasRecoveryCodeEncryption is passed to the base unchanged.
            var decryptArchivePasswordFunc = await GetDecryptionFunction(HasRecoveryCodeEncryption);
            // Only archives whose AccountName is not an empty string are read, so an archive with
            // no account is never flagged. Under SQL comparison rules a NULL AccountName is also
            // excluded. Rows come back ordered by item name, which fixes the order of the details
            // list.
            var archivesWithBlankPasswords = await DatabaseHelper.ExecuteQueryAndProcess(@"SELECT ft.ID, ft.Name, a.EncryptedAccountPassword
									FROM Archive a
									INNER JOIN FTItem ft on ft.ID = a.FTItemID
									WHERE a.AccountName != ''
									ORDER BY ft.Name", async archivePasswordDataReader =>
                {
                    return await ProcessArchivePasswords(archivePasswordDataReader, decryptArchivePasswordFunc);
                }, true);

            // A single blank archive is enough to make the result Critical. With none, the
            // severity stays None and the recommendations list stays empty.
            if (archivesWithBlankPasswords.Any())
            {
                severity = Severity.Critical;
                recommendations.Add("Ensure that any accounts used for archiving are password protected.");
            }

            // The same count is the result count and the summary value, for example 2 for two
            // blank archives.
            var resultCount = archivesWithBlankPasswords.Count;
            summary.Add("Number of Archives with a blank password", archivesWithBlankPasswords.Count);
            details.Add("Archives with a blank password", archivesWithBlankPasswords);

            return new TestResult(resultCount, severity, recommendations, summary, details);

        }

        /// <summary>
        /// Reads ID, Name and EncryptedAccountPassword by column position, so the SELECT must keep
        /// that column order. Returns an empty list when the reader has no rows.
        /// </summary>
        private async Task<IReadOnlyCollection<Archive>> ProcessArchivePasswords(
            SqlDataReader archivePasswordReader,
            Func<byte[], Task<string>> decryptArchivePasswordsFunc)
        {
            var blankPasswordArchives = new List<Archive>();
            if (archivePasswordReader.HasRows)
            {
                while (await archivePasswordReader.ReadAsync())
                {
                    var id = (int)archivePasswordReader[0];
                    var name = (string)archivePasswordReader[1];
                    // A database NULL counts as a blank password, and the decryption function is
                    // not called for it.
                    if (archivePasswordReader[2] == DBNull.Value)
                    {
                        blankPasswordArchives.Add(new Archive(id, name));
                    }
                    else
                    {
                        var encryptedPassword = (byte[])archivePasswordReader[2];
                        try
                        {
                            // A result of null or an empty string counts as blank. Any non-empty
                            // decrypted text leaves the archive out of the list.
                            if (string.IsNullOrEmpty(await decryptArchivePasswordsFunc(encryptedPassword)))
                            {
                                blankPasswordArchives.Add(new Archive(id, name));
                            }
                        }
                        catch (Exception ex)
                        {
                            // A row that fails to decrypt is logged and fails the test, since its
                            // password can't be told blank or not.
                            logger.Error(ex, $"Failed to decrypt an archive password for Archive with id: {id}");
                            throw new TestException($"Could not decrypt the password of the Archive with id: {id}", ex);
                        }
                    }
                }
            }
            return blankPasswordArchives;
        }

        private class Archive : Item
        {
            public Archive(int id, string name) : base(id, name)
            {
            }
        }
    }
}
