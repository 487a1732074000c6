using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Xml.Serialization;
using Microsoft.ApplicationBlocks.Data;
using System.Web;
using braviRel.Enums;

namespace braviRel
{
    public partial class FolioClass : taldeNiaBase
    {
        #region Changing Rooms
        /// <summary>
        /// Reassign folio items the new room on the new created room dates
        /// </summary>
        /// <param name="newRoomID"></param>
        /// <param name="dateArrive"></param>
        /// <param name="newDateEffect"></param>
        /// <param name="roomNumber"></param>
        public void changeroomIDForNonRoomChargeFolioItems(Int32 newRoomID, DateTime dateArrive, DateTime newDateEffect, String roomNumber)
        {
            foreach (FolioItem currFolioItem in FolioItems)
            {
                Boolean isopenFilter = false;
                if (!currFolioItem.ledgerAccountName.Equals("Room Charge") && currFolioItem.transactionStatusID != Convert.ToInt32(Enums.TransactionStatus.Voided) && dateArrive == currFolioItem.dateEffective)
                {
                    isopenFilter = true;
                }
                if (isopenFilter)
                {
                    currFolioItem.changeRoomIdOnFitem(newRoomID, newDateEffect, roomNumber);
                }
            }

            if (SubFolios != null)
            {
                foreach (DictionaryEntry de in SubFolios.HtFolioObjects)
                {
                    SubFolios.getFolioObject((Int32)de.Key).changeroomIDForNonRoomChargeFolioItems(newRoomID, dateArrive, newDateEffect, roomNumber);
                }
            }
        }


        /// <summary>
        /// Look for any out of date range on the folio to update it to the new room and date effective
        /// </summary>
        /// <param name="roomAssignmentLst"></param>


        public void outofDateRangeItems(ArrayList roomAssignmentLst)
        {
            foreach (FolioItem currFolioItem in FolioItems)
            {
                Boolean isClean = false;
                foreach (RoomAssignment assignment1 in roomAssignmentLst)
                {
                    if (currFolioItem.transactionStatusID != Convert.ToInt32(Enums.TransactionStatus.Voided))
                    {
                        // An item is left alone if any assignment shares its date or its room.
                        if (Convert.ToDateTime(assignment1.dateEffective) == currFolioItem.dateEffective || Convert.ToInt32(assignment1.roomID) == currFolioItem.roomID)
                        {
                            isClean = true;
                            break;
                        }

                    }
                }
                if (!isClean && currFolioItem.transactionStatusID != Convert.ToInt32(Enums.TransactionStatus.Voided))
                {
                    // An item that matches nothing moves to the first assignment's room and keeps
                    // its date. The list has to be non-empty, or indexing [0] throws.
                    currFolioItem.changeRoomIdOnFitem(Convert.ToInt32(((RoomAssignment)roomAssignmentLst[0]).roomID), currFolioItem.dateEffective, ((RoomAssignment)roomAssignmentLst[0]).roomNumber);
                }
            }

            if (SubFolios != null)
            {
                foreach (DictionaryEntry de in SubFolios.HtFolioObjects)
                {
                    SubFolios.getFolioObject((Int32)de.Key).outofDateRangeItems(roomAssignmentLst);
                }
            }
        }


        /// <summary>
        /// This method is called when changing the number of the nights and spaning the new room changes to the newly created arrival dates
        /// </summary>
        /// <param name="roomAssignmentLst"></param>
        /// <param name="dateDepart"></param>
        /// <param name="dateArrive"></param>


        public void changeNonRoomchargeForEachFolio(ArrayList roomAssignmentLst, DateTime dateDepart, DateTime dateArrive)
        {
            foreach (RoomAssignment assignment in roomAssignmentLst)
            {
                changeroomIDForNonRoomChargeFolioItems(Convert.ToInt32(assignment.roomID), dateArrive, Convert.ToDateTime(assignment.dateEffective), assignment.roomNumber);
                // dateArrive moves forward one day per assignment until it equals dateDepart. The
                // assignments that follow all match departure-date items.
                if (dateDepart != dateArrive)
                {
                    dateArrive = dateArrive.AddDays(1);
                }
            }
            // Look out for any folio date range
            outofDateRangeItems(roomAssignmentLst);
        }

        /// <summary>
        /// Change the left out room charges
        /// </summary>
        /// <param name="roomAssignmentLst"></param>
        /// <param name="pDateDepart"></param>
        /// <param name="pDateArrive"></param>
        public void changeRoomchargeForEachFolio(ArrayList roomAssignmentLst, DateTime pDateDepart, DateTime pDateArrive)
        {
            DateTime arriveDateToCheck;    // local date
            Boolean setStatus = false;

            // DateEffect is the date which will be needed to be checked. Start at the arrival dates 
            arriveDateToCheck = pDateArrive;											// start with the arrival date

            // Assigning all Rooms on their effective Dates.
            foreach (RoomAssignment assignment in roomAssignmentLst)
            {

                foreach (FolioItem currFolioItem in FolioItems)
                {

                    // isItemModified stops an item from being moved twice while several
                    // assignments are walked through. setIsModifiedToFalse clears the flag
                    // afterwards.
                    if (currFolioItem.transactionStatusID != Convert.ToInt32(Enums.TransactionStatus.Voided) && arriveDateToCheck == currFolioItem.dateEffective && !currFolioItem.isItemModified)
                    {
                        currFolioItem.changeRoomIdOnFitem(Convert.ToInt32(assignment.roomID), Convert.ToDateTime(assignment.dateEffective), assignment.roomNumber.ToString());
                        currFolioItem.isItemModified = true;
                        setStatus = true;
                    }
                }

                // One night is checked per assignment. The assignment list is expected in date
                // order, one entry per night from arrival.
                arriveDateToCheck = arriveDateToCheck.AddDays(1);    // increment
                if (pDateDepart != arriveDateToCheck) // if NOT the same day then increment.
                {
                    arriveDateToCheck.AddDays(1);
                }
            }

            outofDateRangeItems(roomAssignmentLst);

            if (setStatus)
            {
                // The status is recomputed only when it is BalanceZero or OutOfBalance. Any other
                // status is kept as it is.
                if (FolioStatus == Convert.ToInt32(Enums.FolioStatus.OutOfBalance) || FolioStatus == Convert.ToInt32(Enums.FolioStatus.BalanceZero))
                {
                    FolioStatus = getFolioStatus();
                }
            }

            if (SubFolios != null)
            {
                foreach (DictionaryEntry de in SubFolios.HtFolioObjects)
                {
                    SubFolios.getFolioObject((Int32)de.Key).changeRoomchargeForEachFolio(roomAssignmentLst, pDateDepart, pDateArrive);
                }
            }
        }

