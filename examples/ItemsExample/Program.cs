/*
 * Runs one pass against the database named by the dbString app setting, all on a single open
 * connection. It builds a travel-agent item with one ledger account taken from the first row of
 * the property's category table, saves the item inside a transaction and lists the property's
 * items. It then reloads the saved item by its id and deletes it, so every later step depends on
 * the save having set TravelAgentItemID.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using braviRel;

namespace ItemsExample
{
    /// <summary>
    /// Uses the library as a setup page would: saves a travel-agent item with one ledger account
    /// inside a transaction, lists the items of its property, loads the item back and deletes it.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            const int propertyID = 100;
            using (SqlConnection conn = new SqlConnection(ConfigurationManager.AppSettings["dbString"]))
            {
                conn.Open();

                TravelAgentItem item = new TravelAgentItem(conn);
                // Rows[0] below needs at least one row here; an empty table throws
                // IndexOutOfRangeException.
                DataTable ledgerAccounts = item.get_travelAgent_Category(1, propertyID, 1);
                item.PropertyID = propertyID;
                item.TravelAgentItemName = "Agent commission";
                item.TravelAgentItemDisplayName = "Commission";
                item.TravelAgentItemValue = 10;
                item.TravelAgentItemType = 1;
                item.IsPercent = 1;
                item.Active = 1;
                item.AssociatedLedgerAccounts = item.CreateAssignLedgAccTable(new DataTable());
                // The values are added by position, so they must match the column order that
                // CreateAssignLedgAccTable gives the table.
                item.AssociatedLedgerAccounts.Rows.Add(ledgerAccounts.Rows[0]["ledgerAccountID"].ToString(), ledgerAccounts.Rows[0]["ledgerAccountName"].ToString(), "N");

                SqlTransaction tran = conn.BeginTransaction();
                // A command on a connection with a pending local transaction must carry that
                // transaction, or SqlClient refuses to run it.
                item.TravelAgentItemComObj = new SqlCommand { Connection = conn, Transaction = tran };
                item.saveTravelAgentItem(7);
                // After Commit the connection has no transaction, so the reads and the delete
                // below run without one.
                tran.Commit();
                Console.WriteLine("saved: item {0} '{1}'", item.TravelAgentItemID, item.TravelAgentItemName);

                foreach (DataRow row in item.get_TravelAgentItem_list(propertyID, 1, -1).Tables[0].Rows)
                {
                    Console.WriteLine("listed: item {0} '{1}' value {2}", row["travelAgentItemID"], row["travelAgentItemName"], row["travelAgentItemValue"]);
                }

                // Reading Rows[0] of the loaded item relies on the save having stored the ledger
                // account added above.
                TravelAgentItem loaded = new TravelAgentItem(0, item.TravelAgentItemID, propertyID, "Harbour Inn", conn);
                Console.WriteLine("loaded: item {0} '{1}' value {2}, ledger account '{3}'", loaded.TravelAgentItemID, loaded.TravelAgentItemName,
                    loaded.TravelAgentItemValue, loaded.AssociatedLedgerAccounts.Rows[0]["ledgerAccountName"]);

                loaded.deleteTravelAgentItem(loaded.TravelAgentItemID);
                Console.WriteLine("deleted: item {0}; items left on property {1}: {2}", loaded.TravelAgentItemID, propertyID,
                    loaded.get_TravelAgentItem_list(propertyID, -1, -1).Tables[0].Rows.Count);
            }
        }
    }
}
