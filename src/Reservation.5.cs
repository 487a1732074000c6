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
    public partial class Reservation : taldeNiaBase
    {
        /// <summary>
        /// The reference (paymentReferenceID, the account billed) of the payment method the folio
        /// was given (its PaymentTypeId, a paymentID of the methods); empty when it has none.
        /// </summary>
        public string GetPaymentReferenceIdForFolio(FolioClass folio, DataTable paymentMethods, bool flag, SqlConnection conn)
        {
            if (Utils.IsStringEmptyOrNull(folio.PaymentTypeId))
            {
                return string.Empty;
            }
            DataRow[] methodRows = paymentMethods.Select("paymentID = " + Convert.ToInt32(folio.PaymentTypeId).ToString());
            return methodRows.Length > 0 ? Convert.ToString(methodRows[0]["paymentReferenceID"]) : string.Empty;
        }
        public void ChangeORRecreateFolioItems(string roomID, bool isTaxExempt, string startDate, string endDate, SqlConnection conn)
        {
            throw new NotImplementedException("Rates: the rate engine, nightly rates for a stay, and extending a stay by a night");
        }
        private void setRoomStatusDirty(int roomID, int userUpdate, SqlCommand cmd)
        {
            throw new NotImplementedException("Reservations: load, start, fill from a profile, save, drop nights, group bookings, status");
        }
        public void SetRoomNoDataTotheReservation(string autoAssignRoom, bool isTaxable, string roomID, bool flag, string blockID)
        {
            throw new NotImplementedException("Reservations: load, start, fill from a profile, save, drop nights, group bookings, status");
        }
        public double CalculateReservationTotalBalance(int propertyID)
        {
            throw new NotImplementedException("Reservations: availability, credit limit, tax exemption, key encoder, CRS and address look-ups, other reads");
        }
    }
}