        /// <summary>
        /// Change the room charge on assigning room for recreation event manager.
        /// </summary>
        /// <param name="roomAssignmentLst"></param>
        /// <param name="pDateDepart"></param>
        /// <param name="pDateArrive"></param>
        public void changeRoomchargeForEachFolioForRecreation(ArrayList roomAssignmentLst, DateTime pDateDepart, DateTime pDateArrive)
        {
            DateTime arriveDateToCheck;    // local date
            Boolean setStatus = false;

            // DateEffect is the date which will be needed to be checked. Start at the arrival dates 
            arriveDateToCheck = pDateArrive;											// start with the arrival date

            // Assigning all Rooms on their effective Dates.
            foreach (RoomAssignment assignment in roomAssignmentLst)
            {

                foreach (FolioItem currFolioItem in FolioItems)
                {

                    if (currFolioItem.transactionStatusID != Convert.ToInt32(Enums.TransactionStatus.Voided) && arriveDateToCheck == currFolioItem.dateEffective && !currFolioItem.isItemModified)
                    {
                        // The room changes here, but the item keeps its own effective date. The
                        // non-recreation version takes the assignment's date instead.
                        currFolioItem.changeRoomIdOnFitem(Convert.ToInt32(assignment.roomID), Convert.ToDateTime(currFolioItem.dateEffective), assignment.roomNumber.ToString());
                        currFolioItem.isItemModified = true;
                        setStatus = true;
                    }
                }

                arriveDateToCheck = arriveDateToCheck.AddDays(1);    // increment
                if (pDateDepart != arriveDateToCheck) // if NOT the same day then increment.
                {
                    arriveDateToCheck.AddDays(1);
                }
            }

            outofDateRangeItems(roomAssignmentLst);

            if (setStatus)
            {
                if (FolioStatus == Convert.ToInt32(Enums.FolioStatus.OutOfBalance) || FolioStatus == Convert.ToInt32(Enums.FolioStatus.BalanceZero))
                {
                    FolioStatus = getFolioStatus();
                }
            }

            if (SubFolios != null)
            {
                foreach (DictionaryEntry de in SubFolios.HtFolioObjects)
                {
                    SubFolios.getFolioObject((Int32)de.Key).changeRoomchargeForEachFolioForRecreation(roomAssignmentLst, pDateDepart, pDateArrive);
                }
            }
        }

        /// <summary>
        /// Void all room charge on folios when shortening or changing length of stay
        /// </summary>
        /// <param name="arrlstDates"></param>
        public void voidAllRoomChargesInFoliosInSelectedDates(ArrayList arrlstDates)
        {
            Boolean setStatus = false;
            foreach (FolioItem currFolioItem in FolioItems)
            {
                // Only room charges on the given dates, not yet voided, with no audit, commission
                // or statement date, are voided.
                if (arrlstDates.Contains(currFolioItem.dateEffective.Date) && currFolioItem.ledgerAccountName.Equals("Room Charge") && currFolioItem.transactionStatusID != Convert.ToInt32(Enums.TransactionStatus.Voided) && (currFolioItem.dateAudited == null) && (currFolioItem.dateCommission == null) && (currFolioItem.dateStatement == null))
                {
                    currFolioItem.voidFolioItem("Voided...");
                    setStatus = true;
                }
                else
                {
                    // A room charge on the given dates that is locked by an audit, commission or
                    // statement sets the message.
                    if (arrlstDates.Contains(currFolioItem.dateEffective.Date) && currFolioItem.ledgerAccountName.Equals("Room Charge") && currFolioItem.transactionStatusID != Convert.ToInt32(Enums.TransactionStatus.Voided) && ((currFolioItem.dateAudited != null) || (currFolioItem.dateCommission != null) || (currFolioItem.dateStatement != null)))
                        ErrorMsg = ConfigurationSettings.AppSettings["FolioItemsRemoveMsg"].ToString();
                }
            }

            if (setStatus)
            {
                if (FolioStatus == Convert.ToInt32(Enums.FolioStatus.BalanceZero) || FolioStatus == Convert.ToInt32(Enums.FolioStatus.OutOfBalance))
                {
                    // Voiding changes the balance, so a zero or out-of-balance folio is marked
                    // OutOfBalance.
                    FolioStatus = Convert.ToInt32(Enums.FolioStatus.OutOfBalance);
                }
            }

            if (SubFolios != null)
            {
                foreach (DictionaryEntry de in SubFolios.HtFolioObjects)
                {
                    SubFolios.getFolioObject((Int32)de.Key).voidAllRoomChargesInFoliosInSelectedDates(arrlstDates);
                }
            }
        }

        /// <summary>
        /// Voids the selected folio item.
        /// </summary>
        /// <param name="ItemID"></param>
        /// <param name="pVoidNote"></param>
        public void createVoidItemForSelectedRC(Guid ItemID, String pVoidNote)
        {
            SelectedItem(ItemID);
            GetSelectedItem().voidFolioItem(pVoidNote);
        }

        /// <summary>
        /// Voids all room charges, or all charges and room charges, which are not audited, stated or commissioned.
        /// </summary>
        /// <param name="fItemType"></param>
        /// <param name="voidNote"></param>
        /// <param name="isVoidSubFolio"></param>
        public void voidAllFolioItems(String fItemType, String voidNote, Boolean isVoidSubFolio)
        {
            Boolean setStatus = false;
            // All items are marked for inclusion first, so the voids apply to the whole folio and
            // not to a filtered view.
            resetFolioItemsToInclude(FolioItems, true);
            foreach (FolioItem currFolioItem in FolioItems)
            {
                if (fItemType == "RoomCharge")
                {
                    if (currFolioItem.ledgeraccounttypeid == Convert.ToInt32(Enums.FolioItemLedgerType.RoomCharge) && currFolioItem.transactionStatusID != Convert.ToInt32(Enums.TransactionStatus.Voided) && (currFolioItem.dateAudited == null) && (currFolioItem.dateStatement == null) && (currFolioItem.dateCommission == null))
                    {
                        setStatus = true;
                        currFolioItem.voidFolioItem(voidNote);
                    }
                }
                else if (currFolioItem.transactionStatusID != Convert.ToInt32(Enums.TransactionStatus.Voided))
                {
                    if ((currFolioItem.ledgeraccounttypeid == Convert.ToInt32(Enums.FolioItemLedgerType.Charge)) ||
                        (currFolioItem.ledgeraccounttypeid == Convert.ToInt32(Enums.FolioItemLedgerType.RoomCharge)))
                    {
                        if ((currFolioItem.dateAudited == null) && (currFolioItem.dateStatement == null) && (currFolioItem.dateCommission == null))
                        {
                            setStatus = true;
                            currFolioItem.voidFolioItem(voidNote);
                        }
                    }
                }
            }

            if (setStatus)
            {
                if (FolioStatus == Convert.ToInt32(Enums.FolioStatus.BalanceZero) || FolioStatus == Convert.ToInt32(Enums.FolioStatus.OutOfBalance))
                {
                    FolioStatus = Convert.ToInt32(Enums.FolioStatus.OutOfBalance);
                }
            }

            if (isVoidSubFolio && SubFolios != null)
            {
                foreach (DictionaryEntry de in SubFolios.HtFolioObjects)
                {
                    // Sub-folios are called with false, so the recursion goes one level deep only.
                    SubFolios.getFolioObject((Int32)de.Key).voidAllFolioItems(fItemType, voidNote, false);
                }
            }

            // Service fees are always voided along with their sub-folios, whatever isVoidSubFolio
            // and fItemType are.
            voidAllFolioItemsForServiceFee("ServiceFee", "Cancellation of ServiceFee", true);
        }

