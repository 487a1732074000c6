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
        public static DataSet getRatePlanList(int ratePlanID, int clientID, SqlConnection conn)
        {
            throw new NotImplementedException("Folios: room charges generated from a stay's rates, long stays, room moves, cancellation and credit amounts");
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
        public string GetRevisedDerivedRate(string clientID, string propertyID, int roomClassID, int sourceID, DateTime fromDate, DateTime toDate, int adults, int children, string promoCode, int derivedRateID, SqlConnection conn)
        {
            throw new NotImplementedException("Rates: the rate engine, nightly rates for a stay, and extending a stay by a night");
        }
    }
}
