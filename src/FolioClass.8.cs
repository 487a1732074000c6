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
    public partial class FolioClass : taldeNiaBase
    {
        private void setParentProperty(taldeNiaBase parent)
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        private Guid getCurrentItemEntityCount()
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        private Guid getNextItemEntityCount()
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        private void createSubFolios()
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        public int getFolioStatus()
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        public void resetFolioStatus()
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        public ArrayList getFiloItemsList()
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        public void getPaymentAndBillingInfo(int folioID, DataTable paymentTable)
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        public int getRoomCount(ArrayList roomsAssignmentList)
        {
            throw new NotImplementedException("Folios: room charges generated from a stay's rates, long stays, room moves, cancellation and credit amounts");
        }
        public void getComponentsForPackage(int packageID, int maxAdults, int maxChildren, int roomCount, int roomID, string roomNumber, bool isTaxable, int count)
        {
            throw new NotImplementedException("Folios: room charges generated from a stay's rates, long stays, room moves, cancellation and credit amounts");
        }
        public void createFItemsForComponents(DateTime dateEffective, bool isTaxable, int interval)
        {
            throw new NotImplementedException("Folios: room charges generated from a stay's rates, long stays, room moves, cancellation and credit amounts");
        }
        public void createFItemsForMonthlyComponents(DateTime dateEffective, bool isTaxable, int interval)
        {
            throw new NotImplementedException("Folios: room charges generated from a stay's rates, long stays, room moves, cancellation and credit amounts");
        }
        public void resetIsIncluded(FolioItem item, bool isIncluded)
        {
            throw new NotImplementedException("Folios: room charges generated from a stay's rates, long stays, room moves, cancellation and credit amounts");
        }
        public void SaveFolioItem(FolioItem item, SqlCommand cmd, int userID, int folioID)
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        public Guid getParentID(int transactionID, SqlCommand cmd)
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        public DataTable FolioPaymentMethods(int clientID, int propertyID, int reservationID, int accountID, int accountID2, int folioID)
        {
            throw new NotImplementedException("Folios: payments, transfers, voids, card authorisations and charge routing");
        }
    }
}
