/*
 * Opens SQL Server connections to the central or event database named in the product registry and
 * runs queries over them. Each public method opens its own connection, runs one command and
 * disposes the connection, command and reader before returning, so callers receive only the
 * processed result or scalar. OpenSqlConnection chooses credentials: installed versions older than
 * release 770 first try the ccftsa SQL login, with a password computed from the registry serial.
 * Every version then falls back to, or goes straight to, Windows Authentication.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using NLog;

namespace Zalmelin.Security.SecurityHealthCheck.Utils;

internal static class DatabaseHelper
{
    /// <summary>
    /// Command timeout in seconds for reader queries; ExecuteScalar leaves the SqlCommand default
    /// in place.
    /// </summary>
    private const int TwentyMinutes = 1200;
    private static readonly string RegDatabaseMachineKey = "DatabaseServerMachine";
    private static readonly string RegEventDatabaseMachineKey = "EventDatabaseServer";
    private static readonly string RegDatabaseNameKey = "DatabaseName";
    private static readonly string RegEventDatabaseNameKey = "EventDatabaseName";
    private static readonly string RegSerialKey = "Serial";
    private static readonly string CcftsaLogon = "ccftsa";
    private static readonly Logger logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// Release 770, build 0, which prints as 7.70.000; installed versions below it try the ccftsa
    /// login first.
    /// </summary>
    private static readonly CommandCentreVersion CcftsaVersion = new CommandCentreVersion(770);

    private static string GetWindowsAuthConnectionString(string machineKey, string nameKey)
    {
        try
        {
            var cb = new SqlConnectionStringBuilder();

            cb.DataSource = (string)RegistryHelper.GetCommandCentreRegistryValue(machineKey);
            cb.InitialCatalog = (string)RegistryHelper.GetCommandCentreRegistryValue(nameKey);
            cb.IntegratedSecurity = true;

            return cb.ToString();
        }
        catch (Exception exception)
        {
            // Any registry read or cast failure is wrapped in a TestException with the original as
            // the inner exception.
            throw new TestException("The SQL connection string could not be retrieved from the Command Centre Registry keys", exception);
        }
    }

    private static string GetCcftsaConnectionString(string machineKey, string nameKey)
    {
        try
        {
            var cb = new SqlConnectionStringBuilder();

            cb.DataSource = (string)RegistryHelper.GetCommandCentreRegistryValue(machineKey);
            cb.InitialCatalog = (string)RegistryHelper.GetCommandCentreRegistryValue(nameKey);

            cb.IntegratedSecurity = false;
            cb.UserID = CcftsaLogon;
            // The password is computed from the logon name and the integer Serial registry value;
            // a non-integer value fails the cast and lands in the catch.
            cb.Password = CcftsaPasswordHelper.GetPassword(CcftsaLogon, (int)RegistryHelper.GetCommandCentreRegistryValue(RegSerialKey));

            return cb.ToString();
        }
        catch (Exception exception)
        {
            throw new TestException("Could not retrieve the serial number from the Command Centre Registry", exception);
        }
    }

    /// <summary>
    /// processFunc must finish reading before its task completes, because the reader, command and
    /// connection are disposed as soon as it returns.
    /// </summary>
    public static async Task<TOutput> ExecuteQueryAndProcess<TOutput, TExtraArgs>(string query, Func<SqlDataReader, TExtraArgs, Task<TOutput>> processFunc, TExtraArgs args, bool isCentralDatabase = true)
    {
        using (var sqlConnection = await OpenSqlConnection(isCentralDatabase))
        using (var sqlCommand = new SqlCommand(query, sqlConnection) { CommandTimeout = TwentyMinutes })
        using (var dataReader = await sqlCommand.ExecuteReaderAsync())
        {
            return await processFunc(dataReader, args);
        }
    }

    public static async Task<TOutput> ExecuteQueryAndProcess<TOutput>(string query, Func<SqlDataReader, Task<TOutput>> processFunc, bool isCentralDatabase = true)
    {
        // Adapts to the two-argument overload, passing a 0 that the wrapping lambda ignores.
        return await ExecuteQueryAndProcess(query, (sdr, args) => processFunc(sdr), 0, isCentralDatabase);
    }

    /// <summary>
    /// Same flow as ExecuteQueryAndProcess, but the callback receives the base DbDataReader type.
    /// </summary>
    public static async Task<TOutput> ExecuteQueryAndProcessWithDBDataReader<TOutput>(string query, Func<DbDataReader, Task<TOutput>> processFunc, bool isCentralDatabase = true)
    {
        using (var sqlConnection = await OpenSqlConnection(isCentralDatabase))
        using (var sqlCommand = new SqlCommand(query, sqlConnection) { CommandTimeout = TwentyMinutes })
        using (var dataReader = await sqlCommand.ExecuteReaderAsync())
        {
            return await processFunc(dataReader);
        }
    }

    /// <summary>
    /// Returns the first column of the first row, null when there are no rows and DBNull for a
    /// database null.
    /// </summary>
    public static async Task<object> ExecuteScalar(string scalarQuery, bool isCentralDatabase = true)
    {
        using (var sqlConnection = await OpenSqlConnection(isCentralDatabase))
        using (var sqlCommand = new SqlCommand(scalarQuery, sqlConnection))
        {
            return await sqlCommand.ExecuteScalarAsync();
        }
    }

    private static async Task<SqlConnection> OpenSqlConnection(bool isCentralDatabase)
    {
        SqlConnection sqlConnection = null;
        // Both keys switch together, so the event database is read from its own server and
        // database name values.
        var machineKey = isCentralDatabase ? RegDatabaseMachineKey : RegEventDatabaseMachineKey;
        var nameKey = isCentralDatabase ? RegDatabaseNameKey : RegEventDatabaseNameKey;

        // Versions before the ccftsa cut-off first try the ccftsa login, then fall back to Windows Authentication.
        if (CommandCentreVersion.InstalledVersion() < CcftsaVersion)
        {
            // If InstalledVersion returns null, the lifted comparison is false and Windows
            // Authentication is used directly; for example, version 7.60 gives 760, which is below
            // 770 and reaches this block.
            try
            {
                sqlConnection = new SqlConnection(GetCcftsaConnectionString(machineKey, nameKey));
                await sqlConnection.OpenAsync();
                return sqlConnection;
            }
            catch (Exception exception)
            {
                logger.Debug(exception, "Ccftsa login failed, trying Windows Auth login");
                // The failed connection is disposed before the variable is reused for the
                // fallback.
                sqlConnection?.Dispose();
            }
        }
        try
        {
            sqlConnection = new SqlConnection(GetWindowsAuthConnectionString(machineKey, nameKey));
            await sqlConnection.OpenAsync();
            return sqlConnection;
        }
        catch (Exception exception)
        {
            logger.Debug(exception, "Windows auth login failed");
            sqlConnection?.Dispose();
            // Only a Windows Authentication failure propagates; a ccftsa failure is only logged at
            // debug level.
            throw;
        }
    }

    public static async Task<bool> IsValidColumn(string tableName, string columnName)
    {
        // Single quotes are doubled so that a name containing one stays inside the SQL string
        // literal.
        var safeTableName = tableName?.Replace("'", "''");
        var safeColumnName = columnName?.Replace("'", "''");
        return await ExecuteQueryAndProcess($"select 1 from INFORMATION_SCHEMA.COLUMNS where TABLE_NAME = '{safeTableName}' and COLUMN_NAME = '{safeColumnName}'", async resultsDataReader =>
        {
            await resultsDataReader.ReadAsync();

            // HasRows is true when the schema query matched the column, whatever ReadAsync
            // returned.
            if (resultsDataReader.HasRows)
            {
                return true;
            }

            return false;
        });
    }

    public static async Task<bool> QueryBool(string table, string column)
    {
        var value = await ExecuteScalar($"select {column} from {table}");
        // A DBNull value reads as false; otherwise Convert.ToBoolean decides, so a bit of 1 gives
        // true and 0 gives false.
        return value is not DBNull && Convert.ToBoolean(value);
    }
}