        /// <summary>
        /// Voids all service fee items which are not audited, stated or commissioned.
        /// </summary>
        /// <param name="fItemType"></param>
        /// <param name="voidServiceChangeNote"></param>
        /// <param name="isVoidSubFolioServiceChange"></param>
        public void voidAllFolioItemsForServiceFee(String fItemType, String voidServiceChangeNote, Boolean isVoidSubFolioServiceChange)
        {
            resetFolioItemsToInclude(FolioItems, true);
            foreach (FolioItem currFolioItem in FolioItems)
            {
                if (fItemType == "ServiceFee")
                {
                    String ledgerName = currFolioItem.ledgerAccountName.Trim();
                    if (String.Equals("Service Fee", ledgerName, StringComparison.InvariantCultureIgnoreCase) && currFolioItem.transactionStatusID != Convert.ToInt32(Enums.TransactionStatus.Voided) && (currFolioItem.dateAudited == null) && (currFolioItem.dateStatement == null) && (currFolioItem.dateCommission == null))
                    {
                        currFolioItem.voidFolioItem(voidServiceChangeNote);
                    }
                }
            }

            if (isVoidSubFolioServiceChange && SubFolios != null)
            {
                foreach (DictionaryEntry de in SubFolios.HtFolioObjects)
                {
                    SubFolios.getFolioObject((Int32)de.Key).voidAllFolioItemsForServiceFee(fItemType, voidServiceChangeNote, false);
                }
            }
        }

        /// <summary>
        /// Voids all payment items which are not card types and not posted.
        /// </summary>
        /// <param name="curRes"></param>
        /// <param name="curAcc"></param>
        /// <param name="voidNote"></param>
        /// <param name="isVoidSubFolio"></param>
        /// <param name="connBraviRel"></param>
        public void voidAllPaymentItems(Reservation curRes, Account curAcc, String voidNote, Boolean isVoidSubFolio, SqlConnection connBraviRel)
        {
            foreach (FolioItem currFolioItem in FolioItems)
            {
                // Card payments and posted payments are never voided here.
                if (currFolioItem.transactionStatusID != Convert.ToInt32(Enums.TransactionStatus.Voided) && currFolioItem.transactionStatusID != 5 && !currFolioItem.IsCardType() && !currFolioItem.IsItemPosted())
                {
                    if (currFolioItem.ledgeraccounttypeid == 3 || currFolioItem.ledgeraccounttypeid == 5)
                    {
                        currFolioItem.voidPaymentItem(curRes, curAcc, voidNote, connBraviRel, innUserContainer.UserName, true);
                    }
                }
            }

            if (isVoidSubFolio && SubFolios != null)
            {
                foreach (DictionaryEntry de in SubFolios.HtFolioObjects)
                {
                    SubFolios.getFolioObject((Int32)de.Key).voidAllPaymentItems(curRes, curAcc, voidNote, false, connBraviRel);
                }
            }
        }


        /// <summary>
        /// This  method aggregates each item on the folio and sets isItemModified attribute to false
        /// </summary>
        public void setIsModifiedToFalse()
        {
            // aggregate every item on the folio and sets isItemModified false
            foreach (FolioItem currFolioItem in FolioItems)
            {
                currFolioItem.setIsModifiedToFalseFItem();
            }
            if (SubFolios != null)
            {
                foreach (DictionaryEntry de in SubFolios.HtFolioObjects)
                {
                    SubFolios.getFolioObject((Int32)de.Key).setIsModifiedToFalse();
                }
            }
        }

        /// <summary>
        /// Create only one folio item for reservation status when any date is added to an existing reservation by itemQuantity.
        /// This method will also update the folio status.
        /// </summary>
        /// <param name="amountToPost"></param>
        /// <param name="ledgerAccountName"></param>
        /// <param name="pPropertyID"></param>
        /// <param name="isTaxExemp"></param>
        /// <param name="roomID"></param>
        /// <param name="roomNumber"></param>
        /// <param name="connInncenter"></param>
        /// <param name="strTimeByZone"></param>
        public void createFolioItemForReservationStatus(Double amountToPost, String ledgerAccountName, Int32 pPropertyID, Boolean isTaxExemp, Int32 roomID, String roomNumber, SqlConnection connInncenter, String strTimeByZone = "")
        {
            FolioQueries vQueries = new FolioQueries(connInncenter);
            // The lookup throws if no category row has this ledger account name. The name is
            // inserted into the filter text as it stands.
            Int32 vIDValue = Convert.ToInt32(vQueries.GetFolioCategories(SessionData.ClientID, pPropertyID, -1, "Room Charge", -1).Tables[0].Select("ledgerAccountName='" + ledgerAccountName + "'")[0]["ledgerAccountID"]);

            this.PropertyID = pPropertyID;
            this.ConnBraviRel = connInncenter;

            DateTime currentDate = DateTime.Now;
            // A supplied zone time replaces the server clock as the posting date.
            if (strTimeByZone != String.Empty)
                currentDate = Convert.ToDateTime(strTimeByZone);

            // create only one folio item for reservation status when any date is added to an existing reservation.
            this.CreateNewFolioItem(-1, currentDate.Date, ledgerAccountName,
                                        vIDValue,
                                        ledgerAccountName, roomID, roomNumber,
                                        innConstants.DefaultIDMinusOne, innConstants.DefaultIDMinusOne,
                                        amountToPost, "1.gif", 3, !isTaxExemp);
            // A new charge always leaves the folio out of balance.
            FolioStatus = Convert.ToInt32(Enums.FolioStatus.OutOfBalance);
        }

        /// <summary>
        /// Gets the charge routing value under the sub room folio
        /// </summary>
        /// <param name="mRoomBlockID"></param>
        /// <param name="mFClass"></param>
        /// <param name="sqlConnection"></param>
        public void getChargeRoutingValue(String mRoomBlockID, FolioClass mFClass, SqlConnection sqlConnection)
        {
            if (mFClass != null)
            {

                FolioClass subFolio;
                // A room block id of -1 or empty means the main folio itself is read.
                if (mRoomBlockID != innConstants.DefaultIDMinusOneString && mRoomBlockID != string.Empty)
                {
                    //If we scan a subfolio with SubFolioID
                    subFolio = mFClass.SubFolios.getFolioObject(Convert.ToInt32(mRoomBlockID));
                }
                else
                {
                    //If we scane a folio (non subfolio)
                    subFolio = mFClass;
                }

                ChargeRoutingOption = subFolio.ChargeRoutingOption;
            }
        }

        /// <summary>
        /// This method is used to calculate cancel charges based upon the percentage
        /// </summary>
        /// <param name="postChargeType"></param>
        /// <returns></returns>
        public Double calPercentCancelNoShowCharge(Int32 postChargeType)
        {
            return this.calPercentCancelNoShowCharge(postChargeType, false);
        }

