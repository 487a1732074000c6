/*
 * Wraps the stored procedures for folios, folio items, ledger accounts and rates, turning each
 * call into a SqlParameter array and one procedure call. Reads go through SqlHelper on the
 * connection given to the constructor, outside any transaction, and return DataSets, tables or
 * scalars. Methods that take a SqlCommand run on that command through executeOnCommand. They
 * therefore share the caller's connection and transaction, and each call overwrites the command's
 * text and type. In many fields, sentinel values such as innConstants.DefaultIDMinusOne,
 * innConstants.DefaultGuid, empty strings or DateTime.MinValue become DBNull before sending.
 * getInventoryRates, getMonthlyInventoryRates and getDerivedInventoryRates share
 * getRateParameters, while getRateOverrideRates builds its own smaller set.
 */
#region NameSpaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using Microsoft.ApplicationBlocks.Data;

#endregion NameSpaces

namespace braviRel
{
    /// <summary>
    /// ConnBraviRel and setParametersToSqlCommand are not declared in this class; they are reached
    /// through the base class taldeNiaBase.
    /// </summary>
    public class FolioQueries : taldeNiaBase
    {
        /// <summary>
        /// The connection kept here serves only the SqlHelper reads; methods that take a SqlCommand
        /// ignore it and run on the command's own connection and transaction.
        /// </summary>
        public FolioQueries(SqlConnection conn)
        {
            this.ConnBraviRel = conn;
        }
        /// <summary>
        /// Table 0: the folio's master items in date order; table 1: their sub-transactions (by
        /// the master's itemID); table 2: the card data of card payments.
        /// </summary>
        public DataSet getLineItems(int folioID, int referenceID, bool isDueOrGuestLedger)
        {
            SqlParameter[] paramArray = new SqlParameter[3];
            paramArray[0] = new SqlParameter("@folioID", SqlDbType.Int);
            paramArray[0].Value = folioID;
            paramArray[1] = new SqlParameter("@referenceID", SqlDbType.Int);
            paramArray[1].Value = referenceID;
            paramArray[2] = new SqlParameter("@isDueOrGuestLedger", SqlDbType.Bit);
            paramArray[2].Value = isDueOrGuestLedger;
            // Runs on ConnBraviRel rather than on a caller's command, so it takes part in no
            // transaction the caller holds open.
            return SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_folio_line_items", paramArray);
        }
        /// <summary>
        /// Table 0: the folios of a reservation or an account (-1 for the other), the master
        /// (isDefault = 1) first; table 1: their payment types by folioid.
        /// </summary>
        public DataSet getFolios(int reservationID, int accountID)
        {
            SqlParameter[] paramArray = new SqlParameter[2];
            paramArray[0] = new SqlParameter("@reservationID", SqlDbType.Int);
            paramArray[0].Value = reservationID;
            paramArray[1] = new SqlParameter("@accountID", SqlDbType.Int);
            paramArray[1].Value = accountID;
            // The caller gets the whole DataSet and has to match table 1 to table 0 by folioid to
            // pair payment types with their folios.
            return SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_folios", paramArray);
        }
        /// <summary>
        /// The account the folio belongs to, read inside the caller's transaction.
        /// </summary>
        public string getFolioDetails(int folioID, SqlCommand cmd)
        {
            SqlParameter[] paramArray = new SqlParameter[1];
            paramArray[0] = new SqlParameter("@folioID", SqlDbType.Int);
            paramArray[0].Value = folioID;
            // Convert.ToString turns a null scalar (no row) or DBNull into an empty string, so a
            // folio with no account comes back as an empty string rather than null.
            return Convert.ToString(executeOnCommand("get_folio_account", paramArray, cmd));
        }
        /// <summary>
        /// The master folio of the reservation or account (-1 for the other), or -1.
        /// </summary>
        public int getFolioIDForAccount(int reservationID, int accountID, SqlCommand cmd)
        {
            SqlParameter[] paramArray = new SqlParameter[2];
            paramArray[0] = new SqlParameter("@reservationID", SqlDbType.Int);
            paramArray[0].Value = reservationID;
            paramArray[1] = new SqlParameter("@accountID", SqlDbType.Int);
            paramArray[1].Value = accountID;
            // Shares the caller's command, so the lookup sees rows the same transaction has
            // already written, such as a folio just saved through SaveFolioDetails on that
            // command.
            return Convert.ToInt32(executeOnCommand("get_master_folio_id", paramArray, cmd));
        }
        /// <summary>
        /// Mode 1 inserts the folio row and returns its id, or -1 when the reservation or account
        /// already has a folio of this name; mode 2 updates the row and returns its id.
        /// </summary>
        public int SaveFolioDetails(int folioID, int reservationID, int accountID, int folioStatusID, int mode, SqlCommand cmd, string roomID, FolioClass folio)
        {
            // Slots 0 to 21 are all filled below; adding a procedure parameter means raising the
            // array size together with the new index.
            SqlParameter[] paramArray = new SqlParameter[22];
            paramArray[0] = new SqlParameter("@folioID", SqlDbType.Int);
            paramArray[0].Value = folioID;
            paramArray[1] = new SqlParameter("@reservationID", SqlDbType.Int);
            paramArray[1].Value = reservationID;
            paramArray[2] = new SqlParameter("@accountID", SqlDbType.Int);
            paramArray[2].Value = accountID;
            paramArray[3] = new SqlParameter("@folioStatusID", SqlDbType.Int);
            paramArray[3].Value = folioStatusID;
            paramArray[4] = new SqlParameter("@mode", SqlDbType.Int);
            paramArray[4].Value = mode;
            // Here roomID is text (VarChar 20) and a null string becomes DBNull, whereas
            // SaveFolioItem sends its roomID as an int.
            paramArray[5] = new SqlParameter("@roomID", SqlDbType.VarChar, 20);
            paramArray[5].Value = (object)roomID ?? DBNull.Value;
            paramArray[6] = new SqlParameter("@folioName", SqlDbType.NVarChar, 100);
            // The ?? only catches null, so an empty FolioName or FolioDescription is stored as an
            // empty string; the billing and reference fields below go through
            // Utils.IsStringEmptyOrNull instead.
            paramArray[6].Value = (object)folio.FolioName ?? DBNull.Value;
            paramArray[7] = new SqlParameter("@folioDescription", SqlDbType.NVarChar, 200);
            paramArray[7].Value = (object)folio.FolioDescription ?? DBNull.Value;
            paramArray[8] = new SqlParameter("@folioTypeID", SqlDbType.Int);
            paramArray[8].Value = folio.FolioType;
            paramArray[9] = new SqlParameter("@isDefault", SqlDbType.Int);
            // IsMasterFolio becomes innConstants.MasterFolio, otherwise 0; this is the isDefault
            // value that get_folios uses to put the master folio first.
            paramArray[9].Value = folio.IsMasterFolio ? innConstants.MasterFolio : 0;
            paramArray[10] = new SqlParameter("@propertyID", SqlDbType.Int);
            paramArray[10].Value = folio.PropertyID;
            paramArray[11] = new SqlParameter("@transAccountRefID", SqlDbType.Int);
            paramArray[11].Value = folio.TransAccountRefID;
            paramArray[12] = new SqlParameter("@creditLimit", SqlDbType.Money);
            paramArray[12].Value = folio.CreditLimit;
            paramArray[13] = new SqlParameter("@accessLevel", SqlDbType.Int);
            paramArray[13].Value = folio.AccessTelephoneLevel;
            paramArray[14] = new SqlParameter("@movieRestrictions", SqlDbType.Int);
            paramArray[14].Value = folio.MovieRestrictions;
            paramArray[15] = new SqlParameter("@posPosting", SqlDbType.Bit);
            paramArray[15].Value = folio.POSPosting;
            paramArray[16] = new SqlParameter("@chargeRoutingOption", SqlDbType.VarChar, 20);
            paramArray[16].Value = (object)folio.ChargeRoutingOption ?? DBNull.Value;
            // If BillingTypeID is not empty and not a whole number, Convert.ToInt32 in the value
            // below throws FormatException, and the procedure never runs.
            paramArray[17] = new SqlParameter("@paymentTypeID", SqlDbType.Int);
            // The billing type is held as text; an empty one is stored as none.
            paramArray[17].Value = Utils.IsStringEmptyOrNull(folio.BillingTypeID) ? (object)DBNull.Value : Convert.ToInt32(folio.BillingTypeID);
            paramArray[18] = new SqlParameter("@paymentTypeName", SqlDbType.NVarChar, 100);
            paramArray[18].Value = Utils.IsStringEmptyOrNull(folio.BillingTypeName) ? (object)DBNull.Value : folio.BillingTypeName;
            paramArray[19] = new SqlParameter("@paymentReferenceID", SqlDbType.VarChar, 50);
            paramArray[19].Value = Utils.IsStringEmptyOrNull(folio.PaymentReferenceID) ? (object)DBNull.Value : folio.PaymentReferenceID;
            paramArray[20] = new SqlParameter("@userUpdate", SqlDbType.Int);
            // The updating user is read from SessionData here, whereas SaveFolioItem and
            // SynchronizeTemplateItemsForAdvancedGroups take the user id as an argument.
            paramArray[20].Value = SessionData.UserID;
            // The payment method (a paymentID of the methods), kept apart from the billing type.
            paramArray[21] = new SqlParameter("@paymentMethodID", SqlDbType.Int);
            // Same rule as the billing type: an empty PaymentTypeId gives DBNull, "12" gives 12,
            // and non-numeric text throws before the call.
            paramArray[21].Value = Utils.IsStringEmptyOrNull(folio.PaymentTypeId) ? (object)DBNull.Value : Convert.ToInt32(folio.PaymentTypeId);
            // Callers should test for -1 before treating the result as a folio id, because mode 1
            // uses -1 to report a duplicate name.
            return Convert.ToInt32(executeOnCommand("save_folio_details", paramArray, cmd));
        }
        /// <summary>
        /// The ledger accounts (folio categories) of the client at the property; -1 leaves a filter
        /// out. System accounts are listed only when named in systemLedgerAccount.
        /// </summary>
        public DataSet GetFolioCategories(int clientID, int propertyID, int ledgerAccountID, string systemLedgerAccount, int ledgerAccountTypeID)
        {
            SqlParameter[] paramArray = new SqlParameter[5];
            paramArray[0] = new SqlParameter("@clientID", SqlDbType.Int);
            paramArray[0].Value = clientID;
            paramArray[1] = new SqlParameter("@propertyID", SqlDbType.Int);
            paramArray[1].Value = propertyID;
            paramArray[2] = new SqlParameter("@ledgerAccountID", SqlDbType.Int);
            paramArray[2].Value = ledgerAccountID;
            paramArray[3] = new SqlParameter("@systemLedgerAccount", SqlDbType.NVarChar, 100);
            // A null systemLedgerAccount goes as DBNull, which under the summary's rule names no
            // system accounts to list.
            paramArray[3].Value = (object)systemLedgerAccount ?? DBNull.Value;
            paramArray[4] = new SqlParameter("@ledgerAccountTypeID", SqlDbType.Int);
            paramArray[4].Value = ledgerAccountTypeID;
            return SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_folio_categories", paramArray);
        }
        /// <summary>
        /// The property's rates (room charge) or taxes (ledger type 4), as RateTaxID and
        /// RateTaxName.
        /// </summary>
        public DataTable GetFolioRatesTaxes(int propertyID, int ledgerType)
        {
            SqlParameter[] paramArray = new SqlParameter[2];
            paramArray[0] = new SqlParameter("@propertyID", SqlDbType.Int);
            paramArray[0].Value = propertyID;
            paramArray[1] = new SqlParameter("@ledgerType", SqlDbType.Int);
            paramArray[1].Value = ledgerType;
            // Only the first table of the result is returned; any further result set the procedure
            // produces is dropped.
            return SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_folio_rates_taxes", paramArray).Tables[0];
        }
        /// <summary>
        /// The client's "Reservation" ledger account, or -1.
        /// </summary>
        public int GetReservationCategory(int clientID)
        {
            SqlParameter[] paramArray = new SqlParameter[1];
            paramArray[0] = new SqlParameter("@clientID", SqlDbType.Int);
            paramArray[0].Value = clientID;
            // Runs on ConnBraviRel through ExecuteScalar, so only the first column of the first
            // row is read.
            return Convert.ToInt32(SqlHelper.ExecuteScalar(ConnBraviRel, CommandType.StoredProcedure, "get_reservation_category", paramArray));
        }
        public DataSet getItemStatusTypesDS()
        {
            // Takes no parameters and returns the full DataSet as the procedure produces it.
            return SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_item_status_types");
        }
        /// <summary>
        /// Fills the list with the properties the user may post to (text propertyName, value
        /// propertyID).
        /// </summary>
        public void FillFolioProperties(DropDownList list, int clientID, int townID, int userID)
        {
            SqlParameter[] paramArray = new SqlParameter[3];
            paramArray[0] = new SqlParameter("@clientID", SqlDbType.Int);
            paramArray[0].Value = clientID;
            paramArray[1] = new SqlParameter("@townID", SqlDbType.Int);
            paramArray[1].Value = townID;
            paramArray[2] = new SqlParameter("@userID", SqlDbType.Int);
            paramArray[2].Value = userID;
            // Only Tables[0] is bound; the two field names set next must match its columns, or
            // DataBind throws.
            list.DataSource = SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_folio_properties", paramArray).Tables[0];
            list.DataTextField = "propertyName";
            list.DataValueField = "propertyID";
            // By default DataBind replaces the list's items with the bound rows (unless
            // AppendDataBoundItems is set), so items added before this call are lost.
            list.DataBind();
        }
        /// <summary>
        /// The rate's details (get_rates_detail): rateDisplayName, ratePlanID, rateInterval and
        /// packageID.
        /// </summary>
        public DataSet getRateDetails(string rateID)
        {
            SqlParameter[] paramArray = new SqlParameter[1];
            paramArray[0] = new SqlParameter("@rateID", SqlDbType.Int);
            // rateID arrives as text: "42" becomes 42, null becomes 0, and non-numeric text throws
            // FormatException before the query runs.
            paramArray[0].Value = Convert.ToInt32(rateID);
            return SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_rates_detail", paramArray);
        }
        /// <summary>
        /// The package's components: ledgerAccountID, ledgerAccountName, ledgerAccountTypeID,
        /// componentName and amount, priced for the party.
        /// </summary>
        public DataSet getPackageComponents(int packageID, int adults, int children)
        {
            SqlParameter[] paramArray = new SqlParameter[3];
            paramArray[0] = new SqlParameter("@packageID", SqlDbType.Int);
            paramArray[0].Value = packageID;
            paramArray[1] = new SqlParameter("@adults", SqlDbType.Int);
            paramArray[1].Value = adults;
            paramArray[2] = new SqlParameter("@children", SqlDbType.Int);
            paramArray[2].Value = children;
            // Both head counts go to the procedure, so the same package can come back with
            // different component amounts for a different party.
            return SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_package_components", paramArray);
        }
        /// <summary>
        /// The inventory rates offered for the stay (get_inventory_rates), one row a rate.
        /// </summary>
        public DataTable getRates(int adults, int persons, DateTime arriveDate, DateTime departDate, int sourceID, int townID, int clientID, int propertyID, int roomClassID, int roomID, string folioItemDate, int ratePlanID, string promoCode)
        {
            // arriveDate and departDate become the startDate and endDate of getInventoryRates, and
            // from there @dateArrived and @dateDeparted; only the first table is kept.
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
            // A SqlParameter can sit in only one SqlParameterCollection at a time, so each query
            // gets a fresh array from getRateParameters rather than a shared one.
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
            // Takes the same thirteen parameters as getInventoryRates; only the procedure differs,
            // and it returns one row for each season a rate touches.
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
            // Same parameter set again; derived rows carry the parent's id in rateid, so callers
            // must read derivedRateID to tell a derived rate from its parent.
            return Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_derived_rates",
                getRateParameters(adults, persons, startDate, endDate, sourceID, townID, clientID, propertyID, roomClassID, roomID, folioItemDate, ratePlanID, promoCode));
        }
        /// <summary>
        /// The plan's rate overrides for the nights startDate to endDate (departure): rateID (-1),
        /// amount and dateStay, one row a night.
        /// </summary>
        public DataSet getRateOverrideRates(int adults, int persons, DateTime startDate, DateTime endDate, int sourceID, int clientID, int propertyID, int roomClassID, int ratePlanID, string promoCode)
        {
            // Ten parameters rather than the thirteen of getRateParameters: there is no townID,
            // roomID or item date, and the dates go as @dateStart and @dateEnd.
            SqlParameter[] paramsRateOverride = new SqlParameter[10];
            // The (name, value) constructor lets ADO.NET infer each type from the value: an int
            // gives Int, a DateTime gives DateTime and the promo code string gives NVarChar.
            paramsRateOverride[0] = new SqlParameter("@clientID", clientID);
            paramsRateOverride[1] = new SqlParameter("@propertyID", propertyID);
            paramsRateOverride[2] = new SqlParameter("@roomClassID", roomClassID);
            paramsRateOverride[3] = new SqlParameter("@sourceID", sourceID);
            paramsRateOverride[4] = new SqlParameter("@dateStart", startDate);
            paramsRateOverride[5] = new SqlParameter("@dateEnd", endDate);
            paramsRateOverride[6] = new SqlParameter("@adults", adults);
            paramsRateOverride[7] = new SqlParameter("@persons", persons);
            paramsRateOverride[8] = new SqlParameter("@ratePlanID", ratePlanID);
            // string.IsNullOrEmpty sends both null and an empty string as DBNull, so a blank promo
            // code means no promo code.
            paramsRateOverride[9] = new SqlParameter("@ratePromoCode", string.IsNullOrEmpty(promoCode) ? (object)DBNull.Value : promoCode);
            return Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_rateOverride_rates", paramsRateOverride);
        }
        /// <summary>
        /// The parameters the rate procedures take, as RateEngine sends them; an empty promo code
        /// or item date goes as NULL.
        /// </summary>
        private SqlParameter[] getRateParameters(int adults, int persons, DateTime startDate, DateTime endDate, int sourceID, int townID, int clientID, int propertyID, int roomClassID, int roomID, string folioItemDate, int ratePlanID, string promoCode)
        {
            // The order of entries does not matter to the call, because stored procedure
            // parameters are matched by name.
            SqlParameter[] paramsRates = new SqlParameter[13];
            paramsRates[0] = new SqlParameter("@adults", adults);
            paramsRates[1] = new SqlParameter("@persons", persons);
            // The caller's start and end dates go out under the arrival and departure names the
            // rate procedures expect.
            paramsRates[2] = new SqlParameter("@dateArrived", startDate);
            paramsRates[3] = new SqlParameter("@dateDeparted", endDate);
            paramsRates[4] = new SqlParameter("@sourceID", sourceID);
            paramsRates[5] = new SqlParameter("@townID", townID);
            paramsRates[6] = new SqlParameter("@clientID", clientID);
            paramsRates[7] = new SqlParameter("@propertyID", propertyID);
            paramsRates[8] = new SqlParameter("@roomClassID", roomClassID);
            paramsRates[9] = new SqlParameter("@roomID", roomID);
            // Convert.ToDateTime parses folioItemDate with the current culture, so the text must
            // be in that culture's format; unreadable text throws FormatException before any query
            // runs.
            paramsRates[10] = new SqlParameter("@FolioItemDate", string.IsNullOrEmpty(folioItemDate) ? (object)DBNull.Value : Convert.ToDateTime(folioItemDate));
            paramsRates[11] = new SqlParameter("@ratePlanID", ratePlanID);
            paramsRates[12] = new SqlParameter("@ratePromoCode", string.IsNullOrEmpty(promoCode) ? (object)DBNull.Value : promoCode);
            return paramsRates;
        }
        /// <summary>
        /// Pushes a template account's new items (copied) and voided items (their copies voided)
        /// to the reservations picked up from the template, inside the caller's transaction. The
        /// ids are comma-separated item ids.
        /// </summary>
        public void SynchronizeTemplateItems(string itemIdForNewItems, string itemIdForVoidedItems, bool isCopyNewFolioItemToPickedReservation, SqlCommand cmd)
        {
            // NVarChar without a length lets SqlClient size the parameter from the string, so a
            // long comma-separated id list is not cut at a fixed width.
            SqlParameter[] paramArray = new SqlParameter[3];
            paramArray[0] = new SqlParameter("@newItemIDs", SqlDbType.NVarChar);
            paramArray[0].Value = itemIdForNewItems;
            paramArray[1] = new SqlParameter("@voidedItemIDs", SqlDbType.NVarChar);
            paramArray[1].Value = itemIdForVoidedItems;
            paramArray[2] = new SqlParameter("@isCopyNewFolioItemToPickedReservation", SqlDbType.Bit);
            paramArray[2].Value = isCopyNewFolioItemToPickedReservation;
            // The scalar result is discarded; because the work runs in the caller's transaction, a
            // later rollback also undoes the copied and voided items.
            executeOnCommand("synchronize_template_items", paramArray, cmd);
        }
        /// <summary>
        /// Copies the room block's template items for the reservation's room and stay into the
        /// reservation's master folio, inside the caller's transaction.
        /// </summary>
        public void SynchronizeTemplateItemsForAdvancedGroups(int clientID, int propertyID, int blockID, int assignedRoomID, int unAssignedRoomID, int reservationID, DateTime startDate, DateTime endDate, int userID, bool isTaxExempt, SqlCommand cmd)
        {
            // Both assignedRoomID and unAssignedRoomID are sent as given; nothing here chooses
            // between them.
            SqlParameter[] paramArray = new SqlParameter[10];
            paramArray[0] = new SqlParameter("@clientID", SqlDbType.Int);
            paramArray[0].Value = clientID;
            paramArray[1] = new SqlParameter("@propertyID", SqlDbType.Int);
            paramArray[1].Value = propertyID;
            paramArray[2] = new SqlParameter("@blockID", SqlDbType.Int);
            paramArray[2].Value = blockID;
            paramArray[3] = new SqlParameter("@assignedRoomID", SqlDbType.Int);
            paramArray[3].Value = assignedRoomID;
            paramArray[4] = new SqlParameter("@unAssignedRoomID", SqlDbType.Int);
            paramArray[4].Value = unAssignedRoomID;
            paramArray[5] = new SqlParameter("@reservationID", SqlDbType.Int);
            paramArray[5].Value = reservationID;
            paramArray[6] = new SqlParameter("@startDate", SqlDbType.DateTime);
            paramArray[6].Value = startDate;
            paramArray[7] = new SqlParameter("@endDate", SqlDbType.DateTime);
            paramArray[7].Value = endDate;
            paramArray[8] = new SqlParameter("@userID", SqlDbType.Int);
            paramArray[8].Value = userID;
            paramArray[9] = new SqlParameter("@isTaxExempt", SqlDbType.Bit);
            paramArray[9].Value = isTaxExempt;
            // Runs on the caller's command before any commit, so the copied items belong to the
            // same unit of work as whatever else the caller does on cmd.
            executeOnCommand("synchronize_template_items_for_advanced_groups", paramArray, cmd);
        }

