/*
 * Collects the distinct provider names of services that match a filter. Execute queries each
 * tuning table whose card type the filter includes, merges the results and shares one
 * RecorderDatabase across all the per-type queries.
 */
using System.Collections.Generic;
using System.Linq;
using BelveNo.DataContracts;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Data;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.Business.Services
{
    internal class GetServiceProvidersOperation : DbOperation
    {
        public IList<string> Execute(ServiceFilter serviceFilter)
        {
            using (var db = new RecorderDatabase())
            {
                var providers = new List<string>();
                providers.AddRange(GetServiceProviders(db, CardType.Atsc, serviceFilter));
                providers.AddRange(GetServiceProviders(db, CardType.DvbC, serviceFilter));
                providers.AddRange(GetServiceProviders(db, CardType.DvbS, serviceFilter));
                providers.AddRange(GetServiceProviders(db, CardType.DvbT, serviceFilter));
                // A provider found in several tuning tables appears only once. The sort then
                // replaces the per-query ordering with one overall list.
                providers = providers.Distinct().ToList();
                providers.Sort();
                return providers;
            }
        }

        private IList<string> GetServiceProviders(RecorderDatabase db, CardType cardType, ServiceFilter serviceFilter)
        {
            // Every bit of the type must be set in the filter. A type left out yields an empty
            // list without touching the database.
            if ((serviceFilter.CardType & cardType) == cardType)
            {
                // This relies on the enum name matching the table name, so CardType.DvbS gives
                // DvbSTuning.
                var cardTypeTable = cardType.ToString() + "Tuning";
                var sql = NPoco.Sql.Builder
                    .Select("DISTINCT " + cardTypeTable + ".ProviderName")
                    .From("Service")
                    .InnerJoin(cardTypeTable).On("Service.ServiceId = " + cardTypeTable + ".ServiceId")
                    .Where("Service.ServiceType = @0", serviceFilter.ServiceType);
                if (serviceFilter.EncryptionFilter != EncryptionFilter.All)
                {
                    // FTA selects free-to-air rows, and any other value except All selects rows
                    // with IsFreeToAir false.
                    sql = sql.Where(cardTypeTable + ".IsFreeToAir=@0", serviceFilter.EncryptionFilter == EncryptionFilter.FTA);
                }
                if (serviceFilter.VisibilityFilter != VisibilityFilter.All)
                {
                    // Visible selects visible services, and any other value except All selects
                    // hidden ones.
                    sql = sql.Where("Service.Visible=@0", serviceFilter.VisibilityFilter == VisibilityFilter.Visible);
                }
                sql = sql.OrderBy(cardTypeTable + ".ProviderName");
                return db.Context.Fetch<string>(sql);
            }

            return new List<string>();
        }
    }
}
