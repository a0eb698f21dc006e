/*
 * Filters card-reader rows from a database reader into lists of Reader items. It keeps the readers
 * whose enforcement bit for one card technology is set (EnabledReaders) or clear
 * (DisabledReaders). A ProcessReadersClass instance fixes the technology bit, the wanted status,
 * the site override option and bitfield, and which Seltenor layout applies. ProcessSeltenorReaders
 * routes to the configuration-blob parser or the column parser, and ProcessHbusReaders handles
 * HBUS rows. Each processor reads columns by position, so a query's columns must come in the order
 * ID, Name, enforcement value, then optionally the use-site-default flag.
 */
using NLog;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using System.Data.Common;


namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Reader
{
  public class ReaderTechHelpers
  {
    /// <summary>
    /// EnabledReaders keeps readers whose tested bit is 1, and DisabledReaders keeps those whose
    /// bit is 0.
    /// </summary>
    public enum ReaderStatusToCollect
    {
      EnabledReaders,
      DisabledReaders
    }

    /// <summary>
    /// Available makes the column processors honour a fourth use-site-default column, while Missing
    /// ignores that column even if the query returns it.
    /// </summary>
    public enum ServerCardTechnologyOverrideOption
    {
      Missing,
      Available
    }

    /// <summary>
    /// Item type ID substituted into the WHERE clause of every Seltenor IV query, so all of them
    /// select the same item type.
    /// </summary>
    private static int SeltenorIVItemType = 49;

    public class ProcessReadersClass
    {
      /// <summary>
      /// Each member's ordinal is the bit position tested in the enforcement value, from MIFARE125
      /// at bit 0 to MOBILEWALLET at bit 6, so reordering members changes which bit every check
      /// reads.
      /// </summary>
      public enum CardTechBitOffset
      {
        MIFARE125,
        MIFARECLASSIC,
        MIFAREPLUS,
        DESFIRE,
        PIV,
        TRACKINGTAG,
        MOBILEWALLET
      };

      private readonly static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

      /// <summary>
      /// Leading bytes added when _legacySeltenorIVConfigurationBlob is true, which moves the four
      /// flag bytes from 16..19 to 20..23.
      /// </summary>
      private static int configDataSizeOffset = 4;
      /// <summary>
      /// Versions that compare below this one set _legacySeltenorIVConfigurationBlob in the
      /// constructor.
      /// </summary>
      private static CommandCentreVersion ConfigDataLengthVersion => new CommandCentreVersion(720, 0);

      /// <summary>
      /// The settings are read-only, so one instance applies the same technology, status and layout
      /// to every call. siteTechnologyBitField is consulted only when siteConfigurationEnabled is
      /// Available and a row asks for the site default.
      /// </summary>
      public ProcessReadersClass(CardTechBitOffset technologyFlagIndex, ReaderStatusToCollect collectionStatus,
        ServerCardTechnologyOverrideOption siteConfigurationEnabled, int siteTechnologyBitField, CommandCentreVersion version, bool legacySeltenorIVSiteItemConfiguration = false)
      {
        this._technologyFlagIndex = technologyFlagIndex;
        this._readerStatusToCollect = collectionStatus;
        this._siteConfigurationEnabled = siteConfigurationEnabled;
        this._siteTechnologyBitField = siteTechnologyBitField;
        _legacySeltenorIVConfiguration = legacySeltenorIVSiteItemConfiguration;
        _legacySeltenorIVConfigurationBlob = version < ConfigDataLengthVersion;
      }

      private readonly CardTechBitOffset _technologyFlagIndex;
      private readonly ReaderStatusToCollect _readerStatusToCollect;
      private readonly ServerCardTechnologyOverrideOption _siteConfigurationEnabled;
      private readonly int _siteTechnologyBitField;
      private readonly bool _legacySeltenorIVConfiguration;
      private readonly bool _legacySeltenorIVConfigurationBlob;


      /// <summary>
      /// When the constructor flag is true, the rows must carry a ConfigurationData blob, as in
      /// SeltenorIVCardTechQueryConfig. Otherwise they must carry a byte enforcement column, as in
      /// SeltenorIVCardTechQuery.
      /// </summary>
      public async Task<ICollection<Reader>> ProcessSeltenorReaders(DbDataReader seltenorDataReader)
      {
        if (_legacySeltenorIVConfiguration)
          return await ProcessSeltenorReadersConfigInternal(seltenorDataReader).ConfigureAwait(false);
        else
          return await ProcessSeltenorReadersInternal(seltenorDataReader).ConfigureAwait(false);
      }

      /// <summary>
      /// A null blob, or one shorter than 20 bytes, counts as enabled for every technology, so such
      /// readers appear only in EnabledReaders results. No site override is applied on this path.
      /// </summary>
      protected async Task<ICollection<Reader>> ProcessSeltenorReadersConfigInternal(DbDataReader seltenorDataReader)
      {
        ICollection<Reader> seltenorReaders = new List<Reader>();
        if (seltenorDataReader.HasRows)
        {
          while (await seltenorDataReader.ReadAsync().ConfigureAwait(false))
          {
            int iSeltenorReaderId = (int)seltenorDataReader[0];
            string strSeltenorReaderName = (string)seltenorDataReader[1];
            bool bSeltenorFlagValue;

            if (seltenorDataReader.IsDBNull(2))
            {
              bSeltenorFlagValue = true;
            }
            else
            {
              var configData = (byte[])seltenorDataReader[2];

              // configdata is 20 bytes minimum. Last 4 bytes are the card technology flags
              if (configData.Length >= 20)
              {
                //Skip over four bytes from the beginning to give us a total of 24 bytes
                int iSeltenorFlagOffset = (_legacySeltenorIVConfigurationBlob) ? configDataSizeOffset : 0;
                // With the four-byte offset, a blob of 20 to 23 bytes cannot reach bytes 20..23,
                // so the row is logged and skipped and lands in neither list.
                if (configData.Length <= 19 + iSeltenorFlagOffset)
                {
                  logger.Debug($"Configuration data too short for id: {iSeltenorReaderId}, name: {strSeltenorReaderName}");
                  continue;
                }
                // The four flag bytes are assembled little-endian and shift binds tighter than &,
                // giving (value >> index) & 1. Example: bytes 05 00 00 00 give 5 (binary 101), so
                // MIFARE125 and MIFAREPLUS read enabled and MIFARECLASSIC reads disabled.
                bSeltenorFlagValue = Convert.ToBoolean(((configData[19 + iSeltenorFlagOffset] << 24) | (configData[18 + iSeltenorFlagOffset] << 16) | (configData[17 + iSeltenorFlagOffset] << 8) | configData[16 + iSeltenorFlagOffset]) >> (int)_technologyFlagIndex & 1);
              }
              else
              {
                bSeltenorFlagValue = true;
              }
            }

            if ((_readerStatusToCollect == ReaderStatusToCollect.EnabledReaders && bSeltenorFlagValue) ||
                (_readerStatusToCollect == ReaderStatusToCollect.DisabledReaders && !bSeltenorFlagValue))
            {
              seltenorReaders.Add(new Reader(iSeltenorReaderId, strSeltenorReaderName));
            }
          }
        }
        return seltenorReaders;
      }

      /// <summary>
      /// Column 2 is cast to a single byte, so only bit positions 0 to 7 exist, which covers every
      /// CardTechBitOffset member. A true fourth column replaces the reader's own bit with the site
      /// bit. Example: a reader byte of 0 with site bitfield 8 reports DESFIRE enabled.
      /// </summary>
      public async Task<ICollection<Reader>> ProcessSeltenorReadersInternal(DbDataReader seltenorDataReader)
      {
        List<Reader> seltenorReaders = new List<Reader>();
        if (seltenorDataReader.HasRows)
        {
          while (await seltenorDataReader.ReadAsync().ConfigureAwait(false))
          {
            int iSeltenorReaderId = (int)seltenorDataReader[0];
            string strSeltenorReaderName = (string)seltenorDataReader[1];
            bool bSeltenorFlagValue = Convert.ToBoolean((byte)seltenorDataReader[2] >> (int)_technologyFlagIndex & 1);

            if (_siteConfigurationEnabled == ServerCardTechnologyOverrideOption.Available)
            {
              if (seltenorDataReader.VisibleFieldCount > 3)
              {
                if ((bool)seltenorDataReader[3])
                {
                  bSeltenorFlagValue = Convert.ToBoolean(_siteTechnologyBitField >> (int)_technologyFlagIndex & 1);
                }
              }
              else
              {
                // With the override Available but a three-column query, the reader's own value is
                // kept and a warning is logged for each row.
                logger.Warn("Expected site override field not present!");
              }
            }

            if ((_readerStatusToCollect == ReaderStatusToCollect.EnabledReaders && bSeltenorFlagValue) ||
                (_readerStatusToCollect == ReaderStatusToCollect.DisabledReaders && !bSeltenorFlagValue))
            {
              seltenorReaders.Add(new Reader(iSeltenorReaderId, strSeltenorReaderName));
            }
          }
        }
        return seltenorReaders;
      }

      /// <summary>
      /// Same as the SeltenorIV path, but the enforcement column is an int and a null value counts as
      /// enabled.
      /// </summary>
      public async Task<ICollection<Reader>> ProcessHbusReaders(DbDataReader hbusDataReader)
      {
        ICollection<Reader> hbusReaders = new List<Reader>();
        if (hbusDataReader.HasRows)
        {
          while (await hbusDataReader.ReadAsync().ConfigureAwait(false))
          {
            int iHbusReaderId = (int)hbusDataReader[0];
            string strHbusReaderName = (string)hbusDataReader[1];
            bool bHbusFlagValue;

            if (hbusDataReader.IsDBNull(2))
            {
              bHbusFlagValue = true;
            }
            else
            {
              bHbusFlagValue = Convert.ToBoolean(((int)hbusDataReader[2] >> (int)_technologyFlagIndex) & 1);
            }

            // The override runs after the null check, so a null reader value with the
            // use-site-default flag set takes the site bit instead of defaulting to enabled.
            if (_siteConfigurationEnabled == ServerCardTechnologyOverrideOption.Available)
            {
              if (hbusDataReader.VisibleFieldCount > 3)
              {
                if ((bool)hbusDataReader[3])
                {
                  bHbusFlagValue = Convert.ToBoolean((_siteTechnologyBitField >> (int)_technologyFlagIndex) & 1);
                }
              }
              else
              {
                logger.Warn("Expected site override field not present!");
              }
            }

            if ((_readerStatusToCollect == ReaderStatusToCollect.EnabledReaders && bHbusFlagValue) ||
                (_readerStatusToCollect == ReaderStatusToCollect.DisabledReaders && !bHbusFlagValue))
            {
              hbusReaders.Add(new Reader(iHbusReaderId, strHbusReaderName));
            }
          }
        }
        return hbusReaders;
      }
    }

    /// <summary>
    /// Carries only an ID and a name; the processors create one for each row that passes the status
    /// filter.
    /// </summary>
    public class Reader : Item
    {
      public Reader(int id, string name) : base(id, name)
      {
      }
    }

    /// <summary>
    /// The columns ID, Name and CardTechEnforcement match the indexes
    /// ProcessSeltenorReadersInternal reads. Rows with a DeletionTime or a non-zero HomeServerID
    /// are excluded, and the rest are sorted by name.
    /// </summary>
    public static string SeltenorIVCardTechQuery => $@"SELECT ft.ID, ft.Name, cr.CardTechEnforcement
									FROM SeltenorIVReader cr
									INNER JOIN FTItem ft on cr.FTItemID = ft.ID
									INNER JOIN FTItemType fttype on fttype.ID = ft.TypeID
									WHERE ft.TypeID = {SeltenorIVItemType} AND ft.DeletionTime IS NULL AND ft.HomeServerID = 0
									ORDER BY ft.Name";

    /// <summary>
    /// Uses the same filters but returns the SiteItem ConfigurationData blob that
    /// ProcessSeltenorReadersConfigInternal parses.
    /// </summary>
    public static string SeltenorIVCardTechQueryConfig => $@"SELECT ft.ID, ft.Name, si.ConfigurationData 
									FROM SiteItem si
									INNER JOIN FTItem ft on si.FTItemID = ft.ID
									INNER JOIN FTItemType fttype on fttype.ID = ft.TypeID
									WHERE ft.TypeID = {SeltenorIVItemType} AND ft.DeletionTime IS NULL AND ft.HomeServerID = 0
									ORDER BY ft.Name";

    /// <summary>
    /// Limits HBUS readers to items listed in HBUSDevices; the third column feeds the int cast in
    /// ProcessHbusReaders.
    /// </summary>
    public static string HbusCardTechQuery => @"SELECT ft.ID, ft.Name, hr.CardTechEnforcement
									FROM FTItem ft 
									INNER JOIN HBusReaders hr on hr.FTItemID = ft.ID
									INNER JOIN FTItemType fttype on fttype.ID = ft.TypeID
									WHERE ft.ID in (SELECT FTItemID FROM HBUSDevices) AND ft.DeletionTime IS NULL
										AND ft.HomeServerID = 0
								ORDER BY ft.Name";

    /// <summary>
    /// The fourth use-site-default column makes VisibleFieldCount exceed 3, which enables the
    /// override branch.
    /// </summary>
    public static string SeltenorIVCardTechQueryWithSiteOverride => $@"SELECT ft.ID, ft.Name, cr.CardTechEnforcement, cr.CardTechEnforcementUseSiteDefault
									FROM SeltenorIVReader cr
									INNER JOIN FTItem ft on cr.FTItemID = ft.ID
									INNER JOIN FTItemType fttype on fttype.ID = ft.TypeID
									WHERE ft.TypeID = {SeltenorIVItemType} AND ft.DeletionTime IS NULL AND ft.HomeServerID = 0
									ORDER BY ft.Name";

    /// <summary>
    /// Matches SeltenorIVCardTechQueryConfig with no override column, so the blob path never sees a
    /// site default flag.
    /// </summary>
    public static string SeltenorIVCardTechQueryConfigWithSiteOverride => $@"SELECT ft.ID, ft.Name, si.ConfigurationData 
									FROM SiteItem si
									INNER JOIN FTItem ft on si.FTItemID = ft.ID
									INNER JOIN FTItemType fttype on fttype.ID = ft.TypeID
									WHERE ft.TypeID = {SeltenorIVItemType} AND ft.DeletionTime IS NULL AND ft.HomeServerID = 0
									ORDER BY ft.Name";

    public static string HbusCardTechQueryWithSiteOverride => @"SELECT ft.ID, ft.Name, hr.CardTechEnforcement, hr.CardTechEnforcementUseSiteDefault
									FROM FTItem ft 
									INNER JOIN HBusReaders hr on hr.FTItemID = ft.ID
									INNER JOIN FTItemType fttype on fttype.ID = ft.TypeID
									WHERE ft.ID in (SELECT FTItemID FROM HBUSDevices) AND ft.DeletionTime IS NULL
										AND ft.HomeServerID = 0
								ORDER BY ft.Name";
  }
}