        /// <summary>
        /// Inserts (transactionID -1) or updates one folio item inside the caller's transaction and
        /// returns its transactionID. A new master item gets its itemID from the database.
        /// </summary>
        public int SaveFolioItem(FolioItem item, int folioID, int userID, SqlCommand cmd)
        {
            // All 39 slots are filled below; adding a procedure parameter means enlarging the
            // array with it.
            SqlParameter[] paramArray = new SqlParameter[39];
            paramArray[0] = new SqlParameter("@transactionID", SqlDbType.Int);
            paramArray[0].Value = item.transactionID;
            paramArray[1] = new SqlParameter("@itemID", SqlDbType.UniqueIdentifier);
            // itemID goes as it is, without guidOrNull. To read the itemID the database gives a
            // new master item, pass the returned transactionID to getFolioItemID on the same cmd.
            paramArray[1].Value = item.itemID;
            paramArray[2] = new SqlParameter("@folioID", SqlDbType.Int);
            paramArray[2].Value = folioID;
            paramArray[3] = new SqlParameter("@isMaster", SqlDbType.Bit);
            paramArray[3].Value = item.masterItem;
            paramArray[4] = new SqlParameter("@parentItemID", SqlDbType.UniqueIdentifier);
            // guidOrNull turns innConstants.DefaultGuid into DBNull, so an item without a parent,
            // parent payment or template item stores NULL links rather than a placeholder Guid.
            paramArray[4].Value = guidOrNull(item.parentItemID);
            paramArray[5] = new SqlParameter("@ParentPaymentItemID", SqlDbType.UniqueIdentifier);
            paramArray[5].Value = guidOrNull(item.ParentPaymentItemID);
            paramArray[6] = new SqlParameter("@templateItemID", SqlDbType.UniqueIdentifier);
            paramArray[6].Value = guidOrNull(item.TemplateItemID);
            paramArray[7] = new SqlParameter("@dateEffective", SqlDbType.DateTime);
            // dateEffective is a DateTime sent unchanged, unlike the audit, statement and
            // commission dates below, which arrive as strings and go through dateOrNull.
            paramArray[7].Value = item.dateEffective;
            paramArray[8] = new SqlParameter("@ledgerAccountID", SqlDbType.Int);
            paramArray[8].Value = item.ledgeraccountID;
            paramArray[9] = new SqlParameter("@ledgerAccountName", SqlDbType.NVarChar, 100);
            paramArray[9].Value = (object)item.ledgerAccountName ?? DBNull.Value;
            paramArray[10] = new SqlParameter("@ledgerAccountTypeID", SqlDbType.Int);
            paramArray[10].Value = item.ledgeraccounttypeid;
            paramArray[11] = new SqlParameter("@displayCaption", SqlDbType.NVarChar, 200);
            paramArray[11].Value = (object)item.displayCaption ?? DBNull.Value;
            paramArray[12] = new SqlParameter("@roomID", SqlDbType.Int);
            // An id equal to innConstants.DefaultIDMinusOne means none and goes as DBNull; any
            // other value, 0 included, is stored as it is. Reservation, reference and audit user
            // ids below follow the same rule.
            paramArray[12].Value = item.roomID == innConstants.DefaultIDMinusOne ? (object)DBNull.Value : item.roomID;
            paramArray[13] = new SqlParameter("@roomNumber", SqlDbType.NVarChar, 20);
            paramArray[13].Value = (object)item.roomNumber ?? DBNull.Value;
            paramArray[14] = new SqlParameter("@propertyID", SqlDbType.Int);
            paramArray[14].Value = item.propertyID == innConstants.DefaultIDMinusOne ? (object)DBNull.Value : item.propertyID;
            paramArray[15] = new SqlParameter("@reservationID", SqlDbType.Int);
            paramArray[15].Value = item.reservationID == innConstants.DefaultIDMinusOne ? (object)DBNull.Value : item.reservationID;
            paramArray[16] = new SqlParameter("@itemDetail", SqlDbType.NVarChar, 200);
            paramArray[16].Value = (object)item.itemDetail ?? DBNull.Value;
            paramArray[17] = new SqlParameter("@note", SqlDbType.NVarChar, 500);
            paramArray[17].Value = (object)item.note ?? DBNull.Value;
            paramArray[18] = new SqlParameter("@referenceId", SqlDbType.Int);
            paramArray[18].Value = item.referenceId == innConstants.DefaultIDMinusOne ? (object)DBNull.Value : item.referenceId;
            paramArray[19] = new SqlParameter("@referenceTypeId", SqlDbType.Int);
            paramArray[19].Value = item.referenceTypeId == innConstants.DefaultIDMinusOne ? (object)DBNull.Value : item.referenceTypeId;
            paramArray[20] = new SqlParameter("@amount", SqlDbType.Money);
            paramArray[20].Value = item.amount;
            paramArray[21] = new SqlParameter("@transactionStatusID", SqlDbType.Int);
            paramArray[21].Value = item.transactionStatusID;
            paramArray[22] = new SqlParameter("@isTaxable", SqlDbType.Bit);
            paramArray[22].Value = item.isTaxable;
            paramArray[23] = new SqlParameter("@isIgnore", SqlDbType.Bit);
            paramArray[23].Value = item.isIgnore;
            paramArray[24] = new SqlParameter("@isPercent", SqlDbType.Bit);
            paramArray[24].Value = item.isPercent;
            paramArray[25] = new SqlParameter("@taxItemValue", SqlDbType.Money);
            paramArray[25].Value = item.taxItemValue;
            paramArray[26] = new SqlParameter("@giftCertificateNo", SqlDbType.Int);
            // Here the test is <= 0: a GiftCertificateNo of 0 or -5 goes as NULL and 1234 goes as
            // 1234; IssuedBy follows the same rule.
            paramArray[26].Value = item.GiftCertificateNo <= 0 ? (object)DBNull.Value : item.GiftCertificateNo;
            paramArray[27] = new SqlParameter("@issuedBy", SqlDbType.Int);
            paramArray[27].Value = item.IssuedBy <= 0 ? (object)DBNull.Value : item.IssuedBy;
            paramArray[28] = new SqlParameter("@issuedTo", SqlDbType.NVarChar, 100);
            // An IssuedTo that Utils.IsStringEmptyOrNull reports as empty is stored as NULL.
            paramArray[28].Value = Utils.IsStringEmptyOrNull(item.IssuedTo) ? (object)DBNull.Value : item.IssuedTo;
            paramArray[29] = new SqlParameter("@packageQuantity", SqlDbType.Int);
            // ItemQuantity fills @packageQuantity; the procedure sees only that name.
            paramArray[29].Value = item.ItemQuantity;
            paramArray[30] = new SqlParameter("@isVAT", SqlDbType.Bit);
            paramArray[30].Value = item.isVAT;
            paramArray[31] = new SqlParameter("@derivedRateID", SqlDbType.Int);
            // DerivedRateID is sent even when it is 0, which is the value getInventoryRates rows
            // carry for a rate that is not derived.
            paramArray[31].Value = item.DerivedRateID;
            paramArray[32] = new SqlParameter("@DoNotRoute", SqlDbType.Bit);
            paramArray[32].Value = item.DoNotRoute;
            paramArray[33] = new SqlParameter("@dueDate", SqlDbType.DateTime);
            // DateTime.MinValue marks no due date. Sending it as it is would fail, because it lies
            // below the earliest value SQL Server's datetime type accepts.
            paramArray[33].Value = item.DueDate == DateTime.MinValue ? (object)DBNull.Value : item.DueDate;
            paramArray[34] = new SqlParameter("@dateAudited", SqlDbType.DateTime);
            paramArray[34].Value = dateOrNull(item.dateAudited);
            paramArray[35] = new SqlParameter("@userAudited", SqlDbType.Int);
            paramArray[35].Value = item.UserAudited == innConstants.DefaultIDMinusOne ? (object)DBNull.Value : item.UserAudited;
            paramArray[36] = new SqlParameter("@dateStatement", SqlDbType.DateTime);
            paramArray[36].Value = dateOrNull(item.dateStatement);
            paramArray[37] = new SqlParameter("@dateCommission", SqlDbType.DateTime);
            paramArray[37].Value = dateOrNull(item.dateCommission);
            paramArray[38] = new SqlParameter("@userID", SqlDbType.Int);
            paramArray[38].Value = userID;
            // The scalar is the transactionID; Convert.ToInt32 throws InvalidCastException if the
            // procedure returns DBNull.
            return Convert.ToInt32(executeOnCommand("save_folio_item", paramArray, cmd));
        }

