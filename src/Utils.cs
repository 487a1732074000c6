#region NameSpaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;
using System.Messaging;
using System.Xml;
using Microsoft.ApplicationBlocks.Data;

#endregion NameSpaces

namespace braviRel
{
    /// <summary>
    /// Shared helpers: rounding, strings, card numbers and look-ups used across the business layer.
    /// </summary>
    public class Utils : taldeNiaBase
    {
        public Utils(SqlConnection conn)
        {
            this.ConnBraviRel = conn;
        }
        public ArrayList getBestRates(ArrayList rates1, ArrayList rates2, int adults, int children, SqlConnection conn)
        {
            throw new NotImplementedException("Rates: the rate engine, nightly rates for a stay, and extending a stay by a night");
        }
        public static double getRoundValue(double value)
        {
            return Math.Round(value, 2, MidpointRounding.AwayFromZero);
        }
        public static object getValueForDataColumn(object value)
        {
            return Convert.IsDBNull(value) || value == null ? (object)0 : value;
        }
        public static DataSet getInitialLockDate(int propertyID, SqlConnection conn)
        {
            throw new NotImplementedException("Folios: room charges generated from a stay's rates, long stays, room moves, cancellation and credit amounts");
        }
        public static DataSet GetPropertyDetails(int propertyID, SqlConnection conn)
        {
            throw new NotImplementedException("Reservations: availability, credit limit, tax exemption, key encoder, CRS and address look-ups, other reads");
        }
        public static bool IsEmptyDataSet(DataSet ds)
        {
            return ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0;
        }
        public static bool IsStringEmptyOrNull(string value)
        {
            return value == null || value.Trim().Length == 0;
        }
        public static bool isValidCreditCard(string ccNumber)
        {
            if (IsStringEmptyOrNull(ccNumber))
            {
                return false;
            }
            string digits = ccNumber.Replace(" ", string.Empty).Replace("-", string.Empty);
            if (digits.Length < 13 || digits.Length > 19)
            {
                return false;
            }
            // Luhn check digit: from the right, every second digit is doubled.
            int sum = 0;
            for (int i = 0; i < digits.Length; i++)
            {
                char c = digits[digits.Length - 1 - i];
                if (c < '0' || c > '9')
                {
                    return false;
                }
                int digit = c - '0';
                if (i % 2 == 1)
                {
                    digit = digit * 2;
                    if (digit > 9)
                    {
                        digit = digit - 9;
                    }
                }
                sum = sum + digit;
            }
            return sum % 10 == 0;
        }
        public static bool IsValidXML(string xml, SqlConnection conn)
        {
            try
            {
                XmlDocument document = new XmlDocument();
                document.LoadXml(xml);
                return true;
            }
            catch (XmlException ex)
            {
                Log.error("Not valid XML: " + ex.Message, conn);
                return false;
            }
        }
        public static string GetMonth(string expDate)
        {
            // Expiry dates are written month first: "MM/yy" or "MM/yyyy".
            string[] parts = expDate.Split('/', '-');
            return parts[0].Trim().PadLeft(2, '0');
        }
        public static string GetYear(string expDate)
        {
            // Takes "MM/yy", "MM/yyyy", "yy" or "yyyy" and gives the four-digit year.
            string[] parts = expDate.Split('/', '-');
            string year = parts[parts.Length - 1].Trim();
            return year.Length == 2 ? "20" + year : year;
        }
        public static string GetDecryptCCNumber(string encrypted)
        {
            throw new NotImplementedException("Card tokens: tokenize a card, read it back, update its billing details");
        }
        public static string getExceptionMessage(string message)
        {
            throw new NotImplementedException("Card tokens: tokenize a card, read it back, update its billing details");
        }
        public static string ReplaceAllSpecialChar(string value)
        {
            return value == null ? value : Regex.Replace(value, "[^A-Za-z0-9]", string.Empty);
        }
        public static string ReplaceRepeatedSpecialCharacter(string value)
        {
            // A run of the same special character becomes one, so "555--0100" reads "555-0100".
            return value == null ? value : Regex.Replace(value, "([^A-Za-z0-9])\\1+", "$1");
        }
        public static int GetAccountIDBasedonAccountNO(string accountNO, int propertyID, SqlConnection conn)
        {
            // The account with this account number at the property, or -1.
            SqlParameter[] parm = new SqlParameter[2];
            parm[0] = new SqlParameter("@accountNO", SqlDbType.NVarChar);
            parm[0].Value = accountNO;
            parm[1] = new SqlParameter("@propertyID", SqlDbType.Int);
            parm[1].Value = propertyID;
            return Convert.ToInt32(SqlHelper.ExecuteScalar(conn, CommandType.StoredProcedure, "get_accountIDBasedonAccountNO", parm));
        }
        public static int GetInterfaceMappingRoomID(int propertyID, string roomNumber, SqlConnection conn)
        {
            // The room that the property's interface mapping gives the room number the device sent,
            // or -1.
            SqlParameter[] parm = new SqlParameter[2];
            parm[0] = new SqlParameter("@propertyID", SqlDbType.Int);
            parm[0].Value = propertyID;
            parm[1] = new SqlParameter("@roomNumber", SqlDbType.NVarChar);
            parm[1].Value = roomNumber;
            return Convert.ToInt32(SqlHelper.ExecuteScalar(conn, CommandType.StoredProcedure, "get_interfaceMappingRoomID", parm));
        }
        public static string GetInterfaceEventMappingValue(int propertyID, int value, int sysReferenceType, int deviceInterface, SqlConnection conn)
        {
            // The property's own value for a device's code of this reference type, or "" when
            // the code is not mapped.
            SqlParameter[] parm = new SqlParameter[4];
            parm[0] = new SqlParameter("@propertyID", SqlDbType.Int);
            parm[0].Value = propertyID;
            parm[1] = new SqlParameter("@value", SqlDbType.Int);
            parm[1].Value = value;
            parm[2] = new SqlParameter("@sysReferenceType", SqlDbType.Int);
            parm[2].Value = sysReferenceType;
            parm[3] = new SqlParameter("@deviceInterface", SqlDbType.Int);
            parm[3].Value = deviceInterface;
            object mappedValue = SqlHelper.ExecuteScalar(conn, CommandType.StoredProcedure, "get_interfaceEventMappingValue", parm);
            return mappedValue == null || Convert.IsDBNull(mappedValue) ? string.Empty : mappedValue.ToString();
        }
        public static DataRow GetLedgerAccountDetailByID(int ledgerAccountID, int propertyID, SqlConnection conn)
        {
            // The ledger account's row (ledgerAccountID, ledgerAccountName, ledgerAccountTypeID), or
            // null when the property has no such account.
            SqlParameter[] parm = new SqlParameter[2];
            parm[0] = new SqlParameter("@ledgerAccountID", SqlDbType.Int);
            parm[0].Value = ledgerAccountID;
            parm[1] = new SqlParameter("@propertyID", SqlDbType.Int);
            parm[1].Value = propertyID;
            DataTable ledgerAccount = SqlHelper.ExecuteDataset(conn, CommandType.StoredProcedure, "get_ledgerAccountDetailByID", parm).Tables[0];
            return ledgerAccount.Rows.Count > 0 ? ledgerAccount.Rows[0] : null;
        }
        public static void SendMessageToQueue(string body, string label, SqlConnection conn)
        {
            // The interface service reads its replies from this private queue when its web service
            // could not be reached.
            string queuePath = @".\private$\posresponse";
            try
            {
                MessageQueue queue = MessageQueue.Exists(queuePath) ? new MessageQueue(queuePath) : MessageQueue.Create(queuePath);
                using (queue)
                {
                    queue.Send(body, label);
                }
                Log.error("Message " + label + " placed in queue " + queuePath, conn);
            }
            catch (Exception ex)
            {
                Log.error("Message " + label + " could not be placed in queue " + queuePath + ": " + ex.Message, conn);
                throw;
            }
        }
        public static DataTable setDistinctValueToPayments(DataTable paymentMethods)
        {
            throw new NotImplementedException("Folios: payments, transfers, voids, card authorisations and charge routing");
        }
        public static void InsertItemIntoDropDown(DropDownList list, string text, string value, int index)
        {
            list.Items.Insert(index, new ListItem(text, value));
        }
    }
}
