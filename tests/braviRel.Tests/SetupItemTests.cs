/*
 * Saves travel-agent and unit-owner items and reads them back through the list methods and the
 * loading constructors. The tests cover filters, transactions, ledger-account links and deletion.
 * Travel-agent items go through SaveTravelAgentItem, which fills in an item, gives it a command on
 * the connection with an optional transaction, adds one ledger-account row and saves it.
 * Unit-owner items are built inline in the same way. Each test then reads the data back to check
 * what was stored.
 */
using System.Data;
using System.Data.SqlClient;
using Xunit;

namespace braviRel.Tests
{
    /// <summary>
    /// Travel-agent and unit-owner items, saved and read as the setup pages do.
    /// </summary>
    public class SetupItemTests
    {
        private static TravelAgentItem SaveTravelAgentItem(SqlConnection conn, SqlTransaction tran, int propertyID, string name, int active, int type)
        {
            TravelAgentItem item = new TravelAgentItem(conn);
            item.PropertyID = propertyID;
            item.TravelAgentItemName = name;
            item.TravelAgentItemValue = 10;
            item.TravelAgentItemType = type;
            item.Active = active;
            item.IsPercent = 1;
            // The save runs on this command. A null transaction saves at once, while a real one
            // leaves commit or rollback to the caller.
            item.TravelAgentItemComObj = new SqlCommand { Connection = conn, Transaction = tran };
            // Gets an empty table in the shape the save expects for ledger-account links, then
            // adds a single link.
            item.AssociatedLedgerAccounts = item.CreateAssignLedgAccTable(new DataTable());
            item.AssociatedLedgerAccounts.Rows.Add("9001", "Agent Commission", "N");
            // After the save, TravelAgentItemID holds the new item's ID, which the tests read.
            item.saveTravelAgentItem(7);
            return item;
        }

        [Fact]
        public void TravelAgentItemTypes_AreListed()
        {
            using (SqlConnection conn = Db.Open())
            {
                DataTable types = new TravelAgentItem(conn).getTravelAgentTypeList().Tables[0];

                // Types come back with the name in the second column: Extra, then Tax.
                Assert.Equal(new[] { "Extra", "Tax" }, new[] { types.Rows[0][1], types.Rows[1][1] });
            }
        }

        [Fact]
        public void TravelAgentItems_AreListedByPropertyStatusAndType()
        {
            using (SqlConnection conn = Db.Open())
            {
                SaveTravelAgentItem(conn, null, 201, "Active extra", 1, 1);
                SaveTravelAgentItem(conn, null, 201, "Inactive extra", 0, 1);
                SaveTravelAgentItem(conn, null, 201, "Active tax", 1, 2);
                SaveTravelAgentItem(conn, null, 202, "Other property", 1, 1);

                // Filtering on property 201, active 1 and type 1 leaves only the active extra.
                DataTable list = new TravelAgentItem(conn).get_TravelAgentItem_list(201, 1, 1).Tables[0];

                Assert.Single(list.Rows);
                Assert.Equal("Active extra", list.Rows[0]["travelAgentItemName"]);
                // Passing -1 for status and type lifts both filters, so all three items of
                // property 201 are returned but not the one of 202.
                Assert.Equal(3, new TravelAgentItem(conn).get_TravelAgentItem_list(201, -1, -1).Tables[0].Rows.Count);
            }
        }

        [Fact]
        public void TravelAgentItem_SavedInATransaction_LoadsBackWithItsLedgerAccounts()
        {
            int id;
            using (SqlConnection conn = Db.Open())
            {
                SqlTransaction tran = conn.BeginTransaction();
                id = SaveTravelAgentItem(conn, tran, 203, "Commission", 1, 1).TravelAgentItemID;
                // The transaction is committed before the connection closes, and the load below
                // runs on a new connection.
                tran.Commit();
            }
            using (SqlConnection conn = Db.Open())
            {
                TravelAgentItem loaded = new TravelAgentItem(0, id, 203, "Harbour Inn", conn);

                Assert.Equal("Commission", loaded.TravelAgentItemName);
                Assert.Equal(10, loaded.TravelAgentItemValue);
                Assert.Equal(1, loaded.IsPercent);
                // The helper never sets LoginID, yet the loaded item is expected to have one.
                Assert.Equal("frontdesk", loaded.LoginID);
                Assert.Single(loaded.AssociatedLedgerAccounts.Rows);
                Assert.Equal("Agent Commission", loaded.AssociatedLedgerAccounts.Rows[0]["ledgerAccountName"]);
            }
        }

