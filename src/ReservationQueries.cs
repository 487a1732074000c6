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
    public class ReservationQueries : taldeNiaBase
    {
        public ReservationQueries()
        {
        }
        public ReservationQueries(SqlConnection conn)
        {
            this.ConnBraviRel = conn;
        }
        /// <summary>
        /// The client's rate plans (ratePlanID, ratePlanDesc): the one plan asked for, or all of
        /// them for -1.
        /// </summary>
        public static DataSet getRatePlanList(int ratePlanID, int clientID, SqlConnection conn)
        {
            SqlParameter[] paramArray = new SqlParameter[2];
            paramArray[0] = new SqlParameter("@ratePlanID", SqlDbType.Int);
            paramArray[0].Value = ratePlanID;
            paramArray[1] = new SqlParameter("@clientID", SqlDbType.Int);
            paramArray[1].Value = clientID;
            return Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(conn, CommandType.StoredProcedure, "get_rateplan_list", paramArray);
        }
        public static SqlParameter[] getConcurrencyParameters(string adults, string children, string startDate, string endDate, string sourceID, string townID, string clientID, string propertyID, string roomClassID, string roomID, string flag1, string flag2, string isBookByRoom, string reservationID, string blockID, string ratePlanID, string promoCode)
        {
            throw new NotImplementedException("Reservations: availability, credit limit, tax exemption, key encoder, CRS and address look-ups, other reads");
        }
        public static DataTable CreateTable(DataView view)
        {
            return view.ToTable();
        }
        public static DataSet LoadResDetail(int reservationID, SqlConnection conn)
        {
            throw new NotImplementedException("Reservations: load, start, fill from a profile, save, drop nights, group bookings, status");
        }
        public static DataSet LoadAnyResDetail(int reservationID, int status, SqlConnection conn)
        {
            throw new NotImplementedException("Reservations: load, start, fill from a profile, save, drop nights, group bookings, status");
        }
        public int saveReservationDetails(Reservation reservation, SqlCommand cmd)
        {
            throw new NotImplementedException("Reservations: load, start, fill from a profile, save, drop nights, group bookings, status");
        }
        public int getConfirmationNo(int reservationID, SqlCommand cmd = null)
        {
            throw new NotImplementedException("Reservations: availability, credit limit, tax exemption, key encoder, CRS and address look-ups, other reads");
        }
        public DataSet getReservationInformation(int reservationID)
        {
            throw new NotImplementedException("Reservations: availability, credit limit, tax exemption, key encoder, CRS and address look-ups, other reads");
        }
        public DataSet getPropertyDetails(int propertyID)
        {
            throw new NotImplementedException("Reservations: availability, credit limit, tax exemption, key encoder, CRS and address look-ups, other reads");
        }
        public DataSet getRoomDetails(int roomID)
        {
            throw new NotImplementedException("Reservations: load, start, fill from a profile, save, drop nights, group bookings, status");
        }
        public DataTable getRoomsAvailable(string adults, string children, string startDate, string endDate, string propertyID, string roomClassID, string sourceID, string clientID, int assignRoom, string promoCode)
        {
            throw new NotImplementedException("Reservations: load, start, fill from a profile, save, drop nights, group bookings, status");
        }
        public bool checkSyndicateRooms(DateTime dateStart, DateTime dateEnd, int roomID)
        {
            throw new NotImplementedException("Reservations: availability, credit limit, tax exemption, key encoder, CRS and address look-ups, other reads");
        }
        public void changeReservationStatusValue(int reservationID, int statusValue, int userID)
        {
            throw new NotImplementedException("Reservations: load, start, fill from a profile, save, drop nights, group bookings, status");
        }
        public void changeReservationStatusAndCreditLimitValue(int reservationID, int statusValue, int userID, double creditLimit)
        {
            throw new NotImplementedException("Reservations: load, start, fill from a profile, save, drop nights, group bookings, status");
        }
        public void excludeRoomsForReservation(int reservationID, string excludeRoomDates, int mode, int userID, SqlCommand cmd)
        {
            throw new NotImplementedException("Reservations: load, start, fill from a profile, save, drop nights, group bookings, status");
        }
        public void deleteRoomsForThisReservation(int reservationID, SqlCommand cmd)
        {
            throw new NotImplementedException("Reservations: load, start, fill from a profile, save, drop nights, group bookings, status");
        }
        public DataTable GetCommonlyAvailableRoomsForThatDateRange(SqlParameter[] parameters, int reservationID, SqlCommand cmd)
        {
            throw new NotImplementedException("Reservations: availability, credit limit, tax exemption, key encoder, CRS and address look-ups, other reads");
        }
        public DataTable GetAvaliableRoomsForEachDay(SqlParameter[] parameters, int reservationID, SqlCommand cmd = null)
        {
            throw new NotImplementedException("Reservations: availability, credit limit, tax exemption, key encoder, CRS and address look-ups, other reads");
        }
        public void setExemption(int reservationID, int isUpdateFolio, DateTime exemptFrom, DateTime exemptTo, DateTime currentDate, SqlConnection conn)
        {
            throw new NotImplementedException("Reservations: availability, credit limit, tax exemption, key encoder, CRS and address look-ups, other reads");
        }
        public DataSet getFolioItemsForExemption(int reservationID, DateTime exemptFrom, DateTime exemptTo, SqlConnection conn)
        {
            throw new NotImplementedException("Reservations: availability, credit limit, tax exemption, key encoder, CRS and address look-ups, other reads");
        }
        public int getDefaultStatusValue(int sourceID, int propertyID, SqlCommand cmd)
        {
            throw new NotImplementedException("Reservations: load, start, fill from a profile, save, drop nights, group bookings, status");
        }
        public int getDefaultStatusValue(int sourceID, int propertyID, SqlConnection conn)
        {
            throw new NotImplementedException("Reservations: load, start, fill from a profile, save, drop nights, group bookings, status");
        }
        public DataSet getKeyInformation(string toStationNumber, string terminalNumber, int propertyID, SqlConnection conn, int keyLink)
        {
            throw new NotImplementedException("Reservations: availability, credit limit, tax exemption, key encoder, CRS and address look-ups, other reads");
        }
        public void removeKeyInformation(string toStationNumber, string terminalNumber, int propertyID, SqlConnection conn, int keyLink)
        {
            throw new NotImplementedException("Reservations: availability, credit limit, tax exemption, key encoder, CRS and address look-ups, other reads");
        }
        public void postFoliosOnCheckOut(int reservationID, int userID, Guid autoTransferFItemID, int isConfirm)
        {
            throw new NotImplementedException("Reservations: availability, credit limit, tax exemption, key encoder, CRS and address look-ups, other reads");
        }
        public int getInnCenterCrsId(string crsName)
        {
            throw new NotImplementedException("Reservations: availability, credit limit, tax exemption, key encoder, CRS and address look-ups, other reads");
        }
        public int getInnCenterCrsCCTypeId(int crsID, int clientID, string crsCCTypeName)
        {
            throw new NotImplementedException("Reservations: availability, credit limit, tax exemption, key encoder, CRS and address look-ups, other reads");
        }
        public string getinnCenterRatePlanListValueByCrsRatePlanCode(int crsID, string ratePlanCode, int clientID)
        {
            throw new NotImplementedException("Reservations: availability, credit limit, tax exemption, key encoder, CRS and address look-ups, other reads");
        }
        public int getinnCenterRoomClassIdByCrsRoomTypeCode(int crsID, string roomTypeCode, string propertyID)
        {
            throw new NotImplementedException("Reservations: availability, credit limit, tax exemption, key encoder, CRS and address look-ups, other reads");
        }
        public string getCrsRoomTypeCodeByinnCenterRoomClassId(int crsID, string roomClassID, string propertyID)
        {
            throw new NotImplementedException("Reservations: availability, credit limit, tax exemption, key encoder, CRS and address look-ups, other reads");
        }
        public int getinnCenterResStatusIdByCrsResStatusId(int crsID, string crsStatusCode)
        {
            throw new NotImplementedException("Reservations: availability, credit limit, tax exemption, key encoder, CRS and address look-ups, other reads");
        }
        public int getinnCenterSourceIdByCrsSourceId(int crsID, string crsSourceID, int clientID)
        {
            throw new NotImplementedException("Reservations: availability, credit limit, tax exemption, key encoder, CRS and address look-ups, other reads");
        }
        public int GetPropertyIdInfo(int crsID, string crsPropertyID)
        {
            throw new NotImplementedException("Reservations: availability, credit limit, tax exemption, key encoder, CRS and address look-ups, other reads");
        }
        public int GetListIdInfoBasedonCrsChainCode(int crsID, string crsChainCode)
        {
            throw new NotImplementedException("Reservations: availability, credit limit, tax exemption, key encoder, CRS and address look-ups, other reads");
        }
        public int GetListIdInfoBasedonOrigionCode(int crsID, string originCode)
        {
            throw new NotImplementedException("Reservations: availability, credit limit, tax exemption, key encoder, CRS and address look-ups, other reads");
        }
        public DataTable getStateIdAndCountryIdBasedOnState(string state)
        {
            throw new NotImplementedException("Reservations: availability, credit limit, tax exemption, key encoder, CRS and address look-ups, other reads");
        }
        public int getStateIdBasedOnState(string state)
        {
            throw new NotImplementedException("Reservations: availability, credit limit, tax exemption, key encoder, CRS and address look-ups, other reads");
        }
        public int getCountryIdBasedOnState(string state)
        {
            throw new NotImplementedException("Reservations: availability, credit limit, tax exemption, key encoder, CRS and address look-ups, other reads");
        }
        public int getCountryIdInfoBasedonCountry(string country)
        {
            throw new NotImplementedException("Reservations: availability, credit limit, tax exemption, key encoder, CRS and address look-ups, other reads");
        }
        public string getCountryNameBasedonCountryId(string countryID)
        {
            throw new NotImplementedException("Reservations: availability, credit limit, tax exemption, key encoder, CRS and address look-ups, other reads");
        }
        /// <summary>
        /// The nightly amount of a derived rate for the party over fromDate to toDate (departure),
        /// from get_derived_rates: its effective amount over its interval. Empty when the derived
        /// rate is not offered then.
        /// </summary>
        public string GetRevisedDerivedRate(string clientID, string propertyID, int roomClassID, int sourceID, DateTime fromDate, DateTime toDate, int adults, int children, string promoCode, int derivedRateID, SqlConnection conn)
        {
            SqlParameter[] paramsDerivedRates = new SqlParameter[13];
            paramsDerivedRates[0] = new SqlParameter("@adults", adults);
            paramsDerivedRates[1] = new SqlParameter("@persons", adults + children);
            paramsDerivedRates[2] = new SqlParameter("@dateArrived", fromDate);
            paramsDerivedRates[3] = new SqlParameter("@dateDeparted", toDate);
            paramsDerivedRates[4] = new SqlParameter("@sourceID", sourceID);
            paramsDerivedRates[5] = new SqlParameter("@townID", innConstants.DefaultIDMinusOne);
            paramsDerivedRates[6] = new SqlParameter("@clientID", Convert.ToInt32(clientID));
            paramsDerivedRates[7] = new SqlParameter("@propertyID", Convert.ToInt32(propertyID));
            paramsDerivedRates[8] = new SqlParameter("@roomClassID", roomClassID);
            paramsDerivedRates[9] = new SqlParameter("@roomID", innConstants.DefaultIDMinusOne);
            paramsDerivedRates[10] = new SqlParameter("@FolioItemDate", DBNull.Value);
            paramsDerivedRates[11] = new SqlParameter("@ratePlanID", innConstants.DefaultIDMinusOne);
            paramsDerivedRates[12] = new SqlParameter("@ratePromoCode", string.IsNullOrEmpty(promoCode) ? (object)DBNull.Value : promoCode);
            DataSet dsDerivedRates = Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(conn, CommandType.StoredProcedure, "get_derived_rates", paramsDerivedRates);
            DataRow[] rows = dsDerivedRates.Tables[0].Select("derivedrateId = " + derivedRateID);
            if (rows.Length == 0)
            {
                return string.Empty;
            }
            return (Convert.ToDecimal(rows[0]["effectiveAmount"]) / Convert.ToInt32(rows[0]["rateInterval"])).ToString();
        }
    }
}
