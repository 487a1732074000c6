#region NameSpaces

using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;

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
        /// <summary>
        /// Recreates the master folio's room charges for the stay from startDate to endDate (the
        /// departure) after its nights changed, as a long stay extended by a night needs: the stay is
        /// priced again (setRateDetails), its room charges that are not audited, stated or
        /// commissioned are taken off (a stored one is marked deleted, a new one dropped) and the
        /// folio generates the stay's charges again. roomID is not used: the charges of every room of
        /// the stay are recreated. When no rate is found the charges are left as they are and
        /// ErrorMsg says why.
        /// </summary>
        public void ChangeORRecreateFolioItems(string roomID, bool isTaxExempt, string startDate, string endDate, SqlConnection conn)
        {
            string exceptionMessage;
            DataSet rateDetails = setRateDetails(this, SessionData.ClientID, this.SourceID, !this.IsRoomsSplit, innConstants.DEFAULTIDZERO, out exceptionMessage);
            if (exceptionMessage != string.Empty)
            {
                this.ErrorMsg = exceptionMessage;
                return;
            }
            DateTime arriveDate = Convert.ToDateTime(startDate);
            DateTime departDate = Convert.ToDateTime(endDate);
            TaxCalculation taxCalculation = new TaxCalculation(conn);
            int ledgerAccountID = Convert.ToInt32(taxCalculation.getLedgerAccountByProperty(this.PropertyID, "Room Charge").Tables[0].Rows[0]["ledgeraccountId"]);
            ArrayList folioItems = new ArrayList();
            foreach (FolioItem item in this.ResMasterFolio.FolioItems)
            {
                if (item.ledgeraccountID == ledgerAccountID
                    && item.transactionStatusID != (int)innConstants.TransactionStatusCodes.Delete
                    && item.dateEffective >= arriveDate && item.dateEffective < departDate
                    && item.dateAudited == null && item.dateStatement == null && item.dateCommission == null)
                {
                    if (item.transactionID == innConstants.DefaultIDMinusOne)
                    {
                        continue;
                    }
                    item.transactionStatusID = (int)innConstants.TransactionStatusCodes.Delete;
                    item.DirtyFlag = innConstants.DIRTY_FLAG_UPDATE;
                    foreach (FolioItem subItem in item.subTransactions)
                    {
                        subItem.transactionStatusID = (int)innConstants.TransactionStatusCodes.Delete;
                        subItem.DirtyFlag = innConstants.DIRTY_FLAG_UPDATE;
                    }
                }
                folioItems.Add(item);
            }
            this.ResMasterFolio.FolioItems = folioItems;
            this.ResMasterFolio.innUserContainer = this.innUserContainer;
            this.ResMasterFolio.CreateAutoGenerationItems(this.RoomsAssignmentList, ledgerAccountID, this.SourceID, rateDetails, !isTaxExempt,
                innConstants.DEFAULTIDZERO, this);
            this.ResMasterFolio.FolioStatus = (int)innConstants.FolioStatusType.OPEN;
        }
        /// <summary>
        /// Marks the room dirty for housekeeping, on the caller's command and transaction.
        /// </summary>
        private void setRoomStatusDirty(int roomID, int userUpdate, SqlCommand cmd)
        {
            SqlParameter[] arParms = new SqlParameter[2];
            arParms[0] = new SqlParameter("@roomID", SqlDbType.Int);
            arParms[0].Value = roomID;
            arParms[1] = new SqlParameter("@userUpdate", SqlDbType.Int);
            arParms[1].Value = userUpdate;
            cmd.CommandText = "set_room_status_dirty";
            cmd.CommandType = CommandType.StoredProcedure;
            setParametersToSqlCommand(arParms, cmd);
            cmd.ExecuteNonQuery();
        }
        /// <summary>
        /// Gives a group reservation its rooms: one assignment a night, in the room given, or else in
        /// the first room of the reservation's room class that is free for the stay, each carrying
        /// the block. A taxable group is not tax exempt. Throws NO_ROOMS_AVAILABLE when no room is
        /// free.
        /// </summary>
        public void SetRoomNoDataTotheReservation(string autoAssignRoom, bool isTaxable, string roomID, bool flag, string blockID)
        {
            DataTable dtRooms;
            if (!string.IsNullOrEmpty(roomID) && roomID != innConstants.DefaultIDMinusOneString)
            {
                dtRooms = resQuries.getRoomDetails(Convert.ToInt32(roomID)).Tables[0];
            }
            else
            {
                dtRooms = resQuries.getRoomsAvailable(adults.ToString(), childern.ToString(), startDate.ToString(), endDate.ToString(),
                    propertyID.ToString(), roomClassID.ToString(), sourceID.ToString(), innClientID.ToString(),
                    Convert.ToInt32(autoAssignRoom), promoCode);
            }
            if (dtRooms.Rows.Count == 0)
            {
                throw new Exception("NO_ROOMS_AVAILABLE");
            }
            propertyName = dtRooms.Rows[0]["propertyName"].ToString();
            RoomID = Convert.ToInt32(dtRooms.Rows[0]["roomID"].ToString());
            setReservDetailslist();
            generateRoomAssignments(dtRooms);
            foreach (RoomAssignment rmAssignment in roomsAssignmentList)
            {
                rmAssignment.BlockID = blockID;
            }
            OldRoomsAssignmentList = roomsAssignmentList;
            isRoomsSplit = false;
            isTaxExempt = !isTaxable;
        }
        /// <summary>
        /// The balance of the reservation: of its master folio and of the master folio's sub-folios.
        /// </summary>
        public double CalculateReservationTotalBalance(int propertyID)
        {
            double totalBalance = ResMasterFolio.CalculateFolioTotalBalance(propertyID);
            if (ResMasterFolio.SubFolios != null)
            {
                foreach (DictionaryEntry de in ResMasterFolio.SubFolios.HtFolioObjects)
                {
                    totalBalance += ResMasterFolio.SubFolios.getFolioObject((int)de.Key).CalculateFolioTotalBalance(propertyID);
                }
            }
            return totalBalance;
        }
    }
}
