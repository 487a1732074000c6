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
        public DataTable getRates(int adults, int persons, DateTime arriveDate, DateTime departDate, int sourceID, int townID, int clientID, int propertyID, int roomClassID, int roomID, string folioItemDate, int ratePlanID, string promoCode)
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        public DataSet getInventoryRates(int adults, int persons, DateTime startDate, DateTime endDate, int sourceID, int townID, int clientID, int propertyID, int roomClassID, int roomID, string folioItemDate, int ratePlanID, string promoCode)
        {
            throw new NotImplementedException("Rates: the rate engine, nightly rates for a stay, and extending a stay by a night");
        }
        public DataSet getMonthlyInventoryRates(int adults, int persons, DateTime startDate, DateTime endDate, int sourceID, int townID, int clientID, int propertyID, int roomClassID, int roomID, string folioItemDate, int ratePlanID, string promoCode)
        {
            throw new NotImplementedException("Rates: the rate engine, nightly rates for a stay, and extending a stay by a night");
        }
        public DataSet getDerivedInventoryRates(int adults, int persons, DateTime startDate, DateTime endDate, int sourceID, int townID, int clientID, int propertyID, int roomClassID, int roomID, string folioItemDate, int ratePlanID, string promoCode)
        {
            throw new NotImplementedException("Rates: the rate engine, nightly rates for a stay, and extending a stay by a night");
        }
        public DataSet getRateOverrideRates(int adults, int persons, DateTime startDate, DateTime endDate, int sourceID, int clientID, int propertyID, int roomClassID, int ratePlanID, string promoCode)
        {
            throw new NotImplementedException("Rates: the rate engine, nightly rates for a stay, and extending a stay by a night");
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
