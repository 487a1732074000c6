/*
 * Adds folio behaviour for long-stay package rates, payment mappings, credit-limit totals and
 * moving payment-linked items, plus FolioClasses, an int-keyed Hashtable of FolioClass objects.
 * LongStayRatesforPackages walks a date range in steps whose length comes from RepeatDateBooked,
 * FirstDayEachMonth or LastDayEachMonth, and prices each step as a row. Pending payment entries
 * live in TempListFolioItemPayments, keyed by item Guid. RollBackItemADPayments queues void
 * routing entries on a reservation folio, and InsertPaymentDetails later reads an item's entries,
 * writes them to the database as XML on the caller's SqlCommand, issues void calls and removes the
 * key. MovePaymentSubTransaction copies a payment's child items to a target folio and hands them
 * to SaveResAccountFolioChanges, which relinks matching items in the reservation's folios and
 * drops the moved items from this folio.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.IO;

namespace braviRel 
{
    public partial class FolioClass : taldeNiaBase
       
    {
        /// <summary>
        /// Returns one row per pricing step between startDate and endDate, holding the step's start
        /// date, its length in days and the amount shown for it. Step lengths come from the helper
        /// chosen by levelOption.
        /// </summary>
        public DataTable LongStayRatesforPackages(DateTime startDate, DateTime endDate, Double rateAmount, int levelOption)
        {
            
            // DateEffective is kept as text from DateTime.ToString(), so its format follows the
            // current culture. Interval and Amount keep their numeric types.
            DataTable RtnLongStayTbl = new DataTable("LongStay");

            RtnLongStayTbl.Columns.Add("DateEffective", Type.GetType("System.String"));
            RtnLongStayTbl.Columns.Add("Interval", Type.GetType("System.Int32"));
            RtnLongStayTbl.Columns.Add("Amount", Type.GetType("System.Double"));

            int DelimitedDays;
            DateTime startDateEffective;

            // Always calculate in days...we n eed to get the interval for each based on currend day selected.
            DelimitedDays = (endDate - startDate).Days;

            // lastrateindex stays 0 until the first level-1 row has shown the full rate; the check
            // further down uses it so that this happens only once.
            int intervalApplied = 0;
            int lastrateindex = 0;
            //To ensure that only the total days will be distributed
            int DaysRemaining = DelimitedDays;

            // ctr is advanced in the body by the step length, not in the header, so each pass
            // covers a whole step rather than a single day.
            for (int ctr = 0; ctr < DelimitedDays; )
            {
                //For Level2 and Level3, no. of ctr incremented depends on the no. of days is a month
                if (ctr == 0)
                {                    
                    // The first step starts on startDate itself; later steps start ctr days after
                    // it.
                    startDateEffective = startDate;
                    
                    // levelOption 1 steps by RepeatDateBooked, 2 by FirstDayEachMonth, and any
                    // other value by LastDayEachMonth. Each helper gets the step's start date and
                    // the days still uncovered.
                    if (levelOption == 1)
                    {
                        intervalApplied = RepeatDateBooked(startDateEffective, DaysRemaining);
                        lastrateindex = ctr;
                    }
                    else if (levelOption == 2)
                    {
                        // On the first pass startDate and startDateEffective are the same date, so
                        // this call gets the same date the other levels do.
                        intervalApplied = FirstDayEachMonth(startDate, DaysRemaining, ctr);                        
                    }
                    else
                    {
                        intervalApplied = LastDayEachMonth(startDateEffective, DaysRemaining, ctr);
                    }
                }
                else
                {
                    if (levelOption == 1)
                    {
                        startDateEffective = startDate.AddDays(ctr);
                        intervalApplied = RepeatDateBooked(startDateEffective, DaysRemaining);
                    }
                    else if (levelOption == 2)
                    {
                        startDateEffective = startDate.AddDays(ctr);
                        intervalApplied = FirstDayEachMonth(startDateEffective, DaysRemaining, ctr);
                    }
                    else
                    {
                        startDateEffective = startDate.AddDays(ctr);
                        intervalApplied = LastDayEachMonth(startDateEffective, DaysRemaining, ctr);
                    }
                }

                // ctr moves before pricing, so DaysRemaining below already counts this step as
                // covered, e.g. 46 days with a first step of 22 leaves 24.
                ctr = ctr + intervalApplied;
                DaysRemaining = DelimitedDays - ctr;

                DataRow newRow;

                newRow = RtnLongStayTbl.NewRow();

                newRow["DateEffective"] = startDateEffective.ToString();
                newRow["Interval"] = intervalApplied;

                // Pricing depends on how close the step starts to the month end. Worked example
                // with rateAmount 3100 and a 31-day month: a 7-day step from the 10th has 21 days
                // left in the month, so it is pro-rated to 3100 / 31 * 7 = 700.00.
                int DaysInMonthCount = DateTime.DaysInMonth(startDateEffective.Year, startDateEffective.Month);
                int Day = startDateEffective.Day;
                double amount;
                double displayAmount;

                // The last row, and any step starting three or more days before month end, is
                // pro-rated by the step's share of that month's days.
                if ((DaysInMonthCount - Day) > 2 || DaysRemaining == 0)
                {
                    amount = rateAmount / DaysInMonthCount * intervalApplied;
                    displayAmount = double.Parse(String.Format("{0:0.00}", amount));

                }
                //Week/month crosses week or month boundary. 31,1
                else if ((((DaysInMonthCount - Day) == 2) || ((DaysInMonthCount - Day) == 1)) &&
                         startDateEffective.Month == 1)
                {
                    // Starting one or two days before the end of January also pro-rates, e.g. 30
                    // Jan for 2 days at 3100 gives 3100 / 31 * 2 = 200.00.
                    amount = rateAmount / DaysInMonthCount * intervalApplied;
                    displayAmount = double.Parse(String.Format("{0:0.00}", amount));
                }
                else if (intervalApplied == 1 || intervalApplied == 2)
                {
                    // Other steps near a month end are pro-rated only when they last one or two
                    // days.
                    amount = rateAmount / DaysInMonthCount * intervalApplied;
                    displayAmount = double.Parse(String.Format("{0:0.00}", amount));
                }
                else
                {
                    // Remaining case shows the whole rateAmount: a step that starts on one of a
                    // month's last three days, is longer than two days and is not the last row. In
                    // January only the last day falls here. Example: 27 Feb in a 28-day month for
                    // 7 days.
                    displayAmount = rateAmount;
                }

                //To display of the rate column before applying interval
                // This is also applicable to for Period but Week and Month only
                if (lastrateindex == 0 && levelOption == 1 && DaysRemaining != 0)
                {
                    displayAmount = rateAmount;
                    lastrateindex = ctr;
                }
                // To get the pro-rated amount based on Month behaviour instead of the days provided
                // Guideline: If the Start Date is 30 and days are 5, the 5 days does not apply. Displayed amount is for a 1 month duration.
                if (Day == 1 && (DaysInMonthCount == intervalApplied))
                {
                    // A step that starts on the 1st and spans exactly that month's days shows
                    // rateAmount itself, e.g. 1 Mar for 31 days, whichever branch above ran.
                    displayAmount = rateAmount;
                }
                // Formatting with two decimals and parsing back rounds the stored amount. Both
                // steps use the current culture, so the decimal separator round-trips.
                displayAmount = double.Parse(String.Format("{0:0.00}", displayAmount));

     
                newRow["Amount"] = displayAmount;

                RtnLongStayTbl.Rows.Add(newRow);   // Add this date to the collection
            }

            return RtnLongStayTbl;
        }

        /// <summary>
        /// Persists the pending payment entries held for one folio item and processes its voids,
        /// all through innCenterCommand, so they share the caller's connection and any transaction
        /// on it. Entries are split into checked non-void entries, checked plain voids and checked
        /// routing voids. The lookup key is removed at the end whatever was written.
        /// </summary>
        public void InsertPaymentDetails(Guid fitemID, FolioItem fitem, int userId, SqlCommand innCenterCommand)
        {
            if (TempListFolioItemPayments != null)
            {
                // Card payments are looked up under the default Guid unless the item is an
                // advance-deposit account item; every other item uses its own itemID.
                Guid fitemParentID = innConstants.DefaultGuid;
                if (!IsCardPayment || fitem.Category.Equals("Account (Advanced Deposit)"))
                {
                    fitemParentID = fitem.itemID;
                }
                var folioitempays = TempListFolioItemPayments.getFolioItemPayObject(fitemParentID);
                if (folioitempays != null)
                {
                    FolioItemPayment objItemPayment = new FolioItemPayment();
                    // Unchecked entries are ignored by all three filters.
                    var objItemPays = folioitempays.FindAll(fitempay => fitempay.IsChecked && !fitempay.IsVoid);

                    var objItemVoids = folioitempays.FindAll(fitempay => fitempay.IsChecked && fitempay.IsVoid && !fitempay.IsReservationItemRoute);

                    // Void entries from a reservation item route, such as those queued by
                    // RollBackItemADPayments, go to the routing void call instead of the plain
                    // one.
                    var objItemRoutingVoids = folioitempays.FindAll(fitempay => fitempay.IsChecked && fitempay.IsVoid && fitempay.IsReservationItemRoute);

                    if (objItemPays.Count > 0)
                    {

                        DateTime currentDatetime = DateTime.Now;

                        // refItemID stays the default Guid for an item whose advance has been
                        // utilised. Otherwise it is fitemID, or, when fitemID is the default Guid,
                        // the parent found from the item's transactionID.
                        Guid refItemID = innConstants.DefaultGuid;
                        if (!fitem.isItemAdvanceUtilised)
                        {
                            if (innConstants.DefaultGuid.Equals(fitemID))
                            {
                                refItemID = getParentID(fitem.transactionID, innCenterCommand);
                            }
                            else
                            {
                                refItemID = fitemID;
                            }
                        }

                        // DataSet.WriteXml uses the DataSet and table names as the root and row
                        // element names and the column names as child elements, so renaming any of
                        // them changes the XML sent below.
                        DataSet FolioItemPaymentsDataSet = new DataSet("FolioPaymentItems");
                        DataTable FolioItemPayments = new DataTable("FolioPaymentItem");

                        FolioItemPayments.Columns.Add("FolioID", System.Type.GetType("System.Int32"));
                        FolioItemPayments.Columns.Add("itemID", System.Type.GetType("System.Guid"));
                        FolioItemPayments.Columns.Add("paymentItemID", System.Type.GetType("System.Guid"));
                        FolioItemPayments.Columns.Add("paidamount", System.Type.GetType("System.Double"));
                        FolioItemPayments.Columns.Add("userInsert", System.Type.GetType("System.Int32"));
                        // Booleans are written as 0/1 integers in the XML.
                        FolioItemPayments.Columns.Add("IsAdvanceDeposit", System.Type.GetType("System.Int32"));
                        FolioItemPayments.Columns.Add("IsVoid", System.Type.GetType("System.Int32"));

                        // Each entry object is changed in place before its row is built, so the
                        // stamped IDs, user and time stay on the objects still held in
                        // folioitempays.
                        foreach (FolioItemPayment fitempay in objItemPays)
                        {
                            // Advance-deposit entries are re-pointed to the item's
                            // ParentPaymentItemID with no payment item. Utilised-advance and void
                            // entries get no payment item. All others point at refItemID.
                            if (fitempay.IsAdvanceDeposit)
                            {
                                fitempay.ItemID = fitem.ParentPaymentItemID;
                                fitempay.PaymentItemID = innConstants.DefaultGuid;
                            }
                            else if (fitempay.IsAdvanceDepositUtilised || fitempay.IsVoid)
                            {
                                fitempay.PaymentItemID = innConstants.DefaultGuid;
                            }
                            else
                            {
                                fitempay.PaymentItemID = refItemID;
                            }
                            fitempay.UserInserted = userId;
                            fitempay.DateInserted = currentDatetime;
                            FolioItemPayments.Rows.Add(new object[] { fitempay.FolioID, fitempay.ItemID, fitempay.PaymentItemID, fitempay.PaidAmount, fitempay.UserInserted,
                                fitempay.IsAdvanceDeposit?1:0,fitempay.IsVoid?1:0});
                        }
                        FolioItemPaymentsDataSet.Tables.Add(FolioItemPayments);
                        // Every entry in objItemPays adds a row, and the list is not empty on this
                        // path, so the XML is sent whenever this block runs.
                        if (FolioItemPayments.Rows.Count > 0)
                        {
                            string FolioItemPaymentMappingsXML;
                            // Get the payment items XML back from the DataSet
                            using (StringWriter sw = new StringWriter())
                            {
                                FolioItemPaymentsDataSet.WriteXml(sw);
                                FolioItemPaymentMappingsXML = sw.ToString();
                            }
                            // The item's advance-utilised flag is passed along with the XML.
                            objItemPayment.InsertPaymentDetailsXMl(innCenterCommand, FolioItemPaymentMappingsXML, fitem.isItemAdvanceUtilised);
                        }

                        // When fitemParentID is the default Guid, this copy under the item's own
                        // itemID outlives the removal of fitemParentID at the end.
                        if (IsCardPayment)
                        {
                            TempListFolioItemPayments.setFolioItemPayObject(fitem.itemID, folioitempays);
                        }

                    }

                    // VoidFolioItemAdvanceDepositPayment runs in three cases. First, a non-payment
                    // entry whose item was status 2 (via FolioItemStatusObj or
                    // oldtransactionStatusID) and is now status 1. Second, any payment entry.
                    // Third, a non-payment routed entry on a status-2 routed item. Other entries
                    // are skipped.
                    if (objItemVoids.Count > 0)
                    {
                        foreach (FolioItemPayment fitempay in objItemVoids)
                        {
                 
                            if (((fitem.FolioItemStatusObj != null && fitem.FolioItemStatusObj.transactionStatusID == 2) || fitem.oldtransactionStatusID == 2)
                                && fitem.transactionStatusID == 1 && !fitempay.IsPayment)
                            {
                                //For an transaction being voided in the same folio, the AD payment entry will not be available unlike a transfer. It will be in portfolio which will not be voided. 
                                //Hence checking the Folio mode to see whether it is a folio mode or registercard mode
                                objItemPayment.VoidFolioItemAdvanceDepositPayment(innCenterCommand, fitempay.ItemID,
                                                SessionData.ClientID, fitempay.PropertyID, fitempay.LedgerAccountName, fitempay.IsPayment);
                            }
                            else if (fitempay.IsPayment || (fitem.transactionStatusID == 2 && fitem.IsReservationItemRoute && fitempay.IsReservationItemRoute
                                                            && !fitempay.IsPayment))
                            {

                                //For an transaction being voided in the same folio, the AD payment entry will not be available unlike a transfer. It will be in portfolio which will not be voided. 
                                //Hence checking the Folio mode to see whether it is a folio mode or registercard mode
                                objItemPayment.VoidFolioItemAdvanceDepositPayment(innCenterCommand, fitempay.ItemID,
                                                SessionData.ClientID, fitempay.PropertyID, fitempay.LedgerAccountName, fitempay.IsPayment);
                            }
                        }
                    }

                    // Routing voids use the same conditions, but also pass the source and
                    // destination folios, the account type and the same-reservation flag that
                    // RollBackItemADPayments recorded.
                    if (objItemRoutingVoids.Count > 0)
                    {
                        foreach (FolioItemPayment fitempay in objItemRoutingVoids)
                        {
                          
                            if (((fitem.FolioItemStatusObj != null && fitem.FolioItemStatusObj.transactionStatusID == 2) || fitem.oldtransactionStatusID == 2)
                                && fitem.transactionStatusID == 1 && !fitempay.IsPayment)
                            {
                                //For an transaction being voided in the same folio, the AD payment entry will not be available unlike a transfer. It will be in portfolio which will not be voided. 
                                //Hence checking the Folio mode to see whether it is a folio mode or registercard mode
                                objItemPayment.VoidFolioRoutingItemAdvanceDepositPayment(innCenterCommand, fitempay.ItemID,
                                                SessionData.ClientID, fitempay.PropertyID, fitempay.LedgerAccountName, fitempay.FromFolioID,
                                                fitempay.ToFolioID, fitempay.FolioAccountType, fitempay.IsSameReservationFolios, fitempay.IsPayment);
                            }
                            else if (fitempay.IsPayment || (fitem.transactionStatusID == 2 && fitem.IsReservationItemRoute && fitempay.IsReservationItemRoute
                                                            && !fitempay.IsPayment))
                            {

                                //For an transaction being voided in the same folio, the AD payment entry will not be available unlike a transfer. It will be in portfolio which will not be voided. 
                                //Hence checking the Folio mode to see whether it is a folio mode or registercard mode
                                objItemPayment.VoidFolioRoutingItemAdvanceDepositPayment(innCenterCommand, fitempay.ItemID,
                                          SessionData.ClientID, fitempay.PropertyID, fitempay.LedgerAccountName, fitempay.FromFolioID,
                                                fitempay.ToFolioID, fitempay.FolioAccountType, fitempay.IsSameReservationFolios, fitempay.IsPayment);
                            }
                        }
                    }

                    // Removed whatever the three lists held; folioItemPaymentIndex counts only
                    // items whose entry list was found.
                    TempListFolioItemPayments.removeFolioItemPayObjectkeyType(fitemParentID);
                    folioItemPaymentIndex++;
                }
            }

            
        }

        /// <summary>
        /// Delegates to FolioItemPayment on the caller's command, so the work joins whatever
        /// transaction that command carries.
        /// </summary>
        public void VoidFolioItemPost_Realization(Guid fitemID, SqlCommand innCenterCommand)
        {
            FolioItemPayment objItemPayment = new FolioItemPayment();
            objItemPayment.VoidFolioItemPost_Realization(innCenterCommand, fitemID);

        }

     

        /// <summary>
        /// Empties the pending payment entries without discarding the container; a folio with no
        /// container is left as is.
        /// </summary>
        public void ClearTempListFolioItemPayments()
        {
            if (TempListFolioItemPayments != null)
            {
                TempListFolioItemPayments.clearHashTable();
            }
        }

        /// <summary>
        /// Type 2 sums room charges only (ledger type 2). Type 1 adds ledger types 1, 4 and 10.
        /// Both skip status 3. Type 3 is the balance. Sub-folios are added by recursion.
        /// </summary>
        public double calPercentReservationCreditLimit(int creditLimitType, bool includeTaxes)
        {
            // Any creditLimitType other than 1, 2 or 3 leaves this folio's part at 0, so only
            // sub-folio totals are returned. includeTaxes is passed to GetAmount for every counted
            // item.
            double returnVal = 0;
            // For type 3 the balance is read only inside this loop, so a folio with no items
            // contributes 0 to that type.
            foreach (FolioItem fitem in FolioItems)
            {
                if (creditLimitType == 2)
                {
                    //Room+tax+serice
                    if (fitem.ledgeraccounttypeid == 2 && fitem.transactionStatusID != 3)
                    {
                        returnVal += fitem.GetAmount(includeTaxes, true, folioEntityType, isQuote);
                    }
                }
                else if (creditLimitType == 1)
                {
                    if (fitem.transactionStatusID != 3 && (fitem.ledgeraccounttypeid == 1 || fitem.ledgeraccounttypeid == 2
                                                           || fitem.ledgeraccounttypeid == 4 || fitem.ledgeraccounttypeid == 10))
                    {
                        returnVal += fitem.GetAmount(includeTaxes, true, folioEntityType, isQuote);
                    }
                }
                else if (creditLimitType == 3)
                {
                    // Type 3 is the folio's balance, taken once whatever the number of items.
                    returnVal = CalculateFolioTotalBalance(propertyID);

                }

            }
            // Sub-folio totals are added after this folio's own, and each sub-folio recurses into
            // its own SubFolios in turn.
            if (SubFolios != null)
            {
                foreach (DictionaryEntry ifolio in SubFolios.HtFolioObjects)
                {
                    returnVal += SubFolios.getFolioObject((int)ifolio.Key).calPercentReservationCreditLimit(creditLimitType,
                        includeTaxes);
                }
            }

            return returnVal;
        }

        /// <summary>
        /// Defaults to amounts without taxes.
        /// </summary>
        public double calNightsChargeReservationCreditLimit(ArrayList arrDates)
        {
            return calNightsChargeReservationCreditLimit(arrDates, false);
        }

        /// <summary>
        /// Sums room-charge items (ledger type 2) not in status 3 whose effective date is in
        /// arrDates, over this folio and every sub-folio level.
        /// </summary>
        public double calNightsChargeReservationCreditLimit(ArrayList arrDates, bool includeTaxes)
        {
            double returnVal = 0;
            foreach (FolioItem fitem in FolioItems)
            {
                // ArrayList.Contains compares boxed values with Equals, so arrDates must hold
                // DateTime entries at midnight. An entry with a time of day, or a string, never
                // matches dateEffective.Date.
                if (fitem.ledgeraccounttypeid == 2 && arrDates.Contains(fitem.dateEffective.Date)
                    && fitem.transactionStatusID != 3)
                {
                    returnVal += fitem.GetAmount(includeTaxes, true, folioEntityType, isQuote);
                }

            }
            if (SubFolios != null)
            {
                foreach (DictionaryEntry ifolio in SubFolios.HtFolioObjects)
                {
                    returnVal += SubFolios.getFolioObject((int)ifolio.Key).calNightsChargeReservationCreditLimit(arrDates,
                        includeTaxes);
                }
            }

            return returnVal;
        }
        
        /// <summary>
        /// Acts only on payment items. Every item in this folio whose ParentPaymentItemID equals
        /// the selected payment's itemID is marked dirty, given the target folio's propertyID (and,
        /// for another reservation, the payment's roomID) and added to targetFolio.FolioItems.
        /// Items are not removed here; SaveResAccountFolioChanges removes them from this folio only
        /// when it finds their linked items in the reservation's folios.
        /// </summary>
        public void MovePaymentSubTransaction(FolioItem selectedfitem, FolioClass targetFolio, bool moveItems,
                                              Reservation currentReservation, Account reservationMainAccount, bool isSameReservation = false)
        {
          
            if (selectedfitem != null && selectedfitem.ledgeraccounttypeid == (int)innConstants.LedgerTypes.Payment)
            {
                selectedfitem.IsFolioItemPosted = true;
                // Room IDs are rewritten only when the target belongs to another reservation.
                int selectfitemroomID = -1;
                if (!isSameReservation)
                {
                    selectfitemroomID = selectedfitem.roomID;
                }
               
                ArrayList advancedepositItems = new ArrayList();
                // Advance-deposit items carried over as they are go to advancedepositItems; every
                // other moved child goes to advancedepositRealizationItems. The two lists are
                // relinked differently afterwards.
                ArrayList advancedepositRealizationItems = new ArrayList();

                // The first branch runs when a user container exists, incremental realisation is
                // below 1 and RunningAgedReceivables is not 2. The else branch covers a missing
                // container and every other setting. Both branches move the same children and
                // differ only in the conditions for a reservation target.
                if (innUserContainer != null && innUserContainer.IsIncrementalRelization < 1 && innUserContainer.RunningAgedReceivables != 2)
                {

                    foreach (FolioItem payFolioItem in folioItems)
                    {
                        if (payFolioItem.ParentPaymentItemID == selectedfitem.itemID)
                        {
                            // A DirtyFlag of 2 or 3 is kept; anything else becomes 1. The same
                            // rule is applied to every item touched below.
                            if (payFolioItem.DirtyFlag != 2 && payFolioItem.DirtyFlag != 3)
                            {
                                payFolioItem.DirtyFlag = 1;
                            }
                            //Target is Portfolio, get the AD charge (incremental realisation scenario)
                            if (targetFolio.FolioType == (int)innConstants.FolioTypes.Portfolio
                                || targetFolio.FolioType == (int)innConstants.FolioTypes.CreditPortfolio)
                                
                            {
                                // Exact, case-sensitive match on the ledger account name.
                                // Advance-deposit items moving to a portfolio or credit portfolio
                                // skip the generic path via continue.
                                if ("Account (Advanced Deposit)".Equals(payFolioItem.ledgerAccountName))
                                {
                                    foreach (FolioItem adpayFolioItem in payFolioItem.subTransactions)
                                    {
                                        if (adpayFolioItem.DirtyFlag != 2 && adpayFolioItem.DirtyFlag != 3)
                                        {
                                            adpayFolioItem.DirtyFlag = 1;
                                        }
                                        adpayFolioItem.propertyID = targetFolio.PropertyID;
                                        if (!isSameReservation)
                                        {
                                            adpayFolioItem.roomID = selectfitemroomID;
                                        }
                                    }

                                    payFolioItem.propertyID = targetFolio.PropertyID;
                                    if (!isSameReservation)
                                    {
                                        payFolioItem.roomID = selectfitemroomID;
                                    }
                                    targetFolio.FolioItems.Add(payFolioItem);
                                    advancedepositItems.Add(payFolioItem);
                                    continue;
                                }
                            }

                            //Target is Reservation folio, find out the folio with AD charge to repost the AD charge there on save changes.
                            if (targetFolio.FolioType == (int)innConstants.FolioTypes.Reservation)
                            {
                                //AD Charge can be in guest or corp/group AR card or module portfolio
                                if (reservationMainAccount != null)
                                {
                                    // For a reservation target, the item is carried as an advance
                                    // deposit in two cases. Either the main account is Group, the
                                    // ledger name matches and advance deposits are enabled, or the
                                    // account is Member or Group, the display caption matches and
                                    // RunningAgedReceivables is 2.
                                    if (((((Account)reservationMainAccount).AccountType == ((int)innConstants.AccountTypes.Group).ToString())
                                         && "Account (Advanced Deposit)".Equals(payFolioItem.ledgerAccountName) && innUserContainer != null && innUserContainer.EnableAdvanceDeposit) ||
                                        ((((Account)reservationMainAccount).AccountType == ((int)innConstants.AccountTypes.Member).ToString()
                                          || ((Account)reservationMainAccount).AccountType == ((int)innConstants.AccountTypes.Group).ToString()) &&
                                         ("Account (Advanced Deposit)".Equals(payFolioItem.displayCaption) && innUserContainer != null && innUserContainer.RunningAgedReceivables == 2)))
                                    {
                                        foreach (FolioItem adpayFolioItem in payFolioItem.subTransactions)
                                        {
                                            if (adpayFolioItem.DirtyFlag != 2 && adpayFolioItem.DirtyFlag != 3)
                                            {
                                                adpayFolioItem.DirtyFlag = 1;
                                            }
                                            adpayFolioItem.propertyID = targetFolio.PropertyID;
                                            if (!isSameReservation)
                                            {
                                                adpayFolioItem.roomID = selectfitemroomID;
                                            }
                                        }

                                        //To repost adv deposit charge
                                        payFolioItem.propertyID = targetFolio.PropertyID;
                                        if (!isSameReservation)
                                        {
                                            payFolioItem.roomID = selectfitemroomID;
                                        }
                                        targetFolio.FolioItems.Add(payFolioItem);
                                        advancedepositItems.Add(payFolioItem);
                                        continue;
                                    }
                                }
                            }
               
                            // Every child not taken by the advance-deposit paths above is moved,
                            // with its sub-transactions, as a realisation item.
                            if (payFolioItem.DirtyFlag != 2 && payFolioItem.DirtyFlag != 3)
                            {
                                payFolioItem.DirtyFlag = 1;
                            }
                            foreach (FolioItem realpayFolioItem in payFolioItem.subTransactions)
                            {
                                if (realpayFolioItem.DirtyFlag != 2 && realpayFolioItem.DirtyFlag != 3)
                                {
                                    realpayFolioItem.DirtyFlag = 1;
                                }
                                realpayFolioItem.propertyID = targetFolio.PropertyID;
                                if (!isSameReservation)
                                {
                                    realpayFolioItem.roomID = selectfitemroomID;
                                }
                            }

                            payFolioItem.propertyID = targetFolio.PropertyID;
                            if (!isSameReservation)
                            {
                                payFolioItem.roomID = selectfitemroomID;
                            }
                            targetFolio.FolioItems.Add(payFolioItem);
                            advancedepositRealizationItems.Add(payFolioItem);

                        }
                    }
                }
                else
                {
                    foreach (FolioItem payFolioItem in folioItems)
                    {
                        if (payFolioItem.ParentPaymentItemID == selectedfitem.itemID)
                        {
                            if (payFolioItem.DirtyFlag != 2 && payFolioItem.DirtyFlag != 3)
                            {
                                payFolioItem.DirtyFlag = 1;
                            }
                            //Target is Portfolio, get the AD charge (incremental realisation scenario)
                            if (targetFolio.FolioType == (int)innConstants.FolioTypes.Portfolio
                                || targetFolio.FolioType == (int)innConstants.FolioTypes.CreditPortfolio)
                            {
                                if ("Account (Advanced Deposit)".Equals(payFolioItem.ledgerAccountName))
                                {
                                    foreach (FolioItem adpayFolioItem in payFolioItem.subTransactions)
                                    {
                                        if (adpayFolioItem.DirtyFlag != 2 && adpayFolioItem.DirtyFlag != 3)
                                        {
                                            adpayFolioItem.DirtyFlag = 1;
                                        }
                                        adpayFolioItem.propertyID = targetFolio.PropertyID;
                                        if (!isSameReservation)
                                        {
                                            adpayFolioItem.roomID = selectfitemroomID;
                                        }
                                    }

                                    payFolioItem.propertyID = targetFolio.PropertyID;
                                    if (!isSameReservation)
                                    {
                                        payFolioItem.roomID = selectfitemroomID;
                                    }
                                    targetFolio.FolioItems.Add(payFolioItem);
                                    advancedepositItems.Add(payFolioItem);
                                    continue;
                                }
                            }

                            //Target is Reservation folio, find out the folio with AD charge to repost the AD charge there on save changes.
                            if (targetFolio.FolioType == (int)innConstants.FolioTypes.Reservation)
                            {
                                //AD Charge can be in guest or corp/group AR card or module portfolio
                                if (reservationMainAccount != null)
                                {
                                    // Here the Group clause also requires RunningAgedReceivables
                                    // other than 2, and the Member/Group clause tests
                                    // ledgerAccountName rather than displayCaption.
                                    if (((((Account)reservationMainAccount).AccountType == ((int)innConstants.AccountTypes.Group).ToString())
                                         && "Account (Advanced Deposit)".Equals(payFolioItem.ledgerAccountName) && innUserContainer != null && innUserContainer.EnableAdvanceDeposit
                                         && innUserContainer.RunningAgedReceivables != 2) || 
                                        
                                        ((((Account)reservationMainAccount).AccountType == ((int)innConstants.AccountTypes.Member).ToString()
                                          || ((Account)reservationMainAccount).AccountType == ((int)innConstants.AccountTypes.Group).ToString()) &&
                                         ("Account (Advanced Deposit)".Equals(payFolioItem.ledgerAccountName) && innUserContainer != null && innUserContainer.RunningAgedReceivables == 2)))
                                    {
                                        //To realize the advance deposit charge in resv folio. Incremental Realization only.
                                        foreach (FolioItem adpayFolioItem in payFolioItem.subTransactions)
                                        {
                                            if (adpayFolioItem.DirtyFlag != 2 && adpayFolioItem.DirtyFlag != 3)
                                            {
                                                adpayFolioItem.DirtyFlag = 1;
                                            }
                                            adpayFolioItem.propertyID = targetFolio.PropertyID;
                                            if (!isSameReservation)
                                            {
                                                adpayFolioItem.roomID = selectfitemroomID;
                                            }
                                        }
                                        //To repost adv deposit charge
                                        payFolioItem.propertyID = targetFolio.PropertyID;
                                        if (!isSameReservation)
                                        {
                                            payFolioItem.roomID = selectfitemroomID;
                                        }
                                        targetFolio.FolioItems.Add(payFolioItem);
                                        advancedepositItems.Add(payFolioItem);
                                        continue;
                                    }
                                }
                            }
                           
                            if (payFolioItem.DirtyFlag != 2 && payFolioItem.DirtyFlag != 3)
                            {
                                payFolioItem.DirtyFlag = 1;
                            }
                            foreach (FolioItem realpayFolioItem in payFolioItem.subTransactions)
                            {
                                if (realpayFolioItem.DirtyFlag != 2 && realpayFolioItem.DirtyFlag != 3)
                                {
                                    realpayFolioItem.DirtyFlag = 1;
                                }
                                realpayFolioItem.propertyID = targetFolio.PropertyID;
                                if (!isSameReservation)
                                {
                                    realpayFolioItem.roomID = selectfitemroomID;
                                }
                            }

                            payFolioItem.propertyID = targetFolio.PropertyID;
                            if (!isSameReservation)
                            {
                                payFolioItem.roomID = selectfitemroomID;
                            }
                            targetFolio.FolioItems.Add(payFolioItem);
                            advancedepositRealizationItems.Add(payFolioItem);

                        }
                    }
                }



                // Called even when both lists are empty, in which case nothing changes.
                // currentReservation is dereferenced there and must not be null.
                SaveResAccountFolioChanges(currentReservation, advancedepositItems, targetFolio, advancedepositRealizationItems);


            }
        }

       

        /// <summary>
        /// For each reservation folio, finds items whose parentItemID is a moved item's itemID and
        /// marks them and their sub-transactions dirty. For advance-deposit items, the matches and
        /// their sub-transactions get referenceId set to the target folio. For realisation items,
        /// the matches get that referenceId and their sub-transactions get the target's PropertyID.
        /// </summary>
        private void SaveResAccountFolioChanges(Reservation currentReservation, ArrayList advancedepositItems, FolioClass targetFolio, ArrayList advancedepositRealizedItems)
        {
            int keyType;
            FolioClass tempfolioobject = null;
            FolioClasses resFolios = currentReservation.AccntFolios;
            foreach (DictionaryEntry idictionary in resFolios.HtFolioObjects)
            {
                keyType = (int)idictionary.Key;
                // Looks up the entry for this key with the reservation-mode name; a null result
                // skips the folio.
                tempfolioobject = resFolios.getFolioObject(keyType, innConstants.FolioModes.ReservationMode.ToString());
                if (tempfolioobject != null)
                {
                    // These flags belong to one reservation folio and are not reset between moved
                    // items. Once one item has matched in this folio, each later item in the same
                    // list is also removed from this folio's items.
                    bool isADCreditVoided = false;
                    bool isADDebitVoided = false;


                    foreach (FolioItem payFolioItem in advancedepositItems)
                    {
                        foreach (FolioItem folioitem in tempfolioobject.folioItems)
                        {
                            if (payFolioItem.itemID == folioitem.parentItemID)
                            {
                                if (folioitem.DirtyFlag != 2 && folioitem.DirtyFlag != 3)
                                {
                                    folioitem.DirtyFlag = 1;
                                }
                                foreach (FolioItem realpayFolioItem in folioitem.subTransactions)
                                {
                                    if (realpayFolioItem.DirtyFlag != 2 && realpayFolioItem.DirtyFlag != 3)
                                    {
                                        realpayFolioItem.DirtyFlag = 1;
                                    }
                                    realpayFolioItem.referenceId = targetFolio.folioID;
                                }

                                folioitem.referenceId = targetFolio.folioID;
                                isADCreditVoided = true;
                            }
                        }
                        if (isADCreditVoided)
                        {
                            // Removes the moved item from this folio by index. Breaking right
                            // after RemoveAt stops the foreach from advancing over a changed
                            // ArrayList, which would throw.
                            int tempctr = 0;
                            foreach (FolioItem tempfitem in folioItems)
                            {
                                if (tempfitem.itemID == payFolioItem.itemID)
                                {
                                    folioItems.RemoveAt(tempctr);
                                    break;
                                }
                                tempctr++;
                            }
                        }

                    }

                    foreach (FolioItem payFolioItem in advancedepositRealizedItems)
                    {
                        foreach (FolioItem folioitem in tempfolioobject.folioItems)
                        {
                            if (payFolioItem.itemID == folioitem.parentItemID)
                            {
                                if (folioitem.DirtyFlag != 2 && folioitem.DirtyFlag != 3)
                                {
                                    folioitem.DirtyFlag = 1;
                                }
                                foreach (FolioItem realpayFolioItem in folioitem.subTransactions)
                                {
                                    if (realpayFolioItem.DirtyFlag != 2 && realpayFolioItem.DirtyFlag != 3)
                                    {
                                        realpayFolioItem.DirtyFlag = 1;
                                    }
                                    realpayFolioItem.propertyID = targetFolio.PropertyID;
                                }

                                folioitem.referenceId = targetFolio.folioID;
                                isADDebitVoided = true;
                            }
                        }
                        if (isADDebitVoided)
                        {
                            int tempctr = 0;
                            foreach (FolioItem tempfitem in folioItems)
                            {
                                if (tempfitem.itemID == payFolioItem.itemID)
                                {
                                    folioItems.RemoveAt(tempctr);
                                    break;
                                }
                                tempctr++;
                            }
                        }

                    }
                    // A folio that had any match is set to status 1 unless it is already status 3.
                    if ((isADDebitVoided || isADCreditVoided) && tempfolioobject.FolioStatus != 3)
                    {
                        tempfolioobject.FolioStatus = 1;
                    }

                }
            }
        }

        /// <summary>
        /// Marks routingfitem as routed. It then queues one checked, void, routed payment entry on
        /// resFolioObject under the item's ID in two cases: incremental realisation is on for an
        /// entity-type-1 folio, or a reservation-type folio whose main account is Group or Member
        /// has RunningAgedReceivables 2. InsertPaymentDetails on that folio picks such entries up
        /// as routing voids.
        /// </summary>
        private void RollBackItemADPayments(FolioClass resFolioObject, FolioItem routingfitem, Account reservationMainAccount,
                                            FolioClass currentfolioObject, bool isSameReservationFolios)
        {
            routingfitem.IsReservationItemRoute = true;
            if (innUserContainer != null)
            {

                if ((innUserContainer.IsIncrementalRelization > 0 &&
                     resFolioObject.FolioEntityType == 1)
                    || (resFolioObject.FolioType == (int)innConstants.FolioTypes.Reservation && reservationMainAccount != null &&
                        (((Account)reservationMainAccount).AccountType == ((int)innConstants.AccountTypes.Group).ToString()
                         || ((Account)reservationMainAccount).AccountType == ((int)innConstants.AccountTypes.Member).ToString())
                        && innUserContainer.RunningAgedReceivables == 2))
                {
                    if (routingfitem != null)
                    {
                        if (resFolioObject.TempListFolioItemPayments == null)
                        {
                            // The pending-entry container is created on demand so the entry can be
                            // stored.
                            resFolioObject.TempListFolioItemPayments = new FolioItemPaymentsClasses();
                        }
                        if (resFolioObject.TempListFolioItemPayments != null)
                        {
                            var payItems = new System.Collections.Generic.List<FolioItemPayment>();

                            FolioItemPayment objPayment = new FolioItemPayment();
                            // The entry records a move from currentfolioObject to resFolioObject,
                            // and FolioID is the source folio.
                            objPayment.FolioID = currentfolioObject.FolioID;
                            objPayment.FromFolioID = currentfolioObject.FolioID;
                            objPayment.ToFolioID = resFolioObject.FolioID;
                            objPayment.IsSameReservationFolios = isSameReservationFolios;
                            objPayment.FolioAccountType = resFolioObject.AccountType;
                            objPayment.ItemID = routingfitem.itemID;
                            objPayment.IsChecked = true;
                            objPayment.ItemName = routingfitem.itemDetail;
                            objPayment.PaymentItemID = innConstants.DefaultGuid;
                            // Paid and total amounts are the item's aggregate amount plus
                            // aggregate taxes, e.g. 100 plus 12.5 gives 112.5.
                            objPayment.PaidAmount = routingfitem.amount_aggregate + routingfitem.amount_taxes_aggregate;
                            objPayment.TotalAmount = routingfitem.amount_aggregate + routingfitem.amount_taxes_aggregate;
                            objPayment.PropertyID = routingfitem.propertyID;
                            // Records whether the routed item is itself a payment, which decides
                            // which void condition in InsertPaymentDetails it meets.
                            objPayment.IsPayment = routingfitem.ledgeraccounttypeid == (int)innConstants.LedgerTypes.Payment;
                            objPayment.UserInserted = SessionData.UserID;

                            //To make free booking check are a transfer of some sort.
                            if (FolioEntityType == 2)
                            {
                                if (resFolioObject.AccountType == (int)innConstants.AccountTypes.Member)
                                {
                                    objPayment.LedgerAccountName = "Acc (Corp/Mem)-Transfer";
                                }
                                if (resFolioObject.AccountType == (int)innConstants.AccountTypes.Group)
                                {
                                    objPayment.LedgerAccountName = "Acc (Group)-Transfer";
                                }
                            }
                            objPayment.DateInserted = DateTime.Now;
                            objPayment.IsAdvanceDeposit = false;
                            // IsChecked, IsVoid and IsReservationItemRoute all true puts the entry
                            // in the routing-void list of InsertPaymentDetails.
                            objPayment.IsVoid = true;
                            objPayment.IsReservationItemRoute = true;
                            payItems.Add(objPayment);
                            resFolioObject.TempListFolioItemPayments.setFolioItemPayObject(routingfitem.itemID, payItems);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Removes every Package or Retail item from folioItems. The clone keeps the original
        /// positions to test against, while intdecrement, the number removed so far, maps each
        /// position onto the shrinking list. For [Package, Room, Retail, Tax] it removes index 0,
        /// then index 2 - 1 = 1, leaving [Room, Tax].
        /// </summary>
        public void RemoveExistingpackages()
        {
            ArrayList newfolioItems = folioItems.Clone() as ArrayList;
            int intdecrement = 0;
            for (int ctr = 0; ctr < newfolioItems.Count; ctr++)
            {
                if (((FolioItem) newfolioItems[ctr]).Category.Equals("Package")
                    || ((FolioItem) newfolioItems[ctr]).Category.Equals("Retail"))
                {
                    folioItems.RemoveAt(ctr - intdecrement++);
                }

            }
            // Clearing the shallow copy only empties that copy; the items kept in folioItems are
            // unaffected.
            newfolioItems.Clear();
        }
    }

    /// <summary>
    /// Holds folios in a Hashtable under integer keys. Only setFolioObject creates the table, so
    /// the lookup and removal methods other than clearHashTable need it to have been called, or
    /// HtFolioObjects to be set, first.
    /// </summary>
    public class FolioClasses
    {
        private Hashtable htFolioObjects;

        public FolioClasses()
        {
        }

        public Hashtable HtFolioObjects
        {
            get { return htFolioObjects; }
            set { htFolioObjects = value; }
        }


        public void setFolioObject(int keyType, FolioClass folioObject)
        {
            if (htFolioObjects == null)
            {
                htFolioObjects = new Hashtable();
            }

            // Hashtable.Add throws on an existing key, so any folio already under keyType is
            // removed first and the new one replaces it.
            if (htFolioObjects.ContainsKey(keyType))
            {
                htFolioObjects.Remove(keyType);
            }
            htFolioObjects.Add(keyType, folioObject);
        }

        /// <summary>
        /// Returns null for an unknown key.
        /// </summary>
        public FolioClass getFolioObject(int keyType)
        {
            if (checkKeyTypeExists(keyType))
            {
                return (FolioClass) htFolioObjects[keyType];
            }
            else
            {
                return (FolioClass) null;
            }
        }

        public bool checkKeyTypeExists(int keyType)
        {
            return htFolioObjects.ContainsKey(keyType);
        }

        /// <summary>
        /// True only when the key is present and getFolioObject(keyType, folioMode) returns a
        /// non-null folio.
        /// </summary>
        public bool checkKeyTypeExists(int keyType, string folioMode)
        {
            bool returnVal = false;
            if (htFolioObjects.ContainsKey(keyType))
            {
                if (getFolioObject(keyType, folioMode) != null)
                {
                    returnVal = htFolioObjects.ContainsKey(keyType);
                }
                else
                {
                    returnVal = false;
                }
            }
            return returnVal;
        }

        /// <summary>
        /// Unknown keys are ignored.
        /// </summary>
        public void removeFolioObjectkeyType(int keyType)
        {
            if (htFolioObjects.ContainsKey(keyType))
            {
                htFolioObjects.Remove(keyType);
            }
        }

        /// <summary>
        /// Empties the table but keeps it, so later lookups work on an empty table rather than
        /// null.
        /// </summary>
        public void clearHashTable()
        {
            if (htFolioObjects != null)
            {
                htFolioObjects.Clear();
            }
        }

        /// <summary>
        /// Scans all entries. On the entry whose key equals keyType it takes that folio, stopping
        /// early if its FolioMode equals folioMode. The folio taken for the key is returned, or
        /// null when no key matches.
        /// </summary>
        public FolioClass getFolioObject(int keyType,string folioMode)
        {
            int keyParam;
            FolioClass returnObject = null;
            foreach (System.Collections.DictionaryEntry keys in htFolioObjects)
            {
                keyParam = (int)keys.Key;
                if (keyParam == keyType)
                {
                    returnObject = getFolioObject(keyParam);
                    if (returnObject.FolioMode.Equals(folioMode))
                        break;
                }
            }
            return returnObject;
        }
    }
}
