#region NameSpaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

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
        /// <summary>
        /// Folds two rate plans' nightly rates (ListItems: Value the rate id, Text the amount) into
        /// one list that takes, night by night, the cheaper of the two; the first plan's on a tie.
        /// </summary>
        public ArrayList getBestRates(ArrayList rates1, ArrayList rates2, int adults, int children, SqlConnection conn)
        {
            ArrayList bestRates = new ArrayList(rates1.Count);
            for (int night = 0; night < rates1.Count; night++)
            {
                ListItem rate1 = (ListItem)rates1[night];
                ListItem rate2 = (ListItem)rates2[night];
                bestRates.Add(Convert.ToDouble(rate2.Text) < Convert.ToDouble(rate1.Text) ? rate2 : rate1);
            }
            return bestRates;
        }
        public static double getRoundValue(double value)
        {
            return Math.Round(value, 2, MidpointRounding.AwayFromZero);
        }
        public static object getValueForDataColumn(object value)
        {
            return Convert.IsDBNull(value) || value == null ? (object)0 : value;
        }
        /// <summary>
        /// The property (column 0) and its commission lock date (column 1).
        /// </summary>
        public static DataSet getInitialLockDate(int propertyID, SqlConnection conn)
        {
            SqlParameter[] paramArray = new SqlParameter[1];
            paramArray[0] = new SqlParameter("@propertyID", SqlDbType.Int);
            paramArray[0].Value = propertyID;
            return Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(conn, CommandType.StoredProcedure, "get_initial_lock_date", paramArray);
        }
        /// <summary>
        /// The property (table 0, one row) with its credit-limit policy for reservations.
        /// </summary>
        public static DataSet GetPropertyDetails(int propertyID, SqlConnection conn)
        {
            SqlParameter[] arParms = new SqlParameter[1];
            arParms[0] = new SqlParameter("@propertyID", SqlDbType.Int);
            arParms[0].Value = propertyID;
            return Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(conn, CommandType.StoredProcedure, "get_property_policy", arParms);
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
            throw new NotImplementedException("PBX and POS interfaces: call, video-on-demand, minibar, internet and restaurant postings, room status, replies");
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
        /// <summary>
        /// Turns a card number stored by the vault (GetEncryptCCNumber) back into the number.
        /// </summary>
        public static string GetDecryptCCNumber(string encrypted)
        {
            byte[] data = Convert.FromBase64String(encrypted);
            using (Aes aes = Aes.Create())
            {
                aes.Key = GetCardDataKey();
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }
        /// <summary>
        /// Encrypts a card number for the vault: AES-256 (CBC) with the key in the CCEncryptionKey
        /// setting (base64, 32 bytes) and a new IV each time, returned as base64 of IV + cipher text.
        /// </summary>
        public static string GetEncryptCCNumber(string ccNumber)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = GetCardDataKey();
                aes.GenerateIV();
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    byte[] plain = Encoding.UTF8.GetBytes(ccNumber);
                    byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                    byte[] data = new byte[aes.IV.Length + cipher.Length];
                    Array.Copy(aes.IV, data, aes.IV.Length);
                    Array.Copy(cipher, 0, data, aes.IV.Length, cipher.Length);
                    return Convert.ToBase64String(data);
                }
            }
        }
        private static byte[] GetCardDataKey()
        {
            string key = ConfigurationManager.AppSettings["CCEncryptionKey"];
            if (IsStringEmptyOrNull(key))
            {
                throw new ConfigurationErrorsException("The CCEncryptionKey setting (the card-data key) is missing.");
            }
            return Convert.FromBase64String(key);
        }
        /// <summary>
        /// The message shown for an exception: the given text, or an empty string for none.
        /// </summary>
        public static string getExceptionMessage(string message)
        {
            return message ?? string.Empty;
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
            throw new NotImplementedException("PBX and POS interfaces: call, video-on-demand, minibar, internet and restaurant postings, room status, replies");
        }
        public static int GetInterfaceMappingRoomID(int propertyID, string roomNumber, SqlConnection conn)
        {
            throw new NotImplementedException("PBX and POS interfaces: call, video-on-demand, minibar, internet and restaurant postings, room status, replies");
        }
        public static string GetInterfaceEventMappingValue(int propertyID, int value, int sysReferenceType, int deviceInterface, SqlConnection conn)
        {
            throw new NotImplementedException("PBX and POS interfaces: call, video-on-demand, minibar, internet and restaurant postings, room status, replies");
        }
        public static DataRow GetLedgerAccountDetailByID(int ledgerAccountID, int propertyID, SqlConnection conn)
        {
            throw new NotImplementedException("PBX and POS interfaces: call, video-on-demand, minibar, internet and restaurant postings, room status, replies");
        }
        public static void SendMessageToQueue(string body, string label, SqlConnection conn)
        {
            throw new NotImplementedException("PBX and POS interfaces: call, video-on-demand, minibar, internet and restaurant postings, room status, replies");
        }
        /// <summary>
        /// The payment methods with each repeated row listed once.
        /// </summary>
        public static DataTable setDistinctValueToPayments(DataTable paymentMethods)
        {
            string[] columnNames = new string[paymentMethods.Columns.Count];
            for (int i = 0; i < paymentMethods.Columns.Count; i++)
            {
                columnNames[i] = paymentMethods.Columns[i].ColumnName;
            }
            return paymentMethods.DefaultView.ToTable(true, columnNames);
        }
        public static void InsertItemIntoDropDown(DropDownList list, string text, string value, int index)
        {
            list.Items.Insert(index, new ListItem(text, value));
        }
    }
}
