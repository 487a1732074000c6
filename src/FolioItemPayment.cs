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
    public class FolioItemPayment
    {
        public int FolioID { get; set; }
        public Guid ItemID { get; set; }
        public Guid PaymentItemID { get; set; }
        public string ItemName { get; set; }
        public int PropertyID { get; set; }
        public string LedgerAccountName { get; set; }
        public int FromFolioID { get; set; }
        public int ToFolioID { get; set; }
        public int FolioAccountType { get; set; }
        public double PaidAmount { get; set; }
        public double TotalAmount { get; set; }
        public double OpeningBalance { get; set; }
        public int UserInserted { get; set; }
        public DateTime DateInserted { get; set; }
        public bool IsChecked { get; set; }
        public bool IsPayment { get; set; }
        public bool IsVoid { get; set; }
        public bool IsAdvanceDeposit { get; set; }
        public bool IsAdvanceDepositUtilised { get; set; }
        public bool IsReservationItemRoute { get; set; }
        public bool IsSameReservationFolios { get; set; }
        public List<FolioItemPayment> GetPaymentDetails(int folioID)
        {
            throw new NotImplementedException("Folios: payments, transfers, voids, card authorisations and charge routing");
        }
        public Guid getVoidItemId(Guid itemID, string propertyID)
        {
            throw new NotImplementedException("Folios: payments, transfers, voids, card authorisations and charge routing");
        }
        public void InsertPaymentDetailsXMl(SqlCommand cmd, string paymentsXml, bool isItemAdvanceUtilised)
        {
            throw new NotImplementedException("Folios: payments, transfers, voids, card authorisations and charge routing");
        }
        public void VoidFolioItemAdvanceDepositPayment(SqlCommand cmd, Guid itemID, int clientID, int propertyID, string ledgerAccountName, bool isPayment)
        {
            throw new NotImplementedException("Folios: payments, transfers, voids, card authorisations and charge routing");
        }
        public void VoidFolioRoutingItemAdvanceDepositPayment(SqlCommand cmd, Guid itemID, int clientID, int propertyID, string ledgerAccountName, int fromFolioID, int toFolioID, int folioAccountType, bool isSameReservationFolios, bool isPayment)
        {
            throw new NotImplementedException("Folios: payments, transfers, voids, card authorisations and charge routing");
        }
        public void VoidFolioItemPost_Realization(SqlCommand cmd, Guid itemID)
        {
            throw new NotImplementedException("Folios: payments, transfers, voids, card authorisations and charge routing");
        }
    }
}