        /// <summary>
        /// This method is used to calculate cancel charges based upon the percentage
        /// </summary>
        /// <param name="postChargeType"></param>
        /// <param name="includeTaxes"></param>
        /// <returns></returns>
        public Double calPercentCancelNoShowCharge(Int32 postChargeType, Boolean includeTaxes)
        {
            Double dPercentCharge = 0;
            foreach (FolioItem currFolioItem in FolioItems)
            {
                if (postChargeType == Convert.ToInt32(Enums.CancelCharges.PostRoomCharges))
                {
                    if ((currFolioItem.ledgeraccounttypeid == Convert.ToInt32(Enums.FolioItemLedgerType.RoomCharge)) && (currFolioItem.transactionStatusID != Convert.ToInt32(Enums.TransactionStatus.Voided)))
                    {
                        dPercentCharge += currFolioItem.GetAmount(includeTaxes, true, this.folioEntityType, this.isQuote);
                    }
                }
                else if (postChargeType == Convert.ToInt32(Enums.CancelCharges.PostRoomFolioCharges))
                {
                    //Exclude Schedule Charge item from folio Cancel/No Show charges calculation
                    if (currFolioItem.transactionStatusID != Convert.ToInt32(Enums.TransactionStatus.Voided))
                    {
                        if ((currFolioItem.ledgeraccounttypeid == Convert.ToInt32(Enums.FolioItemLedgerType.RoomCharge)) ||
                            (currFolioItem.ledgeraccounttypeid == Convert.ToInt32(Enums.FolioItemLedgerType.Charge)) ||
                            (currFolioItem.ledgeraccounttypeid == Convert.ToInt32(Enums.FolioItemLedgerType.Package)) ||
                            (currFolioItem.ledgeraccounttypeid == Convert.ToInt32(Enums.FolioItemLedgerType.SCharge)))
                        {
                            dPercentCharge += currFolioItem.GetAmount(includeTaxes, true, this.folioEntityType, this.isQuote);
                        }
                    }
                }
            }
            if (SubFolios != null)
            {
                foreach (DictionaryEntry de in SubFolios.HtFolioObjects)
                {
                    // Sub-folio totals are added in with the same charge type and tax setting.
                    dPercentCharge += SubFolios.getFolioObject((Int32)de.Key).calPercentCancelNoShowCharge(postChargeType, includeTaxes);
                }
            }
            return dPercentCharge;
        }

        /// <summary>
        /// This method is used to calculate cancel charges based upon the nights
        /// </summary>
        /// <param name="arrDates"></param>
        /// <returns></returns>
        public Double calNightsCancelNoShowCharge(ArrayList arrDates)
        {
            return this.calNightsCancelNoShowCharge(arrDates, false, 0);
        }

        public Double calNightsCancelNoShowCharge(ArrayList arrDates, Boolean includeTaxes, Int32 reservationNights = 0)
        {
            Double dPercentCharge = 0;
            Int32 itemQty = 1;
            foreach (FolioItem currFolioItem in FolioItems)
            {
                if ((currFolioItem.ledgeraccounttypeid == Convert.ToInt32(Enums.FolioItemLedgerType.RoomCharge)))
                {
                    // Multi-quantity room charges count even outside the chosen dates when the
                    // item count is not equal to the nights. The scaling below then reduces them.
                    if (arrDates.Contains(currFolioItem.dateEffective.Date) || (currFolioItem.ItemQuantity > 1 && FolioItems.Count != reservationNights))
                    {
                        if (currFolioItem.transactionStatusID != Convert.ToInt32(Enums.TransactionStatus.Voided))
                        {
                            dPercentCharge += currFolioItem.GetAmount(includeTaxes, true, this.folioEntityType, this.isQuote);
                        }
                    }
                }

                // The last item with a quantity above 1 sets itemQty.
                if (currFolioItem.ItemQuantity > 1)
                    itemQty = currFolioItem.ItemQuantity;
            }

            // Sub-folio totals come back already scaled by their own items, so they are kept apart.
            Double dSubFolioCharge = 0;
            if (SubFolios != null)
            {
                foreach (DictionaryEntry de in SubFolios.HtFolioObjects)
                {
                    dSubFolioCharge += SubFolios.getFolioObject((Int32)de.Key).calNightsCancelNoShowCharge(arrDates, includeTaxes, reservationNights);
                }
            }

            //itemQty - divides the total amt amongst the rooms; reservationNights - divides the total no of nights; arrDates - multiplies the total amts amongst the selected nights
            if (itemQty > 1 && reservationNights > 0 && dPercentCharge > 0 && reservationNights > arrDates.Count)
                dPercentCharge = dPercentCharge / reservationNights * arrDates.Count;

            return dPercentCharge + dSubFolioCharge;
        }

        /// <summary>
        /// This method is used to check that subfolio exist or not.
        /// </summary>
        /// <param name="accountID"></param>
        /// <returns></returns>
        public Boolean chkfolioExist(Int32 accountID)
        {
            Boolean blInExist = false;
            if (SubFolios != null)
            {
                foreach (DictionaryEntry de in SubFolios.HtFolioObjects)
                {
                    if (SubFolios.getFolioObject((Int32)de.Key).TransAccountRefID == accountID)
                    {
                        blInExist = true;
                        break;
                    }
                }
            }
            return blInExist;
        }

        /// <summary>
        /// This method is used to get the existing folio.
        /// </summary>
        /// <param name="accountID"></param>
        /// <returns></returns>
        public FolioClass getExistFolio(Int32 accountID)
        {
            FolioClass objFolio = null;
            // SubFolios has to be non-null. When no account matches, the last sub-folio checked is
            // returned, or null if there are none.
            foreach (DictionaryEntry de in SubFolios.HtFolioObjects)
            {
                objFolio = SubFolios.getFolioObject((Int32)de.Key);
                if (objFolio.TransAccountRefID == accountID)
                {
                    break;
                }
            }
            return objFolio;
        }

