#region NameSpaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.SessionState;

#endregion NameSpaces

namespace braviRel
{
    public class FolioQueries : taldeNiaBase
    {
        public FolioQueries(SqlConnection conn)
        {
            this.ConnBraviRel = conn;
        }
        public DataSet getLineItems(int folioID, int referenceID, bool isDueOrGuestLedger)
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        public DataSet getFolios(int reservationID, int accountID)
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        public string getFolioDetails(int folioID, SqlCommand cmd)
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        public int getFolioIDForAccount(int reservationID, int accountID, SqlCommand cmd)
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        public int SaveFolioDetails(int folioID, int reservationID, int accountID, int folioStatusID, int mode, SqlCommand cmd, string roomID, FolioClass folio)
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        public DataSet GetFolioCategories(int clientID, int propertyID, int ledgerAccountID, string systemLedgerAccount, int ledgerAccountTypeID)
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        public DataTable GetFolioRatesTaxes(int propertyID, int ledgerType)
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        public int GetReservationCategory(int clientID)
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        public DataSet getItemStatusTypesDS()
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        public void FillFolioProperties(DropDownList list, int clientID, int townID, int userID)
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        public DataSet getRateDetails(string rateID)
        {
            throw new NotImplementedException("Folios: room charges generated from a stay's rates, long stays, room moves, cancellation and credit amounts");
        }
        /// <summary>
        /// The inventory rates offered for the stay (get_inventory_rates), one row a rate.
        /// </summary>
        public DataTable getRates(int adults, int persons, DateTime arriveDate, DateTime departDate, int sourceID, int townID, int clientID, int propertyID, int roomClassID, int roomID, string folioItemDate, int ratePlanID, string promoCode)
        {
            return getInventoryRates(adults, persons, arriveDate, departDate, sourceID, townID, clientID, propertyID, roomClassID, roomID, folioItemDate, ratePlanID, promoCode).Tables[0];
        }
        /// <summary>
        /// The plan's own rates with a season in the stay, one row a rate: rateid, rateDisplayName,
        /// rateInterval, effectiveAmount (the interval's price for the party, components included),
        /// componentAmount, effectiveProrateAmount, proRatedComponentAmount, packageID, derivedRateID 0.
        /// -1 for a plan, client, property or room class means any.
        /// </summary>
        public DataSet getInventoryRates(int adults, int persons, DateTime startDate, DateTime endDate, int sourceID, int townID, int clientID, int propertyID, int roomClassID, int roomID, string folioItemDate, int ratePlanID, string promoCode)
        {
            return Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_inventory_rates",
                getRateParameters(adults, persons, startDate, endDate, sourceID, townID, clientID, propertyID, roomClassID, roomID, folioItemDate, ratePlanID, promoCode));
        }
        /// <summary>
        /// The rates for a long stay: the columns of getInventoryRates plus roomClassId, proRateAmount
        /// and isProrated, one row for each of a rate's seasons in the stay (SeasonStartDate,
        /// SeasonEndDate).
        /// </summary>
        public DataSet getMonthlyInventoryRates(int adults, int persons, DateTime startDate, DateTime endDate, int sourceID, int townID, int clientID, int propertyID, int roomClassID, int roomID, string folioItemDate, int ratePlanID, string promoCode)
        {
            return Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_monthly_inventory_rates",
                getRateParameters(adults, persons, startDate, endDate, sourceID, townID, clientID, propertyID, roomClassID, roomID, folioItemDate, ratePlanID, promoCode));
        }
        /// <summary>
        /// The plan's derived rates (get_derived_rates), in the columns of getInventoryRates: rateid
        /// is the parent rate, derivedRateID the derived rate, the amounts the parent's moved by the
        /// derived rate's offset.
        /// </summary>
        public DataSet getDerivedInventoryRates(int adults, int persons, DateTime startDate, DateTime endDate, int sourceID, int townID, int clientID, int propertyID, int roomClassID, int roomID, string folioItemDate, int ratePlanID, string promoCode)
        {
            return Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_derived_rates",
                getRateParameters(adults, persons, startDate, endDate, sourceID, townID, clientID, propertyID, roomClassID, roomID, folioItemDate, ratePlanID, promoCode));
        }
        /// <summary>
        /// The plan's rate overrides for the nights startDate to endDate (departure): rateID (-1),
        /// amount and dateStay, one row a night.
        /// </summary>
        public DataSet getRateOverrideRates(int adults, int persons, DateTime startDate, DateTime endDate, int sourceID, int clientID, int propertyID, int roomClassID, int ratePlanID, string promoCode)
        {
            SqlParameter[] paramsRateOverride = new SqlParameter[10];
            paramsRateOverride[0] = new SqlParameter("@clientID", clientID);
            paramsRateOverride[1] = new SqlParameter("@propertyID", propertyID);
            paramsRateOverride[2] = new SqlParameter("@roomClassID", roomClassID);
            paramsRateOverride[3] = new SqlParameter("@sourceID", sourceID);
            paramsRateOverride[4] = new SqlParameter("@dateStart", startDate);
            paramsRateOverride[5] = new SqlParameter("@dateEnd", endDate);
            paramsRateOverride[6] = new SqlParameter("@adults", adults);
            paramsRateOverride[7] = new SqlParameter("@persons", persons);
            paramsRateOverride[8] = new SqlParameter("@ratePlanID", ratePlanID);
            paramsRateOverride[9] = new SqlParameter("@ratePromoCode", string.IsNullOrEmpty(promoCode) ? (object)DBNull.Value : promoCode);
            return Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_rateOverride_rates", paramsRateOverride);
        }
        /// <summary>
        /// The parameters the rate procedures take, as RateEngine sends them; an empty promo code
        /// or item date goes as NULL.
        /// </summary>
        private SqlParameter[] getRateParameters(int adults, int persons, DateTime startDate, DateTime endDate, int sourceID, int townID, int clientID, int propertyID, int roomClassID, int roomID, string folioItemDate, int ratePlanID, string promoCode)
        {
            SqlParameter[] paramsRates = new SqlParameter[13];
            paramsRates[0] = new SqlParameter("@adults", adults);
            paramsRates[1] = new SqlParameter("@persons", persons);
            paramsRates[2] = new SqlParameter("@dateArrived", startDate);
            paramsRates[3] = new SqlParameter("@dateDeparted", endDate);
            paramsRates[4] = new SqlParameter("@sourceID", sourceID);
            paramsRates[5] = new SqlParameter("@townID", townID);
            paramsRates[6] = new SqlParameter("@clientID", clientID);
            paramsRates[7] = new SqlParameter("@propertyID", propertyID);
            paramsRates[8] = new SqlParameter("@roomClassID", roomClassID);
            paramsRates[9] = new SqlParameter("@roomID", roomID);
            paramsRates[10] = new SqlParameter("@FolioItemDate", string.IsNullOrEmpty(folioItemDate) ? (object)DBNull.Value : Convert.ToDateTime(folioItemDate));
            paramsRates[11] = new SqlParameter("@ratePlanID", ratePlanID);
            paramsRates[12] = new SqlParameter("@ratePromoCode", string.IsNullOrEmpty(promoCode) ? (object)DBNull.Value : promoCode);
            return paramsRates;
        }
        public void SynchronizeTemplateItems(string itemIdForNewItems, string itemIdForVoidedItems, bool isCopyNewFolioItemToPickedReservation, SqlCommand cmd)
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        public void SynchronizeTemplateItemsForAdvancedGroups(int clientID, int propertyID, int blockID, int assignedRoomID, int unAssignedRoomID, int reservationID, DateTime startDate, DateTime endDate, int userID, bool isTaxExempt, SqlCommand cmd)
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
    }
}
