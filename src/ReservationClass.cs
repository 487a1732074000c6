/*
 * Persists a reservation inside the caller's SQL transaction: the master record, its room
 * assignment rows, notes and folios, marking savepoints named "ReservationSave",
 * "RoomAssignmentSave" and "folioSave" along the way. Room rows are written one date range at a
 * time through stored procedures, either as runs of consecutive nights in one room (split mode),
 * as a single range, or as one range for an advanced group. When a room insert returns 0 for an
 * existing reservation, the writers compare the rooms against a pre-save snapshot and either throw
 * or roll back to "ReservationSave" and record a message. Folio credit limits are derived from
 * property settings, and exemption calls pass straight to resQuries.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;

using ZenraLix.Components.PaymentGateWays;
using braviRel;

namespace braviRel
{
    public partial class Reservation : taldeNiaBase
    {
        #region "Reservation Master"

        /// <summary>
        /// Copies its arguments into instance fields (resCommandObj, dtResRoomsAvailableBeforeSave,
        /// resRoomsAssignmentList and others) because the private room writers read those fields
        /// rather than parameters, so they must be set before any room is written. commandObj must
        /// carry an open transaction, since savepoints are set and rolled back on it. Order
        /// matters: the master row is saved first, old rooms are deleted, rooms re-inserted, then
        /// notes and folios. Returns AccntFolios as held after the folio save.
        /// </summary>
        public FolioClasses saveReservation(SqlCommand commandObj, DataTable dtRoomsAvailable, ArrayList pRoomsAssignmentList, DataTable dtRoomsAvailableBeforeSave, bool chkSplitRoomOrNot, int UserId, string pSelectedExcludeRoomDate, int loggedInSourceID, bool pIsNewlyAssigned = false)
        {
            string blockID = null;
            int roomID = 0;
            int roomID881026 = 0; //to accomodate GQ unnassigned rooms
            resCommandObj = commandObj;
            dtResRoomsAvailable = dtRoomsAvailable;
            resRoomsAssignmentList = pRoomsAssignmentList;
            dtResRoomsAvailableBeforeSave = dtRoomsAvailableBeforeSave;
            splitRoomOrNot = chkSplitRoomOrNot;
            userId = UserId;
            // Keeps the incoming ID because ReservationID is overwritten by the save below; the
            // old value decides whether this is a new reservation and is restored on a concurrency
            // failure.
            int tmpReservationID = ReservationID;
            // Excluded dates are recorded in the database (with type 2) and the returned list
            // replaces resRoomsAssignmentList, which the room loop below walks, so both must use
            // the same date string.
            if (pSelectedExcludeRoomDate != null && pSelectedExcludeRoomDate != string.Empty)
            {
                resQuries.excludeRoomsForReservation(ReservationID, pSelectedExcludeRoomDate, 2, userId, commandObj);
                resRoomsAssignmentList = removeRoomsFromResRoomsAssignmentList(resRoomsAssignmentList, pSelectedExcludeRoomDate);
            }

            // Status values are compared as strings. Only a change away from status "6" clears the
            // folio credit limit; staying at "6", or entering it, leaves the limit alone.
            if (PrevReservationStatus == 6.ToString())
            {
                if (ReservationStatusValue != 6.ToString())
                {
                    resetFolioCreditLimit();
                }
            }

            // saveReservationDetails returns the saved reservation's ID, or -1 when the row could
            // not be saved because of a concurrency conflict.
            ReservationID = resQuries.saveReservationDetails(this, commandObj);

            if (ReservationID == -1)
            {
                // Puts the original ID back before throwing so the object still refers to the
                // reservation it was loaded with.
                ReservationID = tmpReservationID;
                throw new Exception(innConstants.RESERVATION_CONCURRENCY);
            }

            // ConfirmationNo is read back inside the same transaction, so it reflects the row just
            // written.
            ConfirmationNo = resQuries.getConfirmationNo(ReservationID, commandObj);
            ConfirmationNumber = ConfirmationNo.ToString();
            // Savepoint after the master row; SaveRoomAssignment rolls back to this name on a soft
            // room failure, which undoes the room delete and inserts below but keeps the master
            // row.
            resCommandObj.Transaction.Save("ReservationSave");

            dateLastUpdated = DateUpdate;

            //Only Delete Rooms If its not new Reservation from here.
            if (tmpReservationID != innConstants.defaultReservationID)
            {
                // Existing room rows are removed so the inserts below replace them instead of
                // adding to them; this runs inside the savepoint window, so a rollback to
                // "ReservationSave" restores them.
                resQuries.deleteRoomsForThisReservation(tmpReservationID, resCommandObj);
            }

            // The regular path works from resRoomsAssignmentList (the argument, less excluded
            // dates); the advanced group path below reads the RoomsAssignmentList property
            // instead.
            if (!isAdvancedGroupReservation)
            {
                if (resRoomsAssignmentList != null)
                {
                    // Never assigned in this method, so it stays null and every writer call sends
                    // @roomAssignmentNumber as 1.
                    string roomAssignmentNumber = null;

                    RoomAssignment resRoomsAssignmentClassObj = new RoomAssignment(); //This object is to run existing functionality
                    RoomAssignment tempresRoomsAssignmentClassObj = new RoomAssignment(); //This object is only used in Split function functionality.

                    // Split mode groups consecutive list entries with the same roomID into one
                    // range. For nights D, D+1, D+2 in rooms A, A, B, the loop writes A from D to
                    // D+2 when it reaches B, and B (count 1) is written after the loop. A room
                    // that reappears later (A, B, A) yields three ranges. The list must hold at
                    // least one entry.
                    if (splitRoomOrNot)
                    {
                        tempresRoomsAssignmentClassObj = (RoomAssignment)resRoomsAssignmentList[0];
                        int count = 1;
                        string startDate = tempresRoomsAssignmentClassObj.dateEffective.ToString();
                        for (int i = 1; i < resRoomsAssignmentList.Count; i++)
                        {
                            if (((RoomAssignment)resRoomsAssignmentList[i]).roomID == tempresRoomsAssignmentClassObj.roomID)
                            {
                                count = count + 1;
                            }
                            else
                            {
                                // The range ends count days after its first night, truncated to
                                // midnight; e.g. start D with count 2 gives D+2, the departure
                                // morning after the last night in that room.
                                DateTime endDate = Convert.ToDateTime(startDate);
                                endDate = endDate.AddDays(count);
                                endDate = endDate.Date;
                                String endDate_String = endDate.ToString();
                                // The GDS writer is used whenever GDSModificationGDSCRSID differs
                                // from _defaultBlackoutCrsID; reservDetails is refreshed first
                                // because both writers read guest counts from it.
                                if (GDSModificationGDSCRSID != _defaultBlackoutCrsID)
                                {
                                    setReservDetailslist();
                                    SaveRoomAssignmentForGDSModification(startDate, endDate_String, Convert.ToInt32(tempresRoomsAssignmentClassObj.roomClassID), Convert.ToInt32(tempresRoomsAssignmentClassObj.roomID), ReservationStatusValue, UserUpdate == innConstants.DEFAULT_USERID ? String.Empty : UserUpdate.ToString(), tmpReservationID, PromoCode == null ? String.Empty : promoCode, tempresRoomsAssignmentClassObj.BlockID, loggedInSourceID, dtPrevStartDate, dtPrevEndDate, GDSModificationRoomclassID, roomAssignmentNumber);
                                }
                                else
                                {
                                    // A UserUpdate equal to DEFAULT_USERID is sent as an empty
                                    // string, which the writer turns into DBNull.
                                    SaveRoomAssignment(startDate, endDate_String, Convert.ToInt32(tempresRoomsAssignmentClassObj.roomClassID), Convert.ToInt32(tempresRoomsAssignmentClassObj.roomID), ReservationStatusValue, UserUpdate == innConstants.DEFAULT_USERID ? String.Empty : UserUpdate.ToString(), tmpReservationID, PromoCode == null ? String.Empty : promoCode, tempresRoomsAssignmentClassObj.BlockID, loggedInSourceID);
                                }
                                // Errmsg is normalised to empty so the test below works on null; a
                                // non-empty message stops the loop and later ranges are not
                                // written.
                                if (Errmsg == null)
                                {
                                    Errmsg = string.Empty;
                                }
                                if (Errmsg != string.Empty)
                                {
                                    break;
                                }

                                // The entry whose room differed starts the next run with a count
                                // of 1.
                                tempresRoomsAssignmentClassObj = (RoomAssignment)resRoomsAssignmentList[i];
                                count = 1;
                                startDate = tempresRoomsAssignmentClassObj.dateEffective.ToString();//starting the loop with the new room.
                            }
                        }
                        //To Save last Room.
                        if (Errmsg == null)
                        {
                            Errmsg = string.Empty;
                        }
                        // The loop only writes a run when the room changes, so the final run (or
                        // the only one, when the list has a single entry) is written here, unless
                        // an earlier run already set an error.
                        if (Errmsg == string.Empty)
                        {
                            DateTime endDate = Convert.ToDateTime(startDate);
                            endDate = endDate.AddDays(count);
                            endDate = endDate.Date;
                            String endDate_String = endDate.ToString();
                            if (GDSModificationGDSCRSID != _defaultBlackoutCrsID)
                            {
                                setReservDetailslist();
                                SaveRoomAssignmentForGDSModification(startDate, endDate_String, Convert.ToInt32(tempresRoomsAssignmentClassObj.roomClassID), Convert.ToInt32(tempresRoomsAssignmentClassObj.roomID), ReservationStatusValue, UserUpdate == innConstants.DEFAULT_USERID ? String.Empty : UserUpdate.ToString(), tmpReservationID, PromoCode == null ? String.Empty : promoCode, tempresRoomsAssignmentClassObj.BlockID, loggedInSourceID, dtPrevStartDate, dtPrevEndDate, GDSModificationRoomclassID, roomAssignmentNumber);
                            }
                            else
                            {
                                SaveRoomAssignment(startDate, endDate_String, Convert.ToInt32(tempresRoomsAssignmentClassObj.roomClassID), Convert.ToInt32(tempresRoomsAssignmentClassObj.roomID), ReservationStatusValue, UserUpdate == innConstants.DEFAULT_USERID ? String.Empty : UserUpdate.ToString(), tmpReservationID, PromoCode == null ? String.Empty : promoCode, tempresRoomsAssignmentClassObj.BlockID, loggedInSourceID);
                            }
                        }
                    }
                    else
                    {
                        // Without splitting, the whole stay is written as one range using the room
                        // and class of the last entry. The range starts at reservDetails[2] and
                        // ends the day after that entry's dateEffective; e.g. a last night on D
                        // gives a departure of D+1.
                        resRoomsAssignmentClassObj = (RoomAssignment)resRoomsAssignmentList[resRoomsAssignmentList.Count - 1];
                        if (GDSModificationGDSCRSID != _defaultBlackoutCrsID)
                        {
                            setReservDetailslist();
                            // setReservDetailslist runs only on this branch; the other branch
                            // reads reservDetails as it already stands.
                            String endDate_String = Convert.ToDateTime(resRoomsAssignmentClassObj.dateEffective).AddDays(1).Date.ToString();
                            SaveRoomAssignmentForGDSModification(reservDetails[2].ToString(), endDate_String, Convert.ToInt32(resRoomsAssignmentClassObj.roomClassID), Convert.ToInt32(resRoomsAssignmentClassObj.roomID), ReservationStatusValue, UserUpdate == innConstants.DEFAULT_USERID ? String.Empty : UserUpdate.ToString(), tmpReservationID, PromoCode == null ? String.Empty : promoCode, resRoomsAssignmentClassObj.BlockID, loggedInSourceID, dtPrevStartDate, dtPrevEndDate, GDSModificationRoomclassID, roomAssignmentNumber);
                        }
                        else
                        {
                            String endDate_String = Convert.ToDateTime(resRoomsAssignmentClassObj.dateEffective).AddDays(1).Date.ToString();
                            SaveRoomAssignment(reservDetails[2].ToString(), endDate_String, Convert.ToInt32(resRoomsAssignmentClassObj.roomClassID), Convert.ToInt32(resRoomsAssignmentClassObj.roomID), ReservationStatusValue, UserUpdate == innConstants.DEFAULT_USERID ? String.Empty : UserUpdate.ToString(), tmpReservationID, PromoCode == null ? String.Empty : promoCode, resRoomsAssignmentClassObj.BlockID, loggedInSourceID, roomAssignmentNumber);
                        }
                    }

                    // For advanced groups with a block, every row of the pre-save snapshot gets
                    // its room assignment number updated under that block and the newly saved
                    // ReservationID. The block is taken from resRoomsAssignmentClassObj, which
                    // only the non-split branch fills from the list.
                    if (innUserContainer != null && innUserContainer.EnabledAdvanceGroups && IsGroup)
                        if (dtRoomsAvailableBeforeSave != null && Convert.ToInt32(resRoomsAssignmentClassObj.BlockID) > 0)
                        {
                            //Update RoomAssignmentNumber
                            for (int i = 0; i < dtRoomsAvailableBeforeSave.Rows.Count; i++)
                            {
                                Update_RoomAssignmentNO(Convert.ToDateTime(dtRoomsAvailableBeforeSave.Rows[i]["dateEffective"]), Convert.ToInt32(dtRoomsAvailableBeforeSave.Rows[i]["roomClassID"]), Convert.ToInt32(dtRoomsAvailableBeforeSave.Rows[i]["roomAssignmentNumber"]), Convert.ToInt32(resRoomsAssignmentClassObj.BlockID), ReservationID);
                            }
                        }
                    // Savepoint after rooms; it is set even if a soft failure already rolled back
                    // to "ReservationSave".
                    resCommandObj.Transaction.Save("RoomAssignmentSave");
                }
            }
            else
            {
                // Advanced group path: the whole stay is saved as one range from the first entry's
                // arrival to the last entry's departure.
                String userUpdateString = null;
                bool currentPrimaryRoomSetting = false;
                String astrRoomNumber = String.Empty;
                String arrive = null;
                String depart = null;
                int rangeLenght = 0;
                bool hasRangesToSave = false;
                currentPrimaryRoomSetting = pIsNewlyAssigned;
                // Both IDs start at DefaultIDMinusOne; the loop below sets at most one of them.
                roomID881026 = roomID = innConstants.DefaultIDMinusOne;
                if (RoomsAssignmentList != null)
                {
                    //io of 881026 we need to capture the none GQ room
                    foreach (RoomAssignment rmAssgn in RoomsAssignmentList)
                    {
                        // Only the first entry is examined, since both outcomes break. The room
                        // number is the text after the first colon of roomDisplayName, trimmed;
                        // e.g. "X: 101" gives "101". A real room number (not Unassigned_GQ) goes
                        // to roomID881026; otherwise roomID is set and the room number is empty or
                        // Unassigned_GQ. blockID also comes from this entry.
                        astrRoomNumber = !String.IsNullOrEmpty(rmAssgn.roomDisplayName) && rmAssgn.roomDisplayName.Split(':').Length > 1 ? rmAssgn.roomDisplayName.Split(':')[1].Trim() : String.Empty;
                        blockID = rmAssgn.BlockID;
                        if (!String.IsNullOrEmpty(astrRoomNumber) && !String.Equals(astrRoomNumber, innConstants.Unassigned_GQ, StringComparison.InvariantCultureIgnoreCase))
                        {
                            roomID881026 = Convert.ToInt32(rmAssgn.roomID);
                            break;
                        }
                        roomID = Convert.ToInt32(rmAssgn.roomID);
                        break;
                    }
                    //end of io 881026
                    rangeLenght = RoomsAssignmentList.Count;
                    // Dates are reformatted as "MMM dd yyyy" strings; indexing [0] and
                    // [rangeLenght - 1] requires a non-empty list.
                    arrive = Convert.ToDateTime(((RoomAssignment)RoomsAssignmentList[0]).ArriveDate).ToString("MMM dd yyyy");
                    depart = Convert.ToDateTime(((RoomAssignment)RoomsAssignmentList[rangeLenght - 1]).DepartDate).ToString("MMM dd yyyy");
                    userUpdateString = UserUpdate == innConstants.DEFAULT_USERID ? String.Empty : UserUpdate.ToString();
                    hasRangesToSave = true;
                    // Unlike the regular path, this passes the freshly saved ReservationID rather
                    // than tmpReservationID.
                    SaveRoomAssignment(arrive, depart, userUpdateString, ReservationID, blockID, roomID881026, roomID, astrRoomNumber, currentPrimaryRoomSetting, hasRangesToSave);
                    resCommandObj.Transaction.Save("RoomAssignmentSave");
                }
            }

            // Notes are linked to the saved reservation ID with entity type 3 and written on the
            // same command and transaction.
            if (currentNotes != null)
            {
                currentNotes.EntityRefID = ReservationID;
                currentNotes.EntityType = 3;
                CurrentNotes.saveNotes(resCommandObj);
            }

            // Null is normalised so the comparison below treats no message as success.
            if (Errmsg == null)
            {
                Errmsg = string.Empty;
            }
            // Folios are saved when rooms saved cleanly, or when a room failure left
            // checkToSaveFolioWhenRoomsNotSaved true, which the writers set only when the pre-save
            // rooms still match by date. The "folioSave" savepoint is set in either case even if
            // ResMasterFolio is null.
            if (Errmsg == string.Empty || (Errmsg != string.Empty && checkToSaveFolioWhenRoomsNotSaved))
            {
                if (ResMasterFolio != null)
                {
                    if (!isAdvancedGroupReservation)
                    {
                        SaveFolio();
                    }
                    else
                    {
                        // Convert.ToInt32 of a null string returns 0, so a missing block ID
                        // reaches the folio save as 0; the two room IDs are those chosen in the
                        // loop above, one of them left at DefaultIDMinusOne.
                        SaveFolioForAdvancedGroups(Convert.ToInt32(blockID), roomID881026, roomID);
                    }
                }
                resCommandObj.Transaction.Save("folioSave");
            }

            //While Moving Back From Credit Card Payment
            if (oldRoomsAssignmentList != null && oldRoomsAssignmentList.Count > 0 && InitReservationID != innConstants.DEFAULTIDZERO)
            {
                // Only on a return from card payment with a prior room list and a non-zero initial
                // ID, and only at status "6", are rooms changed to dirty: first with no argument,
                // then for roomsNeedDirtyStatus when it has entries.
                if (ReservationStatusValue == 6.ToString())
                {
                    changeRoomsToDirty();
                    if (roomsNeedDirtyStatus.Count > 0)
                    {
                        changeRoomsToDirty(roomsNeedDirtyStatus);
                    }
                }
            }
            return AccntFolios;
        }

        #endregion
        /// <summary>
        /// Assumes ResMasterFolio is set; called when the status moves away from "6".
        /// </summary>
        private void resetFolioCreditLimit()
        {
            ResMasterFolio.CreditLimit = 0;
        }
        #region "Credit Limit Functions"
        /// <summary>
        /// A non-zero limit already on the folio is kept and only rounded. Otherwise the property's
        /// defaultCreditLimitOnReservation picks the method: 1 is a percentage of a basis chosen by
        /// defaultCreditLimitType (1 total charges, 2 room charges, 3 balance), 2 a fixed amount, 3
        /// a number of nights' charges. A null setting becomes -1 and leaves the limit unchanged.
        /// E.g. mode 1, basis total charges of 400 and 25 percent give 100 before rounding.
        /// </summary>
        public void calculateReservationCreditLimit()
        {
            if (ResMasterFolio.CreditLimit != innConstants.DEFAULTIDZERO)
            {
                //if passed on from import screen
                ResMasterFolio.CreditLimit = Utils.getRoundValue(ResMasterFolio.CreditLimit);
            }
            else
            {
                // This read uses the shared ConnBraviRel connection, not the transaction on
                // resCommandObj. If the connection has no string, it falls back to the "dbString"
                // app setting, and it is left open.
                if (ConnBraviRel.State == ConnectionState.Closed)
                {
                    if (String.IsNullOrEmpty(ConnBraviRel.ConnectionString))
                    {
                        ConnBraviRel.ConnectionString = ConfigurationSettings.AppSettings["dbString"];
                    }
                    ConnBraviRel.Open();
                }
                // Reads row 0 of table 0, so the property must return at least one row or the
                // indexer throws.
                DataSet propertyInfo = Utils.GetPropertyDetails(PropertyID, ConnBraviRel);
                // DBNull maps to -1 so the positive test below skips all calculation.
                int defaultCreditLimitOnReservation = propertyInfo.Tables[0].Rows[0]["defaultCreditLimitOnReservation"] == (object)System.DBNull.Value ?
                    -1 : Convert.ToInt32(propertyInfo.Tables[0].Rows[0]["defaultCreditLimitOnReservation"]);

                if (defaultCreditLimitOnReservation > 0)
                {
                    if (defaultCreditLimitOnReservation == 1)
                    {
                        // The same variable is reused to hold the basis type. The percentage is
                        // converted without a DBNull check, so it must be present whenever mode 1
                        // is set.
                        defaultCreditLimitOnReservation = propertyInfo.Tables[0].Rows[0]["defaultCreditLimitType"] == (object)DBNull.Value ? -1 : Convert.ToInt32(propertyInfo.Tables[0].Rows[0]["defaultCreditLimitType"]);
                        double creditLimitPercentage = Convert.ToDouble(propertyInfo.Tables[0].Rows[0]["percentCreditLimitOnReservation"]);
                        // A basis type outside 1 to 3 (including -1 from null) leaves CreditLimit
                        // as it was before the percentage is applied.
                        if (defaultCreditLimitOnReservation == 1)
                            calculateCreditLimitBasisTotalCharges();
                        else if (defaultCreditLimitOnReservation == 2)
                            calculateCreditLimitBasisRoomCharges();
                        else if (defaultCreditLimitOnReservation == 3)
                            calculateCreditLimitBasisBalance();

                        // Scales the basis amount by the percentage; e.g. 400 with 25 gives 400 ×
                        // 0.25 = 100.
                        ResMasterFolio.CreditLimit *= creditLimitPercentage / 100d;
                    }
                    else if (defaultCreditLimitOnReservation == 2)
                    {
                        calculateCreditLimitBasisFixedAmount(Convert.ToDouble(propertyInfo.Tables[0].Rows[0]["FixedCreditLimitOnReservation"]));
                    }
                    else if (defaultCreditLimitOnReservation == 3)
                    {
                        // Night mode passes the configured number of nights; the value must not be
                        // DBNull or Convert.ToInt32 throws.
                        calculateCreditLimitBasisNightCharges(Convert.ToInt32(propertyInfo.Tables[0].Rows[0]["noOfNightChargesasCreditOnReservation"]));
                    }
                    // Rounding applies to every mode that reached this block.
                    ResMasterFolio.CreditLimit = Utils.getRoundValue(ResMasterFolio.CreditLimit);
                }
            }
        }

        /// <summary>
        /// Builds the list of consecutive dates starting at startDate, one per night; e.g. 3 gives
        /// startDate, +1 day, +2 days. Zero or a negative count gives an empty list. The folio
        /// method then prices those dates into the credit limit.
        /// </summary>
        private void calculateCreditLimitBasisNightCharges(int totalNights)
        {
            int nights = totalNights;
            ArrayList pDatesList = new ArrayList();
            DateTime tempStartDate = startDate;
            while (nights > 0)
            {
                pDatesList.Add(tempStartDate);
                tempStartDate = tempStartDate.AddDays(1);
                nights--;
            }
            resMasterFolio.CreditLimit = resMasterFolio.calNightsChargeReservationCreditLimit(pDatesList, true);
        }
        private void calculateCreditLimitBasisFixedAmount(double fixedCreditLimit)
        {
            ResMasterFolio.CreditLimit = fixedCreditLimit;
        }
        /// <summary>
        /// Basis 1 of calPercentReservationCreditLimit; the caller applies the percentage
        /// afterwards.
        /// </summary>
        private void calculateCreditLimitBasisTotalCharges()
        {
            resMasterFolio.CreditLimit = resMasterFolio.calPercentReservationCreditLimit(1, true);
        }
        /// <summary>
        /// Basis 2 of calPercentReservationCreditLimit; the caller applies the percentage
        /// afterwards.
        /// </summary>
        private void calculateCreditLimitBasisRoomCharges()
        {
            resMasterFolio.CreditLimit = resMasterFolio.calPercentReservationCreditLimit(2, true);
        }
        /// <summary>
        /// The reservation's total balance becomes the basis, before the caller's percentage.
        /// </summary>
        private void calculateCreditLimitBasisBalance()
        {
            resMasterFolio.CreditLimit = CalculateReservationTotalBalance(propertyID);
        }
        #endregion

        #region "Exemption Functions"
        /// <summary>
        /// Runs on the connection passed in, not on the reservation's transaction command.
        /// </summary>
        public void setExemption(int reservationID, int isUpdateFolio, DateTime exemptFrom, DateTime exemptTo, DateTime currentDate, SqlConnection conInnCenter)
        {
            resQuries.setExemption(reservationID, isUpdateFolio, exemptFrom, exemptTo, currentDate, conInnCenter);
        }

        /// <summary>
        /// Reads the folio items in the exempt range through the given connection; a pass-through
        /// to resQuries.
        /// </summary>
        public DataSet getFolioItemsForExemption(int reservationID, DateTime exemptFrom, DateTime exemptTo, SqlConnection conInnCenter)
        {
            return resQuries.getFolioItemsForExemption(reservationID, exemptFrom, exemptTo, conInnCenter);
        }
        #endregion

        /// <summary>
        /// Short overload that sends DefaultIDMinusOneString as the block and the instance sourceID
        /// as the source.
        /// </summary>
        private void SaveRoomAssignment(string pdateArrived, string pdateDeparted, int proomclassID, int proomID, string preservationStatus, string puserUpdate, int pReservationID, string pPromocode)
        {
            SaveRoomAssignment(pdateArrived, pdateDeparted, proomclassID, proomID, preservationStatus, puserUpdate, pReservationID, pPromocode, innConstants.DefaultIDMinusOneString, sourceID);
        }

        /// <summary>
        /// Writes one date range of room assignment through the stored procedure
        /// "insert_room_details" on the shared transaction command. A scalar result of 0 means the
        /// rooms were not saved. For a new reservation that always throws. For an existing one, a
        /// count or room mismatch against dtResRoomsAvailableBeforeSave throws, as does a book
        /// without automatic assignment; otherwise it sets m_Errmsg and rolls back to
        /// "ReservationSave".
        /// </summary>
        private void SaveRoomAssignment(string pdateArrived, string pdateDeparted, int proomclassID, int proomID, string preservationStatus, string puserUpdate, int pReservationID, string pPromocode, String pBlockID, int loggedInSourceID, string roomAssignmentNumber = null)
        {
            SqlParameter[] arParms = new SqlParameter[21];
            ArrayList resRoomsAssignmentListTemp = new ArrayList();
            RoomAssignment resRoomsAssignmentClassObjTemp = new RoomAssignment();

            arParms[0] = new SqlParameter("@adults", SqlDbType.Int);
            // reservDetails[0] is required and numeric; a blank reservDetails[1] counts as 0, so
            // persons is "2" plus "" = 2, or "2" plus "1" = 3.
            arParms[0].Value = Convert.ToInt32(reservDetails[0].ToString());				//setting the value
            arParms[1] = new SqlParameter("@persons", SqlDbType.Int);
            arParms[1].Value = Convert.ToInt32(reservDetails[0].ToString()) + Convert.ToInt32(reservDetails[1].ToString() == "" ? "0" : reservDetails[1].ToString());

            arParms[2] = new SqlParameter("@dateArrived", System.Data.SqlDbType.DateTime);
            arParms[2].Value = Convert.ToDateTime(getServerDate(getServerDate(pdateArrived)));
            arParms[3] = new SqlParameter("@dateDeparted", System.Data.SqlDbType.DateTime);
            arParms[3].Value = Convert.ToDateTime(getServerDate(getServerDate(pdateDeparted)));
            arParms[4] = new SqlParameter("@sourceid", System.Data.SqlDbType.Int);
            arParms[4].Value = loggedInSourceID;
            arParms[5] = new SqlParameter("@townID", System.Data.SqlDbType.Int);
            arParms[5].Value = Convert.ToInt32(townID);
            arParms[6] = new SqlParameter("@clientID", SqlDbType.Int);
            arParms[6].Value = Convert.ToInt32(InnClientID);
            arParms[7] = new SqlParameter("@propertyID", SqlDbType.Int);
            arParms[7].Value = Convert.ToInt32(propertyID);
            arParms[8] = new SqlParameter("@roomClassID", System.Data.SqlDbType.Int);
            arParms[8].Value = proomclassID;
            arParms[9] = new SqlParameter("@roomID", System.Data.SqlDbType.Int);
            arParms[9].Value = proomID;
            arParms[10] = new SqlParameter("@enforce", System.Data.SqlDbType.Bit);
            arParms[10].Value = false;
            arParms[11] = new SqlParameter("@validRate", System.Data.SqlDbType.Bit);
            arParms[11].Value = false;
            arParms[12] = new SqlParameter("@assignRoom", System.Data.SqlDbType.Int);
            // Reads the first entry of the RoomsAssignmentList property, not the per-range list,
            // so it must be non-empty; a RoomSetID of "1" or "3" sends 1, anything else 0.
            arParms[12].Value = (((RoomAssignment)RoomsAssignmentList[0]).RoomSetID == "1" || ((RoomAssignment)RoomsAssignmentList[0]).RoomSetID == "3") ? 1 : 0;
            arParms[13] = new SqlParameter("@reservationID", System.Data.SqlDbType.Int);
            // The row is keyed by the saved ReservationID; pReservationID only decides
            // @isNewReservation and the failure handling.
            arParms[13].Value = Convert.ToInt32(ReservationID);
            arParms[14] = new SqlParameter("@StatusID", System.Data.SqlDbType.Int);
            arParms[14].Value = Convert.ToInt32(preservationStatus);
            arParms[15] = new SqlParameter("@userUpdate", System.Data.SqlDbType.Int);
            // An empty user string is sent as DBNull; anything else is trimmed and must parse as
            // an integer or Convert throws.
            if (puserUpdate == string.Empty)
            {
                arParms[15].Value = DBNull.Value;
            }
            else
            {
                arParms[15].Value = Convert.ToInt32(puserUpdate.Trim());
            }
            arParms[16] = new SqlParameter("@dateUpdate", System.Data.SqlDbType.DateTime);
            // Stamped with the web server's local clock.
            arParms[16].Value = System.DateTime.Now;

            arParms[17] = new SqlParameter("@roomAssignmentNumber", System.Data.SqlDbType.Int);
            // A null assignment number is sent as 1.
            if (roomAssignmentNumber != null)
            {
                arParms[17].Value = Convert.ToInt32(roomAssignmentNumber);
            }
            else
            {
                arParms[17].Value = 1;
            }

            arParms[18] = new SqlParameter("@isNewReservation", System.Data.SqlDbType.Bit);
            // The caller's pre-save ID decides newness; equality with defaultReservationID marks a
            // reservation not yet stored.
            if (pReservationID == innConstants.defaultReservationID)
            {
                arParms[18].Value = true;
            }
            else
            {
                arParms[18].Value = false;
            }
            arParms[19] = new SqlParameter("@ratePromoCode", System.Data.SqlDbType.NVarChar);
            // An empty promo code becomes DBNull; pPromocode must not be null, which is why
            // callers pass String.Empty in its place.
            if (pPromocode.Equals(string.Empty))
            {
                arParms[19].Value = DBNull.Value;
            }
            else
            {
                arParms[19].Value = pPromocode;
            }
            arParms[20] = new SqlParameter("@blockID", System.Data.SqlDbType.Int);
            // An empty block becomes DefaultIDMinusOne; a null block is not empty, and
            // Convert.ToInt32 of a null string sends 0.
            if (pBlockID != string.Empty)
            {
                arParms[20].Value = Convert.ToInt32(pBlockID);
            }
            else
            {
                arParms[20].Value = innConstants.DefaultIDMinusOne;
            }

            resCommandObj.CommandText = "insert_room_details";
            resCommandObj.CommandType = System.Data.CommandType.StoredProcedure;
            setParametersToSqlCommand(arParms, resCommandObj);
            // Convert.ToInt32 of a null scalar returns 0, so a procedure that returns no row is
            // handled the same as an explicit failure.
            if (System.Convert.ToInt32(resCommandObj.ExecuteScalar()) == 0)
            {
                //First time reservation errors are handled only on primary rooms
                if (pReservationID != innConstants.defaultReservationID)
                {
                    bool roomIdMissedMatch = false;
                    if (dtResRoomsAvailableBeforeSave != null)
                    {
                        // A different number of pre-save rows and current entries counts as a
                        // change of rooms, so the save fails hard and folios are not saved.
                        if (dtResRoomsAvailableBeforeSave.Rows.Count != resRoomsAssignmentList.Count)
                        {
                            checkToSaveFolioWhenRoomsNotSaved = false;
                            throw new Exception(innConstants.NO_ROOMS_ERROR_MESSAGE);
                        }
                        else
                        {
                            // For each pre-save row, the first current entry on the same day is
                            // compared by roomID as strings; a different room marks a mismatch and
                            // ends the search. A pre-save date with no entry on that day is not a
                            // mismatch.
                            foreach (DataRow dtRow in dtResRoomsAvailableBeforeSave.Rows)
                            {
                                roomIdMissedMatch = false;
                                resRoomsAssignmentListTemp = new ArrayList();
                                // This assigns the same list reference, so the temp list and
                                // resRoomsAssignmentList are the same object.
                                resRoomsAssignmentListTemp = resRoomsAssignmentList;
                                resRoomsAssignmentClassObjTemp = new RoomAssignment();
                                for (int i = 0; i < resRoomsAssignmentList.Count; i++)
                                {
                                    resRoomsAssignmentClassObjTemp = (RoomAssignment)resRoomsAssignmentListTemp[i];
                                    // Both sides are compared by calendar day only, after
                                    // round-tripping through strings.
                                    if (Convert.ToDateTime(resRoomsAssignmentClassObjTemp.dateEffective.ToString()).Date == Convert.ToDateTime(dtRow["dateEffective"].ToString()).Date)
                                    {
                                        if (resRoomsAssignmentClassObjTemp.roomID == dtRow["roomID"].ToString())
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            roomIdMissedMatch = true;
                                            break;
                                        }
                                    }
                                }
                                if (roomIdMissedMatch)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        throw new Exception(innConstants.NO_ROOMS_ERROR_MESSAGE);
                    }
                    // True here means the rooms still match by date, which lets saveReservation
                    // save folios despite the failed insert.
                    checkToSaveFolioWhenRoomsNotSaved = !roomIdMissedMatch;
                    if (roomIdMissedMatch)
                    {
                        throw new Exception(innConstants.NO_ROOMS_ERROR_MESSAGE);
                    }
                    if (IsBook && !IsAssignRoomsAutomatic)//Ex: FromRedeemptionBook
                        throw new Exception(innConstants.NO_ROOMS_ERROR_MESSAGE);
                    else
                    {
                        // Rolling back to "ReservationSave" undoes the room delete and every range
                        // inserted since, while keeping the master row; the message is kept for
                        // the caller instead of an exception.
                        m_Errmsg = innConstants.NO_ROOMS_ERROR_MESSAGE_WITH_SAVE;
                        resCommandObj.Transaction.Rollback("ReservationSave");
                    }
                }
                else
                {
                    // A new reservation has no earlier rooms to fall back to, so any failure
                    // throws.
                    throw new Exception(innConstants.NO_ROOMS_ERROR_MESSAGE);
                }
            }
        }
        /// <summary>
        /// Same flow as SaveRoomAssignment, sent to "insert_room_details_GDS" with three more
        /// parameters holding the previous stay's arrival, departure and room class. Failure
        /// handling, including the snapshot comparison and the rollback to "ReservationSave", is
        /// the same.
        /// </summary>
        private void SaveRoomAssignmentForGDSModification(string pdateArrived, string pdateDeparted, int proomclassID, int proomID, string preservationStatus, string puserUpdate, int pReservationID, string pPromocode, String pBlockID, int loggedInSourceID, DateTime resstartdate, DateTime resenddate, int strroomclassId, string roomAssignmentNumber)
        {
            SqlParameter[] arParms = new SqlParameter[24];
            ArrayList resRoomsAssignmentListTemp = new ArrayList();
            RoomAssignment resRoomsAssignmentClassObjTemp = new RoomAssignment();
            arParms[0] = new SqlParameter("@adults", SqlDbType.Int);
            arParms[0].Value = Convert.ToInt32(reservDetails[0].ToString());				//setting the value
            arParms[1] = new SqlParameter("@persons", SqlDbType.Int);
            arParms[1].Value = Convert.ToInt32(reservDetails[0].ToString()) + Convert.ToInt32(reservDetails[1].ToString() == "" ? "0" : reservDetails[1].ToString());

            arParms[2] = new SqlParameter("@dateArrived", System.Data.SqlDbType.DateTime);
            arParms[2].Value = Convert.ToDateTime(getServerDate(getServerDate(pdateArrived)));
            arParms[3] = new SqlParameter("@dateDeparted", System.Data.SqlDbType.DateTime);
            arParms[3].Value = Convert.ToDateTime(getServerDate(getServerDate(pdateDeparted)));
            arParms[4] = new SqlParameter("@sourceid", System.Data.SqlDbType.Int);
            arParms[4].Value = loggedInSourceID;
            arParms[5] = new SqlParameter("@townID", System.Data.SqlDbType.Int);
            arParms[5].Value = Convert.ToInt32(townID);


            arParms[6] = new SqlParameter("@clientID", SqlDbType.Int);
            arParms[6].Value = Convert.ToInt32(InnClientID);
            arParms[7] = new SqlParameter("@propertyID", SqlDbType.Int);
            arParms[7].Value = Convert.ToInt32(propertyID);
            arParms[8] = new SqlParameter("@roomClassID", SqlDbType.Int);
            arParms[8].Value = proomclassID;
            arParms[9] = new SqlParameter("@roomID", SqlDbType.Int);
            arParms[9].Value = proomID;
            arParms[10] = new SqlParameter("@enforce", SqlDbType.Bit);
            arParms[10].Value = false;
            arParms[11] = new SqlParameter("@validRate", SqlDbType.Bit);
            arParms[11].Value = false;
            arParms[12] = new SqlParameter("@assignRoom", SqlDbType.Int);
            // Reads the RoomsAssignmentList property, which must have an entry; RoomSetID "1" or
            // "3" sends 1, else 0.
            arParms[12].Value = (((RoomAssignment)RoomsAssignmentList[0]).RoomSetID == "1" || ((RoomAssignment)RoomsAssignmentList[0]).RoomSetID == "3") ? 1 : 0;
            arParms[13] = new SqlParameter("@reservationID", SqlDbType.Int);
            arParms[13].Value = Convert.ToInt32(ReservationID);
            arParms[14] = new SqlParameter("@StatusID", System.Data.SqlDbType.Int);
            arParms[14].Value = Convert.ToInt32(preservationStatus);
            arParms[15] = new SqlParameter("@userUpdate", System.Data.SqlDbType.Int);
            if (puserUpdate == string.Empty)
            {
                arParms[15].Value = DBNull.Value;
            }
            else
            {
                // A non-empty user string must parse as an integer after trimming.
                arParms[15].Value = Convert.ToInt32(puserUpdate.Trim());
            }
            arParms[16] = new SqlParameter("@dateUpdate", System.Data.SqlDbType.DateTime);
            arParms[16].Value = System.DateTime.Now;
            arParms[17] = new SqlParameter("@roomAssignmentNumber", System.Data.SqlDbType.Int);
            if (roomAssignmentNumber != null)
            {
                arParms[17].Value = Convert.ToInt32(roomAssignmentNumber);
            }
            else
            {
                arParms[17].Value = 1;
            }
            arParms[18] = new SqlParameter("@isNewReservation", System.Data.SqlDbType.Bit);
            if (pReservationID == innConstants.defaultReservationID)
            {
                arParms[18].Value = true;
            }
            else
            {
                arParms[18].Value = false;
            }
            arParms[19] = new SqlParameter("@ratePromoCode", System.Data.SqlDbType.NVarChar);
            if (pPromocode.Equals(string.Empty))
            {
                arParms[19].Value = DBNull.Value;
            }
            else
            {
                arParms[19].Value = pPromocode;
            }
            arParms[20] = new SqlParameter("@blockID", System.Data.SqlDbType.Int);
            // An empty block becomes DefaultIDMinusOne; a null block converts to 0.
            if (pBlockID != string.Empty)
            {
                arParms[20].Value = Convert.ToInt32(pBlockID);
            }
            else
            {
                arParms[20].Value = innConstants.DefaultIDMinusOne;
            }

            // Previous stay values passed by saveReservation from dtPrevStartDate, dtPrevEndDate
            // and GDSModificationRoomclassID.
            arParms[21] = new SqlParameter("@res_adate", System.Data.SqlDbType.DateTime);
            arParms[21].Value = resstartdate;
            arParms[22] = new SqlParameter("@res_ddate", System.Data.SqlDbType.DateTime);
            arParms[22].Value = resenddate;
            arParms[23] = new SqlParameter("@res_roomclassid", System.Data.SqlDbType.Int);
            arParms[23].Value = strroomclassId;
            resCommandObj.CommandText = "insert_room_details_GDS";
            resCommandObj.CommandType = System.Data.CommandType.StoredProcedure;
            setParametersToSqlCommand(arParms, resCommandObj);
            // A null or 0 scalar triggers the same failure handling as the non-GDS writer.
            if (System.Convert.ToInt32(resCommandObj.ExecuteScalar()) == 0)
            {
                //First time reservation errors are handled only on primary rooms
                if (pReservationID != innConstants.defaultReservationID)
                {
                    bool roomIdMissedMatch = false;
                    if (dtResRoomsAvailableBeforeSave != null)
                    {
                        // A count mismatch with the snapshot fails hard and blocks the folio save.
                        if (dtResRoomsAvailableBeforeSave.Rows.Count != resRoomsAssignmentList.Count)
                        {
                            checkToSaveFolioWhenRoomsNotSaved = false;
                            throw new Exception(innConstants.NO_ROOMS_ERROR_MESSAGE);
                        }
                        else
                        {
                            foreach (DataRow dtRow in dtResRoomsAvailableBeforeSave.Rows)
                            {

                                roomIdMissedMatch = false;
                                resRoomsAssignmentListTemp = new ArrayList();
                                resRoomsAssignmentListTemp = resRoomsAssignmentList;
                                resRoomsAssignmentClassObjTemp = new RoomAssignment();
                                for (int i = 0; i < resRoomsAssignmentList.Count; i++)
                                {
                                    resRoomsAssignmentClassObjTemp = (RoomAssignment)resRoomsAssignmentListTemp[i];
                                    if (Convert.ToDateTime(resRoomsAssignmentClassObjTemp.dateEffective.ToString()).Date == Convert.ToDateTime(dtRow["dateEffective"].ToString()).Date)
                                    {
                                        if (resRoomsAssignmentClassObjTemp.roomID == dtRow["roomID"].ToString())
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            roomIdMissedMatch = true;
                                            break;
                                        }
                                    }

                                }
                                if (roomIdMissedMatch)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        throw new Exception(innConstants.NO_ROOMS_ERROR_MESSAGE);
                    }
                    // True only when every snapshot date still has the same room, allowing the
                    // folio save after a soft failure.
                    checkToSaveFolioWhenRoomsNotSaved = !roomIdMissedMatch;
                    if (roomIdMissedMatch)
                    {
                        throw new Exception(innConstants.NO_ROOMS_ERROR_MESSAGE);
                    }
                    if (IsBook && !IsAssignRoomsAutomatic)//Ex: FromRedeemptionBook
                        throw new Exception(innConstants.NO_ROOMS_ERROR_MESSAGE);
                    else
                    {
                        // Soft failure: undoes the room changes back to the savepoint and leaves
                        // the message for the caller.
                        m_Errmsg = innConstants.NO_ROOMS_ERROR_MESSAGE_WITH_SAVE;
                        resCommandObj.Transaction.Rollback("ReservationSave");
                    }
                }
                else
                {
                    throw new Exception(innConstants.NO_ROOMS_ERROR_MESSAGE);
                }
            }
        }
    }
}
