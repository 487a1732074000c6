/*
 * Extends a reservation by one night, checks whether the room is free before extending, and loads
 * rates for a stay, followed by thin wrappers that build a ReservationQueries for each lookup.
 * Both extend methods find the room assignment whose effective date is the night before departure.
 * They clone it as the new night, move every assignment's departure forward one day and append the
 * clone. They then post a room-charge folio item for the new night from a rate override, an
 * inventory rate, an ad hoc amount or a copy of the previous night's item. setRateDetails asks
 * assignRatesDetailsToRoomAssigmments for rates either once for the stay or once per run of
 * consecutive nights with the same room class, merging the results. createReservationForGroup
 * fills this instance from a room block and marks it as a long reservation when the stay is long
 * enough.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using Microsoft.ApplicationBlocks.Data;
using zenraLix.PaymentProcessing;
using System.Messaging;
namespace braviRel
{
    public partial class Reservation : taldeNiaBase
    {
        // 7.0 Extend Night call.
        public bool extendNightForReservation(
            Reservation NoRateReservation,
            int pClientID,
            int pSourceID)
        {
            //Assigning the roomassignment object to the new object
            RoomAssignment roomAssignment = null;
            // These result holders start empty, and the method returns false unless a branch below
            // sets the success flag.
            DataSet ratePlan = null;
            DataSet ratePlanMO = null;
            DataSet inventoryRates = null;
            // This flag stays false when no night is found, when no inventory row matches, or when
            // no override exists. In the last two cases the new night has already been appended to
            // the list and the dates have already moved.
            bool isExtendSucessful = false;
            //Geting the details of rate plan against this hotel(inninter)
            ratePlan = ReservationQueries.getRatePlanList(Convert.ToInt32(NoRateReservation.RatePlanID),
                pClientID, this.ConnBraviRel);
          
            // The ledger account for "Room Charge" at the property of the first room assignment
            // supplies the ledgeraccountId for every folio item this method posts. If the
            // assignment list is empty, indexing element 0 throws before anything changes.
            TaxCalculation tCalculation2 = new TaxCalculation(this.ConnBraviRel);
            ratePlanMO = tCalculation2.getLedgerAccountByProperty(Convert.ToInt32(((RoomAssignment)NoRateReservation.RoomsAssignmentList[0]).propertyID), "Room Charge");
            // count ends up equal to the number of existing assignments, which is also the index
            // the clone gets when it is appended. For example, three nights give count 3, and the
            // new night lands at index 3 and is passed as the rate start index.
            int count = 0;
            foreach (RoomAssignment roomAsg in NoRateReservation.RoomsAssignmentList)
            {
                //Copying the roomassignment object with the every data in the current object
                if (Convert.ToDateTime(roomAsg.dateEffective) == Convert.ToDateTime(roomAsg.DepartDate).AddDays(-1))
                {
                    // The last night is the assignment whose dateEffective is one day before
                    // DepartDate. With a departure on the 12th, the night of the 11th matches, and
                    // its clone becomes the night of the 12th departing on the 13th. If several
                    // assignments match, the last match overwrites the earlier clones.
                    roomAssignment = (RoomAssignment)roomAsg.Clone();
                    roomAssignment.dateEffective = roomAsg.DepartDate;
                    roomAssignment.DepartDate = Convert.ToDateTime(roomAsg.DepartDate).AddDays(1).ToString();
                }
                count++;
            }
            // When no assignment matches, the reservation is left untouched and false is returned.
            if (roomAssignment != null)
            {
                // The clone is not yet in the list, so its DepartDate, already advanced when it
                // was cloned, is not advanced a second time here.
                foreach (RoomAssignment roomAsg in NoRateReservation.RoomsAssignmentList)
                {
                    roomAsg.DepartDate = Convert.ToDateTime(roomAsg.DepartDate).AddDays(1).ToString();
                }
    
                // The new night is appended after the departures are moved, and the reservation
                // end date follows the clone's new departure.
                NoRateReservation.RoomsAssignmentList.Add(roomAssignment);
                NoRateReservation.endDate = Convert.ToDateTime(roomAssignment.DepartDate);
                // Ad hoc rate plans skip every rate lookup and go to the final else branch, which
                // posts adhocRateAmount.
                if (Convert.ToInt32(NoRateReservation.ratePlanID) != (int)innConstants.RATEPLAN.AdHocRate)
                {

                    // Inventory rates are used only when a user container exists and UseRatesFrom
                    // differs from DEFAULTIDTWO. A null container also falls through to the
                    // override lookup in the else branch.
                    if (innUserContainer != null && innUserContainer.UseRatesFrom != innConstants.DEFAULTIDTWO)
                    {

                        // Rates are requested for the single new night, from its dateEffective to
                        // the following day, in non-split mode and starting at index count. Later
                        // steps read rateID and rateValue from the clone.
                        inventoryRates = NoRateReservation.assignRatesDetailsToRoomAssigmments(Convert.ToInt32(roomAssignment.roomClassID),
                        pSourceID,
                        ratePlan.Tables[0],
                        count,
                        true,
                        Convert.ToInt32(NoRateReservation.RatePlanID),
                        NoRateReservation.PromoCode, Convert.ToDateTime(roomAssignment.dateEffective), Convert.ToDateTime(roomAssignment.dateEffective).AddDays(1));


                        // When UseRatesFrom is 3, a rate override for the new night takes
                        // precedence over inventory rates. The guest counts, property, rate plan
                        // and promo code passed in come from this instance rather than from
                        // NoRateReservation.
                        if (innUserContainer.UseRatesFrom == 3)
                        {
                            FolioClass localFolioObj = NoRateReservation.resMasterFolio;
                            FolioQueries folioQueryObj = fQueries;

                            // The filter keeps only override rows whose dateStay equals the new
                            // night's date string; the second count argument is adults plus
                            // children.
                            DataRow[] rOverrideRows = folioQueryObj.getRateOverrideRates(adults, adults + childern, Convert.ToDateTime(roomAssignment.dateEffective), Convert.ToDateTime(roomAssignment.dateEffective).AddDays(1), SessionData.SourceID, SessionData.ClientID, propertyID
                    , Convert.ToInt32(roomAssignment.roomClassID), Convert.ToInt32(ratePlanID), promoCode).Tables[0].Select("dateStay = '" + roomAssignment.dateEffective + "'");

                            // On a match, a ManualOverrideRate item is posted with the first row's
                            // rounded amount, and the method returns at once, skipping the
                            // inventory path.
                            if (rOverrideRows.Length != 0)
                            {
                                roomAssignment.rateID = "-1";
                                roomAssignment.rateName = "Rate Override";
                                localFolioObj.CreateNewFolioItem(-1, Convert.ToDateTime(roomAssignment.dateEffective), "Room Charge", Convert.ToInt32(ratePlanMO.Tables[0].Rows[0]["ledgeraccountId"]), roomAssignment.rateName, Convert.ToInt32(roomAssignment.roomID), roomAssignment.roomNumber, -1, (int)innConstants.TransactionReferenceType.ManualOverrideRate, Utils.getRoundValue(Convert.ToDouble(rOverrideRows[0]["amount"])), "1.gif", 1, !IsTaxExempt, (int)innConstants.TransactionStatusCodes.Normal, 1);
                                isExtendSucessful = true;
                                roomAssignment = null;
                                return isExtendSucessful;
                            }


                        }

                        // A null rate set leaves the night appended but posts no charge, so the
                        // method returns false.
                        if (inventoryRates != null)
                        {

                            // The folio needs this connection and the reservation's property
                            // before it can create items.
                            NoRateReservation.ResMasterFolio.ConnBraviRel = this.ConnBraviRel;
                            NoRateReservation.ResMasterFolio.PropertyID = NoRateReservation.PropertyID;
                            DataRow[] selectRates = null;
                            // An empty rateID on the clone means no rate row can be looked up, so
                            // nothing is posted and the result stays false.
                            if (!roomAssignment.rateID.Equals(string.Empty))
                            {
                                // Only the inventory row whose rateid matches the clone's rateID
                                // is used. Its packageID, componentAmount, rateInterval and
                                // derivedRateID feed the posted item.
                                selectRates = inventoryRates.Tables[0].Select("rateid = " + roomAssignment.rateID);

                                if (selectRates.Length != 0)
                                {
                                    int isIncluded = 1;
                                    // The room count comes from this instance's
                                    // roomsAssignmentList and is passed on to
                                    // getComponentsForPackage.
                                    int countOfRooms = NoRateReservation.ResMasterFolio.getRoomCount(roomsAssignmentList);//this should count the total assignments
                                    int packageId = Convert.ToInt32(Utils.getValueForDataColumn(selectRates[0]["packageID"]));
                                    // The room charge excludes the package component amount. For
                                    // example, a rateValue of 120 with a componentAmount of 20
                                    // posts 100, rounded by Utils.getRoundValue. The item is
                                    // tagged CustomRateID when packageId equals DEFAULTIDZERO and
                                    // Rate otherwise.
                                    double rate = Convert.ToDouble(roomAssignment.rateValue) - Convert.ToDouble(Utils.getValueForDataColumn(selectRates[0]["componentAmount"]));

                                    //Adding folio record for each date and for each room
                                    NoRateReservation.ResMasterFolio.CreateNewFolioItem(innConstants.DefaultIDMinusOne, Convert.ToDateTime(roomAssignment.dateEffective), "Room Charge", Convert.ToInt32(ratePlanMO.Tables[0].Rows[0]["ledgeraccountId"]), roomAssignment.rateName, Convert.ToInt32(roomAssignment.roomID), roomAssignment.roomNumber, Convert.ToInt32(roomAssignment.rateID), (packageId == innConstants.DEFAULTIDZERO) ? (int)innConstants.TransactionReferenceType.CustomRateID : (int)innConstants.TransactionReferenceType.Rate, Utils.getRoundValue(rate), "1.gif", 1, !NoRateReservation.IsTaxExempt, (int)innConstants.TransactionStatusCodes.Normal, Convert.ToInt32(selectRates[0]["rateInterval"]), Convert.ToInt32(selectRates[0]["derivedRateID"]));

                                    //if the package exists
                                    if (packageId != innConstants.ZERO)
                                    {
                                        // Every live Rate-type room-charge item, including the one
                                        // just posted, has its rate's packageID recorded once in
                                        // arrPackageContainer before components are generated.
                                        foreach (FolioItem item in NoRateReservation.ResMasterFolio.FolioItems)
                                        {

                                            if (item.transactionStatusID != (int)innConstants.TransactionStatusCodes.Delete &&
                                                item.ledgeraccountID == Convert.ToInt32(ratePlanMO.Tables[0].Rows[0]["ledgeraccountId"]) && item.referenceTypeId == (int)innConstants.TransactionReferenceType.Rate)
                                            {

                                                // A new RateQueries is built for each matching item,
                                                // so each match costs one rate-detail query.
                                                RateQueries rtQuery = new RateQueries(this.ConnBraviRel);
                                                int valPackageid = Convert.ToInt32(Utils.getValueForDataColumn(
                                                    rtQuery.getRateDetails(item.referenceId).Tables[0].Rows[0]["packageID"]));

                                                if (!NoRateReservation.ResMasterFolio.arrPackageContainer.Contains(valPackageid))
                                                {
                                                    NoRateReservation.ResMasterFolio.arrPackageContainer.Add(valPackageid);
                                                }
                                            }

                                        }
                                        NoRateReservation.ResMasterFolio.isPackageAutoGenerated = true;
                                        NoRateReservation.ResMasterFolio.getComponentsForPackage(packageId, Convert.ToInt32(roomAssignment.maxAdults),
                                           Convert.ToInt32(roomAssignment.maxChildren), countOfRooms, Convert.ToInt32(roomAssignment.roomID), roomAssignment.roomNumber, !NoRateReservation.IsTaxExempt,
                                           isIncluded);
                                        NoRateReservation.ResMasterFolio.createFItemsForComponents(Convert.ToDateTime(roomAssignment.dateEffective), !NoRateReservation.IsTaxExempt, 1);


                                    }
                                    // The package state is cleared and the folio reopened whether
                                    // or not a package was present, so the next extension starts
                                    // from empty package data.
                                    NoRateReservation.ResMasterFolio.PackageComponents = null;
                                    NoRateReservation.ResMasterFolio.isPackageAutoGenerated = false;
                                    NoRateReservation.ResMasterFolio.arrPackageContainer = new ArrayList();
                                    NoRateReservation.ResMasterFolio.FolioStatus = (int)innConstants.FolioStatusType.OPEN;

                                    // Items added in this session on the new night whose
                                    // oldtransactionStatusID equals the clone's roomID are passed
                                    // to resetIsIncluded with true.
                                    foreach (FolioItem item in NoRateReservation.ResMasterFolio.FolioItems)
                                    {

                                        if (item.dateEffective == Convert.ToDateTime(roomAssignment.dateEffective) &&
                                           item.DirtyFlag == (int)DirtyFlag.Add &&
                                            item.oldtransactionStatusID == Convert.ToInt32(roomAssignment.roomID))
                                           
                                        {
                                             NoRateReservation.ResMasterFolio.resetIsIncluded(item, true);
                                        }
                                        

                                    }
                                    // Success is reported on this path only after a matching
                                    // inventory row was found and posted.
                                    isExtendSucessful = true;

                                }

                            }

                        }
                    }
                    else
                    {
                        // This branch runs when UseRatesFrom equals DEFAULTIDTWO or no user
                        // container exists. It builds its own FolioQueries rather than using the
                        // shared fQueries field.
                        FolioClass localFolioObj = NoRateReservation.resMasterFolio;
                        FolioQueries folioQueryObj = new FolioQueries(this.ConnBraviRel);
                        int adultCount = adults;
                        int childCount = adults + childern;
                        DateTime effDate = Convert.ToDateTime(roomAssignment.dateEffective);
                        DataRow[] rOverrideRows = folioQueryObj.getRateOverrideRates(adultCount, childCount, effDate, Convert.ToDateTime(roomAssignment.dateEffective).AddDays(1), SessionData.SourceID, SessionData.ClientID, propertyID
                            , Convert.ToInt32(roomAssignment.roomClassID), Convert.ToInt32(ratePlanID), promoCode).Tables[0].Select("dateStay = '" + roomAssignment.dateEffective + "'");

                        // Without an override row for the night, no charge is posted and the
                        // method returns false even though the night was added.
                        if (rOverrideRows.Length != 0)
                        {
                            // The clone carries the ManualOverride rate plan constant as its
                            // rateID and is charged the first override row's rounded amount.
                            roomAssignment.rateID = ((int)innConstants.RATEPLAN.ManualOverride).ToString();
                            roomAssignment.rateName = "Rate Override";
                            localFolioObj.CreateNewFolioItem(-1, Convert.ToDateTime(roomAssignment.dateEffective), "Room Charge", Convert.ToInt32(ratePlanMO.Tables[0].Rows[0]["ledgeraccountId"]), roomAssignment.rateName, Convert.ToInt32(roomAssignment.roomID), roomAssignment.roomNumber, -1, (int)innConstants.TransactionReferenceType.ManualOverrideRate, Utils.getRoundValue(Convert.ToDouble(rOverrideRows[0]["amount"])), "1.gif", 1, !IsTaxExempt, (int)innConstants.TransactionStatusCodes.Normal, 1);
                            isExtendSucessful = true;
                        }
                    }
                }
                else
                {

                    // Ad hoc plans always succeed here. They post this instance's adhocRateAmount
                    // as a CustomRateID item for the new night.
                    NoRateReservation.resMasterFolio.CreateNewFolioItem(-1,
                     Convert.ToDateTime(roomAssignment.dateEffective), "Room Charge", Convert.ToInt32(ratePlanMO.Tables[0].Rows[0]["ledgeraccountId"]), roomAssignment.rateName, Convert.ToInt32(roomAssignment.roomID), roomAssignment.roomNumber, -1, (int)innConstants.TransactionReferenceType.CustomRateID, Utils.getRoundValue(adhocRateAmount), "1.gif", 1, !IsTaxExempt, (int)innConstants.TransactionStatusCodes.Normal, 1);
                    isExtendSucessful = true;

                }

            }
            // The clone reference is dropped. It stays in the reservation's list, so the caller
            // sees the added night.
            roomAssignment = null;
            return isExtendSucessful;
        }

        //7.0 Method for checking whether the rooms are available before extending
        public bool checkWhetherRoomAvalibleToExtend(Reservation extendReservation, int pSourceID, int pClientID, out int extendReason)
        {
            // The shared resQuries field is replaced on each call and used below for the
            // availability query.
            resQuries = new ReservationQueries(this.ConnBraviRel);
            //Assigning the firsday from the current departure date
            RoomAssignment roomAssignment = null;
            //We find the start date of the extending date in order to get the rates only for the night which user is trying to extend now.
            DateTime newStartDate = DateTime.MinValue, endDate = DateTime.MinValue;
            DataSet inventoryRates;
            // canExtend becomes true as soon as availability rows exist, even if no folio item is
            // later chosen.
            bool canExtend = false;



            // extendReason stays NONE only when no assignment is found to be the last night.
            extendReason = (int)innConstants.ExtendReason.NONE;
            // itemID remaining DefaultGuid means no existing folio item qualifies to be copied,
            // which leads to WITH_MANUALOVERRIDE.
            Guid itemID = innConstants.DefaultGuid;
            // Candidate folio items accumulate across loop iterations if more than one assignment
            // matches the last night.
            ArrayList aryItemIDs = new ArrayList();

            TaxCalculation tCalculation = new TaxCalculation(this.ConnBraviRel);
            // This supplies the same "Room Charge" ledger account used by
            // extendNightForReservation, taken from the first assignment's property; an empty list
            // throws here.
            DataSet ratePlanMO = tCalculation.getLedgerAccountByProperty(Convert.ToInt32(((RoomAssignment)extendReservation.RoomsAssignmentList[0]).propertyID), "Room Charge");

            foreach (RoomAssignment roomAsg in extendReservation.RoomsAssignmentList)
            {
                // Starting from the last (Extend night would be eventually last) room assignment
                if (Convert.ToDateTime(roomAsg.dateEffective) == (Convert.ToDateTime(roomAsg.DepartDate).AddDays(-1)))
                {
                    //cloning it to the temp class object
                    newStartDate = Convert.ToDateTime(extendReservation.ResDetails[3]);
                    // The night to extend starts at ResDetails[3], which is later overwritten with
                    // the new departure. A departure on the 12th checks the 12th to the 13th.
                    endDate = newStartDate.AddDays(1);


                    // 7.0 Check whether the Date are good
                    SqlParameter[] concurrencyParameters = null;
                    // Ad hoc plans pass "-1" as the rate plan to the concurrency parameters; other
                    // plans pass the reservation's ratePlanID.
                    if (Convert.ToInt32(extendReservation.ratePlanID) != (int)innConstants.RATEPLAN.AdHocRate)
                    {
                        concurrencyParameters = ReservationQueries.getConcurrencyParameters(extendReservation.ResDetails[0].ToString(), extendReservation.ResDetails[1].ToString().Trim(), newStartDate.ToString(), endDate.ToString(), pSourceID.ToString(), innConstants.DefaultIDMinusOneString, pClientID.ToString(), extendReservation.PropertyID.ToString(), roomAsg.roomClassID, roomAsg.roomID, false.ToString(), false.ToString(), "1", extendReservation.ReservationID.ToString(), innConstants.DefaultIDMinusOneString, extendReservation.ratePlanID, extendReservation.PromoCode);
                    }
                    else
                    {
                        concurrencyParameters = ReservationQueries.getConcurrencyParameters(extendReservation.ResDetails[0].ToString(), extendReservation.ResDetails[1].ToString().Trim(), newStartDate.ToString(), endDate.ToString(), pSourceID.ToString(), innConstants.DefaultIDMinusOneString, pClientID.ToString(), extendReservation.PropertyID.ToString(), roomAsg.roomClassID, roomAsg.roomID, false.ToString(), false.ToString(), "1", extendReservation.ReservationID.ToString(), innConstants.DefaultIDMinusOneString, "-1", extendReservation.PromoCode);
                    }
                    // At least one returned row means the room can take the extra night; an empty
                    // table sets NOROOMS.
                    DataTable dtTable = resQuries.GetAvaliableRoomsForEachDay(concurrencyParameters, extendReservation.ReservationID);
                    if (dtTable.Rows.Count >= 1)
                    {
                        canExtend = true;
                        // The shared fQueries field is replaced here, and
                        // extendNightForReservation also reads it.
                        fQueries = new FolioQueries(this.ConnBraviRel);
                        //Getting the item id which is going to extend 
                        //We cant directly use ResDetail[4] becoz It wont gives exactly the same item is it can be different one when rates are non split

                        foreach (FolioItem fItem in extendReservation.ResMasterFolio.FolioItems)
                        {
                            // Candidates are live room-charge items dated on the current last
                            // night, the day before newStartDate.
                            if (fItem.dateEffective == newStartDate.AddDays(-1) &&
                               fItem.transactionStatusID != (int)innConstants.TransactionStatusCodes.Delete && fItem.ledgeraccountID == Convert.ToInt32(ratePlanMO.Tables[0].Rows[0]["ledgeraccountId"]))
                            {
                                aryItemIDs.Add(fItem);
                            }

                        }


                        // With several candidates, the loop ends holding the last item's itemID.
                        // For example, IDs A, B, A end as A, and A, A, B end as B.
                        if (aryItemIDs.Count > 1)
                        {
                            Guid checkitem = ((FolioItem)aryItemIDs[0]).itemID;
                            foreach (FolioItem fItem in aryItemIDs)
                            {
                                if (checkitem != fItem.itemID)
                                {
                                    checkitem = fItem.itemID;

                                }
                            }
                            itemID = checkitem;
                        }
                        else if (aryItemIDs.Count == 1)
                        {

                            // A single item with referenceId -1 is copied as is when UseRatesFrom
                            // equals DEFAULTIDONE or the plan is ad hoc.
                            if (((FolioItem)aryItemIDs[0]).referenceId == innConstants.DefaultIDMinusOne &&
                                (Convert.ToInt32(innUserContainer.UseRatesFrom) == innConstants.DEFAULTIDONE ||
                                Convert.ToInt32(ratePlanID) == (int)innConstants.RATEPLAN.AdHocRate))
                            {

                                itemID = ((FolioItem)aryItemIDs[0]).itemID;

                            }
                            else
                            {


                                // For normal stays, an override check may come first and then
                                // daily inventory rates are fetched; long reservations use monthly
                                // rates instead.
                                if (!IsLongRes)
                                {


                                    // For UseRatesFrom DEFAULTIDTWO or 3, an item without a rate
                                    // reference is first checked against overrides on this
                                    // instance's endDate.
                                    if (innUserContainer.UseRatesFrom == innConstants.DEFAULTIDTWO || innUserContainer.UseRatesFrom == 3)
                                    {
                                        if (((FolioItem)aryItemIDs[0]).referenceId == innConstants.DefaultIDMinusOne)
                                        {
                                            FolioClass localFolioObj1 = extendReservation.resMasterFolio;
                                            FolioQueries folioQueryObj = fQueries;
                                            int adultCount = adults;
                                            int childCount = adults + childern;
                                            DateTime effDate = Convert.ToDateTime(this.endDate);
                                            DataRow[] rOverrideRows = folioQueryObj.getRateOverrideRates(adultCount, childCount, effDate, Convert.ToDateTime(this.endDate).AddDays(1), SessionData.SourceID, SessionData.ClientID, propertyID
                                                , Convert.ToInt32(roomAsg.roomClassID), Convert.ToInt32(ratePlanID), promoCode).Tables[0].Select("dateStay = '" + this.endDate + "'");

                                            // When an override exists, this branch adds the night
                                            // itself. It sets every departure to the new
                                            // departure, appends the clone, updates ResDetails[3],
                                            // adds one to ResDetails[6], posts the override charge
                                            // and returns WITH_RATE. Returning here skips the
                                            // shared block after the loop, so the night is not
                                            // added twice.
                                            if (rOverrideRows.Length != 0)
                                            {
                                                // The clone, not the new instance, is what gets
                                                // appended, dated on this.endDate and departing the
                                                // following day.
                                                roomAssignment = new RoomAssignment();
                                                roomAssignment = (RoomAssignment)roomAsg.Clone();
                                                roomAssignment.dateEffective = Convert.ToDateTime(this.endDate).ToString();
                                                roomAssignment.DepartDate = Convert.ToDateTime(this.endDate).AddDays(1).ToString();
                                                roomAssignment.rateID = "-1";
                                                roomAssignment.rateName = "Rate Override";
                                                foreach (RoomAssignment stayNight in extendReservation.RoomsAssignmentList)
                                                {
                                                    stayNight.DepartDate = roomAssignment.DepartDate;
                                                }
                                                //Adding the cloned room assignment to the current room assignment
                                                extendReservation.RoomsAssignmentList.Add(roomAssignment);
                                                extendReservation.ResDetails[3] = roomAssignment.DepartDate;
                                                extendReservation.ResDetails[6] = Convert.ToInt32(extendReservation.ResDetails[6]) + 1;
                                                extendReservation.endDate = Convert.ToDateTime(this.endDate).AddDays(1);
                                                localFolioObj1.CreateNewFolioItem(-1, Convert.ToDateTime(roomAssignment.dateEffective), "Room Charge", Convert.ToInt32(ratePlanMO.Tables[0].Rows[0]["ledgeraccountId"]), roomAssignment.rateName, Convert.ToInt32(roomAssignment.roomID), roomAssignment.roomNumber, -1, (int)innConstants.TransactionReferenceType.ManualOverrideRate, Utils.getRoundValue(Convert.ToDouble(rOverrideRows[0]["amount"])), "1.gif", 1, !IsTaxExempt, (int)innConstants.TransactionStatusCodes.Normal, 1);
                                                extendReason = (int)innConstants.ExtendReason.WITH_RATE;
                                                canExtend = true;
                                                return canExtend;
                                            }



                                            // With no override row, the method returns true with
                                            // WITH_MANUALOVERRIDE and adds no night.
                                            if (((FolioItem)aryItemIDs[0]).referenceId == innConstants.DefaultIDMinusOne)
                                            {
                                                extendReason = (int)innConstants.ExtendReason.WITH_MANUALOVERRIDE;
                                                canExtend = true;
                                                return canExtend;
                                            }



                                        }
                                    }


                                    // Inventory rates span from the reservation start to the end
                                    // of the new night. An empty ResDetails[1] is passed as 0.
                                    inventoryRates = fQueries.getInventoryRates(Convert.ToInt32(extendReservation.ResDetails[0]), (Convert.ToString(extendReservation.ResDetails[1]).Equals(string.Empty) ? 0 : Convert.ToInt32(extendReservation.ResDetails[1])), extendReservation.startDate, endDate, pSourceID, innConstants.DefaultIDMinusOne, pClientID, extendReservation.PropertyID, Convert.ToInt32(roomAsg.roomClassID), Convert.ToInt32(roomAsg.roomID), null, Convert.ToInt32(extendReservation.RatePlanID), extendReservation.PromoCode);
                                }
                                else
                                {
                                    // Long reservations read monthly inventory rates over the same
                                    // span and with the same arguments.
                                    inventoryRates = fQueries.getMonthlyInventoryRates(Convert.ToInt32(extendReservation.ResDetails[0]), (Convert.ToString(extendReservation.ResDetails[1]).Equals(string.Empty) ? 0 : Convert.ToInt32(extendReservation.ResDetails[1])), extendReservation.startDate, endDate, pSourceID, innConstants.DefaultIDMinusOne, pClientID, extendReservation.PropertyID, Convert.ToInt32(roomAsg.roomClassID), Convert.ToInt32(roomAsg.roomID), null, Convert.ToInt32(extendReservation.RatePlanID), extendReservation.PromoCode);

                                }

                                // Only a row whose rateID equals the candidate item's referenceId
                                // counts, meaning that rate is still offered for the stay.
                                DataRow[] selectRates = null;
                                //Getting which row are going to be use by checking the ratpan id with the item id.
                                selectRates = inventoryRates.Tables[0].Select("rateID =" + ((FolioItem)aryItemIDs[0]).referenceId.ToString());
                                //Checking whether rate still available (New logic)
                                if (selectRates != null && selectRates.Length >= 1)
                                {
                                    //Setting the itemid 
                                    itemID = ((FolioItem)aryItemIDs[0]).itemID;
                                }
                            }
                        }
                        // Setting the roomassignment variables to extend
                        if (itemID != innConstants.DefaultGuid)
                        {
                            // The new instance is discarded at once; the clone becomes the new
                            // night, starting on the old departure and leaving one day later.
                            roomAssignment = new RoomAssignment();
                            roomAssignment = (RoomAssignment)roomAsg.Clone();
                            roomAssignment.dateEffective = roomAsg.DepartDate;
                            roomAssignment.DepartDate = Convert.ToDateTime(roomAsg.DepartDate).AddDays(1).ToString();
                        }
                        else
                        {
                            // Without a copyable item, the caller is told WITH_MANUALOVERRIDE.
                            // roomAssignment is left as it was, so no night is added unless a
                            // clone was made earlier.
                            extendReason = (int)innConstants.ExtendReason.WITH_MANUALOVERRIDE;
                        }
                    }
                    else
                    {
                        // No availability rows means the room cannot be held for the extra night.
                        extendReason = (int)innConstants.ExtendReason.NOROOMS;
                    }
                }

            }
            // A clone exists only when an item was chosen, so this block adds the night and its
            // charge in one step.
            if (roomAssignment != null)
            {
                foreach (RoomAssignment roomAsg in extendReservation.RoomsAssignmentList)
                {
                    // Existing departures move forward before the clone, whose departure is
                    // already advanced, is appended.
                    roomAsg.DepartDate = Convert.ToDateTime(roomAsg.DepartDate).AddDays(1).ToString();
                }
                //Adding the cloned room assignment to the current room assignment
                extendReservation.RoomsAssignmentList.Add(roomAssignment);
                // ResDetails[3] holds the departure and ResDetails[6] the night count.
                // setRateDetails derives ResDetails[6] as the days between ResDetails[3] and
                // ResDetails[2], so adding one keeps the two in step.
                extendReservation.ResDetails[3] = roomAssignment.DepartDate;
                extendReservation.ResDetails[6] = Convert.ToInt32(extendReservation.ResDetails[6]) + 1;
                extendReservation.endDate = Convert.ToDateTime(roomAssignment.DepartDate);

                //Getting with item id , need to be cloned and add with new date effective and departure dates on the same object
                FolioClass localFolioObj = extendReservation.ResMasterFolio;
                // Normal stays copy the chosen night's item; long reservations rebuild their folio
                // items instead.
                if (!IsLongRes)
                {
                    FolioItem extendFItem = null;
                    foreach (FolioItem item in aryItemIDs)
                    {
                        if (item.itemID == itemID)
                        {
                            // The copy gets a fresh ID from GetNextItemID, the new night's date,
                            // an Add flag, Normal status, cleared audit, commission and statement
                            // dates and a transactionID of -1, so it is saved as a new
                            // transaction.
                            extendFItem = (FolioItem)item.Clone();
                            extendFItem.itemID = localFolioObj.GetNextItemID();
                            extendFItem.dateEffective = Convert.ToDateTime(roomAssignment.dateEffective);
                            extendFItem.DirtyFlag = (int)DirtyFlag.Add;
                            extendFItem.transactionStatusID = (int)innConstants.TransactionStatusCodes.Normal;
                            extendFItem.dateAudited = null;
                            extendFItem.dateCommission = null;
                            extendFItem.dateStatement = null;
                            extendFItem.transactionID = innConstants.DefaultIDMinusOne;
                            //SubTransaction Transaction
                            foreach (FolioItem subItem in extendFItem.subTransactions)
                            {
                                // Sub-transactions take the parent's new ID and date and are reset
                                // in the same way as the parent.
                                subItem.itemID = extendFItem.itemID;
                                subItem.dateEffective = Convert.ToDateTime(roomAssignment.dateEffective);
                                subItem.DirtyFlag = (int)DirtyFlag.Add;
                                subItem.dateAudited = null;
                                subItem.dateCommission = null;
                                subItem.dateStatement = null;
                                subItem.transactionID = innConstants.DefaultIDMinusOne;
                            }
                        }
                    }
                    //In the case of Full week rate when extending the res no item id will be there fo the item id until we save everything
                    //Because there wont be any folio till then.
                    if (extendFItem != null)
                    {
                        // Adding the copy reopens the folio so the new charge can be saved.
                        localFolioObj.FolioItems.Add(extendFItem);
                        localFolioObj.FolioStatus = (int)innConstants.FolioStatusType.OPEN;
                    }
                }
                else
                {
                    // Long reservations move this instance's endDate to the new departure and
                    // recreate folio items across the whole stay from startDate to endDate.
                    this.endDate = DateTime.Parse(roomAssignment.DepartDate);
                    this.ChangeORRecreateFolioItems("", this.IsTaxExempt, Convert.ToString(this.startDate), Convert.ToString(this.endDate), this.ConnBraviRel);
                }
                // WITH_RATE is reported for both the copied-item path and the long-reservation
                // rebuild.
                extendReason = (int)innConstants.ExtendReason.WITH_RATE;
                canExtend = true;

            }
            return canExtend;
        }



        /// <summary>
        /// Returns the rate rows for the stay, empty or partial when no rate fits, and reports that
        /// case through exceptionMessage.
        /// </summary>
        public DataSet setRateDetails(Reservation currentReservation, int pClientID, int pSourceID, bool isNonSplit, int roomAssignmentStart, out string exceptionMessage)
        {
            // adjustment carries the length of the previous run of same-class nights and moves
            // arrivalDate forward by that many days.
            int adjustment = 0;

            // These are references to the reservation's own lists, so changes made through them
            // act on the reservation.
            ArrayList reservationDetails = currentReservation.ResDetails;
            ArrayList roomAssigmnets = currentReservation.RoomsAssignmentList;
            // The reservation shares this instance's connection, which the split path may close on
            // failure.
            currentReservation.ConnBraviRel = this.ConnBraviRel;
            RoomAssignment roomAssigmnet = (RoomAssignment)roomAssigmnets[0];
            // For every date - Hold the resutls from Inventory Rates
            DataSet rateDetailsForTheDate = new DataSet();
            exceptionMessage = string.Empty;
            // Getting the Rate plan from intermediate class.
            DataSet ratePlans = ratePlans = ReservationQueries.getRatePlanList(Convert.ToInt32(currentReservation.RatePlanID), pClientID, this.ConnBraviRel);
            // Non Split - Room assignment count starts from the first row of room assignment. It calls the availability procedure once.
            if (isNonSplit)
            {
                // Non-split stays make one request for the whole stay, from ResDetails[2] to
                // ResDetails[3], using the first assignment's room class.
                rateDetailsForTheDate = assignRatesDetailsToRoomAssigmments(
                     Convert.ToInt32(((RoomAssignment)currentReservation.RoomsAssignmentList[0]).roomClassID),
                     pSourceID,
                     ratePlans.Tables[0],
                     roomAssignmentStart,
                     isNonSplit,
                     Convert.ToInt32(currentReservation.RatePlanID),
                     currentReservation.PromoCode, Convert.ToDateTime(reservationDetails[2].ToString()),
                     Convert.ToDateTime(reservationDetails[3].ToString()));
                // On an empty result, dates are restored from the first old assignment, and
                // ResDetails[6] becomes the day difference; arriving on the 10th and leaving on
                // the 13th gives 3.
                if (Utils.IsEmptyDataSet(rateDetailsForTheDate))
                {
                    exceptionMessage = "No rate combination can be found!";
                    if (currentReservation.oldRoomsAssignmentList != null)
                    {
                        //Restoring back the old room assignment list
                        currentReservation.ResDetails[2] = ((RoomAssignment)currentReservation.oldRoomsAssignmentList[0]).ArriveDate;
                        currentReservation.ResDetails[3] = ((RoomAssignment)currentReservation.oldRoomsAssignmentList[0]).DepartDate;
                        currentReservation.ResDetails[6] = (Convert.ToDateTime(currentReservation.ResDetails[3].ToString()) - Convert.ToDateTime(currentReservation.ResDetails[2].ToString())).TotalDays;
                    }
                }
            }
            // Splits - Call it for all date separately and find the rates for the it. It calls the availiability procedure for once for each date
            else
            {

                // Both dates start at the arrival date; departDate is recomputed for each run.
                DateTime arrivalDate = Convert.ToDateTime(reservationDetails[2].ToString());
                DateTime departDate = Convert.ToDateTime(reservationDetails[2].ToString());
                if(!IsLongRes){
                    // Each pass covers one run of consecutive nights with the same room class. For
                    // example, classes A, A, B from index 0 with arrival on the 10th give a first
                    // request for the 10th to the 12th, after which i jumps to 1 and then 2. The
                    // second pass moves arrival to the 12th and requests the 12th to the 13th.
                    for (int i = roomAssignmentStart; i < roomAssigmnets.Count; i++)
                    {
                        roomAssigmnet = (RoomAssignment)roomAssigmnets[i];
                        arrivalDate = arrivalDate.AddDays(adjustment);

                        bool isChanged = false;
                        int lastChangedIndex = 0;
                        int sRoomAssignmentStart = i;
                        adjustment = 0;

                        // The scan starts at i itself, which always matches, so every run covers
                        // at least one night and adjustment is at least 1.
                        for (int j = i; j < roomAssigmnets.Count; j++)
                        {
                            RoomAssignment tmpRoomAssigmnet = (RoomAssignment)roomAssigmnets[j];
                            if (roomAssigmnet.roomClassID == tmpRoomAssigmnet.roomClassID)
                            {
                                isChanged = true; //checking roomclassid as the rates are from room class id
                                
                                lastChangedIndex = j;
                                adjustment++;
                            }
                            else
                            {
                                break;
                            }
                        }
                        if (isChanged)
                        {
                            // Jumping to the last index of the run lets the loop's increment land
                            // on the first night of the next run.
                            i = lastChangedIndex;
                        }
                        departDate = arrivalDate.AddDays(adjustment);

                        // Each run is requested with its first index as the start position and its
                        // own arrival and departure dates.
                        DataSet dataSet = assignRatesDetailsToRoomAssigmments(
                            Convert.ToInt32(roomAssigmnet.roomClassID),
                            pSourceID, ratePlans.Tables[0],
                            sRoomAssignmentStart, isNonSplit,
                            Convert.ToInt32(currentReservation.RatePlanID),
                            currentReservation.PromoCode, Convert.ToDateTime(arrivalDate), Convert.ToDateTime(departDate));
                        // The first run with no rates sets the message, restores the old dates,
                        // closes the connection if it is open and stops. Rates already merged for
                        // earlier runs are still returned.
                        if (Utils.IsEmptyDataSet(dataSet))
                        {
                            exceptionMessage = "No rate combination can be found!";
                            if (currentReservation.oldRoomsAssignmentList != null)
                            {
                                //Restoring back the old room assignment list
                                currentReservation.ResDetails[2] = ((RoomAssignment)currentReservation.oldRoomsAssignmentList[0]).ArriveDate;
                                currentReservation.ResDetails[3] = ((RoomAssignment)currentReservation.oldRoomsAssignmentList[0]).DepartDate;
                                currentReservation.ResDetails[6] = (Convert.ToDateTime(currentReservation.ResDetails[3].ToString()) - Convert.ToDateTime(currentReservation.ResDetails[2].ToString())).TotalDays;
                            }
                            if (!(currentReservation.ConnBraviRel == null) && (currentReservation.ConnBraviRel.State != System.Data.ConnectionState.Closed))
                            {
                                currentReservation.ConnBraviRel.Close();
                            }
                            break;

                        }
                        // Run results are merged into a single DataSet for the caller.
                        rateDetailsForTheDate.Merge(dataSet);
                    }
                }
                else
                {
                    // Long reservations make one request across the whole stay with
                    // DefaultIDMinusOne as the room class. An empty result here sets no message.
                    rateDetailsForTheDate = assignRatesDetailsToRoomAssigmments(
                         innConstants.DefaultIDMinusOne,
                         pSourceID,
                         ratePlans.Tables[0],
                         roomAssignmentStart,
                         isNonSplit,
                         Convert.ToInt32(currentReservation.RatePlanID),
                         currentReservation.PromoCode, Convert.ToDateTime(reservationDetails[2].ToString()),
                         Convert.ToDateTime(reservationDetails[3].ToString()));
                }

            }
            // Callers must check exceptionMessage, because an empty or partial DataSet is returned
            // rather than an exception being thrown.
            return rateDetailsForTheDate;
        }


        #region Get Default Status Value
        /// <summary>
        /// This overload runs the status lookup on the caller's SqlCommand; the one below uses a
        /// connection.
        /// </summary>
        public int getDefaultStatusValue(int pSourceID, int pPropertyID, SqlCommand sqlCommand)
        {
            ReservationQueries query = new ReservationQueries();
            return query.getDefaultStatusValue(pSourceID, pPropertyID, sqlCommand);
        }
        #endregion

         /// <summary>
         /// Same lookup as above, but given a connection instead of a command.
         /// </summary>
         public int getDefaultStatusValue(int pSourceID, int pPropertyID, SqlConnection pConnection)
        {
            ReservationQueries query = new ReservationQueries();
            return query.getDefaultStatusValue(pSourceID, pPropertyID, pConnection);
        }
        #region get Key information  from the routing stations
         /// <summary>
         /// keyLink defaults to 0 and is forwarded unchanged with the station, terminal and
         /// property.
         /// </summary>
         public DataSet getKeyInformation(string pToStationNumber, string pTerminalNumber, int pPropertyID, SqlConnection pConnection,int keyLink=0)
        {
            ReservationQueries query = new ReservationQueries();
            return query.getKeyInformation(pToStationNumber,pTerminalNumber,pPropertyID,pConnection,keyLink);
        }
        #endregion
        #region get Key information  from the routing stations
         /// <summary>
         /// Removes the key information for the same station, terminal, property and keyLink
         /// combination that the getter reads.
         /// </summary>
         public void removeKeyInformation(string pToStationNumber, string pTerminalNumber, int pPropertyID, SqlConnection pConnection, int keyLink=0)
        {
            ReservationQueries query = new ReservationQueries();
            query.removeKeyInformation(pToStationNumber, pTerminalNumber, pPropertyID,pConnection,keyLink);
        }
        #endregion

        /// <summary>
        /// Posting uses this reservation's ID and userId together with the given auto-transfer item
        /// and confirm flag.
        /// </summary>
        public void postFoliosOnCheckOut(Guid autotransferFItemID, int isConfirm)
        {

            ReservationQueries objReseration = new ReservationQueries(this.ConnBraviRel);
            objReseration.postFoliosOnCheckOut(this.ReservationID, userId, autotransferFItemID, isConfirm);

        }

        #region Get Inncenter CRS ID
       /// <summary>
       /// This method returns inncenter CRS ID based on CRS ID
       /// </summary>
       /// <param name="pCRSName"></param>
       /// <returns></returns>
        public int getInnCenterCRSId(string pCRSName)
        {
            // Each of these lookups builds a new ReservationQueries on this instance's connection
            // and returns its result.
            ReservationQueries anonReservationQueries = new ReservationQueries(this.ConnBraviRel);
            return anonReservationQueries.getInnCenterCrsId(pCRSName);
        }
        #endregion

        /// <summary>
        /// Maps a CRS credit card type name to its ID for the given CRS and client.
        /// </summary>
        public int getInnCenterCRSCCTypeId(int pCRSId, int pClientID, string pCRSCCTypeName)
        {
            ReservationQueries anonReservationQueries = new ReservationQueries(this.ConnBraviRel);
            return anonReservationQueries.getInnCenterCrsCCTypeId(pCRSId, pClientID, pCRSCCTypeName);
        }

        #region Get InncenterRatePlanListValue By CRSRatePlanCode
        /// <summary>
        /// This method returns Inncenter RatePlan List Value based on CRSRatePlan Code.
        /// </summary>
        /// <param name="pCRSId"></param>
        /// <param name="pRatePlanCode"></param>
        /// <returns></returns>
        public string getinnCenterRatePlanListValueByCRSRatePlanCode(int pCRSId, string pRatePlanCode, int pClientID)
        {
            ReservationQueries anonReservationQueries = new ReservationQueries(this.ConnBraviRel);
            return anonReservationQueries.getinnCenterRatePlanListValueByCrsRatePlanCode(pCRSId, pRatePlanCode, pClientID);

        }
        #endregion

        #region Get Inncenter Room Class ID by CRS RoomType code
        /// <summary>
        /// This method returns inncenter Room Class ID based on CRS Room Type Code
        /// </summary>
        /// <param name="pCRSId"></param>
        /// <param name="pRoomTypeCode"></param>
        /// <returns></returns>
        public int getinnCenterRoomClassIdByCRSRoomTypeCode(int pCRSId, string pRoomTypeCode, string pPropertyID)
        {
            ReservationQueries anonReservationQueries = new ReservationQueries(this.ConnBraviRel);
            return anonReservationQueries.getinnCenterRoomClassIdByCrsRoomTypeCode(pCRSId, pRoomTypeCode, pPropertyID);

        }

        /// <summary>
        /// This method returns inncenter Room Class ID based on CRS Room Type Code
        /// </summary>
        /// <param name="pCRSId"></param>
        /// <param name="pRoomTypeCode"></param>
        /// <returns></returns>
        public string getCRSRoomTypeCodeByinnCenterRoomClassId(int pCRSId, string pRoomTypeCode, string pPropertyID)
        {
            ReservationQueries anonReservationQueries = new ReservationQueries(this.ConnBraviRel);
            // The query's result is converted to a string before being returned.
            return anonReservationQueries.getCrsRoomTypeCodeByinnCenterRoomClassId(pCRSId, pRoomTypeCode, pPropertyID).ToString();

        }
        #endregion

        #region Get Inncenter RateResStatusId By CRSResID
        /// <summary>
        /// This method returns Inncenter ResStatus ID based on CRSResStatus Code.
        /// </summary>
        /// <param name="pCRSId"></param>
        /// <param name="pCRSStatusCode"></param>
        /// <returns></returns>
        public int getinnCenterResStatusIdByCRSResStatusId(int pCRSId, string pCRSStatusCode)
        {
            ReservationQueries anonReservationQueries = new ReservationQueries(this.ConnBraviRel);
            // Maps a CRS status code to a reservation status ID for the given CRS.
            return anonReservationQueries.getinnCenterResStatusIdByCrsResStatusId(pCRSId, pCRSStatusCode);

        }
        #endregion

        #region Get Inncenter SourceID By CRSResID
        /// <summary>
        /// This method returns Inncenter Source ID based on CRSResource Code.
        /// </summary>
        /// <param name="pCRSId"></param>
        /// <param name="pCSRSourceID"></param>
        /// <returns></returns>
        public int getinnCenterSourceIdByCrsResSourceId(int pCRSId, string pCSRSourceID,int pClientID)
        {
            ReservationQueries anonReservationQueries = new ReservationQueries(this.ConnBraviRel);
            // The client ID narrows the source mapping for the CRS source code.
            return anonReservationQueries.getinnCenterSourceIdByCrsSourceId(pCRSId, pCSRSourceID, pClientID);

        }
        #endregion

        #region Get InnCenter PropertyId By CRSPropertyId
        /// <summary>
        /// This method returns innCenter Property Id based on the CRS Property Id
        /// </summary>
        /// <param name="pCRSId"></param>
        /// <param name="pCRSPropertyId"></param>
        /// <returns></returns>
        public int getPropertyId(int pCRSId, string pCRSPropertyId)
        {
            ReservationQueries anonReservationQueries = new ReservationQueries(this.ConnBraviRel);
            // Maps a CRS property identifier to a property ID.
            return anonReservationQueries.GetPropertyIdInfo(pCRSId, pCRSPropertyId);
        }
        #endregion

        #region Get InnCenter listid by CRS ChainCode value
        /// <summary>
        /// This method returns innCenter list id based on the crs chain code
        /// </summary>
        /// <param name="pCRSId"></param>
        /// <param name="pCRSChainCode"></param>
        /// <returns></returns>
        public int getListIdBasedonCrsChainCode(int pCRSId, string pCRSChainCode)
        {
            ReservationQueries anonReservationQueries = new ReservationQueries(this.ConnBraviRel);
            // Maps a CRS chain code to a list ID.
            return anonReservationQueries.GetListIdInfoBasedonCrsChainCode(pCRSId, pCRSChainCode);
        }
        #endregion

        #region Get inncenter listid by origin code
        /// <summary>
        /// This method returns innCenter list id base on Origin code
        /// </summary>
        /// <param name="pCRSId"></param>
        /// <param name="pOrigionCode"></param>
        /// <returns></returns>
        public int getListIdBasedonOrigionCode(int pCRSId, string pOrigionCode)
        {
            ReservationQueries anonReservationQueries = new ReservationQueries(this.ConnBraviRel);
            // Maps an origin code to a list ID for the given CRS.
            return anonReservationQueries.GetListIdInfoBasedonOrigionCode(pCRSId, pOrigionCode);
        }
        #endregion

        #region Get state and country name based on the state
        /// <summary>
        /// This method returns State and Country id based on the state
        /// </summary>
        /// <param name="pState"></param>
        /// <returns></returns>
        public DataTable getStateAndCountryIdBasedonState(string pState)
        {
            ReservationQueries anonReservationQueries = new ReservationQueries(this.ConnBraviRel);
            // Returns a table instead of the single values that the two methods below give as
            // strings.
            return anonReservationQueries.getStateIdAndCountryIdBasedOnState(pState);
        }
        public string getStateIdBasedOnState(string pState)
        {
            ReservationQueries anonReservationQueries = new ReservationQueries(this.ConnBraviRel);
            // The state ID is returned as a string.
            return anonReservationQueries.getStateIdBasedOnState(pState).ToString();
        }

        public string getCountryIdBasedOnState(string pState)
        {
            ReservationQueries anonReservationQueries = new ReservationQueries(this.ConnBraviRel);
            // The country ID is found from the state and returned as a string.
            return anonReservationQueries.getCountryIdBasedOnState(pState).ToString();
        }

        #endregion

        #region Get country id based on country name
        /// <summary>
        /// This method returns the coountry Id based on the Country Name
        /// </summary>
        /// <param name="country"></param>
        /// <returns></returns>
        public string getCountryIdBasedonCountry(string pCountry)
        {
            ReservationQueries anonReservationQueries = new ReservationQueries(this.ConnBraviRel);
            // The numeric country lookup is returned as a string through Convert.ToString.
            return Convert.ToString(anonReservationQueries.getCountryIdInfoBasedonCountry(pCountry));
        }
        #endregion

        #region Get country name based on country id
        /// <summary>
        /// This method returns the coountry based on the Country Id 
        /// </summary>
        /// <param name="countryId"></param>
        /// <returns></returns>
        public string getCountryNameBasedonCountryId(string pCountryId)
        {
            ReservationQueries anonReservationQueries = new ReservationQueries(this.ConnBraviRel);
            // The reverse lookup returns the country name for a country ID given as a string.
            return anonReservationQueries.getCountryNameBasedonCountryId(pCountryId);
        }
        #endregion
        /**
         * Create Reservation for the group
         * 
         * @param pAccountId
         * @param pBlockID
         * @param pRoomClassID
         * @param pPropertyId
         * @return
         */
        public Reservation createReservationForGroup(string pAccountID, RoomBlock rBlock,
            int pRoomClassID, int pPropertyID,bool pIsTaxable)
        {
            // Block details load first. The account, block ID, mailing and billing details,
            // cleared parking fields, property, room class and a room of DefaultIDMinusOne are
            // then set before setReservDetailslist builds the details list from them.
            loadReservationDetails(rBlock);
            AccountID = pAccountID;
            blockID = rBlock.RoomBlockID.ToString();
            loadMailingAndBillingDetails(true);
            parkingLotID = 0;
            parkinglotName = string.Empty;
            propertyID = pPropertyID;
            roomClassID = pRoomClassID;
            RoomID = innConstants.DefaultIDMinusOne;
            setReservDetailslist();
            // The stay length is the whole-day difference between the parsed end and start dates.
            DateTime pEndDate = DateTime.Parse(EndDate.ToString());
            DateTime pStartDate = DateTime.Parse(StartDate.ToString());
            TimeSpan ts = pEndDate - pStartDate;
            int differenceInDays = ts.Days;
            // IsLongRes changes only when a user container exists with long reservations enabled;
            // otherwise it keeps its current value. With a LongReservationValue of 28, a 30-night
            // stay is long, but a 28-night stay is not, because the test is strictly greater.
            if (innUserContainer != null)
            {
                if (innUserContainer.IsLongReservation == true)
                {
                    if (differenceInDays > innUserContainer.LongReservationValue)
                    {
                        IsLongRes = true;
                    }
                    else
                    { 
                        IsLongRes =false; 
                    }
                }
            }
            // Auto-assign on the block is passed as "1" or "0", with the block ID as a string.
            SetRoomNoDataTotheReservation(rBlock.AutoAssignRoom ? "1" : "0", pIsTaxable, string.Empty, false, Convert.ToString(rBlock.RoomBlockID));
            // The same instance is returned, now filled from the block.
            return this;
        }
    }
}