        /// <summary>
        /// This method is used to add a new folio Item for a fixed type Item. For example Payment.
        /// </summary>
        /// <param name="itemID"></param>
        /// <param name="ledgerAccountChosen"></param>
        /// <param name="ledgerAccountID"></param>
        /// <param name="displayCaption"></param>
        /// <param name="roomId"></param>
        /// <param name="roomNumber"></param>
        /// <param name="referenceId"></param>
        /// <param name="referenceTypeId"></param>
        /// <param name="amount"></param>
        /// <param name="transactionstatus"></param>
        /// <param name="iFolioEntityType"></param>
        /// <param name="isTaxable"></param>
        /// <param name="ledgerType"></param>
        /// <param name="rtComponentQuantity"></param>
        /// <returns></returns>
        public FolioItem CreateNewFolioItem(Int32 itemID, String ledgerAccountChosen, Int32 ledgerAccountID, String displayCaption, Int32 roomId, String roomNumber, Int32 referenceId, Int32 referenceTypeId, Double amount, String transactionstatus, Int32 iFolioEntityType, Boolean isTaxable, Int32 ledgerType, Int32 rtComponentQuantity, Int32 pPropertyID, DataRow drSubTransWithAmount, DateTime dateEffective)
        {

            // Converting through the short date string removes the time part.
            FolioItem newFitem = CreateFolioItem(itemID, Convert.ToDateTime(dateEffective.Date.ToShortDateString()), ledgerAccountChosen, ledgerAccountID, displayCaption, roomId, roomNumber, referenceId, referenceTypeId, amount, transactionstatus, iFolioEntityType, isTaxable, ledgerType, rtComponentQuantity, 0, 0, String.Empty);
            if (drSubTransWithAmount == null)
            {
                return newFitem;
            }
            // Create a child or subreccord of the Folio Item, if the total amount has to be divided into Tip, Tax Service Charge and tax.
            if (Double.Parse(drSubTransWithAmount["tipAmount"].ToString()) != innConstants.DEFAULTIDZERO)
            {
                newFitem.CreateSubTransactionForPOS(innConstants.TipAmount, drSubTransWithAmount["tipAmount"].ToString(), folioEntityType, isTaxable, ledgerAccountChosen, ledgerAccountID.ToString(), ConnBraviRel, dateEffective);
            }
            if (Double.Parse(drSubTransWithAmount["serviceCharge"].ToString()) != innConstants.DEFAULTIDZERO)
            {
                newFitem.CreateSubTransactionForPOS(innConstants.ServiceCharge, drSubTransWithAmount["serviceCharge"].ToString(), folioEntityType, isTaxable, ledgerAccountChosen, ledgerAccountID.ToString(), ConnBraviRel, dateEffective);
            }
            if (Double.Parse(drSubTransWithAmount["taxAmount"].ToString()) != innConstants.DEFAULTIDZERO)
            {
                newFitem.CreateSubTransactionForPOS("Tax", drSubTransWithAmount["taxAmount"].ToString(), folioEntityType, isTaxable, ledgerAccountChosen, ledgerAccountID.ToString(), ConnBraviRel, dateEffective);
            }
            if (Double.Parse(drSubTransWithAmount["discount"].ToString()) != innConstants.DEFAULTIDZERO)
            {
                // The discount is stored negative by adding a leading minus sign to its text.
                newFitem.CreateSubTransactionForPOS(innConstants.Discount, "-" + drSubTransWithAmount["discount"].ToString(), folioEntityType, isTaxable, ledgerAccountChosen, ledgerAccountID.ToString(), ConnBraviRel, dateEffective);
            }
            return newFitem;

        }

        /// <summary>
        /// This method is used to check transfer item.
        /// </summary>
        /// <param name="itemID"></param>
        /// <returns></returns>
        public Boolean CheckTransferItem(Guid itemID)
        {
            Boolean parFound = false;
            foreach (FolioItem currFolioItem in FolioItems)
            {
                // A transfer is detected when another item names this id as its parent.
                if (currFolioItem.parentItemID == itemID)
                {
                    parFound = true;
                    break;
                }
            }
            return parFound;
        }

        /// <summary>
        /// This method is used to get the parent Item By Item.
        /// </summary>
        /// <param name="itemID"></param>
        /// <returns></returns>
        public FolioItem GetParentItemByItem(Guid itemID)
        {
            // The default Guid means no item, so null is returned straight away.
            if (itemID == innConstants.DefaultGuid)
                return null;
            foreach (FolioItem currFolioItem in FolioItems)
            {
                if (currFolioItem.parentItemID == itemID)
                {
                    return currFolioItem;
                }
            }
            return null;
        }

        /// <summary>
        /// This method is used to set the folio to object.
        /// </summary>
        /// <param name="folioTypeMode"></param>
        /// <param name="identity"></param>
        public void SetFolioToObject(Int32 folioTypeMode, Int32 identity)
        {
            if ((int)Enums.FolioType.Reservation == folioTypeMode)
            {
                innUserContainer.getReservationObject(identity).CurrentFolio = this;
            }
            else if ((int)Enums.FolioType.Account == folioTypeMode)
            {
                innUserContainer.getAccountObject(identity).CurrentFolio = this;
            }
        }

        /// <summary>
        /// This method is used to set the fItem to save.
        /// </summary>
        /// <param name="fItem"></param>
        /// <param name="InnCenterCommand"></param>
        public void SetFItemToSave(FolioItem fItem, SqlCommand InnCenterCommand)
        {
            SaveFolioItem(fItem, InnCenterCommand, SessionData.UserID, FolioID);
        }
        /// <summary>
        /// This method is used to calculate Folio Total Balance.
        /// </summary>
        /// <param name="pPropertyID"></param>
        /// <returns></returns>
        public Double CalculateFolioTotalBalance(Int32 pPropertyID)
        {
            this.PropertyID = pPropertyID;
            foreach (FolioItem currFolioItem in FolioItems)
            {
                // Each item is aggregated before the summary, so the balance includes
                // sub-transactions.
                currFolioItem.Aggregate();
            }
            resetFolioItemsToInclude(FolioItems, true);
            return GetAmountSummary().Balance;
        }
        /// <summary>
        /// This method is used to add Billing Info For AutoType.
        /// </summary>
        /// <param name="pParent"></param>
        public void AddBillingInfoForAutoType(Reservation pParent)
        {
            AccountQuries AccQuery = new AccountQuries(ConnBraviRel);
            if (TransAccountRefID != innConstants.DefaultIDMinusOne)
            {
                DataSet AccountInfo = AccQuery.getAccountDetails(TransAccountRefID);
                if (AccountInfo.Tables[0].Rows.Count > 0)
                {
                    // Auto-pay accounts are recognised by payment type id 3, compared as text.
                    if (Convert.ToString(AccountInfo.Tables[0].Rows[0]["accountPaymentTypeId"]).Equals(3.ToString()))   //PayType Auto
                    {
                        DataTable dtPaymentMethod = new DataTable();
                        Int32 tempAccountID = -1;
                        Int32 tempAccountID2 = -1;
                        String tempProfileType = String.Empty;

                        if (AccountType == Convert.ToInt32(Enums.AccountType.TravelAgent))
                        {
                            tempAccountID = TransAccountRefID;
                            tempProfileType = "Account (Travel Agent)";
                        }
                        else if (AccountType == Convert.ToInt32(Enums.AccountType.Corporate) || AccountType == Convert.ToInt32(Enums.AccountType.UnitOwner) || AccountType == Convert.ToInt32(Enums.AccountType.Group))
                        {
                            tempAccountID2 = TransAccountRefID;
                            if (AccountType == Convert.ToInt32(Enums.AccountType.Corporate))
                                tempProfileType = "Account (Corp/Member)";
                            else if (AccountType == Convert.ToInt32(Enums.AccountType.UnitOwner))
                                tempProfileType = "Account (Unit Owner)";
                            else if (AccountType == Convert.ToInt32(Enums.AccountType.Group))
                                tempProfileType = "Account (Group)";

                        }

                        if (FolioEntityType == Convert.ToInt32(Enums.PaymentLocation.Reservation))
                        {
                            dtPaymentMethod = Utils.setDistinctValueToPayments(FolioPaymentMethods(ClientID, pParent.PropertyID, innConstants.DefaultIDMinusOne, tempAccountID2, tempAccountID, innConstants.DefaultIDMinusOne));
                        }
                        else if (FolioEntityType == Convert.ToInt32(Enums.PaymentLocation.Account))
                        {
                            dtPaymentMethod = Utils.setDistinctValueToPayments(FolioPaymentMethods(ClientID, innConstants.DefaultIDMinusOne, innConstants.DefaultIDMinusOne, TransAccountRefID, innConstants.DefaultIDMinusOne, innConstants.DefaultIDMinusOne));
                        }
                        // When no row matches, Select()[0] throws and the billing fields keep
                        // their earlier values.
                        try
                        {
                            if (dtPaymentMethod.Rows.Count > 0)
                            {
                                DataRow dr;

                                if (TransAccountRoomID != null && TransAccountRoomID != innConstants.DefaultIDMinusOneString)
                                {
                                    // A room-bound account row is chosen by room. Otherwise the
                                    // profile caption picks the row.
                                    dr = dtPaymentMethod.Select("roomid='" + TransAccountRoomID + "'")[0];
                                }
                                else
                                {
                                    dr = dtPaymentMethod.Select("originalLedgerAccountName='" + tempProfileType + "'")[0];
                                }
                                PaymentTypeId = dr["paymentID"].ToString();
                                BillingTypeID = dr["ledgerAccountId"].ToString();
                                BillingTypeName = dr["ledgerAccountDescription"].ToString();
                                PaymentReferenceID = pParent.GetPaymentReferenceIdForFolio(this, dtPaymentMethod, false, ConnBraviRel);
                            }
                        }
                        catch { }

                    }
                }
            }
        }


