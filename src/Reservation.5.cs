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
        public string GetPaymentReferenceIdForFolio(FolioClass folio, DataTable paymentMethods, bool flag, SqlConnection conn)
        {
            throw new NotImplementedException("Folios: payments, transfers, voids, card authorisations and charge routing");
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