        /// <summary>
        /// The itemID the database gave the transaction, read inside the caller's transaction.
        /// </summary>
        public Guid getFolioItemID(int transactionID, SqlCommand cmd)
        {
            SqlParameter[] paramArray = new SqlParameter[1];
            paramArray[0] = new SqlParameter("@transactionID", SqlDbType.Int);
            paramArray[0].Value = transactionID;
            // A uniqueidentifier scalar is turned into its string and parsed back by the Guid
            // constructor. When no row comes back, Convert.ToString gives an empty string, and the
            // constructor throws FormatException.
            return new Guid(Convert.ToString(executeOnCommand("get_folio_item_id", paramArray, cmd)));
        }

        /// <summary>
        /// Runs a procedure on the caller's command (its connection and transaction) and returns
        /// the first column of its first row.
        /// </summary>
        private object executeOnCommand(string procedureName, SqlParameter[] paramArray, SqlCommand cmd)
        {
            // The caller's command is changed in place: its text and type are overwritten on every
            // call, so one command can run several procedures in turn within one transaction, but
            // whatever the caller set there before is replaced.
            cmd.CommandText = procedureName;
            cmd.CommandType = CommandType.StoredProcedure;
            // The command's connection and transaction stay as the caller set them; only the text,
            // type and parameters are changed here.
            setParametersToSqlCommand(paramArray, cmd);
            // ExecuteScalar gives null when no row comes back and DBNull when the value is NULL;
            // each caller's Convert call decides what those become.
            return cmd.ExecuteScalar();
        }

        private static object guidOrNull(Guid value)
        {
            // Only a value equal to innConstants.DefaultGuid becomes DBNull; every other Guid is
            // boxed and sent.
            return value == innConstants.DefaultGuid ? (object)DBNull.Value : value;
        }

        private static object dateOrNull(string value)
        {
            // A string that Utils.IsStringEmptyOrNull reports as empty gives DBNull. Other text is
            // parsed with the current culture by Convert.ToDateTime, which throws FormatException
            // on text it cannot read.
            return Utils.IsStringEmptyOrNull(value) ? (object)DBNull.Value : Convert.ToDateTime(value);
        }
    }
}
