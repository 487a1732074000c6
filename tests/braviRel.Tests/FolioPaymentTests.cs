/*
 * Loads stored reservation and account folios through the FolioClass constructors, changes them
 * the way the application does, saves them through SaveFolioDetails inside one SqlTransaction, and
 * reloads them to check what was stored. Item builds the fixed GUIDs of stored folio items from
 * their transaction numbers, and Statuses reads an item's status list in folio order. Transfers
 * are created on both sides in turn: the source's new item becomes the parent of the target's
 * item, and both folios are saved together, with the linked folios passed in so each side can see
 * the other. Tests that change shared static state, such as SessionData.ClientID, restore it in
 * finally.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using braviRel;
using Xunit;

namespace braviRel.Tests
{
    /// <summary>
    /// Payments, transfers, voids, card authorisations and charge routing on folios, as a page, a
    /// Reservation or the POS interface runs them, against the database stand-in
    /// (data/15-payments.sql).
    /// </summary>
    public class FolioPaymentTests
    {
        /// <summary>
        /// Given to each loaded folio as innUserContainer; the "frontdesk" name is what later shows
        /// up as UserUpdateName on changed items.
        /// </summary>
        private static readonly UserContainer FrontDesk = new UserContainer { UserName = "frontdesk" };

        private static Guid Item(int transactionID)
        {
            // The number fills the last 12 hex digits of the GUID, so it must be six digits. For
            // example, 950301 gives e5000000-0000-0000-0000-000000950301, and any other length
            // makes the Guid constructor throw FormatException.
            return new Guid("e5000000-0000-0000-0000-000000" + transactionID.ToString());
        }

        /// <summary>
        /// The master folio of stored reservation 95NN, with its sub-folios.
        /// </summary>
        private static FolioClass ReservationFolio(SqlConnection conn, int reservationID)
        {
            // Loads reservation folio 1 under property 951, with its items and sub-folios, as
            // FolioClass builds them from the database.
            FolioClass folio = new FolioClass(reservationID, 1, 0, conn, "Master", "Master Folio", 1, 951, -1);
            folio.innUserContainer = FrontDesk;
            return folio;
        }

        private static FolioClass AccountFolio(SqlConnection conn, int accountID)
        {
            // Loads the account master folio for a travel-agent account; the account type passed
            // first selects the account rather than reservation form of the constructor.
            FolioClass folio = new FolioClass((int)Enums.AccountType.TravelAgent, accountID, 2, 0, conn, "Account-Master", "Account-Master", 2);
            folio.innUserContainer = FrontDesk;
            return folio;
        }

        /// <summary>
        /// Saves the folios in one transaction, each as Reservation.SaveFolio and SaveAccountFolio
        /// save them.
        /// </summary>
        private static void Save(SqlConnection conn, FolioClasses linked, params FolioClass[] folios)
        {
            // All folios are written in one transaction. If SaveFolioDetails throws, disposing the
            // uncommitted SqlTransaction rolls back every folio, so a transfer is never saved on
            // one side only.
            using (SqlTransaction transaction = conn.BeginTransaction())
            {
                SqlCommand command = conn.CreateCommand();
                command.Transaction = transaction;
                foreach (FolioClass folio in folios)
                {
                    // Each folio saves under its own FolioIdentity. The linked collection lets a
                    // folio reach the other side of a transfer or void while saving, and may be
                    // null when there is none.
                    folio.SaveFolioDetails(folio.FolioIdentity, 1, linked, command, 7, null, null);
                }
                // Commit runs only after every folio has saved, so a reload sees either all the
                // changes or none.
                transaction.Commit();
            }
        }

        private static FolioClasses Linked(params FolioClass[] folios)
        {
            FolioClasses linked = new FolioClasses();
            foreach (FolioClass folio in folios)
            {
                // Folios are keyed by FolioID, the key the save and void code uses to find the
                // other side.
                linked.setFolioObject(folio.FolioID, folio);
            }
            return linked;
        }

        private static int[] Statuses(FolioClass folio)
        {
            // The status IDs follow FolioItems order, so the assertions below compare them
            // position by position.
            return folio.FolioItems.Cast<FolioItem>().Select(item => item.transactionStatusID).ToArray();
        }

        [Fact]
        public void PosCharge_IsSplitIntoTipServiceTaxAndDiscountAndSaved()
        {
            using (SqlConnection conn = Db.Open())
            {
                // The folio is built new rather than loaded, so the charge below is its first
                // item.
                FolioClass folio = new FolioClass(9501, 1, 3, conn, "Master", "Master Folio", 1, 951, -1);
                DataTable check = new DataTable();
                foreach (string column in new[] { "tipAmount", "serviceCharge", "taxAmount", "discount" })
                {
                    check.Columns.Add(column, typeof(double));
                }
                // Passed as the check's amount row: tip 5, service charge 3, tax 2.5, discount 1,
                // read by column name.
                DataRow amounts = check.Rows.Add(5, 3, 2.5, 1);

                // A 40 Dinner charge at 20:15. CreateNewFolioItem adds one sub-transaction for
                // each amount in the row.
                FolioItem dinner = folio.CreateNewFolioItem(-1, "Restaurant", 9512, "Dinner", 101, "101", 77, -1, 40, "1.gif", 1, true, 1, 1, 951, amounts, new DateTime(2026, 4, 1, 20, 15, 0));

                Assert.Equal(new[] { "Tip", "Service Charge", "Tax", "Discount" }, dinner.subTransactions.Cast<FolioItem>().Select(sub => sub.displayCaption));
                // The discount is stored negated, as -1, so sub-items can simply be added to the
                // charge.
                Assert.Equal(new[] { 5, 3, 2.5, -1 }, dinner.subTransactions.Cast<FolioItem>().Select(sub => sub.amount));
                // dateEffective keeps only the date. The total with tax is 40 + 5 + 3 + 2.5 - 1 =
                // 49.5, and without tax it is 47.0, that is 49.5 less the 2.5 tax.
                Assert.Equal(new object[] { new DateTime(2026, 4, 1), 49.5, 47.0 }, new object[] { dinner.dateEffective, dinner.GetAmount(true, true, 1, false), dinner.GetAmount(false, true, 1, false) });
                Save(conn, null, folio);
                // Reloading folio 9501 shows the same item ID, all four sub-transactions and the
                // same 49.5 total, so nothing was lost in the save.
                FolioItem stored = ReservationFolio(conn, 9501).getFolioItem(0);
                Assert.Equal(new object[] { dinner.itemID, 4, 49.5 }, new object[] { stored.itemID, stored.subTransactions.Count, stored.GetAmount(true, true, 1, false) });
            }
        }

        [Fact]
        public void ReservationStatusCharge_PostsOneTaxedRoomChargeAndPutsTheFolioOutOfBalance()
        {
            using (SqlConnection conn = Db.Open())
            {
                FolioClass folio = new FolioClass(9502, 1, 3, conn, "Master", "Master Folio", 1, 951, -1);
                // The page's session gives the client; it is put back at once, as other tests share it.
                int sessionClientID = SessionData.ClientID;
                // createFolioItemForReservationStatus reads the client from the static
                // SessionData.ClientID, so it is set for this call only.
                SessionData.ClientID = 95;
                try
                {
                    folio.createFolioItemForReservationStatus(120, "Room Charge", 951, false, 101, "101", conn, new DateTime(2026, 4, 2, 14, 0, 0).ToString());
                }
                finally
                {
                    // Restored in finally, so a failing call does not leave client 95 set for
                    // other tests.
                    SessionData.ClientID = sessionClientID;
                }

                FolioItem charge = folio.getFolioItem(0);
                // One room charge: ledger 9511, amount 120 on the charge's date, status 1, and a
                // single tax sub-transaction of 12.
                Assert.Equal(new object[] { 9511, 120.0, new DateTime(2026, 4, 2), 1, 12.0 }, new object[] { charge.ledgeraccountID, charge.amount, charge.dateEffective, charge.transactionStatusID, ((FolioItem)charge.subTransactions[0]).amount });
                // A charge with no payment leaves the folio OutOfBalance.
                Assert.Equal((int)Enums.FolioStatus.OutOfBalance, folio.FolioStatus);
            }
        }

        /// <summary>
        /// Runs InsertPaymentDetails for the payment with the allocations given, in a transaction.
        /// </summary>
        private static void Allocate(SqlConnection conn, FolioClass folio, FolioItem payment, params FolioItemPayment[] allocations)
        {
            using (SqlTransaction transaction = conn.BeginTransaction())
            {
                SqlCommand command = conn.CreateCommand();
                command.Transaction = transaction;
                // InsertPaymentDetails reads the pending allocations for the payment from
                // TempListFolioItemPayments, so they are placed there first under the payment's
                // itemID.
                folio.TempListFolioItemPayments.setFolioItemPayObject(payment.itemID, allocations.ToList());
                // Writes, or voids, the allocations through the transaction's command; the temp
                // entry is cleared afterwards, as the test below checks.
                folio.InsertPaymentDetails(payment.itemID, payment, 7, command);
                transaction.Commit();
            }
        }

        [Fact]
        public void Payment_IsTakenSavedAllocatedToAChargeAndItsAllocationVoided()
        {
            using (SqlConnection conn = Db.Open())
            {
                FolioClass folio = ReservationFolio(conn, 9503);
                Guid dinner = Item(950301);
                // The list holds, in order, the date, ledger account, payment name, amount, method
                // and note; the new payment becomes the selected item.
                folio.CreateNewPaymentItem(new ArrayList { "2026-04-03", "9513", "Cash", "40", "Cash", "paid at desk" });
                FolioItem payment = folio.GetSelectedItem();
                Guid savedID;
                using (SqlTransaction transaction = conn.BeginTransaction())
                {
                    SqlCommand command = conn.CreateCommand();
                    command.Transaction = transaction;
                    // savePaymentDetails returns the saved ID, which equals the item's own itemID,
                    // so later allocations can refer to either.
                    savedID = folio.savePaymentDetails(1, payment, command, 7, folio.FolioID);
                    transaction.Commit();
                }
                Assert.Equal(savedID, payment.itemID);

                // A fresh collection, so no earlier pending allocations are written with this one.
                folio.TempListFolioItemPayments = new FolioItemPaymentsClasses();
                Allocate(conn, folio, payment, new FolioItemPayment { FolioID = folio.FolioID, ItemID = dinner, PaidAmount = 40, IsChecked = true });
                // Exactly one allocation row exists for the folio: dinner's total of 40, 40 paid
                // and nothing left owing.
                FolioItemPayment paid = new FolioItemPayment().GetPaymentDetails(folio.FolioID).Single();
                Assert.Equal(new object[] { dinner, 40.0, 40.0, 0.0 }, new object[] { paid.ItemID, paid.TotalAmount, paid.PaidAmount, paid.OpeningBalance });
                // After InsertPaymentDetails the payment's pending list is gone, so running it
                // again does not write it twice.
                Assert.Null(folio.TempListFolioItemPayments.getFolioItemPayObject(payment.itemID));

                // The payment's allocations voided, plainly and as a routed item's.
                Allocate(conn, folio, payment,
                    new FolioItemPayment { ItemID = payment.itemID, IsChecked = true, IsVoid = true, IsPayment = true },
                    new FolioItemPayment { ItemID = payment.itemID, IsChecked = true, IsVoid = true, IsPayment = true, IsReservationItemRoute = true, FromFolioID = folio.FolioID, ToFolioID = folio.FolioID });
                // Both the plain and the routed void allocations are written; the paid amount on
                // the folio's one allocation row drops to 0.
                Assert.Equal(0.0, new FolioItemPayment().GetPaymentDetails(folio.FolioID).Single().PaidAmount);

                // A new allocation of 15 to dinner, so the void below has a part payment to undo.
                Allocate(conn, folio, payment, new FolioItemPayment { FolioID = folio.FolioID, ItemID = dinner, PaidAmount = 15, IsChecked = true });
                using (SqlTransaction transaction = conn.BeginTransaction())
                {
                    SqlCommand command = conn.CreateCommand();
                    command.Transaction = transaction;
                    // Voiding the dinner charge itself clears its allocations, which is why the
                    // opening balance below is back to the full 40.
                    folio.VoidFolioItemPost_Realization(dinner, command);
                    transaction.Commit();
                }
                Assert.Equal(40.0, new FolioItemPayment().GetPaymentDetails(folio.FolioID).Single().OpeningBalance);
                folio.TempListFolioItemPayments.setFolioItemPayObject(dinner, new List<FolioItemPayment>());
                // Clears the pending entries for every item, including the empty list just set for
                // dinner.
                folio.ClearTempListFolioItemPayments();
                Assert.Null(folio.TempListFolioItemPayments.getFolioItemPayObject(dinner));
            }
        }

        [Fact]
        public void Move_AnAdvanceDepositTransferAndThePaymentsLinkedItemsToAnotherFolio()
        {
            using (SqlConnection conn = Db.Open())
            {
                FolioClass folio = ReservationFolio(conn, 9506);
                // Sub-folio 95061 of reservation 9506 receives the deposit's linked items.
                FolioClass extras = folio.SubFolios.getFolioObject(95061);
                FolioClass deposits = AccountFolio(conn, 9602);
                FolioItem deposit = folio.getFolioItem(0);

                // Creates the account-side transfer of 100 with the reservation's deposit as
                // parent; its text fields are passed as strings, as a page form gives them.
                deposits.createAdvDepositTransferFolioItem("", new DateTime(2026, 3, 20), "Reservation", "9518", "Deposit of Res 9506", "95060", "3", "100", "951", deposit, "", 2, null, false, true);
                FolioItem transfer = deposits.GetParentItemByItem(deposit.itemID);
                // The transfer is ledger type 5, for 100, carries the reservation's room 101, is
                // marked isIgnore and names the frontdesk user from innUserContainer.
                Assert.Equal(new object[] { 5, 100.0, "101", true, "frontdesk" }, new object[] { transfer.ledgeraccounttypeid, transfer.amount, transfer.roomNumber, transfer.isIgnore, transfer.UserUpdateName });

                Reservation reservation = new Reservation(conn);
                // MovePaymentSubTransaction reaches the account side of the deposit through the
                // reservation's AccntFolios, so it is set before the move.
                reservation.AccntFolios = Linked(deposits);
                folio.MovePaymentSubTransaction(deposit, extras, true, reservation, null);
                // Only the deposit stays on the master folio; its linked items have moved to the
                // extras sub-folio.
                Assert.Equal(new[] { deposit }, folio.FolioItems.Cast<FolioItem>());
                // Both folios are saved in one transaction, with the account folio linked so the
                // transfer's other side is saved too.
                Save(conn, reservation.AccntFolios, folio, deposits);

                FolioClass reloaded = ReservationFolio(conn, 9506);
                // After the reload, the sub-folio holds the moved item 950602.
                Assert.Equal(new[] { Item(950602) }, reloaded.SubFolios.getFolioObject(95061).FolioItems.Cast<FolioItem>().Select(item => item.itemID));
                // The account folio's items refer to references 95060 and 95061.
                Assert.Equal(new[] { 95060, 95061 }, AccountFolio(conn, 9602).FolioItems.Cast<FolioItem>().Select(item => item.referenceId));
            }
        }

        [Fact]
        public void Void_TheSelectedItemRoomChargesOnDatesAllRoomChargesWithServiceFeesAndPayments()
        {
            using (SqlConnection conn = Db.Open())
            {
                FolioClass folio = ReservationFolio(conn, 9507);
                // Voids only the selected room charge 950703, the third item, which turns to
                // status 3 while the others stay at 2.
                folio.createVoidItemForSelectedRC(Item(950703), "Wrong room");
                Assert.Equal(new[] { 2, 2, 3, 2, 2 }, Statuses(folio));
                // The room charge dated on the listed day is voided as well; the second item
                // becomes 3.
                folio.voidAllRoomChargesInFoliosInSelectedDates(new ArrayList { new DateTime(2026, 4, 2) });
                Assert.Equal(new[] { 2, 3, 3, 2, 2 }, Statuses(folio));
                // Voids every remaining room charge, here the fourth item, and leaves the payment,
                // the fifth, at 2.
                folio.voidAllFolioItems("RoomCharge", "Stay cancelled", true);
                Assert.Equal(new[] { 3, 3, 3, 3, 2 }, Statuses(folio));
                // The payment is voided last; every item is now 3.
                folio.voidAllPaymentItems(null, null, "Stay cancelled", true, conn);
                Assert.Equal(new[] { 3, 3, 3, 3, 3 }, Statuses(folio));
                // The voided payment carries the reason as its note, the frontdesk user, and the
                // update dirty flag, so the next save writes it.
                Assert.Equal(new object[] { "Stay cancelled", "frontdesk", innConstants.DIRTY_FLAG_UPDATE }, new object[] { folio.getFolioItem(4).note, folio.getFolioItem(4).UserUpdateName, folio.getFolioItem(4).DirtyFlag });

                // Item 950701 has a void item, 960301, under property "951".
                Assert.Equal(Item(960301), folio.getVoidItemId(Item(950701), "951"));
                // Item 950702 has none, so Guid.Empty comes back rather than an exception.
                Assert.Equal(Guid.Empty, folio.getVoidItemId(Item(950702), "951"));
            }
        }

        [Fact]
        public void CardAuthorisations_AreFoundAndCancelledOnABalancedFolioAndItsSubFolios()
        {
            using (SqlConnection conn = Db.Open())
            {
                FolioClass folio = ReservationFolio(conn, 9510);
                // The first argument selects which authorisations are looked for; 2 finds one, 1
                // finds none until the last argument is true.
                Assert.True(folio.CheckAuthorizeList(2, conn, false));
                Assert.False(folio.CheckAuthorizeList(1, conn, false));
                Assert.True(folio.CheckAuthorizeList(1, conn, true));

                // Folio 9510 is balanced, so its card authorisations are cancelled, including
                // those on its sub-folios.
                folio.CancelAuthorisedTransactions(9510, 1, 951, conn, true, new DateTime(2026, 4, 3).ToString());

                // Afterwards no authorisation is found even with -1 and true, the widest check
                // used here.
                Assert.False(folio.CheckAuthorizeList(-1, conn, true));
            }
        }

        [Fact]
        public void CardAuthorisations_OfASubFolioThatStillOwesAreKept()
        {
            using (SqlConnection conn = Db.Open())
            {
                // Reservation 8200000 (data/72-folio-mends.sql): its master folio is settled, its
                // sub-folio still owes 25, and both hold an authorisation.
                FolioClass folio = ReservationFolio(conn, 8200000);
                // The sub-folio's balance is 25 before cancelling, so it still owes.
                Assert.Equal(25.0, folio.SubFolios.getFolioObject(8200001).CalculateFolioTotalBalance(951));
                folio.CancelAuthorisedTransactions(8200000, 1, 951, conn, true, new DateTime(2026, 4, 3).ToString());

                // With false none is found, and with true one still is: the owing sub-folio's
                // authorisation is kept while the settled master's is cancelled.
                Assert.Equal(new[] { false, true }, new[] { folio.CheckAuthorizeList(-1, conn, false), folio.CheckAuthorizeList(-1, conn, true) });
            }
        }

        /// <summary>
        /// The master folio of reservation 9511, whose sub-folio 95111 (routed to travel agent 9601)
        /// has been given the agent's auto-pay billing.
        /// </summary>
        private static FolioClass RoutedToTheAgent(SqlConnection conn)
        {
            Reservation reservation = new Reservation(conn);
            // AddBillingInfoForAutoType reads the property from the reservation, so it is set
            // first.
            reservation.PropertyID = 951;
            FolioClass folio = ReservationFolio(conn, 9511);
            FolioClass routed = folio.SubFolios.getFolioObject(95111);
            // The account type must be TravelAgent before the billing is added, since the auto-pay
            // billing is looked up for it.
            routed.AccountType = (int)Enums.AccountType.TravelAgent;
            routed.AddBillingInfoForAutoType(reservation);
            return folio;
        }

        [Fact]
        public void Billing_ARoutedSubFolioTakesItsAutoPayAccountsDirectBillAndTheRoutingOption()
        {
            using (SqlConnection conn = Db.Open())
            {
                FolioClass folio = RoutedToTheAgent(conn);
                FolioClass routed = folio.SubFolios.getFolioObject(95111);

                // The routed sub-folio now has payment type 9522, billing type 9515, a direct-bill
                // name with the agent's name, and account 9601 as its payment reference.
                Assert.Equal(new[] { "9522", "9515", "Direct Bill - Sunway Travel", "9601" }, new[] { routed.PaymentTypeId, routed.BillingTypeID, routed.BillingTypeName, routed.PaymentReferenceID });
                FolioClass current = new FolioClass(conn);
                // Looks up the routing of sub-folio "95111" within the given master folio and
                // writes the result into current, which needs nothing loaded beforehand.
                current.getChargeRoutingValue("95111", folio, conn);
                Assert.Equal("RoomAndTax", current.ChargeRoutingOption);
            }
        }

        [Fact]
        public void Billing_ARoutedSubFolioKeepsItsPaymentMethodAndBillingTypeAfterASaveAndAReload()
        {
            using (SqlConnection conn = Db.Open())
            {
                FolioClass folio = RoutedToTheAgent(conn);
                // The sub-folio is set OPEN before saving, so it is saved as an open folio and
                // reloads as one.
                folio.SubFolios.getFolioObject(95111).FolioStatus = (int)innConstants.FolioStatusType.OPEN;
                Save(conn, null, folio);

                Reservation reloaded = new Reservation(conn);
                reloaded.ReservationID = 9511;
                reloaded.PropertyID = 951;
                // createDefaultFolio loads the folios from ReservationID and PropertyID, so both
                // are set before the call.
                reloaded.createDefaultFolio();
                FolioClass routedAfter = reloaded.ResMasterFolio.SubFolios.getFolioObject(95111);
                // The payment type and billing type survive the save and reload.
                Assert.Equal(new[] { "9522", "9515" }, new[] { routedAfter.PaymentTypeId, routedAfter.BillingTypeID });
            }
        }

        [Fact]
        public void Rule_APaymentIsStoredNegativeAndMovesTheBalance()
        {
            using (SqlConnection conn = Db.Open())
            {
                FolioClass folio = ReservationFolio(conn, 9504);
                // The folio owes 25 before the payment.
                Assert.Equal(25.0, folio.CalculateFolioTotalBalance(951));
                folio.CreateNewPaymentItem(new ArrayList { "2026-04-02", "9513", "Cash", "25", "Cash", string.Empty });
                // The balance is 0 as soon as the payment is added, before any save.
                Assert.Equal(0.0, folio.CalculateFolioTotalBalance(951));
                Save(conn, null, folio);

                FolioClass reloaded = ReservationFolio(conn, 9504);
                FolioItem payment = reloaded.getFolioItem(1);
                // The stored payment is -25, of ledger type payment, and the reloaded balance is
                // still 0.
                Assert.Equal(new object[] { -25.0, innConstants.LEDGER_TYPE_PAYMENT, 0.0 }, new object[] { payment.amount, payment.ledgeraccounttypeid, reloaded.CalculateFolioTotalBalance(951) });
            }
        }

        [Fact]
        public void Rule_ATransferLeavesTheSourceAndTargetBalancesSummingToWhatTheyWere()
        {
            using (SqlConnection conn = Db.Open())
            {
                FolioClass source = ReservationFolio(conn, 9505);
                FolioClass target = AccountFolio(conn, 9601);
                // The combined balance of both folios before the transfer, compared after the
                // reload.
                double before = source.CalculateFolioTotalBalance(951) + target.CalculateFolioTotalBalance(951);
                FolioItem charge = source.getFolioItem(0);
                DateTime today = new DateTime(2026, 4, 5);

                // The source side is for minus the charge, which cancels the charge on the
                // reservation folio.
                source.createTransferFolioItem("", today, "Account (Travel Agent)", "9515", "To Sunway Travel", target.FolioID.ToString(), "3", (-charge.amount).ToString(), "951", charge, "", 1, null, true);
                FolioItem transfer = source.GetParentItemByItem(charge.itemID);
                // The target side is for plus the charge, and has the source's new transfer item
                // as its parent, so it must be created second.
                target.createTransferFolioItem("", today, "Reservation", "9518", "From Res 9505", source.FolioID.ToString(), "3", charge.amount.ToString(), "951", transfer, "", 2, null, true);
                // Both folios are saved together and linked, so each side of the transfer is
                // written with the other.
                Save(conn, Linked(source, target), source, target);

                FolioClass sourceAfter = ReservationFolio(conn, 9505);
                FolioClass targetAfter = AccountFolio(conn, 9601);
                // The source ends at 0 and the target at 110; the charge's amount moved across.
                Assert.Equal(new[] { 0.0, 110 }, new[] { sourceAfter.CalculateFolioTotalBalance(951), targetAfter.CalculateFolioTotalBalance(951) });
                Assert.Equal(before, sourceAfter.CalculateFolioTotalBalance(951) + targetAfter.CalculateFolioTotalBalance(951));
                // The target's transfer item points to the source's, the second item on the source
                // folio.
                Assert.Equal(sourceAfter.getFolioItem(1).itemID, targetAfter.getFolioItem(0).parentItemID);
            }
        }

        [Fact]
        public void Transfer_OfAnAmountWithNoItemOnTheOtherSideIsAddedWithNoParent()
        {
            using (SqlConnection conn = Db.Open())
            {
                FolioClass target = AccountFolio(conn, 9601);
                // A null parent item: the transfer of 40 is added with no item on the other side.
                target.createTransferFolioItem("", new DateTime(2026, 4, 5), "Reservation", "9518", "From Res 9505", "95050", "3", "40", "951", null, "", 2, null, true);
                target.createAdvDepositTransferFolioItem("", new DateTime(2026, 4, 6), "Reservation", "9518", "Deposit of Res 9505", "95050", "3", "30", "951", null, "", 2, null, false, true);
                Assert.Equal(new[] { 40.0, 30 }, target.FolioItems.Cast<FolioItem>().Select(item => item.amount));
                // Both items have DefaultGuid as their parentItemID, the value for having no
                // parent.
                Assert.All(target.FolioItems.Cast<FolioItem>(), item => Assert.Equal(innConstants.DefaultGuid, item.parentItemID));
            }
        }

        [Fact]
        public void Rule_AVoidedItemStaysVoidAfterAReloadWithTheOtherSideOfItsTransfer()
        {
            using (SqlConnection conn = Db.Open())
            {
                FolioClass folio = ReservationFolio(conn, 9508);
                FolioClass restaurant = AccountFolio(conn, 9604);
                Reservation reservation = new Reservation(conn);
                reservation.AccntFolios = Linked(restaurant);

                // The POS interface voids a check sent twice.
                folio.getFolioItem(0).voidPaymentItem(reservation, null, "Duplicate Check Number", conn, "comtrol", true);
                // The restaurant account folio is linked and saved in the same transaction, so the
                // other side of the transfer is voided with it.
                Save(conn, reservation.AccntFolios, folio, restaurant);

                FolioClass reloaded = ReservationFolio(conn, 9508);
                FolioClass restaurantReloaded = AccountFolio(conn, 9604);
                // After the reload, both sides are status 3, the reason is kept as the note, and
                // the reservation balance is 0.
                Assert.Equal(new object[] { 3, "Duplicate Check Number", 3, 0.0 }, new object[] { reloaded.getFolioItem(0).transactionStatusID, reloaded.getFolioItem(0).note,
                    restaurantReloaded.getFolioItem(0).transactionStatusID, reloaded.CalculateFolioTotalBalance(951) });
            }
        }

        [Fact]
        public void Rule_AnAuditedStatedOrCommissionedItemIsNotVoidedAndTheRemoveMessageIsGiven()
        {
            using (SqlConnection conn = Db.Open())
            {
                FolioClass folio = ReservationFolio(conn, 9509);
                // Only items that may be voided change; the audited one on these dates stays at 2.
                folio.voidAllRoomChargesInFoliosInSelectedDates(new ArrayList { new DateTime(2026, 4, 1), new DateTime(2026, 4, 2) });
                // Passing false for the last argument reports the items that were kept through
                // ErrorMsg rather than voiding them.
                folio.voidAllFolioItems("All", "Stay cancelled", false);

                // The items that cannot be voided stay at status 2; only the second and fifth
                // become 3.
                Assert.Equal(new[] { 2, 3, 2, 2, 3 }, Statuses(folio));
                // The message is the configured FolioItemsRemoveMsg, read from the same app
                // settings.
                Assert.Equal(ConfigurationManager.AppSettings["FolioItemsRemoveMsg"], folio.ErrorMsg);
            }
        }
    }
}