        [Fact]
        public void TravelAgentItem_ResavedAfterLoading_KeepsOneLinkPerLedgerAccount()
        {
            using (SqlConnection conn = Db.Open())
            {
                int id = SaveTravelAgentItem(conn, null, 204, "Commission", 1, 1).TravelAgentItemID;
                TravelAgentItem loaded = new TravelAgentItem(0, id, 204, "Harbour Inn", conn);
                // The loaded item gets a command before saving again, as every save here does.
                loaded.TravelAgentItemComObj = new SqlCommand { Connection = conn };
                loaded.saveTravelAgentItem(7);

                // Saving an existing item again still leaves exactly one link to its ledger
                // account.
                Assert.Single(new TravelAgentItem(0, id, 204, "Harbour Inn", conn).AssociatedLedgerAccounts.Rows);
            }
        }

        [Fact]
        public void TravelAgentItem_SavedInARolledBackTransaction_IsNotThere()
        {
            using (SqlConnection conn = Db.Open())
            {
                SqlTransaction tran = conn.BeginTransaction();
                SaveTravelAgentItem(conn, tran, 205, "Rolled back", 1, 1);
                // Rolls back the save made inside the transaction, so the list below finds nothing
                // for property 205.
                tran.Rollback();

                Assert.Empty(new TravelAgentItem(conn).get_TravelAgentItem_list(205, -1, -1).Tables[0].Rows);
            }
        }

        [Fact]
        public void TravelAgentLedgerAccounts_AreListedForTheItemType()
        {
            using (SqlConnection conn = Db.Open())
            {
                // Only the Agent Tax account is expected for these arguments.
                DataTable categories = new TravelAgentItem(conn).get_travelAgent_Category(1, 100, 2);

                Assert.Single(categories.Rows);
                Assert.Equal("Agent Tax", categories.Rows[0]["ledgerAccountName"]);
            }
        }

        [Fact]
        public void TravelAgentItem_IsDeleted()
        {
            using (SqlConnection conn = Db.Open())
            {
                TravelAgentItem item = SaveTravelAgentItem(conn, null, 206, "To delete", 1, 1);

                // Deletes by ID, and the list check runs on the same connection.
                item.deleteTravelAgentItem(item.TravelAgentItemID);

                Assert.Empty(item.get_TravelAgentItem_list(206, -1, -1).Tables[0].Rows);
            }
        }

        [Fact]
        public void UnitOwnerItem_WithRankAndNetOfExpenses_LoadsBack()
        {
            using (SqlConnection conn = Db.Open())
            {
                UnitOwnerItem item = new UnitOwnerItem(conn);
                item.PropertyID = 207;
                item.UnitOwnerItemName = "Repairs";
                item.UnitOwnerItemValue = 25.5;
                item.Active = 1;
                item.NetOfExpenses = true;
                item.Rank = "3";
                item.IsPercent = 1;
                item.UnitOwnerItemComObj = new SqlCommand { Connection = conn };
                item.AssociatedLedgerAccounts = item.CreateAssignLedgAccTable(new DataTable());
                item.AssociatedLedgerAccounts.Rows.Add("9003", "Owner Repairs", "N");
                item.saveUnitOwnerItem(7);

                // Unit-owner items are loaded with 1 as the first argument, where travel-agent
                // items use 0.
                UnitOwnerItem loaded = new UnitOwnerItem(1, item.UnitOwnerItemID, 207, "Harbour Inn", conn);

                // NetOfExpenses, Rank and IsPercent all come back as they were saved.
                Assert.True(loaded.NetOfExpenses);
                Assert.Equal("3", loaded.Rank);
                Assert.Equal(1, loaded.IsPercent);
                Assert.Equal("Owner Repairs", loaded.AssociatedLedgerAccounts.Rows[0]["ledgerAccountName"]);
                // The list filtered on property 207 and active 1 holds just this item.
                Assert.Single(loaded.get_unitOwnerItem_list(207, 1, -1).Tables[0].Rows);
            }
        }

        [Fact]
        public void UnitOwnerItem_WithNoRank_SavesNoRank()
        {
            using (SqlConnection conn = Db.Open())
            {
                UnitOwnerItem item = new UnitOwnerItem(conn);
                item.PropertyID = 208;
                item.UnitOwnerItemName = "Cleaning";
                // Rank is never set: a new item has none.
                item.UnitOwnerItemComObj = new SqlCommand { Connection = conn };
                // Saved without a ledger-account table, and the save still succeeds.
                item.saveUnitOwnerItem(7);

                // A rank that was never set loads back as an empty string.
                Assert.Equal(string.Empty, new UnitOwnerItem(1, item.UnitOwnerItemID, 208, "Harbour Inn", conn).Rank);
                item.deleteUnitOwnerItem(item.UnitOwnerItemID);
                // After the delete, no item is listed for property 208.
                Assert.Empty(item.get_unitOwnerItem_list(208, -1, -1).Tables[0].Rows);
            }
        }
    }
}
