#region NameSpaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.SessionState;

#endregion NameSpaces

namespace braviRel
{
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
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        public static object getValueForDataColumn(object value)
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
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
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        public static bool IsStringEmptyOrNull(string value)
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        public static bool isValidCreditCard(string ccNumber)
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        public static bool IsValidXML(string xml, SqlConnection conn)
        {
            throw new NotImplementedException("PBX and POS interfaces: call, video-on-demand, minibar, internet and restaurant postings, room status, replies");
        }
        public static string GetMonth(string expDate)
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        public static string GetYear(string expDate)
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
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
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        public static string ReplaceRepeatedSpecialCharacter(string value)
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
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
        public static DataTable setDistinctValueToPayments(DataTable paymentMethods)
        {
            throw new NotImplementedException("Folios: payments, transfers, voids, card authorisations and charge routing");
        }
        public static void InsertItemIntoDropDown(DropDownList list, string text, string value, int index)
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
    }
}