        /// <summary>
        /// This method is used to check Authorize List.
        /// </summary>
        /// <param name="authType"></param>
        /// <param name="ConnBraviRel"></param>
        /// <param name="isUseSubFolio"></param>
        /// <returns></returns>
        public Boolean CheckAuthorizeList(Int32 authType, SqlConnection ConnBraviRel, Boolean isUseSubFolio)
        {
            PaymentGateways PayGat = new PaymentGateways(ConnBraviRel);

            // One authorisation of the type on this folio is enough, and sub-folios are not read.
            if (PayGat.getAuthList(FolioID, null, authType).Rows.Count >= 1)
                return true;

            if (isUseSubFolio && SubFolios != null)
            {
                foreach (DictionaryEntry de in SubFolios.HtFolioObjects)
                {
                    if (SubFolios.getFolioObject((Int32)de.Key).CheckAuthorizeList(authType, ConnBraviRel, false))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This method is used to cancel Authorised Transactions.
        /// </summary>
        /// <param name="identity"></param>
        /// <param name="folioEntityType"></param>
        /// <param name="propertyID"></param>
        /// <param name="ConnBraviRel"></param>
        /// <param name="isUseSubFolio"></param>
        public void CancelAuthorisedTransactions(Int32 identity, Int32 folioEntityType, Int32 propertyID, SqlConnection ConnBraviRel, Boolean isUseSubFolio, String dateEffective = "")
        {
            // The main folio and each sub-folio cancel their authorisations only at zero balance.
            if (GetAmountSummary().Balance == 0)
            {
                CancelAuthorisedTransaction(identity, folioEntityType, propertyID, ConnBraviRel, dateEffective);
            }
            if (isUseSubFolio && SubFolios != null)
            {
                foreach (DictionaryEntry de in SubFolios.HtFolioObjects)
                {
                    SubFolios.getFolioObject((Int32)de.Key).CancelAuthorisedTransactions(identity, folioEntityType, propertyID, ConnBraviRel, false, dateEffective);
                }
            }
        }

        /// <summary>
        /// Cancel Authorised Transaction on folio (Internal Method)
        /// </summary>
        /// <param name="identity"></param>
        /// <param name="folioEntityType"></param>
        /// <param name="propertyID"></param>
        /// <param name="ConnBraviRel"></param>
        /// <returns></returns>
        private Boolean CancelAuthorisedTransaction(Int32 identity, Int32 folioEntityType, Int32 propertyID, SqlConnection ConnBraviRel, String dateEffective = "")
        {
            try
            {
                PaymentGateways PayGat = new PaymentGateways(ConnBraviRel);
                foreach (DataRow item in PayGat.getAuthList(FolioID, null).Rows)
                {
                    Payment paymentInfo = new Payment(identity, folioEntityType, ConnBraviRel);
                    paymentInfo.CancelAuthorizeTransaction(this, new Guid(item["ItemId"].ToString()), propertyID, dateEffective);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any failure ends the loop, and the authorisations left are not cancelled.
                return false;
            }
        }


        /// <summary>
        /// This method is used to calculate Authorised Amount.
        /// </summary>
        /// <returns></returns>
        public Double calculateAuthAmount()
        {
            Double authAmount = 0;
            foreach (FolioItem currFolioItem in FolioItems)
            {
                if (currFolioItem.transactionStatusID == Convert.ToInt32(Enums.TransactionStatus.Authorized))
                {
                    // Aggregate runs before amount is read, so the authorised total includes
                    // children.
                    currFolioItem.Aggregate();
                    authAmount += currFolioItem.amount;
                }
            }
            return authAmount;
        }

        /// <summary>
        /// Long Stay Rates** Special Logic Applied to calculate long stay rates for different scenarios.
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="dtRates"></param>
        /// <param name="RoomsAssignmentList"></param>
        /// <param name="levelOption"></param>
        /// <returns></returns>
        public DataTable LongStayRates(DateTime startDate, DateTime endDate, DataTable dtRates, ArrayList RoomsAssignmentList, Int32 levelOption)
        {
            DataTable dtLongStay = new DataTable("LongStay");
            DataColumn dcrateID = new DataColumn("rateID", typeof(Int32));
            DataColumn dcRoomID = new DataColumn("roomID", typeof(Int32));
            DataColumn dcRooNum = new DataColumn("roomNumber", typeof(String));
            DataColumn dcrateDisplayName = new DataColumn("rateDisplayName", typeof(String));
            DataColumn dcDateEffective = new DataColumn("DateEffective", typeof(String));
            DataColumn dcInterval = new DataColumn("Interval", typeof(Int32));
            DataColumn dcAmount = new DataColumn("Amount", typeof(Double));
            DataColumn dcPackageId = new DataColumn("packageID", typeof(Int32));


            dtLongStay.Columns.Add(dcrateID);
            dtLongStay.Columns.Add(dcRoomID);
            dtLongStay.Columns.Add(dcRooNum);
            dtLongStay.Columns.Add(dcrateDisplayName);
            dtLongStay.Columns.Add(dcDateEffective);
            dtLongStay.Columns.Add(dcInterval);
            dtLongStay.Columns.Add(dcAmount);
            dtLongStay.Columns.Add(dcPackageId);

            // Nights booked, where the departure day is not counted. For example, 1 Jan to 15 Feb
            // gives 45.
            Int32 totalDaysBooked = (endDate - startDate).Days;
            Int32 interval = 0;
            DateTime stayDate;

            Int32 totalDaysLeft;

            totalDaysLeft = totalDaysBooked;
            Int32 i;
            Int32 iDays = 0;
            for (i = 0; i < totalDaysBooked; )
            {
                //for programing opt.
                if (i == 0)
                {
                    stayDate = startDate;

                    if (levelOption == Convert.ToInt32(Enums.LongStayOptions.DateBooked))        // CurrentDate that plus some days needed
                    {
                        interval = RepeatDateBooked(stayDate, totalDaysLeft);
                        iDays = i;
                    }
                    else if (levelOption == Convert.ToInt32(Enums.LongStayOptions.FirstDayEachMonth))   // from the first day to rest of the days are calc
                    {
                        interval = FirstDayEachMonth(startDate, totalDaysLeft, i);
                    }
                    else       // from the startdate til the end of the month.
                    {
                        interval = LastDayEachMonth(stayDate, totalDaysLeft, i);
                    }
                }
                else if (levelOption == Convert.ToInt32(Enums.LongStayOptions.DateBooked))        // CurrentDate that plus some days needed
                {
                    stayDate = startDate.AddDays(i);
                    interval = RepeatDateBooked(stayDate, totalDaysLeft);
                }
                else if (levelOption == Convert.ToInt32(Enums.LongStayOptions.FirstDayEachMonth))   // from the first day to rest of the days are calc
                {
                    stayDate = startDate.AddDays(i);
                    interval = FirstDayEachMonth(stayDate, totalDaysLeft, i);
                }
                else      // from the startdate til the end of the month.
                {
                    stayDate = startDate.AddDays(i);
                    interval = LastDayEachMonth(stayDate, totalDaysLeft, i);
                }
                // The loop moves forward by the segment length. Each helper has to return a value
                // above zero, or i never reaches totalDaysBooked.
                i = i + interval;
                // After this line, totalDaysLeft is 0 only for the final segment. The proration
                // rules below use that test.
                totalDaysLeft = totalDaysBooked - i;

                DataRow dr = dtLongStay.NewRow();

                // DateEffective is stored as text, because the column is typed String.
                dr["DateEffective"] = stayDate.ToString();

                Int32 roomType = 0;
                RoomAssignment rAssignment = null;

                for (Int32 count = 0; count < RoomsAssignmentList.Count; count++)
                {
                    rAssignment = (RoomAssignment)RoomsAssignmentList[count];
                    // The stay date is compared after a round trip through its string form. The
                    // assignment date is parsed the same way, so both sides have the same
                    // precision.
                    if (DateTime.Parse(rAssignment.dateEffective) == DateTime.Parse(stayDate.ToString()))
                    {
                        dr["roomId"] = rAssignment.roomID;
                        dr["roomNumber"] = rAssignment.roomNumber;
                        roomType = Convert.ToInt32(rAssignment.roomClassID);
                        break;
                    }
                }

                Double effectiveRateAmount = 0;
                Double amountToCompare = 0;
                Double amountPerDay = 0;
                Int32 rateID = 0;
                Int32 tempRateID = 0;
                String rateDisplayName = String.Empty;
                String tempRateDisplayName = String.Empty;

                Double proRateAmount = 0;
                Boolean IsProrated = false;

                Double tmpProRateAmount = 0;
                Boolean tmpIsProrated = false;

                Int32 packageID = 0;
                Int32 tmpPackageID = 0;

                //Added for performance
                DataRow[] drs = dtRates.Select("roomClassId =" + roomType.ToString());

                foreach (DataRow dr1 in drs)
                {
                    DateTime seasonStartDate = Convert.ToDateTime(dr1["SeasonStartDate"].ToString());
                    DateTime seasonEndDate = Convert.ToDateTime(dr1["SeasonEndDate"].ToString());

                    if (seasonStartDate <= stayDate && seasonEndDate >= stayDate)
                    {
                        proRateAmount = Convert.ToDouble(dr1["proRateAmount"].ToString());
                        IsProrated = Convert.ToBoolean(dr1["isProrated"].ToString());

                        effectiveRateAmount = Convert.ToDouble(dr1["effectiveAmount"].ToString());
                        rateID = Convert.ToInt32(dr1["rateId"].ToString());

                        rateDisplayName = Convert.ToString(dr1["rateDisplayName"].ToString());
                        if (dr1["packageID"] != DBNull.Value)
                        {
                            packageID = Convert.ToInt32(dr1["packageID"].ToString());
                        }
                        else
                        {
                            packageID = 0;
                        }
                        /**Lowest rate % / Room rates + Package rates **/
                        if (amountToCompare == 0)
                        {
                            amountToCompare = effectiveRateAmount;
                            tempRateID = rateID;
                            tempRateDisplayName = rateDisplayName;

                            tmpProRateAmount = proRateAmount;
                            tmpIsProrated = IsProrated;
                        }
                        else if (amountToCompare != 0)
                        {
                            // When a covering row is dearer than the best so far, the cheaper
                            // values are put back. The lowest effectiveAmount among covering rows
                            // wins, together with its rate id, name, proration settings and package.
                            if (effectiveRateAmount > amountToCompare)
                            {
                                effectiveRateAmount = amountToCompare;
                                rateID = tempRateID;
                                rateDisplayName = tempRateDisplayName;

                                proRateAmount = tmpProRateAmount;
                                IsProrated = tmpIsProrated;
                                packageID = tmpPackageID;
                            }
                        }
                    }
                    // The running best values are carried forward after every row, whether or not
                    // its season covers the stay date. The values that end up on the row come from
                    // the temp fields, not from the last row read.
                    amountToCompare = effectiveRateAmount;
                    tempRateID = rateID;
                    tempRateDisplayName = rateDisplayName;

                    tmpProRateAmount = proRateAmount;
                    tmpIsProrated = IsProrated;
                    tmpPackageID = packageID;
                }
                amountPerDay = amountToCompare;

                dr["rateID"] = tempRateID;
                dr["rateDisplayName"] = tempRateDisplayName;

                dr["Interval"] = interval;

                if (packageID != innConstants.DEFAULTIDZERO)
                {
                    dr["packageID"] = packageID;
                }
                else
                {
                    dr["packageID"] = DBNull.Value;
                }

                Int32 days = DateTime.DaysInMonth(stayDate.Year, stayDate.Month);
                Int32 day = stayDate.Day;
                Double tempAmount;
                // If the days set One day before months ends.
                if ((days - day) > 2 || totalDaysLeft == 0)
                {
                    if (IsProrated)
                    {
                        if (proRateAmount == 0)
                        {
                            // With no per-day prorate amount, the monthly rate is split by the
                            // days in the month. For example, 3100 / 31 * 10 nights = 1000.00.
                            tempAmount = (amountPerDay / days) * interval;
                        }
                        else
                        {
                            // A per-day prorate amount is multiplied by the nights, but never goes
                            // above the full monthly amount. For example, 120 * 30 = 3600 is
                            // capped at 3100.
                            tempAmount = (proRateAmount) * interval;
                            if (tempAmount > amountPerDay)
                                tempAmount = amountPerDay;
                        }
                        amountPerDay = Double.Parse(String.Format("{0:0.00}", tempAmount));

                    }
                    else
                    {
                        amountPerDay = Double.Parse(String.Format("{0:0.00}", amountPerDay));
                    }
                }
                else
                {
                    // Only January gets proration when one or two days remain. For other months
                    // this applies only when the segment itself is one or two nights long.
                    if (((days - day) == 2 || (days - day) == 1) && stayDate.Month == 1)
                    {
                        if (IsProrated)
                        {
                            if (proRateAmount == 0)
                            {
                                tempAmount = (amountPerDay / days) * interval;
                            }
                            else
                            {
                                tempAmount = (proRateAmount) * interval;
                                if (tempAmount > amountPerDay)
                                    tempAmount = amountPerDay;
                            }
                            amountPerDay = Double.Parse(String.Format("{0:0.00}", tempAmount));
                        }
                        else
                        {
                            amountPerDay = Double.Parse(String.Format("{0:0.00}", amountPerDay));
                        }
                    }
                    else if (interval == 1 || interval == 2)
                    {
                        if (IsProrated)
                        {
                            if (proRateAmount == 0)
                            {
                                tempAmount = (amountPerDay / days) * interval;
                            }
                            else
                            {
                                tempAmount = (proRateAmount) * interval;
                                if (tempAmount > amountPerDay)
                                    tempAmount = amountPerDay;
                            }
                            amountPerDay = Double.Parse(String.Format("{0:0.00}", tempAmount));
                        }
                        else
                        {
                            amountPerDay = Double.Parse(String.Format("{0:0.00}", amountPerDay));
                        }
                    }
                }

                // Added to keep the repeated days in first month.
                if (iDays == 0 && levelOption == Convert.ToInt32(Enums.LongStayOptions.DateBooked) && totalDaysLeft != 0)
                {
                    amountPerDay = amountToCompare;
                    iDays = i;
                }

                // A segment that starts on the 1st and spans the whole month is charged the full
                // rate, whatever proration would give.
                if (day == 1 && days == interval)
                {
                    amountPerDay = amountToCompare;
                }

                // Amounts are rounded to two decimals by formatting and parsing again. The parse
                // uses the current culture, the same culture used to write the string.
                amountPerDay = Double.Parse(String.Format("{0:0.00}", amountPerDay));

                dr["Amount"] = amountPerDay;

                dtLongStay.Rows.Add(dr);
            }
            return dtLongStay;
        }

        /// <summary>
        /// This method is used to get repeated Day Booked.
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="totalDays"></param>
        /// <returns></returns>
        private Int32 RepeatDateBooked(DateTime startDate, Int32 totalDays)
        {
            Int32 iUserSelectedDay = startDate.Day;
            Int32 actualDaysLeft;
            Int32 totalDaysinMonth = DateTime.DaysInMonth(startDate.Year, startDate.Month);
            // The segment is one calendar month of nights from the booked day, or fewer when fewer
            // nights remain.
            if (totalDays > totalDaysinMonth)
            {
                actualDaysLeft = totalDaysinMonth;
            }
            else
            {
                actualDaysLeft = totalDays;
            }
            // In January, when fewer than 4 days remain in the month, the segment runs into
            // February. For example, a start on 29 Jan gives diff 2 and 28 + 2 = 30 nights in a
            // non-leap year, or fewer when fewer nights remain. Month + 1 is safe only because the
            // month is January.
            Int32 diff = totalDaysinMonth - iUserSelectedDay;
            if (diff < 4 && startDate.Month == 1)
            {
                totalDaysinMonth = DateTime.DaysInMonth(startDate.Year, (startDate.Month + 1));
                actualDaysLeft = totalDaysinMonth + diff;
                if (actualDaysLeft > totalDays)
                    actualDaysLeft = totalDays;
            }
            return actualDaysLeft;
        }

        /// <summary>
        /// This method is used to get first Day each Month.
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="totalDays"></param>
        /// <param name="iDays"></param>
        /// <returns></returns>
        private Int32 FirstDayEachMonth(DateTime startDate, Int32 totalDays, Int32 iDays)
        {
            Int32 iUserSelectedDay = startDate.Day;
            Int32 actualDaysLeft;
            Int32 totalDaysinMonth = DateTime.DaysInMonth(startDate.Year, startDate.Month);

            // Later segments start on the 1st and cover the whole month. If a later segment starts
            // on another day, it runs to month end, the start day included.
            if (totalDays > totalDaysinMonth && iDays != 0)
            {
                if (iUserSelectedDay != 1)
                {
                    actualDaysLeft = totalDaysinMonth - iUserSelectedDay;
                    actualDaysLeft += 1;
                }
                else
                {
                    actualDaysLeft = totalDaysinMonth;
                }
            }
            else if (totalDays < totalDaysinMonth && iDays == 0)
            {
                // For a first segment shorter than the month: if fewer than 25 days remain in the
                // month, the segment ends at month end, for example 20 Jan gives 31 - 20 + 1 = 12,
                // or with the stay when it ends sooner. Otherwise the whole stay is one segment.
                if ((totalDaysinMonth - iUserSelectedDay) < 25)
                {
                    actualDaysLeft = totalDaysinMonth - iUserSelectedDay;
                    actualDaysLeft += 1;
                    if (actualDaysLeft > totalDays)
                        actualDaysLeft = totalDays;
                }
                else
                {
                    actualDaysLeft = totalDays;
                }
            }
            else if (iDays == 0)
            {
                // A first segment of a stay longer than a month runs from the start date to month
                // end. For example, 10 Jan gives 22.
                actualDaysLeft = totalDaysinMonth - iUserSelectedDay;
                actualDaysLeft += 1;
            }
            else
            {
                actualDaysLeft = totalDays;
            }

            return actualDaysLeft;
        }

        /// <summary>
        /// This method is used to get last Day each Month.
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="totalDays"></param>
        /// <param name="iDays"></param>
        /// <returns></returns>
        private Int32 LastDayEachMonth(DateTime startDate, Int32 totalDays, Int32 iDays)
        {
            Int32 iUserSelectedDay = startDate.Day;
            Int32 actualDaysLeft;
            Int32 totalDaysinMonth = DateTime.DaysInMonth(startDate.Year, startDate.Month);

            if (totalDays > totalDaysinMonth && iDays != 0)
            {
                // Later segments take the day count of the month after the start date, because
                // they start on a month's last day.
                DateTime currDate = startDate.AddDays(1);
                actualDaysLeft = DateTime.DaysInMonth(currDate.Year, currDate.Month);
            }
            else if (totalDays < totalDaysinMonth && iDays == 0)
            {
                DateTime currDate = startDate.AddDays(totalDays);
                Int32 currTotalDaysinMonth = DateTime.DaysInMonth(currDate.Year, currDate.Month);
                if (totalDaysinMonth != currTotalDaysinMonth)
                {
                    // The first segment stops one day before month end, for example 10 Jan gives
                    // 21. The next segment then starts on the last day, and its length is the
                    // following month's day count.
                    actualDaysLeft = totalDaysinMonth - iUserSelectedDay;
                }
                else
                {
                    actualDaysLeft = totalDays;
                }
            }
            else if (iDays == 0)
            {
                actualDaysLeft = totalDaysinMonth - iUserSelectedDay;
            }
            else
            {
                actualDaysLeft = totalDays;
            }

            // A start on the last day of a month would give 0 nights and stall the loop. It takes
            // the next month's length instead, capped by the nights left.
            if (iUserSelectedDay == totalDaysinMonth && actualDaysLeft == 0)
            {
                DateTime currDate = startDate.AddDays(1);
                actualDaysLeft = DateTime.DaysInMonth(currDate.Year, currDate.Month);

                if (actualDaysLeft > totalDays)
                    actualDaysLeft = totalDays;
            }

            return actualDaysLeft;
        }
        #endregion
    }
}
