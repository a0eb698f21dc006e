/*
 * Reports hardware items without 'Alarm Zone for All Events', using the same base flow as the door
 * test but with a wider candidate set and a breakdown by type. GetItemsToIncludeQuery builds SQL
 * from the two GUID arrays. The base GetQuery and ProcessItems(reader, true) turn that SQL into
 * the item collection, which DoTestAsync groups by Type for the summary. Finding any item gives
 * High severity.
 */
using System;

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using NLog;
using System.Data.SqlClient;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.AlarmZone
{
    [TestID("CF087EB0-21C6-4574-83E4-1CE6B22A5D45")]
    internal class HardwareWithNoAlarmZoneForAllEventsTest : NoAlarmZoneForAllEventsTest
    {
        public HardwareWithNoAlarmZoneForAllEventsTest(ITestParams testParams) : base(testParams) { }

        protected override Category GetCategory()
        {
            return Category.Configuration;
        }

        protected override string GetDescription()
        {
            return "Checks for Hardware that doesn't have 'Alarm Zone for all Events' set. If any such Hardware is found, the test is flagged with High Severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity> { Severity.None, Severity.High };
        }

        // 1) All devices with a type that generates tamper related events
        // 2) Those in the below tuple of classIDs are hardware items
        protected Guid[] GetIncludedItemTypes() => new Guid[]
        {
            new Guid("34AB4D4B-E649-4986-AF68-230B04387E3D"),   // Door
            new Guid("FC89B1AF-18D0-4902-B196-C7F8B4467310"),   // CardReader
            new Guid("BE9A4645-645F-4ddf-902B-DBC2B467C128"),   // ModelGroupOutputTemplate
            new Guid("D73FD949-73D7-41e3-92D6-41BB8ECFFCDD"),   // AlarmInput
            new Guid("D5ACA1FB-2DBA-4365-921A-D17EED19D466"),   // AlarmOutput
            new Guid("3D5B95F0-9938-4989-B7C5-5A0F8A4FA846"),   // ClockAndData
            new Guid("8476C43A-C046-4761-A314-77EC27101941"),   // ModelGroupCardReaderTemplate
            new Guid("0B8BB250-F7C8-4f48-B97E-CA5F3D0CB779"),   // ModelGroupDoorTemplate
            new Guid("96937392-0451-4383-9810-BD47DA08BD4E"),   // SimpleInput
            new Guid("B9B5CAA8-D235-4B30-AE1F-2D09D0FA3A70"),   // SimpleOutput
            new Guid("B82CFA7E-01D3-49FB-AEC1-29B81F4A6F07"),   // ThirdPartyMobileReader
            new Guid("83AAA4A6-5400-4F66-BC28-FEBE768CD987")    // WiegandCardReader
        };

        // Includes classIDs that we want to exclude that belong to included DeviceTypeItems
        //  - DiagnosticsCardReader, DiagnosticsWiegandFixedCollectorReader, OSDPDiagnosticsCardReader
        protected Guid[] GetExcludedItemTypes() => new[]
        {
            new Guid("F425FB94-962B-4ae2-843B-09B79073FF1F"),   // DiagnosticsCardReader
            new Guid("9DDE3BE5-1F5B-4288-8736-D5B46864C767"),   // DiagnosticsWiegandFixedCollectorReader
            new Guid("58E76EC8-7CDD-40ea-A616-35D0B5D191A5")    // OSDPDiagnosticsCardReader
        };

        /// <summary>
        /// Candidates are items that are not deleted and have HomeServerID 0, and whose type either
        /// is paired with an event type in a group whose name contains 'Tamper' or has a class ID
        /// in GetIncludedItemTypes. The final NOT IN is joined with AND, so GetExcludedItemTypes
        /// overrides both routes. string.Join puts "','" between the GUIDs and the template adds
        /// the outer quotes, which gives a list such as 'g1','g2'. Guid.ToString writes each GUID
        /// in lowercase hyphenated form.
        /// </summary>
        protected override string GetItemsToIncludeQuery()
        {
            return $@"SELECT ft.ID FROM FTItem ft
                INNER JOIN FTItemType fttype on fttype.ID = ft.TypeID
                WHERE ft.DeletionTime IS NULL 
                    AND ft.HomeServerID = 0 
                    AND (fttype.ID in (
	                        SELECT distinct itetp.FTItemTypeID FROM EventType et
	                        INNER JOIN ItemTypeEventTypePair itetp on itetp.EventTypeID = et.ID
	                        WHERE et.EventGroupID in (SELECT eg.ID FROM EventGroup eg WHERE eg.Name like '%Tamper%'))
                        OR fttype.ClassID IN ('{string.Join("','", GetIncludedItemTypes())}'))
                    AND fttype.ClassID NOT in ('{string.Join("','", GetExcludedItemTypes())}')";
        }

        protected override async Task<TestResult> DoTestAsync()
        {
            Severity severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();
            
            var itemsWithMissingAlarmZone = await DatabaseHelper.ExecuteQueryAndProcess(
                GetQuery(),
                async reader => await ProcessItems(reader, true));

            // Puts the largest group first and breaks ties by type name: 5 items of type C and 3
            // each of A and B give the order C, A, B. The query is deferred and runs only when the
            // summary entry is enumerated.
            var itemsGroupsByType =
                from item in itemsWithMissingAlarmZone
                group item by item.Type into groupedItemsWithRaz
                orderby groupedItemsWithRaz.Count() descending,
                        groupedItemsWithRaz.First().Type ascending
                select groupedItemsWithRaz;

            var numberOfDevicesWithMissingAlarmZone = itemsWithMissingAlarmZone.Count;
            // Severity depends only on whether any item came back; no threshold applies.
            if (numberOfDevicesWithMissingAlarmZone > 0)
            {
                severity = Severity.High;
                recommendations.Add("Ensure that 'Alarm Zone for All Events' is configured for Hardware.");
            }

            summary.Add("Number of Hardware devices with no 'Alarm Zone for All Events", itemsWithMissingAlarmZone.Count);
            // Each group becomes an anonymous TypeName/ItemCount pair. Select is also deferred, so
            // the summary holds a query over itemsWithMissingAlarmZone rather than a fixed list.
            summary.Add("Items with no 'Alarm Zone for All Events' by type", 
                itemsGroupsByType
                .Select(group => new { TypeName = group.First().Type, ItemCount = group.Count() }));

            // The details hold the full, ungrouped collection as ProcessItems returned it.
            details.Add("Hardware devices with no 'Alarm Zone for All Events", itemsWithMissingAlarmZone);

            return new TestResult(numberOfDevicesWithMissingAlarmZone, severity, recommendations, summary, details);
        }
    }
}
