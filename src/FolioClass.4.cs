/*
 * Turns a reservation's per-night room assignments into room-charge folio items, and also builds
 * folio items from an edited grid row or from plain values. CreateAutoGenerationItemsForRecreation
 * walks the assignment list with an index it moves by hand. For each night it matches the rate to
 * a row of the rate-details table and, mostly for nights outside the stay as it was before the
 * room change, calls CreateNewRoomChargeItem or CreateNewFolioItem. Long stays take their rows
 * from LongStayRates instead. CreateNewRoomChargeItem refuses nights before the property's lock
 * date and adds package component items. Shared state lives in fields such as ErrorMsg,
 * isPackageAutoGenerated, arrPackageContainer, PackageComponents and the cached lock date.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data;

namespace braviRel
{
    public partial class FolioClass : taldeNiaBase
    {
        /// <summary>
        /// Rebuilds room-charge items after a reservation's rooms or dates change.
        /// ArriveDateBeforeRoomsChange and DepartDateBeforeRoomsChange mark the stay as it was:
        /// nights from that arrival up to that departure are mostly skipped, while nights before or
        /// after it get new charges. roomAssignmentStart is the first list index examined. Both
        /// dates, EndDate and every dateEffective are read with Convert.ToDateTime, so they must be
        /// text it can parse. A lock-date message left in ErrorMsg by CreateNewRoomChargeItem is
        /// copied to the reservation at the end.
        /// </summary>
        public void CreateAutoGenerationItemsForRecreation(ArrayList roomsAssignmentList, int ledgerAccountID, int sourceID, DataSet dSetRateDetails, bool isTaxable,
                                                            int roomAssignmentStart, Reservation currentReservation, string ArriveDateBeforeRoomsChange, string DepartDateBeforeRoomsChange)
        {
            // FolioMode and FolioStatusID are set before any item is made. PropertyID comes from
            // the first assignment, so an empty list throws here, because ArrayList index 0 raises
            // ArgumentOutOfRangeException.
            FolioMode = 3;
            FolioStatusID = 1;
            RoomAssignment roomsAssignment = (RoomAssignment)roomsAssignmentList[0];
            PropertyID = Convert.ToInt32(roomsAssignment.propertyID);

            RoomAssignment roomsAssignmentNextRecord;

            ArrayList transactionArrayList = new ArrayList();
            // Collects the date, as text in Global.strDateFormat, of every Room Charge item whose
            // transactionStatusID is not 3. Later checks use ArrayList.Contains, which compares
            // with Equals, so a night counts as charged only when its dateEffective equals one of
            // these strings.
            foreach (FolioItem f in FolioItems)
            {
                if ((f.Category.Equals("Room Charge")) 
                    && (f.transactionStatusID != 3))
                {
                    transactionArrayList.Add(f.dateEffective.ToString(Global.strDateFormat));
                }
            }

            // count holds the current rate's rateInterval and repRoom its packageID. Both live
            // outside the loop, so a night whose rate finds no row keeps the previous night's
            // values, or 0 on the first. numOfRecordsRead is handed on as the length of stay used
            // for package components.
            int count = 0;
            int repRoom = 0;
            int roomCount = getRoomCount(roomsAssignmentList);
            int numOfRecordsRead = roomsAssignmentList.Count;
            int incrementor = 0;

            // Short stays walk the passed list night by night. Long stays go to the else branch
            // and take their charges from LongStayRates.
            if (currentReservation.IsLongRes == false)
            {
                // The loop has no increment, so every branch must move roomAssignment forward: by
                // one night, by a block, or past the old stay. Moves by a number of days assume
                // the list holds one entry per consecutive night.
                for (int roomAssignment = roomAssignmentStart; roomAssignment < roomsAssignmentList.Count; )
                {
                    roomsAssignment = (RoomAssignment)roomsAssignmentList[roomAssignment];

                    // An empty rateID goes to the branch that sets Errmsg and moves on one night.
                    if (roomsAssignment.rateID != string.Empty)
                    {
                        // The rate ID is placed straight into the filter expression, so it must be a
                        // bare numeric value; a night without one goes to the Errmsg branch below.
                        DataRow[] drPackageDetail = dSetRateDetails.Tables[0].Select("rateid = " + roomsAssignment.rateID);
                        // The branches below read drPackageDetail[0], so every rateID reaching
                        // them needs a row in the rate table.
                        if (drPackageDetail != null && drPackageDetail.Length != 0)
                        {
                            // rateInterval is the number of nights one charge covers: 1 for a
                            // nightly rate, more for a block rate. TryParse leaves repRoom at 0
                            // when packageID is empty or not an integer.
                            count = Convert.ToInt32(drPackageDetail[0]["rateInterval"].ToString());
                            Int32.TryParse(drPackageDetail[0]["packageID"].ToString(), out repRoom);
                        }
                        // Nights with InvRate equal to DEFAULTIDZERO, or with an override and no
                        // package, are charged one at a time at their own rounded rateValue. They
                        // carry the reservation's rate-plan name, referenceId -1 and no package
                        // components.
                        if ((roomsAssignment.InvRate == innConstants.DEFAULTIDZERO) ||
                            ((roomsAssignment.RateOverrideIdV1 > 0) && (repRoom == 0)))
                        {
                            roomsAssignment.rateName = currentReservation.RatePlanName;
                            // An already charged date gets no new item, but the index still moves
                            // on one night.
                            if (!transactionArrayList.Contains(roomsAssignment.dateEffective))
                            {
                                CreateNewFolioItem(-1, Convert.ToDateTime(roomsAssignment.dateEffective), "Room Charge", ledgerAccountID, roomsAssignment.rateName,
                                   Convert.ToInt32(roomsAssignment.roomID), roomsAssignment.roomNumber, -1, 2, Utils.getRoundValue(Convert.ToDouble(roomsAssignment.rateValue)),
                                  "1.gif", 1, isTaxable, 2, 1);
                            }
                            roomAssignment++;
                        }
                        else
                        {   
                            if ((roomsAssignment.RateOverrideIdV1 > 0) && (repRoom > 0) )
                            {
                                // With an override and a package, the name is the ratePlanDesc of
                                // the first row returned for the reservation's rate plan and the
                                // clientID in the first property-detail row.
                                roomsAssignment.rateName = Convert.ToString(ReservationQueries.getRatePlanList(Convert.ToInt32(currentReservation.RatePlanID), Convert.ToInt32(currentReservation.propertyOptions.PropertyDetail.Tables[0].Rows[0]["clientID"].ToString()), ConnBraviRel).Tables[0].Rows[0]["ratePlanDesc"]);
                            }
                            // Without an override, a derived rate supplies its own
                            // rateDisplayName, which CreateNewRoomChargeItem writes on the item.
                            // This replaces the folioQueries field with a new instance on the
                            // shared connection.
                            if (roomsAssignment.RateOverrideIdV1 == 0 && roomsAssignment.DerivedRateID != innConstants.DEFAULTIDZERO)
                            {
                                DataSet dSetRate = new DataSet();
                                folioQueries = new FolioQueries(ConnBraviRel);
                                dSetRate = folioQueries.getRateDetails(roomsAssignment.DerivedRateID.ToString());
                                roomsAssignment.rateName = dSetRate.Tables[0].Rows[0]["rateDisplayName"].ToString();
                            }
                            // Nightly rate: each night is charged on its own, and the index moves
                            // one night per charge except on the old arrival date.
                            if (count == 1)
                            {
                                // component amount would be deducted from effectiveamount sent by the property
                                // adding roomcharge only
                                double amount = Convert.ToDouble(roomsAssignment.rateValue) - Convert.ToDouble(Utils.getValueForDataColumn(drPackageDetail[0]["componentAmount"]));
                                // Example: old stay the 10th to the 13th, new stay the 8th to the
                                // 15th. The 8th and 9th fall before the old arrival and are
                                // charged. At the 10th the index jumps 3 (13 − 10) to the 13th.
                                // The 13th and 14th are on or after the old departure and are
                                // charged.
                                if (Convert.ToDateTime(roomsAssignment.dateEffective) < Convert.ToDateTime(ArriveDateBeforeRoomsChange))
                                {
                                    if (!transactionArrayList.Contains(roomsAssignment.dateEffective))
                                    {
                                        CreateNewRoomChargeItem(drPackageDetail[0], roomsAssignment, ledgerAccountID, isTaxable, count, roomCount, amount, numOfRecordsRead);
                                    }
                                    roomAssignment++;
                                }
                                else if (Convert.ToDateTime(roomsAssignment.dateEffective) == Convert.ToDateTime(ArriveDateBeforeRoomsChange))
                                {
                                    // A night on the old arrival date jumps over the whole old
                                    // stay and creates nothing.
                                    incrementor = (Convert.ToDateTime(DepartDateBeforeRoomsChange) - Convert.ToDateTime(ArriveDateBeforeRoomsChange)).Days;
                                    roomAssignment = roomAssignment + incrementor;
                                }
                                else if (Convert.ToDateTime(roomsAssignment.dateEffective) >= Convert.ToDateTime(DepartDateBeforeRoomsChange))
                                {
                                    if (!transactionArrayList.Contains(roomsAssignment.dateEffective))
                                    {
                                        CreateNewRoomChargeItem(drPackageDetail[0], roomsAssignment, ledgerAccountID, isTaxable, count, roomCount, amount, numOfRecordsRead);
                                    }
                                    roomAssignment++;
                                }
                                else
                                {
                                    // Reached only when a night lies inside the old stay without
                                    // passing its arrival date, as when roomAssignmentStart points
                                    // inside it. Such nights are stepped over one at a time.
                                    roomAssignment++;
                                }
                            }
                            else
                            {
                                // loop to trace the no of roomassignment records for a combined rate
                                bool transactionFlag = true;
                                int repeatCount = 1;
                                int runningRecord = roomAssignment;
                                // Counts the run of consecutive entries with this rateID, stopping
                                // at rateInterval or at the list end. Example: interval 7 and five
                                // entries in a row with the rate gives repeatCount 5; seven or
                                // more gives 7. The loop leaves roomsAssignment and
                                // drPackageDetail on the run's last entry.
                                while (transactionFlag && ((runningRecord + 1) < roomsAssignmentList.Count))
                                {
                                    roomsAssignmentNextRecord = (RoomAssignment)roomsAssignmentList[(runningRecord + 1)];
                                    if ((roomsAssignment.rateID == roomsAssignmentNextRecord.rateID) && (repeatCount < count))
                                    {
                                        repeatCount++;
                                        runningRecord++;
                                        roomsAssignment = (RoomAssignment)roomsAssignmentList[runningRecord];
                                        drPackageDetail = dSetRateDetails.Tables[0].Select("rateid = " + roomsAssignment.rateID);
                                        count = Convert.ToInt32(drPackageDetail[0]["rateInterval"].ToString());
                                    }
                                    else
                                    {
                                        transactionFlag = false;
                                    }
                                }

                                // A full block, where the run reaches the rate's interval. The
                                // branches below compare the block's first night with the old stay
                                // and charge the block whole or cut.
                                if (repeatCount == count)
                                {
                                    // Returns to the block's first night, because the counting
                                    // loop moved roomsAssignment to the last one.
                                    roomsAssignment = (RoomAssignment)roomsAssignmentList[roomAssignment];
                                    drPackageDetail = dSetRateDetails.Tables[0].Select("rateid = " + roomsAssignment.rateID);
                                    count = Convert.ToInt32(drPackageDetail[0]["rateInterval"].ToString());
                                    // A whole block is charged once at effectiveAmount less
                                    // componentAmount. Prorated cuts below use the prorate columns
                                    // for each night instead.
                                    double amount = Convert.ToDouble(Utils.getValueForDataColumn(drPackageDetail[0]["effectiveAmount"])) - Convert.ToDouble(Utils.getValueForDataColumn(drPackageDetail[0]["componentAmount"]));
                                    if (Convert.ToDateTime(roomsAssignment.dateEffective) < Convert.ToDateTime(ArriveDateBeforeRoomsChange))
                                    {
                                        int daysDifference;
                                        // Nights from the block start to the old arrival. Example:
                                        // a 7-night block from the 8th with old arrival the 11th
                                        // gives 3, which is under the interval, so the block is
                                        // cut to three nights.
                                        daysDifference = (Convert.ToDateTime(ArriveDateBeforeRoomsChange) - Convert.ToDateTime(roomsAssignment.dateEffective)).Days;
                                        if (daysDifference < count)
                                        {
                                            // Arrive Date is updated
                                            repeatCount = daysDifference;
                                            // A prorated rate charges each cut night on its own at
                                            // effectiveProrateAmount less proRatedComponentAmount.
                                            // The flag makes CreateNewRoomChargeItem pass the rate
                                            // interval to the components. These items are made
                                            // without a transactionArrayList check.
                                            if (Convert.ToBoolean(drPackageDetail[0]["isProrated"].ToString()))
                                            {
                                                bool flag = true;
                                                // Each pass charges the current night, moves the
                                                // index and loads the next entry when the list still
                                                // has one.
                                                for (int index = 0; index < repeatCount; index++)
                                                {
                                                    amount = Convert.ToDouble(Utils.getValueForDataColumn(drPackageDetail[0]["effectiveProrateAmount"])) - Convert.ToDouble(Utils.getValueForDataColumn(drPackageDetail[0]["proRatedComponentAmount"]));
                                                    CreateNewRoomChargeItem(drPackageDetail[0], roomsAssignment, ledgerAccountID, isTaxable, count, roomCount, amount, flag, numOfRecordsRead);
                                                    roomAssignment++;
                                                    if (roomAssignment < roomsAssignmentList.Count)
                                                    {
                                                        roomsAssignment = (RoomAssignment)roomsAssignmentList[roomAssignment];
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // A non-prorated rate is charged once at the
                                                // whole-block amount, with the full interval as
                                                // quantity. The index then moves only the cut number
                                                // of nights, landing on the old arrival.
                                                CreateNewRoomChargeItem(drPackageDetail[0], roomsAssignment, ledgerAccountID, isTaxable, count, roomCount, amount,  numOfRecordsRead);
                                                count = daysDifference;
                                                roomAssignment = roomAssignment + count;
                                            }
                                        }
                                        else if (daysDifference == count)
                                        {
                                            // When the old arrival is a whole block away or
                                            // further, the block is charged whole and the index
                                            // moves past it. A later pass checks the next block.
                                            CreateNewRoomChargeItem(drPackageDetail[0], roomsAssignment, ledgerAccountID, isTaxable, count, roomCount, amount,  numOfRecordsRead);
                                            roomAssignment = roomAssignment + count;
                                        }
                                        else if (daysDifference > count)
                                        {
                                            CreateNewRoomChargeItem(drPackageDetail[0], roomsAssignment, ledgerAccountID, isTaxable, count, roomCount, amount,  numOfRecordsRead);
                                            roomAssignment = roomAssignment + count;
                                        }

                                    }
                                    else if (Convert.ToDateTime(roomsAssignment.dateEffective) == Convert.ToDateTime(ArriveDateBeforeRoomsChange))
                                    {
                                        // A block starting on the old arrival skips the whole old
                                        // stay without any charge.
                                        incrementor = (Convert.ToDateTime(DepartDateBeforeRoomsChange) - Convert.ToDateTime(ArriveDateBeforeRoomsChange)).Days;

                                        roomAssignment = roomAssignment + incrementor;
                                    }
                                    else if (Convert.ToDateTime(roomsAssignment.dateEffective) == Convert.ToDateTime(DepartDateBeforeRoomsChange))
                                    {
                                        // A block starting on the old departure is charged only
                                        // when that date is not yet charged. Otherwise the loop
                                        // steps one night.
                                        if (!transactionArrayList.Contains(roomsAssignment.dateEffective))
                                        {
                                            int daysDifference = count;
                                            // daysDifference stays at the whole block (which the
                                            // list holds) when this date is not before the new end
                                            // date, so the loop still moves on.
                                            if (Convert.ToDateTime(roomsAssignment.dateEffective) < Convert.ToDateTime(currentReservation.EndDate))
                                            {
                                                // Nights left before the new end date. Example: old
                                                // departure the 13th, new end the 16th and interval
                                                // 7 give 3, so the block is cut to three nights.
                                                daysDifference = (Convert.ToDateTime(currentReservation.EndDate) - Convert.ToDateTime(roomsAssignment.dateEffective)).Days;
                                            }
                                            if (daysDifference < count)
                                            {
                                                // Unlike the cut before the old arrival, count
                                                // itself is cut here. The prorated loop therefore
                                                // runs daysDifference times, and the non-prorated
                                                // item records the cut interval and moves by the
                                                // same number.
                                                count = daysDifference;
                                                repeatCount = daysDifference;
                                                if (Convert.ToBoolean(drPackageDetail[0]["isProrated"].ToString()))
                                                {
                                                    bool flag = true;
                                                    for (int index = 0; index < repeatCount; index++)
                                                    {
                                                        amount = Convert.ToDouble(Utils.getValueForDataColumn(drPackageDetail[0]["effectiveProrateAmount"])) - Convert.ToDouble(Utils.getValueForDataColumn(drPackageDetail[0]["proRatedComponentAmount"]));
                                                        CreateNewRoomChargeItem(drPackageDetail[0], roomsAssignment, ledgerAccountID, isTaxable, count, roomCount, amount, flag,  numOfRecordsRead);
                                                        roomAssignment++;
                                                        if (roomAssignment < roomsAssignmentList.Count)
                                                        {
                                                            roomsAssignment = (RoomAssignment)roomsAssignmentList[roomAssignment];
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    CreateNewRoomChargeItem(drPackageDetail[0], roomsAssignment, ledgerAccountID, isTaxable, count, roomCount, amount,  numOfRecordsRead);
                                                    roomAssignment = roomAssignment + count;
                                                }
                                            }
                                            else if (daysDifference == count)
                                            {
                                                CreateNewRoomChargeItem(drPackageDetail[0], roomsAssignment, ledgerAccountID, isTaxable, count, roomCount, amount,  numOfRecordsRead);
                                                roomAssignment = roomAssignment + count;
                                            }
                                            else if (daysDifference > count)
                                            {
                                                CreateNewRoomChargeItem(drPackageDetail[0], roomsAssignment, ledgerAccountID, isTaxable, count, roomCount, amount,  numOfRecordsRead);
                                                roomAssignment = roomAssignment + count;
                                            }
                                        }
                                        else
                                        {
                                            // An old-departure date that is already charged steps
                                            // one night. The next night then falls in the branch
                                            // for dates after the old departure.
                                            roomAssignment++;
                                        }

                                    }
                                    else if (Convert.ToDateTime(roomsAssignment.dateEffective) >= Convert.ToDateTime(DepartDateBeforeRoomsChange))
                                    {
                                        int daysDifference;
                                        // The block is cut only to the nights left before the new
                                        // end date, as when it starts on the old departure.
                                        daysDifference = (Convert.ToDateTime(currentReservation.EndDate) - Convert.ToDateTime(roomsAssignment.dateEffective)).Days;
                                        // These items are made without a transactionArrayList
                                        // check, unlike the block starting on the old departure.
                                        if (daysDifference < count)
                                        {
                                            count = daysDifference;
                                            repeatCount = daysDifference;
                                            if (Convert.ToBoolean(drPackageDetail[0]["isProrated"].ToString()))
                                            {
                                                bool flag = true;
                                                for (int index = 0; index < repeatCount; index++)
                                                {
                                                    amount = Convert.ToDouble(Utils.getValueForDataColumn(drPackageDetail[0]["effectiveProrateAmount"])) - Convert.ToDouble(Utils.getValueForDataColumn(drPackageDetail[0]["proRatedComponentAmount"]));
                                                    CreateNewRoomChargeItem(drPackageDetail[0], roomsAssignment, ledgerAccountID, isTaxable, count, roomCount, amount, flag,  numOfRecordsRead);
                                                    roomAssignment++;
                                                    if (roomAssignment < roomsAssignmentList.Count)
                                                    {
                                                        roomsAssignment = (RoomAssignment)roomsAssignmentList[roomAssignment];
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Non-prorated cut: one item with the cut interval,
                                                // and the index moves that many nights.
                                                CreateNewRoomChargeItem(drPackageDetail[0], roomsAssignment, ledgerAccountID, isTaxable, count, roomCount, amount,  numOfRecordsRead);
                                                roomAssignment = roomAssignment + count;
                                            }

                                        }
                                        else if (daysDifference == count)
                                        {
                                            // A block that fits before the new end date, or runs
                                            // past it, is charged whole and passed over.
                                            CreateNewRoomChargeItem(drPackageDetail[0], roomsAssignment, ledgerAccountID, isTaxable, count, roomCount, amount,  numOfRecordsRead);
                                            roomAssignment = roomAssignment + count;
                                        }
                                        else if (daysDifference > count)
                                        {
                                            CreateNewRoomChargeItem(drPackageDetail[0], roomsAssignment, ledgerAccountID, isTaxable, count, roomCount, amount,  numOfRecordsRead);
                                            roomAssignment = roomAssignment + count;
                                        }

                                    }
                                    else
                                    {
                                        // A night inside the old stay is already charged: the loop
                                        // goes on from the old departure date.
                                        roomAssignment = roomAssignment + (Convert.ToDateTime(DepartDateBeforeRoomsChange) - Convert.ToDateTime(roomsAssignment.dateEffective)).Days;
                                    }

                                }
                                else if (repeatCount < count && roomsAssignmentList.Count > count)
                                {
                                    // A short run: fewer consecutive nights carry this rate than
                                    // its interval, while the list is longer than one interval.
                                    // The run's first night is reloaded and count is re-read from
                                    // its rate row.
                                    roomsAssignment = (RoomAssignment)roomsAssignmentList[roomAssignment];
                                    drPackageDetail = dSetRateDetails.Tables[0].Select("rateid = " + roomsAssignment.rateID);
                                    count = Convert.ToInt32(drPackageDetail[0]["rateInterval"].ToString());

                                    // Prorated short run, with each night charged separately.
                                    // Before the old arrival, repeatCount is cut to the nights
                                    // left before it. On the old arrival the old stay is skipped,
                                    // and the day after the old departure is stepped over one
                                    // night. Any other start keeps the counted run.
                                    if (Convert.ToBoolean(drPackageDetail[0]["isProrated"].ToString()))
                                    {
                                        bool flag = true;
                                        if (Convert.ToDateTime(roomsAssignment.dateEffective) < Convert.ToDateTime(ArriveDateBeforeRoomsChange))
                                        {
                                            int daysDifference = (Convert.ToDateTime(ArriveDateBeforeRoomsChange) - Convert.ToDateTime(roomsAssignment.dateEffective)).Days;
                                            // Example: a run of 5 from the 8th with old arrival
                                            // the 11th gives daysDifference 3, so only three
                                            // nights are charged before the old stay.
                                            if (repeatCount > daysDifference)
                                            {
                                                repeatCount = daysDifference;
                                            }
                                        }
                                        else if (Convert.ToDateTime(roomsAssignment.dateEffective) == Convert.ToDateTime(ArriveDateBeforeRoomsChange))
                                        {
                                            repeatCount = 0;
                                            incrementor = (Convert.ToDateTime(DepartDateBeforeRoomsChange) - Convert.ToDateTime(ArriveDateBeforeRoomsChange)).Days;
                                            roomAssignment = roomAssignment + incrementor;
                                        }
                                        else if (Convert.ToDateTime(roomsAssignment.dateEffective).AddDays(-1) == Convert.ToDateTime(DepartDateBeforeRoomsChange))
                                        {
                                            repeatCount = 0;
                                            roomAssignment++;
                                        }
                                        // With repeatCount at 0 nothing is made, and the index has
                                        // already moved above. Dates already charged get no item
                                        // but are still passed over.
                                        for (int index = 0; index < repeatCount; index++)
                                        {
                                            double amount = Convert.ToDouble(Utils.getValueForDataColumn(drPackageDetail[0]["effectiveProrateAmount"])) - Convert.ToDouble(Utils.getValueForDataColumn(drPackageDetail[0]["proRatedComponentAmount"]));
                                            if (!transactionArrayList.Contains(roomsAssignment.dateEffective) && repeatCount != innConstants.DEFAULTIDZERO)
                                            {
                                                CreateNewRoomChargeItem(drPackageDetail[0], roomsAssignment, ledgerAccountID, isTaxable, count, roomCount, amount, flag,  numOfRecordsRead);
                                            }
                                            roomAssignment++;
                                            if (roomAssignment < roomsAssignmentList.Count)
                                            {
                                                roomsAssignment = (RoomAssignment)roomsAssignmentList[roomAssignment];
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // The same first entry and rate row are read again. count
                                        // is cut together with repeatCount when the run reaches
                                        // the old arrival, so the single item records the cut
                                        // interval.
                                        roomsAssignment = (RoomAssignment)roomsAssignmentList[roomAssignment];
                                        drPackageDetail = dSetRateDetails.Tables[0].Select("rateid = " + roomsAssignment.rateID);
                                        count = Convert.ToInt32(drPackageDetail[0]["rateInterval"].ToString());
                                        double amount = Convert.ToDouble(Utils.getValueForDataColumn(drPackageDetail[0]["effectiveAmount"])) - Convert.ToDouble(Utils.getValueForDataColumn(drPackageDetail[0]["componentAmount"]));

                                        if (Convert.ToDateTime(roomsAssignment.dateEffective) < Convert.ToDateTime(ArriveDateBeforeRoomsChange))
                                        {
                                            int daysDifference = (Convert.ToDateTime(ArriveDateBeforeRoomsChange) - Convert.ToDateTime(roomsAssignment.dateEffective)).Days;
                                            if (repeatCount > daysDifference)
                                            {
                                                repeatCount = daysDifference;
                                                count = daysDifference;
                                            }
                                        }
                                        else if (Convert.ToDateTime(roomsAssignment.dateEffective) == Convert.ToDateTime(ArriveDateBeforeRoomsChange))
                                        {
                                            repeatCount = 0;
                                            incrementor = (Convert.ToDateTime(DepartDateBeforeRoomsChange) - Convert.ToDateTime(ArriveDateBeforeRoomsChange)).Days;
                                            roomAssignment = roomAssignment + incrementor;
                                        }
                                        else if (Convert.ToDateTime(roomsAssignment.dateEffective).AddDays(-1) == Convert.ToDateTime(DepartDateBeforeRoomsChange))
                                        {
                                            // Here repeatCount is zeroed only when the date is
                                            // already charged. An uncharged day after the old
                                            // departure keeps the run and is charged once below.
                                            if (transactionArrayList.Contains(roomsAssignment.dateEffective))
                                            {
                                                repeatCount = 0;
                                                roomAssignment++;
                                            }
                                        }

                                        // The run is charged once unless its night is already
                                        // charged, and the loop then moves past the run (cut to
                                        // daysDifference above). When repeatCount was set to 0
                                        // above, the advance happened in that branch instead.
                                        if (!transactionArrayList.Contains(roomsAssignment.dateEffective) && repeatCount != innConstants.DEFAULTIDZERO)
                                        {
                                            CreateNewRoomChargeItem(drPackageDetail[0], roomsAssignment, ledgerAccountID, isTaxable, count, roomCount, amount,  numOfRecordsRead);
                                        }
                                        roomAssignment = roomAssignment + repeatCount;
                                    }
                                }
                                else
                                {
                                    // Short run when the list is no longer than one interval. It
                                    // is handled like the non-prorated short run and never split
                                    // per night. The day after the old departure is always stepped
                                    // over without a charge.
                                    roomsAssignment = (RoomAssignment)roomsAssignmentList[roomAssignment];
                                    drPackageDetail = dSetRateDetails.Tables[0].Select("rateid = " + roomsAssignment.rateID);
                                    count = Convert.ToInt32(drPackageDetail[0]["rateInterval"].ToString());
                                    double amount = Convert.ToDouble(Utils.getValueForDataColumn(drPackageDetail[0]["effectiveAmount"])) - Convert.ToDouble(Utils.getValueForDataColumn(drPackageDetail[0]["componentAmount"]));
                                    if (Convert.ToDateTime(roomsAssignment.dateEffective) < Convert.ToDateTime(ArriveDateBeforeRoomsChange))
                                    {
                                        int daysDifference = (Convert.ToDateTime(ArriveDateBeforeRoomsChange) - Convert.ToDateTime(roomsAssignment.dateEffective)).Days;
                                        if (repeatCount > daysDifference)
                                        {
                                            repeatCount = daysDifference;
                                            count = daysDifference;
                                        }
                                    }
                                    else if (Convert.ToDateTime(roomsAssignment.dateEffective) == Convert.ToDateTime(ArriveDateBeforeRoomsChange))
                                    {
                                        repeatCount = 0;
                                        incrementor = (Convert.ToDateTime(DepartDateBeforeRoomsChange) - Convert.ToDateTime(ArriveDateBeforeRoomsChange)).Days;
                                        roomAssignment = roomAssignment + incrementor;
                                    }
                                    else if (Convert.ToDateTime(roomsAssignment.dateEffective).AddDays(-1) == Convert.ToDateTime(DepartDateBeforeRoomsChange))
                                    {
                                        repeatCount = 0;
                                        roomAssignment++;
                                    }
                                    if (!transactionArrayList.Contains(roomsAssignment.dateEffective) && repeatCount != innConstants.DEFAULTIDZERO)
                                    {
                                        CreateNewRoomChargeItem(drPackageDetail[0], roomsAssignment, ledgerAccountID, isTaxable, count, roomCount, amount, numOfRecordsRead);
                                    }
                                    // Moves past the run. When repeatCount is 0, the move was
                                    // already made in the branch above.
                                    roomAssignment = roomAssignment + repeatCount;
                                }

                            }
                        }
                            
                    }
                    else
                    {
                        // Errmsg is set on the reservation and the loop moves on one night, so the
                        // other nights are still charged.
                        currentReservation.Errmsg = "The reservation is successfully extended, but a rate could not be determined";
                        roomAssignment++;
                    }
                }
            }
            else
            {
                DataTable dt = null;
                // LongStayRates builds the charge rows from StartDate to EndDate using the rate
                // table, the reservation's own RoomsAssignmentList (not the list passed in) and
                // the user's long-reservation format.
                dt = LongStayRates(currentReservation.StartDate, currentReservation.EndDate, dSetRateDetails.Tables[0], currentReservation.RoomsAssignmentList, innUserContainer.LongReservationFormat);

                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        // Each row becomes a Room Charge item with its rateID as referenceId and
                        // its Interval as quantity. transactionArrayList is not consulted here.
                        CreateNewFolioItem(-1, Convert.ToDateTime(row["DateEffective"]), "Room Charge", ledgerAccountID, row["rateDisplayName"].ToString(), Convert.ToInt32(row["roomID"].ToString()), row["roomNumber"].ToString(), Convert.ToInt32(row["rateID"]), 2, Utils.getRoundValue(Convert.ToDouble(row["Amount"])), "1.gif", 1, isTaxable,2,Convert.ToInt32(row["Interval"])); 
                        int packageID = Convert.ToInt32(Utils.getValueForDataColumn(row["packageID"]));
                        // A row with a package also gets monthly component items on its date. The
                        // guest counts come from roomsAssignment, which in this branch is still
                        // the first entry of roomsAssignmentList.
                        if (packageID != innConstants.ZERO)
                        {
                            // Auto gen for MonthlyComponents
                            isPackageAutoGenerated = true;
                            getComponentsForPackage(packageID, Convert.ToInt32(roomsAssignment.maxAdults), Convert.ToInt32(roomsAssignment.maxChildren), roomCount,  Convert.ToInt32(row["roomID"].ToString()), row["roomNumber"].ToString(), isTaxable, numOfRecordsRead);
                            createFItemsForMonthlyComponents(Convert.ToDateTime(row["DateEffective"]), isTaxable, Convert.ToInt32(row["Interval"]));
                            // arrPackageContainer keeps each package ID only once.
                            if (!arrPackageContainer.Contains(packageID))
                            {
                                arrPackageContainer.Add(packageID);
                            }
                            PackageComponents = null;

                        }
        
                    }

                }
            }
            
            // ErrorMsg is set by CreateNewRoomChargeItem when a night falls before the lock date.
            // It is passed to the reservation only when it is not empty.
            if (ErrorMsg != string.Empty)
            {
                currentReservation.ErrorMsg = ErrorMsg;
            }
            // The package flag and package list are reset on the way out, so the next generation
            // starts with neither.
            isPackageAutoGenerated = false;
            arrPackageContainer = new ArrayList();
           
        }
      
        /// <summary>
        /// Charges a room night whose components use interval 1, through the overload below with
        /// useRateInterval false.
        /// </summary>
        private void CreateNewRoomChargeItem(DataRow drPackageDetail, RoomAssignment roomsAssignment, int ledgerAccountID, bool isTaxable, int rateInterval,
                                             int roomCount, double pAmount, int lengthOfStay)
        {
            CreateNewRoomChargeItem(drPackageDetail, roomsAssignment, ledgerAccountID, isTaxable, rateInterval, roomCount, pAmount,  false, lengthOfStay);
        }

        /// <summary>
        /// Adds one Room Charge item for a night or a whole block, unless the night is before the
        /// property's commission lock date, and adds component items when the rate row has a
        /// package. pAmount is rounded with Utils.getRoundValue. rateInterval is passed as the
        /// item's quantity. useRateInterval decides whether the components get that interval or 1,
        /// and lengthOfStay goes to getComponentsForPackage.
        /// </summary>
        private void CreateNewRoomChargeItem(DataRow drPackageDetail, RoomAssignment roomsAssignment, int ledgerAccountID, bool isTaxable, int rateInterval,
                                             int roomCount, double pAmount, bool useRateInterval, int lengthOfStay)
        {
            // Components cover one night unless useRateInterval is set.
            int ratePlanInterval = 1;
            // COMMISSION DATE LOCK 
            if (dsInitialLockDate == null)
                dsInitialLockDate = Utils.getInitialLockDate(Convert.ToInt32(roomsAssignment.propertyID), ConnBraviRel);
            // The lock date is loaded only while dsInitialLockDate is null, so once loaded it is
            // reused for later calls whatever their property. One day is taken off so that a night
            // on the lock date itself passes: a lock date of the 15th gives the 14th, so a night
            // on the 14th is refused and the 15th is charged.
            DateTime initialLockDate = Convert.ToDateTime(dsInitialLockDate.Tables[0].Rows[0][1]).AddDays(-1);// COMMISSION DATE LOCK
            // A refused night makes no item. It only sets ErrorMsg to initialLockDate in
            // Global.strDateFormat followed by the FolioItemsAddMsg app setting, and a missing
            // setting makes that ToString call throw.
            if (initialLockDate < Convert.ToDateTime(roomsAssignment.dateEffective)) // COMMISSION DATE LOCK
            {
                int packageID = Convert.ToInt32(Utils.getValueForDataColumn(drPackageDetail["packageID"]));

                // referenceId is the rateID, and referenceTypeId is 2 without a package and 8 with
                // one. Derived rates go through the overload that also records DerivedRateID; that
                // one keeps the time of day, while the other strips it.
                if (roomsAssignment.DerivedRateID == 0)
                {
                    CreateNewFolioItem(-1, Convert.ToDateTime(roomsAssignment.dateEffective), "Room Charge", ledgerAccountID, roomsAssignment.rateName,
                 Convert.ToInt32(roomsAssignment.roomID), roomsAssignment.roomNumber, Convert.ToInt32(roomsAssignment.rateID), packageID == innConstants.DEFAULTIDZERO ? 2 : 8, Utils.getRoundValue(pAmount),
                "1.gif", 1, isTaxable, 2,rateInterval);
                }
                else
                {
                    CreateNewFolioItem(-1, Convert.ToDateTime(roomsAssignment.dateEffective), "Room Charge", ledgerAccountID, roomsAssignment.rateName,
                 Convert.ToInt32(roomsAssignment.roomID), roomsAssignment.roomNumber, Convert.ToInt32(roomsAssignment.rateID), packageID == innConstants.DEFAULTIDZERO ? 2 : 8, Utils.getRoundValue(pAmount),
                "1.gif", 1, isTaxable, 2, rateInterval, roomsAssignment.DerivedRateID);
                }
                // Package nights load their components for the room and guest counts, make them as
                // items on the same date and record the package ID once in arrPackageContainer.
                if (packageID != innConstants.ZERO)
                {
                    isPackageAutoGenerated = true;
                    getComponentsForPackage(packageID, Convert.ToInt32(roomsAssignment.maxAdults), Convert.ToInt32(roomsAssignment.maxChildren), roomCount, Convert.ToInt32(roomsAssignment.roomID), roomsAssignment.roomNumber, isTaxable, lengthOfStay);
                    if (useRateInterval)
                    {
                        ratePlanInterval = rateInterval;
                    }
                    createFItemsForComponents(Convert.ToDateTime(roomsAssignment.dateEffective), isTaxable, ratePlanInterval);
                   
                    if (!arrPackageContainer.Contains(packageID))
                    {
                        arrPackageContainer.Add(packageID);
                    }
                    
                }
                // PackageComponents is cleared after every accepted night, whether or not it had a
                // package.
                PackageComponents = null;
            }
            else
                ErrorMsg = initialLockDate.ToString(Global.strDateFormat) + System.Configuration.ConfigurationSettings.AppSettings["FolioItemsAddMsg"].ToString(); // COMMISSION DATE LOCK
        }

        /// <summary>
        /// Builds a folio item from the controls of an edited grid row, found by their IDs, and
        /// adds it to folioItems in date order. When propertyID is set it also adds the item's tax
        /// subtransaction. A missing control, or text that does not parse as a date, amount,
        /// quantity, gift certificate or issuer number, throws.
        /// </summary>
        public void CreateNewFolioItem(int mode, System.Web.UI.WebControls.DataGridItem dgi, int iFolioEntityType, bool isTaxable)
        {
            System.Web.UI.WebControls.TextBox txteffectiveDate = (System.Web.UI.WebControls.TextBox)dgi.FindControl("txtdateeffective");
            System.Web.UI.WebControls.DropDownList ddlledgerAccount = (System.Web.UI.WebControls.DropDownList)dgi.FindControl("drpLedgeraccountname");
            System.Web.UI.WebControls.TextBox txtDisplayCaption = (System.Web.UI.WebControls.TextBox)dgi.FindControl("txtDisplaycaption");
            System.Web.UI.WebControls.ImageButton imgTranStatus = (System.Web.UI.WebControls.ImageButton)dgi.FindControl("hprStatus");

            System.Web.UI.WebControls.DropDownList ddlDisplayCaption = (System.Web.UI.WebControls.DropDownList)dgi.FindControl("drpDisplayCaption");
            System.Web.UI.WebControls.DropDownList ddlRoomNumber = (System.Web.UI.WebControls.DropDownList)dgi.FindControl("drpRoomNumber");
            System.Web.UI.WebControls.DropDownList ddlProperty = (System.Web.UI.WebControls.DropDownList)dgi.FindControl("drpFolioProperty");
            System.Web.UI.WebControls.TextBox txtAmount = (System.Web.UI.WebControls.TextBox)dgi.FindControl("txtAmount");
            System.Web.UI.WebControls.TextBox txtQuantity = (System.Web.UI.WebControls.TextBox)dgi.FindControl("txtQuantity");
            string transStatus = imgTranStatus.ImageUrl;
            // DateTime.Parse reads the date text in the current culture.
            DateTime effectiveDate = DateTime.Parse(txteffectiveDate.Text);
            string ledgerAccount = ddlledgerAccount.SelectedItem.Text;
            int ledgerAccountID = Convert.ToInt32(ddlledgerAccount.SelectedValue);
            // The ledger type is read from the row GetLedgerType returns for the chosen account,
            // and it decides where the description comes from.
            int ledgerAccountTypeID = (int)GetLedgerType(ledgerAccountID)["ledgerAccountTypeID"];
            string itemDesc = string.Empty;
            int referenceTypeId = -1,referenceId=-1;

            // Payment and Reservation accounts take the free-text caption. Other accounts use the
            // caption dropdown when it has a real selection, and its value then becomes
            // referenceId, with referenceTypeId 2 for Misc accounts and 1 for the rest. Otherwise
            // the free text is used.
            if (ledgerAccountTypeID == (int)LedgerTypeEnum.Payment || ledgerAccountTypeID == (int)LedgerTypeEnum.Reservation)
                itemDesc = txtDisplayCaption.Text;
            else if (ddlDisplayCaption.Items.Count > 0 && ddlDisplayCaption.SelectedValue != "--Select--")
            {
                itemDesc = ddlDisplayCaption.SelectedItem.Text;
                referenceId = Convert.ToInt32(ddlDisplayCaption.SelectedValue);
                if (ledgerAccountTypeID == (int)LedgerTypeEnum.Misc)
                    referenceTypeId = 2;
                else
                    referenceTypeId = 1;
            }
            else itemDesc = txtDisplayCaption.Text;

            double amount = Convert.ToDouble(txtAmount.Text);

            FolioItem item = new FolioItem(true,this);

            item.itemID = GetNextItemID();
            item.transactionID = -1;
            // The status follows the status image: a URL ending in 1.gif gives transactionStatusID
            // 1, and anything else gives 2.
            if (transStatus.EndsWith("1.gif"))
                item.transactionStatusID = 1;
            else item.transactionStatusID = 2;

            item.dateEffective = effectiveDate;
            item.ledgerAccountName = ledgerAccount;
            item.ledgeraccountID = ledgerAccountID;
            item.ledgeraccounttypeid = ledgerAccountTypeID;
            // Category and CategoryID repeat the ledger account. The room-charge generation above
            // finds existing charges by Category.
            item.Category = ledgerAccount;
            item.CategoryID = ledgerAccountID;

            item.displayCaption = itemDesc;
            item.isIncludedInGrid = true;
            // Gift certificate number, issuer, recipient and notes are taken only from non-empty
            // labels. The number and the issuer must be integer text.
            System.Web.UI.WebControls.Label lblGiftCertificateNo = (System.Web.UI.WebControls.Label)dgi.FindControl("lblGiftCertificateNo");
            if (lblGiftCertificateNo.Text != string.Empty)
            {
                item.GiftCertificateNo = int.Parse(lblGiftCertificateNo.Text);
            }
            System.Web.UI.WebControls.Label lblFrom = (System.Web.UI.WebControls.Label)dgi.FindControl("lblFrom");
            if (lblFrom.Text != string.Empty)
            {
                item.IssuedBy = int.Parse(lblFrom.Text);
            }
            System.Web.UI.WebControls.Label lblTo = (System.Web.UI.WebControls.Label)dgi.FindControl("lblTo");
            if (lblTo.Text != string.Empty)
            {
                item.IssuedTo = lblTo.Text;
            }
            System.Web.UI.WebControls.Label lblNotes = (System.Web.UI.WebControls.Label)dgi.FindControl("lblNotes");
            if (lblNotes.Text != string.Empty)
            {
                item.note = lblNotes.Text;
            }
            // DateInsert is the current server time turned into text, passed through getClientDate
            // and parsed back.
            item.DateInsert = Convert.ToDateTime(getClientDate(System.DateTime.Now.ToString()));
            
            // The room or property choice follows the object's FolioEntityType field, not the
            // iFolioEntityType argument, which goes only to the tax call.
            if (FolioEntityType == 1)
            {

                if (ddlRoomNumber.SelectedItem.Text != string.Empty)
                {
                    item.roomID = Convert.ToInt32(ddlRoomNumber.SelectedValue);
                    item.roomNumber = ddlRoomNumber.SelectedItem.Text;
                    item.propertyID = propertyID;
                }
                else
                    if (ddlRoomNumber.Items.Count == 2) // To select the next record from empty 
                    {
                        item.roomID = Convert.ToInt32(ddlRoomNumber.Items[1].Value); 
                        item.roomNumber = ddlRoomNumber.Items[1].Text;
                        item.propertyID = propertyID;
                    }
            }
            else if (FolioEntityType == 2)
            {
                if (ddlProperty.SelectedItem.Text != string.Empty)
                {
                    item.propertyID = Convert.ToInt32(ddlProperty.SelectedValue);
                    item.propertyName = ddlProperty.SelectedItem.Text;
                    // The chosen property also becomes the object's propertyID, which the tax
                    // check at the end reads.
                    propertyID = item.propertyID;
                }

            }
            // A reference is stored only when the caption dropdown supplied one.
            if (referenceTypeId != -1)
            {
                item.referenceId = referenceId;
                item.referenceTypeId = referenceTypeId;
            }
            // The unit amount is rounded first and then multiplied by the quantity: 40 with
            // quantity 3 gives 120. The tax call rounds the total again.
            item.amount = Utils.getRoundValue(amount)* Convert.ToInt32(txtQuantity.Text);
            item.ItemQuantity = Convert.ToInt32(txtQuantity.Text);
            // Quotes are flagged isIgnore.
            if (IsQuote)
                item.isIgnore = true;
            // DirtyFlag and isItemAddedNow are set before AddFolioItemInDateOrder places the item
            // among folioItems by its date.
            item.DirtyFlag = 2;
            item.isItemAddedNow = true;
            AddFolioItemInDateOrder(folioItems, item);

            //If the property in the FolioItem is not null then add the tax subtranaction corresponding to this folio item
            if (propertyID != -1)
            {
                item.AddTaxSubTransaction(Utils.getRoundValue(item.amount), effectiveDate, true, string.Empty, string.Empty, iFolioEntityType, isTaxable, IsQuote,ConnBraviRel);
            }

        }

        #region create new folio item v 0.1


        //Create New Folio Item
        public void CreateNewFolioItem(int itemID, DateTime dateEffective, string ledgerAccountChosen, int ledgerAccountID,
            string displayCaption, int roomId, string roomNumber,
            int referenceId, int referenceTypeId, double amount,
            string transactionstatus, int iFolioEntityType,bool isTaxable)
        {
            // Defaults ledgerType to 2 and the component quantity to 0.
            CreateNewFolioItem(itemID, dateEffective, ledgerAccountChosen, ledgerAccountID, displayCaption, roomId, roomNumber,
                referenceId, referenceTypeId, amount, transactionstatus, iFolioEntityType,isTaxable, 2, 0);
        }
        /// <summary>
        /// Strips the time of day from dateEffective through a short-date text round trip in the
        /// current culture. It then fills in no gift certificate, issuer 0 and an empty recipient.
        /// </summary>
        public void CreateNewFolioItem(int itemID, DateTime dateEffective, string ledgerAccountChosen, int ledgerAccountID,
           string displayCaption, int roomId, string roomNumber,
           int referenceId, int referenceTypeId, double amount,
           string transactionstatus, int iFolioEntityType, bool isTaxable,int ledgerType, int rtComponentQuantity)
        {
            CreateNewFolioItem(itemID, Convert.ToDateTime(dateEffective.Date.ToShortDateString()), ledgerAccountChosen, ledgerAccountID, displayCaption, roomId, roomNumber,
                referenceId, referenceTypeId, amount, transactionstatus, iFolioEntityType, isTaxable, ledgerType, rtComponentQuantity, 0, 0, string.Empty);
        }

        /// <summary>
        /// For derived rates: the same defaults, but dateEffective is passed on unchanged, time
        /// included, together with derivedRateID.
        /// </summary>
        public void CreateNewFolioItem(int itemID, DateTime dateEffective, string ledgerAccountChosen, int ledgerAccountID,
          string displayCaption, int roomId, string roomNumber,
          int referenceId, int referenceTypeId, double amount,
          string transactionstatus, int iFolioEntityType, bool isTaxable, int ledgerType, int rtComponentQuantity,int derivedRateID)
        {
            CreateNewFolioItem(itemID, dateEffective, ledgerAccountChosen, ledgerAccountID, displayCaption, roomId, roomNumber,
                referenceId, referenceTypeId, amount, transactionstatus, iFolioEntityType, isTaxable, ledgerType, rtComponentQuantity, 0, 0, string.Empty, derivedRateID);
        }
        /// <summary>
        /// Builds the item through CreateFolioItem and sets its AccountID from this folio. When
        /// propertyID is not DefaultIDMinusOne it adds the tax subtransaction on the rounded amount
        /// and the given date.
        /// </summary>
        public void CreateNewFolioItem(int itemID, DateTime dateEffective, string ledgerAccountChosen, int ledgerAccountID,
            string displayCaption, int roomId, string roomNumber,
            int referenceId, int referenceTypeId, double amount,
            string transactionstatus, int iFolioEntityType,bool isTaxable, int ledgerType,int rtComponentQuantity, int giftCertificateNo, int issuedBy, string issuedTo)
        {
            FolioItem item = CreateFolioItem(itemID, dateEffective, ledgerAccountChosen, ledgerAccountID, displayCaption, roomId, roomNumber,
                referenceId, referenceTypeId, amount, transactionstatus, iFolioEntityType, isTaxable, ledgerType, rtComponentQuantity, giftCertificateNo, issuedBy, issuedTo);
            item.AccountID = AccountID;
            if (propertyID != innConstants.DefaultIDMinusOne)
            {
                item.AddTaxSubTransaction(Utils.getRoundValue(amount), dateEffective, true, string.Empty, string.Empty, iFolioEntityType, isTaxable, IsQuote, ConnBraviRel);
            }
        }

        /// <summary>
        /// Same as the overload above, except that derivedRateID is passed to CreateFolioItem and
        /// AccountID is not set on the item here.
        /// </summary>
        public void CreateNewFolioItem(int itemID, DateTime dateEffective, string ledgerAccountChosen, int ledgerAccountID,
            string displayCaption, int roomId, string roomNumber,
            int referenceId, int referenceTypeId, double amount,
            string transactionstatus, int iFolioEntityType, bool isTaxable, int ledgerType, int rtComponentQuantity,int giftCertificateNo, int issuedBy, string issuedTo, int derivedRateID)
        {
            FolioItem item = CreateFolioItem(itemID, dateEffective, ledgerAccountChosen, ledgerAccountID, displayCaption, roomId, roomNumber,
                referenceId, referenceTypeId, amount, transactionstatus, iFolioEntityType, isTaxable, ledgerType, rtComponentQuantity, giftCertificateNo, issuedBy, issuedTo,derivedRateID);

            if (propertyID != innConstants.DefaultIDMinusOne)
            {
                item.AddTaxSubTransaction(Utils.getRoundValue(amount), dateEffective, true, string.Empty, string.Empty, iFolioEntityType, isTaxable, IsQuote, ConnBraviRel);
            }
        }
    
        #endregion
    }
}
