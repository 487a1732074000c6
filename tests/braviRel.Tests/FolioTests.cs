/*
 * Drives the folio class the way pages and reservations use it, against seeded folio, reservation
 * and account rows, and checks both the data it returns and what it writes. Each test opens its
 * own connection and builds a fresh folio, so loaded items keep the seeded order: the five master
 * items 100, 20, 15, -50 and 5, with a 10 tax under the first. Later assertions index items by
 * position, so they rely on new items being inserted in date order. Save tests write inside a
 * transaction they commit, then reload with a new folio to read what reached the database.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web.UI.WebControls;
using braviRel;
using Xunit;

namespace braviRel.Tests
{
    /// <summary>
    /// Folio jobs as a page or a Reservation runs them, against the database stand-in
    /// (data/10-folio.sql).
    /// </summary>
    public class FolioTests
    {
        /// <summary>
        /// Item IDs of seeded master-folio items: the 100 charge that carries the 10 tax, the
        /// pending 20 item and the -50 payment.
        /// </summary>
        private static readonly Guid RoomCharge = new Guid("a0000000-0000-0000-0000-000000000001");
        private static readonly Guid PendingMinibar = new Guid("a0000000-0000-0000-0000-000000000002");
        private static readonly Guid CashPayment = new Guid("a0000000-0000-0000-0000-000000000004");
        /// <summary>
        /// Item of the sub-folio 91002 under the master folio, used to check lookups that search
        /// sub-folios as well as the master.
        /// </summary>
        private static readonly Guid ExtrasMinibar = new Guid("a0000000-0000-0000-0000-000000000006");

        /// <summary>
        /// The master folio of stored reservation 9101, built as Reservation.createDefaultFolio
        /// builds it.
        /// </summary>
        private static FolioClass ReservationFolio(SqlConnection conn)
        {
            // Mode 0 loads the existing folio rather than creating one; other tests pass 3 for a
            // new folio with the same arguments.
            return new FolioClass(9101, 1, 0, conn, "Master", "Master Folio", 1, 901, -1);
        }

        /// <summary>
        /// The caller's account type chooses which summary class and filters the loaded folio uses,
        /// so one account row serves several kinds.
        /// </summary>
        private static FolioClass AccountFolio(SqlConnection conn, int accountType)
        {
            return new FolioClass(accountType, 9201, 2, 0, conn, "Account-Master", "Account-Master", 2);
        }

        private static double[] Amounts(DataTable lines)
        {
            // Casts straight to double, so the amount column must hold doubles and never DBNull,
            // or this throws.
            return lines.Rows.Cast<DataRow>().Select(row => (double)row["amount"]).ToArray();
        }

        private static string Date(int month, int day)
        {
            // Formats with the current culture, the same way the folio parses date strings back,
            // so values like statement bounds survive the trip in any culture.
            return new DateTime(2026, month, day).ToString();
        }

        [Fact]
        public void Load_BuildsAReservationFolioThroughItsReservationAndAnAccountFolio()
        {
            // Loads a reservation folio through Reservation.createDefaultFolio and an account
            // folio directly, then checks items, tax sub-lines, billing type and sub-folios.
            using (SqlConnection conn = Db.Open())
            {
                Reservation reservation = new Reservation(conn);
                reservation.ReservationID = 9101;
                reservation.PropertyID = 901;
                reservation.createDefaultFolio();
                // createDefaultFolio needs ReservationID and PropertyID set first; it fills
                // ResMasterFolio from the stored rows.
                FolioClass folio = reservation.ResMasterFolio;

                Assert.Equal(91001, folio.FolioID);
                Assert.Equal(new[] { 100.0, 20, 15, -50, 5 }, folio.FolioItems.Cast<FolioItem>().Select(item => item.amount));
                FolioItem tax = (FolioItem)folio.getFolioItem(0).subTransactions[0];
                Assert.Equal(new object[] { 10.0, 4, "Room Tax" }, new object[] { tax.amount, tax.transactionStatusID, tax.ledgerAccountName });
                Assert.Equal("Credit Card", folio.BillingTypeName);
                FolioClass extras = folio.SubFolios.getFolioObject(91002);
                // Sub-folios are loaded with the master, and each keeps the reservation as its
                // Parent.
                Assert.Equal(ExtrasMinibar, extras.getFolioItem(0).itemID);
                Assert.Same(reservation, extras.Parent);

                FolioClass account = AccountFolio(conn, (int)Enums.AccountType.TravelAgent);
                Assert.Equal(92001, account.FolioID);
                Assert.Equal(3, account.FolioItems.Count);
                // A group account's folio also loads its own sub-folios; sub-folio 102 holds the
                // 9.0 item the group-transfer save test later finds on the reservation.
                FolioClass block = new FolioClass((int)Enums.AccountType.Group, 9202, 2, 0, conn, "Account-Master", "Account-Master", 2);
                Assert.Equal(9.0, block.SubFolios.getFolioObject(102).getFolioItem(0).amount);
            }
        }

        [Fact]
        public void Open_AFolioBecomesTheCurrentFolioOfTheUsersOpenReservationOrAccount()
        {
            using (SqlConnection conn = Db.Open())
            {
                // Reservation 6101 and house account 6050 of data/60-adapters.sql.
                UserContainer user = new UserContainer { UserName = "frontdesk" };
                // SetFolioToObject finds the user's open reservation or account by ID and makes
                // this folio its CurrentFolio, so both folios need the user container before the
                // call.
                FolioClass resFolio = new FolioClass(6101, 1, 0, conn, "Master", "Master Folio", 1, 601, -1);
                resFolio.innUserContainer = user;
                resFolio.SetFolioToObject((int)Enums.FolioType.Reservation, 6101);
                FolioClass accFolio = new FolioClass(6, 6050, 2, 0, conn, "Master", "Master", 2);
                accFolio.innUserContainer = user;
                accFolio.SetFolioToObject((int)Enums.FolioType.Account, 6050);

                // The reservation and account objects come from the user container and are filled
                // from their own rows, here the guest last name and account name.
                Assert.Same(resFolio, user.getReservationObject(6101).CurrentFolio);
                Assert.Equal("Lee", user.getReservationObject(6101).GuestLastName);
                Assert.Same(accFolio, user.getAccountObject(6050).CurrentFolio);
                Assert.Equal("Lakeside House", user.getAccountObject(6050).AccountName);
            }
        }

        [Fact]
        public void Show_BindsTheItemsWithThePendingVoidTaxPaidAndGiftFilters()
        {
            using (SqlConnection conn = Db.Open())
            {
                FolioClass folio = ReservationFolio(conn);
                DataGrid grid = new DataGrid();
                // Mode 1 lists the main items. By default pending items show, void items are
                // hidden and tax stays in a taxAmount column, so the 15 void item is missing and
                // the 100 charge keeps its 10 apart.
                folio.DataGridBind(1, grid);
                Assert.Equal(new[] { 100.0, 20, -50, 5 }, Amounts(folio.CurrentTable));
                Assert.Equal(10.0, (double)folio.CurrentTable.Rows[0]["taxAmount"]);
                Assert.Equal(4, grid.Items.Count);

                folio.displayPendingItems = false;
                folio.displayVoidItems = true;
                folio.includeTaxesInGrid = true;
                // Pending hidden, voids shown and taxes folded in: 100 + 10 becomes 110, the
                // pending 20 goes and the void 15 appears.
                folio.DataGridBind(2, grid);
                Assert.Equal(new[] { 110.0, 15, -50, 5 }, Amounts(folio.CurrentTable));

                folio.SelectedItem(RoomCharge);
                // Mode 3 lists the selected item with its sub-lines, here the 100 charge and its
                // 10 tax; selectedItemDetails returns the same two rows.
                folio.DataGridBind(3, grid);
                Assert.Equal(new[] { 100.0, 10 }, Amounts((DataTable)grid.DataSource));
                Assert.Equal(2, folio.selectedItemDetails().Rows.Count);
                folio.SelectedItem(CashPayment);
                // Mode 5 with a payment selected lists only that payment.
                folio.DataGridBind(5, grid);
                Assert.Equal(new[] { -50.0 }, Amounts((DataTable)grid.DataSource));
                // This folio has no advance deposit lines, so the ledger grid binds an empty
                // table.
                folio.ShowAdavanceDepositLedger(grid, folio);
                Assert.Empty(((DataTable)grid.DataSource).Rows);

                // A company account hides paid items (all of them, with no payment records)
                // unless asked; a payment is always listed.
                FolioClass account = AccountFolio(conn, (int)Enums.AccountType.Company);
                // Statement bounds limit the company account's items to February.
                account.StatementFromDate = Date(2, 1);
                account.StatementToDate = Date(2, 28);
                account.DataGridBind(1, grid);
                Assert.Equal(new[] { -25.0 }, Amounts(account.CurrentTable));
                account.showPaidItems = true;
                account.DataGridBind(1, grid);
                // With showPaidItems set, the paid 40 charge shows next to the -25 payment.
                Assert.Equal(new[] { 40.0, -25 }, Amounts(account.CurrentTable));
                // Once gift details are set, the same bind lists only the 40 charge and drops the
                // -25 payment.
                account.GiftDetails = new Hashtable { { 41, "Gift Certificate#41" } };
                account.DataGridBind(1, grid);
                Assert.Equal(new[] { 40.0 }, Amounts(account.CurrentTable));
            }
        }

        [Fact]
        public void LookUp_SelectsAndFindsItemsAndFolios()
        {
            using (SqlConnection conn = Db.Open())
            {
                FolioClass folio = ReservationFolio(conn);
                FolioClass extras = folio.SubFolios.getFolioObject(91002);

                // SelectedItem stores the chosen ID that GetSelectedItem resolves later;
                // Guid.Empty matches no item, so the result is null.
                folio.SelectedItem(PendingMinibar);
                Assert.Equal(20.0, folio.GetSelectedItem().amount);
                folio.SelectedItem(Guid.Empty);
                Assert.Null(folio.GetSelectedItem());
                // getFolioForTheItem and chkItemExists also search sub-folios and return the folio
                // that holds the item.
                Assert.Same(folio, folio.getFolioForTheItem(RoomCharge));
                Assert.Same(extras, folio.getFolioForTheItem(ExtrasMinibar));
                Assert.True(folio.chkItemExists(ExtrasMinibar, extras));
                Assert.True(folio.CheckTransferItem(PendingMinibar));
                // The pending 20 item counts as transferred, and its parent is the 5 item.
                Assert.Equal(5.0, folio.GetParentItemByItem(PendingMinibar).amount);
                Assert.True(folio.chkfolioExist(9201));
                // chkfolioExist and getExistFolio take account 9201 and resolve it to the extras
                // sub-folio.
                Assert.Same(extras, folio.getExistFolio(9201));
                // Returns the rate ID, name and amount for room 101 on that date, with the amount
                // as a string with two decimals.
                Assert.Equal(new object[] { 9501, "Rack Rate", "110.00" }, folio.GetRateNameAndAmount(101, Date(3, 1)).ToArray());
            }
        }

        [Fact]
        public void LookUps_FillTheItemEntryListsAndCaptions()
        {
            using (SqlConnection conn = Db.Open())
            {
                FolioClass folio = ReservationFolio(conn);
                // ClientID and TownID feed the property and rate lookups below.
                folio.ClientID = 90;
                folio.TownID = 5;

                // Each status row carries the folio image path plus a file name; the third row's
                // file is 3.gif.
                Assert.Equal(innConstants.FolioImagesPath + "3.gif", folio.GetItemStatusDataTable().Rows[2]["itemStatus"]);
                DropDownList properties = new DropDownList();
                folio.FillFolioPropertyList(properties, 7);
                Assert.Equal(new[] { "Harbour House", "Hill Lodge" }, properties.Items.Cast<ListItem>().Select(item => item.Text));
                // The two trailing false flags give 5 ledger categories, sorted by name; the
                // shorter overload returns 7.
                DataTable categories = folio.GetFolioCategories(-1, 901, string.Empty, false, false);
                Assert.Equal(new[] { "Cash", "Gift Certificate", "Minibar", "Room Tax", "Sales Tax" }, categories.Rows.Cast<DataRow>().Select(row => row["ledgerAccountName"]));
                Assert.Equal(7, folio.GetFolioCategories(-1, 901, string.Empty).Rows.Count);
                Assert.Equal(2, folio.GetFolioCategoriesTax(-1, string.Empty).Rows.Count);
                Assert.Equal(4, (int)folio.GetLedgerType(9904)["ledgerAccountTypeID"]);

                DropDownList rates = new DropDownList();
                rates.DataTextField = "RateTaxName";
                // Rates for property 901 across 1–3 March; the list starts with a "--Select--"
                // entry and then the one matching rate.
                folio.FillRatesDropDown(rates, 2, 2, new DateTime(2026, 3, 1), new DateTime(2026, 3, 3), 1, -1, 90, 901, 11, -1, string.Empty, -1, string.Empty);
                Assert.Equal(new[] { "--Select--", "Rack Rate" }, rates.Items.Cast<ListItem>().Select(item => item.Text));
                // The table form returns the rate rows with no "--Select--" row.
                Assert.Equal(2, folio.FillRatesTable(2, 2, new DateTime(2026, 3, 1), new DateTime(2026, 3, 3), 1, -1, 90, 901, -1, -1, string.Empty, -1, string.Empty).Rows.Count);

                TextBox caption = new TextBox();
                DropDownList display = new DropDownList();
                display.DataTextField = "RateTaxName";
                // An ordinary ledger fills the caption with its name; a gift certificate ledger
                // gives its name with the certificate number; a tax ledger fills and shows the
                // drop-down of tax names.
                folio.FillDisplayDropDown(9902, caption, display);
                Assert.Equal("Minibar", caption.Text);
                folio.FillDisplayDropDown(9906, caption, display);
                Assert.Equal("Gift Certificate#42", caption.Text);
                folio.FillDisplayDropDown(9904, caption, display);
                Assert.Equal(new[] { "--Select--", "Room Tax", "Sales Tax" }, display.Items.Cast<ListItem>().Select(item => item.Text));
                Assert.True(display.Visible);
            }
        }

        /// <summary>
        /// A row of the folio grid in entry mode, with the controls CreateNewFolioItem looks up.
        /// </summary>
        private static DataGridItem EntryRow(string date, string amount, string quantity)
        {
            // CreateNewFolioItem finds each control by ID inside the row, so every ID here must be
            // present or the lookup comes back empty.
            DataGridItem row = new DataGridItem(0, 0, ListItemType.EditItem);
            TableCell cell = new TableCell();
            row.Cells.Add(cell);
            DropDownList ledger = new DropDownList { ID = "drpLedgeraccountname" };
            ledger.Items.Add(new ListItem("Minibar", "9902"));
            DropDownList room = new DropDownList { ID = "drpRoomNumber" };
            room.Items.Add(new ListItem("101", "101"));
            cell.Controls.Add(new TextBox { ID = "txtdateeffective", Text = date });
            cell.Controls.Add(ledger);
            cell.Controls.Add(new TextBox { ID = "txtDisplaycaption", Text = "Minibar" });
            // The status is given as an image URL under the folio image path; the item made from
            // this row ends up with status 2.
            cell.Controls.Add(new ImageButton { ID = "hprStatus", ImageUrl = innConstants.FolioImagesPath + "2.gif" });
            cell.Controls.Add(new DropDownList { ID = "drpDisplayCaption" });
            cell.Controls.Add(room);
            cell.Controls.Add(new DropDownList { ID = "drpFolioProperty" });
            cell.Controls.Add(new TextBox { ID = "txtAmount", Text = amount });
            cell.Controls.Add(new TextBox { ID = "txtQuantity", Text = quantity });
            foreach (string label in new[] { "lblGiftCertificateNo", "lblFrom", "lblTo", "lblNotes" })
            {
                cell.Controls.Add(new Label { ID = label });
            }
            return row;
        }

        [Fact]
        public void AddCharge_FromAWebRowAndFromCodeInDateOrder()
        {
            using (SqlConnection conn = Db.Open())
            {
                FolioClass folio = ReservationFolio(conn);
                // The category call loads the ledger table that CreateNewFolioItem reads when it
                // builds an item from a grid row.
                folio.GetFolioCategories(-1, 901, string.Empty, false, false);

                // Amount 7.50 times quantity 2 gives 15. Dated 2 March, the new item lands at
                // index 3, and the last argument true adds one tax sub-line.
                folio.CreateNewFolioItem(1, EntryRow(Date(3, 2), "7.50", "2"), 1, true);
                FolioItem fromRow = folio.getFolioItem(3);
                Assert.Equal(new object[] { 15.0, 2, 2, "101", 901, 1 }, new object[] { fromRow.amount, fromRow.transactionStatusID, fromRow.DirtyFlag, fromRow.roomNumber, fromRow.propertyID, fromRow.subTransactions.Count });

                // This overload keeps only the date, dropping 09:30, and inserts by date at index
                // 1.
                folio.CreateNewFolioItem(-1, new DateTime(2026, 3, 1, 9, 30, 0), "Room Charge", 9901, "Rack Rate", 101, "101", 9501, 2, 120, "1.gif", 1, true);
                FolioItem fromCode = folio.getFolioItem(1);
                Assert.Equal(new object[] { 120.0, 1, 2, 9501, new DateTime(2026, 3, 1) }, new object[] { fromCode.amount, fromCode.transactionStatusID, fromCode.ledgeraccounttypeid, fromCode.referenceId, fromCode.dateEffective });

                // The overload with the derived-rate argument keeps the full date and time and
                // stores 77 as DerivedRateID; with 7 items before, it lands last at index 7.
                folio.CreateNewFolioItem(-1, new DateTime(2026, 3, 5, 8, 0, 0), "Room Charge", 9901, "Rack Rate", 101, "101", 9501, 2, 120, "1.gif", 1, true, 2, 1, 77);
                Assert.Equal(new object[] { 77, new DateTime(2026, 3, 5, 8, 0, 0) }, new object[] { folio.getFolioItem(7).DerivedRateID, folio.getFolioItem(7).dateEffective });
                folio.AccountID = 9201;
                // Gift certificate number, issuer and recipient are stored on the item, and the
                // folio's AccountID, set just before, is copied onto it.
                folio.CreateNewFolioItem(-1, new DateTime(2026, 3, 6), "Gift Certificate", 9906, "Gift Certificate#42", 101, "101", -1, -1, 25, "2.gif", 1, false, 12, 1, 42, 7, "Guest");
                Assert.Equal(new object[] { 42, 7, "Guest", 9201 }, new object[] { folio.getFolioItem(8).GiftCertificateNo, folio.getFolioItem(8).IssuedBy, folio.getFolioItem(8).IssuedTo, folio.getFolioItem(8).AccountID });
                folio.CreateNewFolioItem(-1, new DateTime(2026, 3, 6), "Room Charge", 9901, "Rack Rate", 101, "101", 9501, 2, 120, "1.gif", 1, true, 2, 1, 0, -1, string.Empty, 78);
                Assert.Equal(new object[] { 78, 1 }, new object[] { folio.getFolioItem(9).DerivedRateID, folio.getFolioItem(9).subTransactions.Count });
                // CreateFolioItem also adds to the folio, taking it from 10 to 12 items, but never
                // builds tax sub-lines even with the taxable flag true.
                FolioItem plain = folio.CreateFolioItem(-1, new DateTime(2026, 3, 7), "Minibar", 9902, "Minibar", 101, "101", -1, -1, 3, "2.gif", 1, true, 1, 1, 0, -1, string.Empty);
                FolioItem derived = folio.CreateFolioItem(-1, new DateTime(2026, 3, 7), "Minibar", 9902, "Minibar", 101, "101", -1, -1, 4, "2.gif", 1, true, 1, 1, 0, -1, string.Empty, 79);
                Assert.Equal(new object[] { 0, 0, 79, 12 }, new object[] { plain.subTransactions.Count, derived.subTransactions.Count, derived.DerivedRateID, folio.FolioItems.Count });
            }
        }

        [Fact]
        public void Summary_GivesTheBalanceOfReservationAccountAndItem()
        {
            using (SqlConnection conn = Db.Open())
            {
                FolioClass account = AccountFolio(conn, (int)Enums.AccountType.TravelAgent);
                // Total balance of the travel agent account's three items for property 901 is 27.
                Assert.Equal(27.0, account.CalculateFolioTotalBalance(901));
                account.StatementFromDate = Date(2, 1);
                account.StatementToDate = Date(2, 28);
                // The summary class depends on the account type: a travel agent gets
                // AccountBalance, a company UnitOwnerAccountBalance, a gift certificate
                // GiftCertificateBalance. The February figures are 40 charges minus 25 payments, a
                // balance of 15.
                SummaryBase statement = account.GetAmountSummary();
                Assert.IsType<AccountBalance>(statement);
                Assert.Equal(new[] { 40.0, -25, 15 }, new[] { statement.TotalCharges, statement.TotalPayments, statement.Balance });
                Assert.IsType<UnitOwnerAccountBalance>(AccountFolio(conn, (int)Enums.AccountType.Company).GetAmountSummary());
                Assert.IsType<GiftCertificateBalance>(AccountFolio(conn, (int)Enums.AccountType.GiftCertificate).GetAmountSummary());

                FolioClass folio = ReservationFolio(conn);
                Assert.IsType<ReservationBalance>(folio.GetAmountSummary());
                folio.SelectedItem(RoomCharge);
                // Summary mode 3 covers the selected 100 charge with its 10 tax, giving 110.
                Assert.Equal(110.0, folio.GetAmountSummary(3).Balance);
                folio.getFolioItem(4).DirtyFlag = innConstants.DIRTY_FLAG_UPDATE;
                // With the 5 item marked as updated, GetAmount for the pending item and 50 returns
                // 55.
                Assert.Equal(55.0, folio.GetAmount(PendingMinibar, 50));
                folio.getFolioItem(0).transactionStatusID = (int)Enums.TransactionStatus.Authorized;
                // Only items in Authorized status count, so the room charge's 100 is the whole
                // authorized amount.
                Assert.Equal(100.0, folio.calculateAuthAmount());
            }
        }

        [Fact]
        public void Load_InAgedReceivablesMarksACharge60OfWhose100ArePaidAsPartlyPaid()
        {
            using (SqlConnection conn = Db.Open())
            {
                // Account 8100001 of data/71-folio-mends.sql, loaded again for a user in aged
                // receivables mode.
                FolioClass account = new FolioClass((int)Enums.AccountType.Company, 8100001, 2, 0, conn, "Account-Master", "Account-Master", 2);
                // Aged receivables mode is read from the user container while items are filled, so
                // it must be set before FillFolioItems.
                account.innUserContainer = new UserContainer { RunningAgedReceivables = (int)Enums.RunningAgedReceivables.Active };
                // Clears the items loaded by the constructor, so FillFolioItems refills the list
                // in aged mode instead of adding to it.
                account.FolioItems = new ArrayList();
                account.FillFolioItems();
                Assert.Equal("Folio_Images/partially-paid.png", account.getFolioItem(0).ItemStatus);
            }
        }

        [Fact]
        public void Save_WritesANewFolioItsItemsAndSubFoliosInTheCallersTransaction()
        {
            using (SqlConnection conn = Db.Open())
            {
                // A new reservation's master folio (status 3), with a taxable charge that an
                // account folio's item was transferred from.
                FolioClass folio = new FolioClass(9301, 1, 3, conn, "Master", "Master Folio", 1, 901, -1);
                // The new charge starts with a temporary item ID that saving replaces.
                folio.CreateNewFolioItem(-1, new DateTime(2026, 3, 6), "Minibar", 9902, "Minibar", 101, "101", -1, -1, 20, "2.gif", 1, true);
                FolioItem charge = folio.getFolioItem(0);
                Guid temporaryID = charge.itemID;
                FolioClass account = AccountFolio(conn, (int)Enums.AccountType.TravelAgent);
                FolioItem transferred = account.CreateFolioItem(-1, new DateTime(2026, 3, 6), "Minibar", 9902, "Minibar", 101, "101", -1, -1, 20, "2.gif", 2, false, 1, 1, 0, -1, string.Empty);
                // Links the account item to the charge's temporary ID; saving must move this link
                // to the stored ID.
                transferred.parentItemID = temporaryID;
                charge.referenceTypeId = innConstants.FOLIO_REF_TYPE_RESERVATION;
                charge.referenceId = account.FolioID;
                FolioClasses accountFolios = new FolioClasses();
                accountFolios.setFolioObject(account.FolioID, account);
                // A new sub-folio in mode 3, keyed 1, so saving the master also inserts it.
                folio.SubFolios.setFolioObject(1, new FolioClass(-1, 1, 9301, 1, 3, conn, false, "Extras", "Extras", 1));

                using (SqlTransaction transaction = conn.BeginTransaction())
                {
                    SqlCommand command = conn.CreateCommand();
                    command.Transaction = transaction;
                    // Every save runs on this one command so the whole set commits or rolls back
                    // together; 7 is passed through as the acting user argument.
                    folio.SaveFolioDetails(9301, 1, accountFolios, command, 7, null, null);
                    // Copies group block 9202's sub-folio 102 items over 6–8 March onto the
                    // reservation; this is the 9.0 line seen on reload.
                    folio.TransferFolioForAdvancedGroups(90, 901, 9202, 102, -1, 9301, new DateTime(2026, 3, 6), new DateTime(2026, 3, 8), 7, false, command);
                    charge.transactionStatusID = 1;
                    charge.DirtyFlag = innConstants.DIRTY_FLAG_UPDATE;
                    // Saves just this item, its status changed to 1, in the same transaction.
                    folio.SetFItemToSave(charge, command);
                    transaction.Commit();
                }

                // After commit the charge has a stored ID, and the transferred item's parent link
                // has moved to it.
                Assert.NotEqual(temporaryID, charge.itemID);
                Assert.Equal(charge.itemID, ((FolioItem)charge.subTransactions[0]).itemID);
                Assert.Equal(charge.itemID, transferred.parentItemID);
                // A fresh folio in load mode shows the saved folio ID, the charge with its tax
                // sub-line of 1.0, the 9 group item, and one Extras sub-folio.
                FolioClass reloaded = new FolioClass(9301, 1, 0, conn, "Master", "Master Folio", 1, 901, -1);
                Assert.Equal(folio.FolioID, reloaded.FolioID);
                Assert.Equal(new object[] { charge.itemID, charge.transactionID, 1, 1.0 }, new object[] { reloaded.getFolioItem(0).itemID, reloaded.getFolioItem(0).transactionID,
                    reloaded.getFolioItem(0).transactionStatusID, ((FolioItem)reloaded.getFolioItem(0).subTransactions[0]).amount });
                Assert.Equal(new[] { 20.0, 9 }, reloaded.FolioItems.Cast<FolioItem>().Select(item => item.amount));
                Assert.Equal("Extras", reloaded.SubFolios.HtFolioObjects.Values.Cast<FolioClass>().Single().FolioName);
            }
        }

        [Fact]
        public void Save_PushesATemplateAccountsNewAndVoidedItemsToItsPickedReservations()
        {
            using (SqlConnection conn = Db.Open())
            {
                // Template account 9220; reservation 9120 was picked up from it over the charge's
                // date, 9121 over other dates.
                Account template = new Account(0, 9220, string.Empty, conn);
                FolioClass folio = template.AccMasterFolio;
                // Marked as a template with copying on, so a save also writes new items into
                // reservations picked up from it.
                folio.AccountType = innConstants.ACCOUNT_ATTRIB_TEMPLATE;
                folio.IsCopyNewFolioItemToPickedReservation = true;
                folio.CreateNewFolioItem(-1, new DateTime(2026, 3, 11), "Minibar", 9902, "Welcome drinks", -1, string.Empty, -1, -1, 20, "2.gif", 2, true);
                FolioItem charge = folio.getFolioItem(0);
                // Saved as a page saves the account, then the picked reservations' copies read.
                Func<FolioItem> saveAndReadCopy = () =>
                {
                    using (SqlTransaction transaction = conn.BeginTransaction())
                    {
                        SqlCommand command = conn.CreateCommand();
                        command.Transaction = transaction;
                        // Saves as a page saves an account: the account's reservation folios are
                        // passed as the third argument and its account folios as the last.
                        folio.SaveFolioDetails(template.AccountID, template.FolioTypeMode, template.ResFolios, command, 7, null, template.AccFolios);
                        transaction.Commit();
                    }
                    // 9121 was picked up over other dates, so a charge dated 11 March must never
                    // reach it.
                    Assert.Empty(new FolioClass(9121, 1, 0, conn, "Master", "Master Folio", 1, 901, -1).FolioItems);
                    return new FolioClass(9120, 1, 0, conn, "Master", "Master Folio", 1, 901, -1).FolioItems.Cast<FolioItem>().Single();
                };

                FolioItem copy = saveAndReadCopy();
                // The copy points back to the template item through TemplateItemID, has its own
                // reservation ID, and has its own tax sub-line.
                Assert.Equal(new object[] { charge.itemID, 20.0, 1.0, 9120, charge.transactionStatusID }, new object[] { copy.TemplateItemID, copy.amount,
                    ((FolioItem)copy.subTransactions.Cast<FolioItem>().Single()).amount, copy.reservationID, copy.transactionStatusID });
                // Voiding on the template and saving again sets the picked copy's status to 3.
                folio.createVoidItemForSelectedRC(charge.itemID, "Voided");
                Assert.Equal(3, saveAndReadCopy().transactionStatusID);
            }
        }

        [Fact]
        public void SubFolios_AreKeptByKeyAndModeAndPackagesRemoved()
        {
            using (SqlConnection conn = Db.Open())
            {
                FolioClass folio = ReservationFolio(conn);
                FolioClasses folios = new FolioClasses();
                folios.setFolioObject(91001, folio);
                // Folios are stored by key and mode; this folio's mode is the reservation mode, so
                // lookup and key checks with that mode find it.
                Assert.Same(folio, folios.getFolioObject(91001, innConstants.FolioModes.ReservationMode.ToString()));
                Assert.True(folios.checkKeyTypeExists(91001, innConstants.FOLIO_MODE_RESERVATION.ToString()));
                // Removes the entry by key alone, whatever its mode.
                folios.removeFolioObjectkeyType(91001);
                Assert.False(folios.checkKeyTypeExists(91001));

                folio.CreateNewFolioItem(-1, new DateTime(2026, 3, 2), "Package", 9902, "Breakfast", 101, "101", -1, -1, 12, "2.gif", 1, false);
                folio.CreateNewFolioItem(-1, new DateTime(2026, 3, 3), "Retail", 9902, "Shop", 101, "101", -1, -1, 8, "2.gif", 1, false);
                // Both added items go, leaving the five loaded amounts in their order.
                folio.RemoveExistingpackages();
                Assert.Equal(new[] { 100.0, 20, 15, -50, 5 }, folio.FolioItems.Cast<FolioItem>().Select(item => item.amount));
            }
        }

        [Fact]
        public void Rule_TaxIsComputedOnATaxableChargeAndNotOnATaxExemptOne()
        {
            using (SqlConnection conn = Db.Open())
            {
                FolioClass folio = ReservationFolio(conn);
                // The first charge is taxable and the second is not, both 64.90 on 9 March.
                folio.CreateNewFolioItem(-1, new DateTime(2026, 3, 9), "Room Charge", 9901, "Rack Rate", 101, "101", 9501, 2, 64.90, "2.gif", 1, true);
                folio.CreateNewFolioItem(-1, new DateTime(2026, 3, 9), "Room Charge", 9901, "Rack Rate", 101, "101", 9501, 2, 64.90, "2.gif", 1, false);

                // Ten percent of 64.90 gives a 6.49 tax line on ledger 9904, flagged as a
                // percentage.
                FolioItem tax = (FolioItem)folio.getFolioItem(5).subTransactions.Cast<FolioItem>().Single();
                Assert.Equal(new object[] { 6.49, 9904, true }, new object[] { tax.amount, tax.ledgeraccountID, tax.isPercent });
                Assert.Empty(folio.getFolioItem(6).subTransactions);
            }
        }

        [Fact]
        public void Rule_VoidItemsAreLeftOutOfTheBalance()
        {
            using (SqlConnection conn = Db.Open())
            {
                FolioClass folio = ReservationFolio(conn);
                // The loaded folio balances to 85. Voiding the 20 item and setting the 10 tax line
                // to status 9 drops both, so 85 − 20 − 10 = 55.
                Assert.Equal(85.0, folio.CalculateFolioTotalBalance(901));
                folio.getFolioItem(1).transactionStatusID = (int)Enums.TransactionStatus.Voided;
                ((FolioItem)folio.getFolioItem(0).subTransactions[0]).transactionStatusID = 9;
                Assert.Equal(55.0, folio.CalculateFolioTotalBalance(901));
            }
        }

        [Fact]
        public void Rule_ADuplicateFolioIsReportedAsAlreadyExisting()
        {
            using (SqlConnection conn = Db.Open())
            {
                // The master folio of reservation 9101 submitted a second time as new.
                FolioClass again = new FolioClass(9101, 1, 3, conn, "Master", "Master Folio", 1, 901, -1);
                using (SqlTransaction transaction = conn.BeginTransaction())
                {
                    SqlCommand command = conn.CreateCommand();
                    command.Transaction = transaction;
                    // Saving throws a plain Exception carrying the FOLIO_ALREADY_EXIST message;
                    // the rollback then leaves the data as it was.
                    Exception error = Assert.Throws<Exception>(() => again.SaveFolioDetails(9101, 1, null, command, 7, null, null));
                    Assert.Equal(innConstants.FOLIO_ALREADY_EXIST, error.Message);
                    transaction.Rollback();
                }
            }
        }

        [Fact]
        public void Rule_ARoomChargeBeforeTheLockDateIsRefusedWithTheLockMessage()
        {
            using (SqlConnection conn = Db.Open())
            {
                // A new folio on property 902, where 9 March is the lock date.
                FolioClass folio = new FolioClass(9302, 1, 3, conn, "Master", "Master Folio", 1, 902, -1);
                Reservation reservation = new Reservation(conn);
                DataSet rates = new DataSet();
                DataTable rateDetails = rates.Tables.Add();
                rateDetails.Columns.Add("rateid", typeof(int));
                rateDetails.Columns.Add("rateInterval", typeof(int));
                rateDetails.Columns.Add("packageID", typeof(int));
                rateDetails.Columns.Add("componentAmount", typeof(double));
                // One rate row: rate 9501, interval 1, no package, no component amount.
                rateDetails.Rows.Add(9501, 1, 0, 0.0);
                ArrayList nights = new ArrayList();
                foreach (int day in new[] { 5, 12 })
                {
                    RoomAssignment night = new RoomAssignment();
                    night.dateEffective = Date(3, day);
                    night.rateID = "9501";
                    night.rateValue = "80";
                    night.rateName = "Rack Rate";
                    night.roomID = "201";
                    night.roomNumber = "201";
                    night.propertyID = "902";
                    night.InvRate = 1;
                    nights.Add(night);
                }

                // Builds a charge for each night; the 5 March night falls before the lock date and
                // is skipped, while 12 March is kept.
                folio.CreateAutoGenerationItems(nights, 9901, 1, rates, true, 0, reservation);

                Assert.Equal(new[] { new DateTime(2026, 3, 12) }, folio.FolioItems.Cast<FolioItem>().Select(item => item.dateEffective));
                // The refusal is not thrown: the reservation's ErrorMsg becomes the lock date, in
                // the global date format, followed by the configured message.
                Assert.Equal(new DateTime(2026, 3, 9).ToString(Global.strDateFormat) + ConfigurationManager.AppSettings["FolioItemsAddMsg"], reservation.ErrorMsg);
            }
        }
    }
}
