/*
 * Turns telephone-switch and in-room device events into folio charges and housekeeping
 * room-condition updates for a property. A raw event string is parsed into a hashtable.
 * PostCallChargeEvent or PostCallVideoOnDemand then finds the stay behind a station or room
 * through stored procedures. It picks the reservation's master folio when the folio is not closed
 * and the property's default house account otherwise, resolves a ledger account from property
 * preferences or folio categories, and adds one folio item. The folio is saved between
 * pbxBaseObj.StartInnTran and EndInnTran; any exception calls rollBackInnTrans and is rethrown.
 * All reads share objSqlConnection.
 */
#region Assemblies
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Net.Sockets;
using Microsoft.ApplicationBlocks.Data;


#endregion

namespace braviRel
{
	public class PBXAdapter
	{
        /// <summary>
        /// Supplies the transaction calls (StartInnTran, EndInnTran, rollBackInnTrans) and the
        /// InnCenterCommand that folio saves run on; it is built from the same connection string as
        /// objSqlConnection.
        /// </summary>
        public innCrsBase pbxBaseObj;
        /// <summary>
        /// Shared by every lookup and by the reservation, account, folio and property objects; it
        /// is also handed to a POSAdapter for room lookups.
        /// </summary>
        public SqlConnection objSqlConnection;
        /// <summary>
        /// Kept so PBXReservation lookups can be created against the same database.
        /// </summary>
        private string connDBString = string.Empty;
		/// <summary>
		/// Leaves all three fields unset, so the posting and status methods need an instance made
		/// with the connection-string constructor.
		/// </summary>
		public PBXAdapter()
		{
		}
        public PBXAdapter(string pConnString)
        {
            connDBString = pConnString;
            objSqlConnection = new SqlConnection(connDBString);
            pbxBaseObj = new innCrsBase(connDBString);
        }
        /// <summary>
        /// The keys pszStationNumber, pszPhoneNumber, nAmount, pszTime, pszDuration and pszCallType
        /// must all be in the parsed event, since a missing key makes ToString throw. nAmount goes
        /// through double.Parse, and the charge is dated dateEffective rather than by any date in
        /// the event.
        /// </summary>
        public string CreateFolioItemForPBX(string pPBXEventInfo, string pEvent, string pPropertyID, DateTime dateEffective)
        {
            Hashtable pbxTable = DeviceFactory.LoadHashData(pPBXEventInfo);
            return PostCallChargeEvent(pbxTable["pszStationNumber"].ToString(), pbxTable["pszPhoneNumber"].ToString(), double.Parse(pbxTable["nAmount"].ToString()), dateEffective, pbxTable["pszTime"].ToString(), pbxTable["pszDuration"].ToString(), pbxTable["pszCallType"].ToString(), pPropertyID);
            
        }
        /// <summary>
        /// Reads pszRoomNumber, nChargeAmount, pszTime, pszDuration, pszDescription and
        /// pszStationNumber. A non-empty device room number is first translated through
        /// Utils.GetInterfaceMappingRoomID for the property, and the mapped value goes on as
        /// pRoomID. With no room number, pRoomID stays empty and only the station can locate the
        /// stay.
        /// </summary>
        public string CreateFolioItemForVideoOnDemand(string pPBXEventInfo, string pEvent, string pPropertyID, string sFolioPostingTransactionCode, DateTime dateEffective)
        {
            Hashtable pbxTable = DeviceFactory.LoadHashData(pPBXEventInfo);
            string pRoomToPost = string.Empty;
            if (pbxTable["pszRoomNumber"] != null && pbxTable["pszRoomNumber"].ToString() != string.Empty)
            {
                pRoomToPost = pbxTable["pszRoomNumber"].ToString();
                if (pRoomToPost != null && pRoomToPost != string.Empty)
                {
                    pRoomToPost = (Utils.GetInterfaceMappingRoomID(Convert.ToInt32(pPropertyID), pRoomToPost, objSqlConnection)).ToString();
                }
            }
            return PostCallVideoOnDemand(pRoomToPost, double.Parse(pbxTable["nChargeAmount"].ToString()), pbxTable["pszTime"].ToString(), pbxTable["pszDuration"].ToString(), pbxTable["pszDescription"].ToString(), pPropertyID, pbxTable["pszStationNumber"].ToString(), sFolioPostingTransactionCode, dateEffective);
        }
        
        

        /// <summary>
        /// Posts one call charge and returns checkEventItemProcessed.Success as a string. When the
        /// charge must go to a house account that the property lacks, it returns a plain message
        /// instead. Exceptions come back to the caller after a rollback.
        /// </summary>
        public string PostCallChargeEvent(string pStationID, string pPhoneNo, double pChargeAmount, DateTime pDateofCall, string pTimeofCall, string pDuration, string pCallType, string pPropertyID)
        {            
            string sXMLData = innConstants.checkEventItemProcessed.Fail.ToString();
            try
            {
                // Null when the stored procedure's error flag equals DEFAULTIDONE. The defaults
                // below then stay, iFolioStatusID remains Close and the charge goes to the house
                // account.
                DataSet pbxDetaisSet = getPBXDetailsBasedonStationID(pStationID, pDateofCall, pPropertyID, objSqlConnection);
                string sCallType = CallTypeDescbyCallTypeID(pCallType, objSqlConnection);
                int iReservationID = innConstants.DefaultIDMinusOne;
                int iRoomID = innConstants.DefaultIDMinusOne;
                string sRoomNo = string.Empty;
                int iPropertyID = int.Parse(pPropertyID);
                string sOldFolioDate = innConstants.DefaultIDMinusOneString;

                // Starting at Close makes the house account the fallback whenever no stay is found
                // for the station.
                int iFolioStatusID = (int)innConstants.folioStatus.Close;
                if (pbxDetaisSet != null)
                {
                    // Tables 0, 1, 3 and 6 of the result carry reservation, room, property and
                    // folio status, each read from its first row, so a non-null set must have
                    // those rows.
                    iReservationID = Convert.ToInt32(pbxDetaisSet.Tables[0].Rows[0]["reservationID"].ToString());
                    iRoomID = Convert.ToInt32(pbxDetaisSet.Tables[1].Rows[0]["roomID"].ToString());
                    sRoomNo = pbxDetaisSet.Tables[1].Rows[0]["roomNumber"].ToString();
                    iPropertyID = Convert.ToInt32(pbxDetaisSet.Tables[3].Rows[0]["propertyID"].ToString());
                    iFolioStatusID = Convert.ToInt32(pbxDetaisSet.Tables[6].Rows[0]["foliostatusID"].ToString());
                }
                FolioClass objMasterFolio;
                Reservation objReservation = null;
                Account objAccount = null;
                // Any status other than Close posts to the reservation's master folio; a closed
                // folio, or no stay found, posts to the default house account.
                if (iFolioStatusID != (int)innConstants.folioStatus.Close)
                {
                    objReservation = new Reservation(1, iReservationID, innConstants.DefaultIDMinusOne,innConstants.DefaultIDMinusOne, false, false, false, false, objSqlConnection);
                    objMasterFolio = objReservation.ResMasterFolio;
                }
                else
                {
                    int iAccountID = (int)this.getDefaultHouseAccountIDBasedonPropertyID(innConstants.DefaultIDMinusOne, iPropertyID, objSqlConnection);
                    // A result equal to DefaultIDMinusOne ends the posting with the message below:
                    // nothing is saved and no exception is raised.
                    if (iAccountID == innConstants.DefaultIDMinusOne)
                    {
                        return "There is no default HouseAccount for this Property";
                    }
                    PBXReservation pbxRes = new PBXReservation(connDBString);
                    // Room ID and number are looked up by station so the house-account item still
                    // names the room; with no row they keep their earlier values.
                    DataTable stationsTable = pbxRes.getRoomIDAndRoomNobasedOnStationID(pStationID, pPropertyID);
                    if (stationsTable != null && stationsTable.Rows.Count > 0)
                    {
                        iRoomID = Convert.ToInt32(stationsTable.Rows[0]["roomID"].ToString());
                        sRoomNo = stationsTable.Rows[0]["roomNumber"].ToString();
                    }
                    objAccount = new Account(1, iAccountID, "Accounts", objSqlConnection, Convert.ToString(innConstants.AccountTypes.HouseAccount));
                    objMasterFolio = objAccount.accMasterFolio;

                }
                // iPropertyID is the station lookup's property, or pPropertyID when nothing was
                // found; it is set on the folio and used for the preferences below.
                objMasterFolio.PropertyID = iPropertyID;
                property objProp = new property(objSqlConnection, iPropertyID);
                objProp.fillPropertyPreferences();
                DataRow objLedgerAccountName = null;
                int iLedgerAccountID = innConstants.DefaultIDMinusOne;
                string sLedgerAccountName = string.Empty;

                // A CallAccountingPostsTo preference other than DefaultIDMinusOne names the ledger
                // account directly. Its name comes from Utils.GetLedgerAccountDetailByID and stays
                // empty if no row comes back.
                if (objProp.CallAccountingPostsTo != innConstants.DefaultIDMinusOne)
                {
                    objLedgerAccountName = Utils.GetLedgerAccountDetailByID(objProp.CallAccountingPostsTo, iPropertyID, objSqlConnection);
                    iLedgerAccountID = objProp.CallAccountingPostsTo;
                    if (objLedgerAccountName != null)
                    {
                        sLedgerAccountName = objLedgerAccountName["ledgerAccountName"].ToString();
                    }
                }
                else
                {
                    // Otherwise the Room Charge folio categories are filtered by ledger account
                    // name innConstants.pbxLedgerAccName and the first match is used; an empty
                    // match throws, which rolls back and rethrows.
                    DataRow[] aryFolioCategories = objMasterFolio.GetFolioCategories(innConstants.DefaultIDMinusOne, iPropertyID, "Room Charge", false, false).Select("ledgerAccountName='" + innConstants.pbxLedgerAccName + "'");
                    iLedgerAccountID = (int.Parse(aryFolioCategories[0]["ledgerAccountID"].ToString()));
                    sLedgerAccountName = (aryFolioCategories[0]["ledgerAccountName"].ToString());
                }
                string sFolioCaption = postCallChargeFolioItemCaption(sCallType, pPhoneNo, pDuration, sRoomNo);
                // The item is added to the master folio before the transaction starts;
                // SaveFolioDetails below writes the folio inside the transaction.
                objMasterFolio.CreateNewFolioItem(innConstants.DefaultIDMinusOne, pDateofCall, sLedgerAccountName,
                             iLedgerAccountID, sFolioCaption, iRoomID, sRoomNo, -1, -1, pChargeAmount, "1.gif",
                             innConstants.DEFAULTIDONE, true, innConstants.DefaultIDMinusOne, innConstants.DEFAULTIDONE);
                pbxBaseObj.StartInnTran();
                // Repeats the earlier iFolioStatusID test, so the save uses whichever of
                // objReservation or objAccount was built.
                if (iFolioStatusID != (int)innConstants.folioStatus.Close)
                {
                    // sOldFolioDate is parsed from DefaultIDMinusOneString to fill the integer
                    // old-folio-date argument.
                    objMasterFolio.SaveFolioDetails(iReservationID, (int)innConstants.AccountType.Reservation, objReservation.AccntFolios, pbxBaseObj.InnCenterCommand, int.Parse(sOldFolioDate),null,null);
                }
                else
                {
                    // House-account saves pass the account's ID and folio type mode together with
                    // both its ResFolios and AccFolios collections.
                    objMasterFolio.SaveFolioDetails(objAccount.AccountID, objAccount.FolioTypeMode, objAccount.ResFolios, pbxBaseObj.InnCenterCommand, int.Parse(sOldFolioDate), null, objAccount.AccFolios);
                }
                pbxBaseObj.EndInnTran();
                sXMLData = innConstants.checkEventItemProcessed.Success.ToString();
            }
            catch (Exception e)
            {
                // Any exception in the block rolls back through pbxBaseObj and is rethrown, so the
                // method never returns Fail; callers see the exception instead.
                pbxBaseObj.rollBackInnTrans();
                throw (e);
            }
            return sXMLData;
        }
        /// <summary>
        /// Posts a device charge such as video on demand, working like PostCallChargeEvent with
        /// three differences. The stay can be found by room when no station is given, the ledger
        /// account depends on sFolioPostingTransactionCode, and the item is dated dateEffective.
        /// </summary>
        public string PostCallVideoOnDemand(string pRoomID, double pChargeAmount, string pTimeofCall, string pDuration, string pDescription, string pPropertyID, string pStationID, string sFolioPostingTransactionCode, DateTime dateEffective)
        {
            string sXMLData = innConstants.checkEventItemProcessed.Fail.ToString();
            {
                try
                {
                    DataSet pbxDetaisSet = null;
                    int iReservationID = innConstants.DefaultIDMinusOne;
                    int iRoomID = innConstants.DefaultIDMinusOne;
                    string sRoomNo = string.Empty;
                    int iPropertyID = int.Parse(pPropertyID);
                    string sOldFolioDate = innConstants.DefaultIDMinusOneString;
                    int iFolioStatusID = (int)innConstants.folioStatus.Close;

                    // A station ID takes precedence over the room. The station lookup uses the
                    // posting's dateEffective.
                    if (pStationID != string.Empty)
                    {
                        pbxDetaisSet = getPBXDetailsBasedonStationID(pStationID, dateEffective, pPropertyID, objSqlConnection);
                        if (pbxDetaisSet != null)
                        {
                            iReservationID = Convert.ToInt32(pbxDetaisSet.Tables[0].Rows[0]["reservationID"].ToString());
                            iRoomID = Convert.ToInt32(pbxDetaisSet.Tables[1].Rows[0]["roomID"].ToString());
                            sRoomNo = pbxDetaisSet.Tables[1].Rows[0]["roomNumber"].ToString();
                            iPropertyID = Convert.ToInt32(pbxDetaisSet.Tables[3].Rows[0]["propertyID"].ToString());
                            iFolioStatusID = Convert.ToInt32(pbxDetaisSet.Tables[6].Rows[0]["foliostatusID"].ToString());
                        }
                    }
                    else if (pRoomID != string.Empty)
                    {
                        // The POSAdapter gets the shared connection, so its room lookup runs on
                        // it; client ID DefaultIDMinusOne is passed as a string.
                        POSAdapter posAdapter = new POSAdapter();
                        posAdapter.objSqlConnection = objSqlConnection;
                        int iClientID = innConstants.DefaultIDMinusOne;
                        DataSet roomResSet = posAdapter.getReservationDetailsBasedonRoomNumber(pRoomID, iClientID.ToString(), pPropertyID.ToString());
                        // Every value comes from the first row of table 0. With no row, the
                        // defaults keep iFolioStatusID at Close and the house account is used.
                        if (roomResSet != null && roomResSet.Tables[0].Rows.Count > 0)
                        {
                            iRoomID = Convert.ToInt32(roomResSet.Tables[0].Rows[0]["roomID"].ToString());
                            sRoomNo = roomResSet.Tables[0].Rows[0]["roomNumber"].ToString();
                            iPropertyID = Convert.ToInt32(pPropertyID);
                            iReservationID = Convert.ToInt32(roomResSet.Tables[0].Rows[0]["reservationID"].ToString());
                            iFolioStatusID = Convert.ToInt32(roomResSet.Tables[0].Rows[0]["foliostatusID"].ToString());
                        }
                    }
                    FolioClass objMasterFolio;
                    Reservation objReservation = null;
                    Account objAccount = null;
                    if (iFolioStatusID != (int)innConstants.folioStatus.Close)
                    {
                        objReservation = new Reservation(1, iReservationID, innConstants.DefaultIDMinusOne, innConstants.DefaultIDMinusOne, false, false, false, false, objSqlConnection);
                        objMasterFolio = objReservation.ResMasterFolio;
                    }
                    else
                    {
                        int iAccountID = (int)this.getDefaultHouseAccountIDBasedonPropertyID(innConstants.DefaultIDMinusOne, iPropertyID, objSqlConnection);
                        if (iAccountID == innConstants.DefaultIDMinusOne)
                        {
                            return "There is no default HouseAccount for this Property";
                        }
                        PBXReservation pbxRes = new PBXReservation(connDBString);
                        // When the stay came from the room lookup, pStationID may be empty here;
                        // room ID and number change only if this lookup returns a row.
                        DataTable stationsTable = pbxRes.getRoomIDAndRoomNobasedOnStationID(pStationID, pPropertyID);
                        if (stationsTable != null && stationsTable.Rows.Count > 0)
                        {
                            iRoomID = Convert.ToInt32(stationsTable.Rows[0]["roomID"].ToString());
                            sRoomNo = stationsTable.Rows[0]["roomNumber"].ToString();
                        }
                        objAccount = new Account(1, iAccountID, "Accounts", objSqlConnection, Convert.ToString(innConstants.AccountTypes.HouseAccount));
                        objMasterFolio = objAccount.accMasterFolio;
                    }
                    objMasterFolio.PropertyID = iPropertyID;
                    property objProp = new property(objSqlConnection, iPropertyID);
                    objProp.fillPropertyPreferences();
                    DataRow objLedgerAccountName = null;
                    int iLedgerAccountID = innConstants.DefaultIDMinusOne;
                    string sLedgerAccountName = string.Empty;
                    // The transaction code chooses the ledger account: the POS payment code uses
                    // VideoOnDemandPostsTo, the minibar code MiniBarPostTo, the internet code
                    // InternetChargesPostsTo, and any other code the Room Charge category named
                    // VideoOnDemandAccName. In the first three branches, a preference equal to
                    // DefaultIDMinusOne leaves the ledger ID at DefaultIDMinusOne and the name
                    // empty.
                    if (sFolioPostingTransactionCode == ((int)innConstants.posPaymentTransactionCode).ToString()) // VideoOnDemand Posts To with payment
                    {
                        if (objProp.VideoOnDemandPostsTo != innConstants.DefaultIDMinusOne)
                        {
                            objLedgerAccountName = Utils.GetLedgerAccountDetailByID(objProp.VideoOnDemandPostsTo, iPropertyID, objSqlConnection);
                            iLedgerAccountID = objProp.VideoOnDemandPostsTo;
                            if (objLedgerAccountName != null)
                            {
                                sLedgerAccountName = objLedgerAccountName["ledgerAccountName"].ToString();
                            }
                        }
                    }
                    else if (sFolioPostingTransactionCode == ((int)innConstants.minibarPaymentTransactionCode).ToString()) // minibar payment
                    {
                        if (objProp.MiniBarPostTo != innConstants.DefaultIDMinusOne)
                        {
                            objLedgerAccountName = Utils.GetLedgerAccountDetailByID(objProp.MiniBarPostTo, iPropertyID, objSqlConnection);
                            iLedgerAccountID = objProp.MiniBarPostTo;
                            if (objLedgerAccountName != null)
                            {
                                sLedgerAccountName = objLedgerAccountName["ledgerAccountName"].ToString();
                            }
                        }
                    }
                    else if (sFolioPostingTransactionCode == ((int)innConstants.internetPaymentTransactionCode).ToString()) // internet payment
                    {
                        if (objProp.InternetChargesPostsTo != innConstants.DefaultIDMinusOne)
                        {
                            objLedgerAccountName = Utils.GetLedgerAccountDetailByID(objProp.InternetChargesPostsTo, iPropertyID, objSqlConnection);
                            iLedgerAccountID = objProp.InternetChargesPostsTo;
                            if (objLedgerAccountName != null)
                            {
                                sLedgerAccountName = objLedgerAccountName["ledgerAccountName"].ToString();
                            }
                        }
                    }
                    else
                    {
                        // The first matching category is used; an empty match throws, which rolls
                        // back and rethrows.
                        DataRow[] aryFolioCategories = objMasterFolio.GetFolioCategories(innConstants.DefaultIDMinusOne, iPropertyID, "Room Charge", false, false).Select("ledgerAccountName='" + innConstants.VideoOnDemandAccName + "'");
                        iLedgerAccountID = Convert.ToInt32(aryFolioCategories[0]["ledgerAccountID"].ToString());
                        sLedgerAccountName = aryFolioCategories[0]["ledgerAccountName"].ToString();
                    }

                    // The caption comes from the description and duration, e.g. "Movie" and "90"
                    // give "Movie - 90".
                    string sFolioCaption = GetVODDescription(pDescription, pDuration);
                    objMasterFolio.CreateNewFolioItem(innConstants.DefaultIDMinusOne, dateEffective, sLedgerAccountName,
                                 iLedgerAccountID, sFolioCaption, iRoomID, sRoomNo, -1, -1, pChargeAmount, "1.gif",
                                 innConstants.DEFAULTIDONE, true, innConstants.DefaultIDMinusOne, innConstants.DEFAULTIDONE);

                    pbxBaseObj.StartInnTran();
                    if (iFolioStatusID != (int)innConstants.folioStatus.Close)
                    {
                        objMasterFolio.SaveFolioDetails(iReservationID, (int)innConstants.AccountType.Reservation, objReservation.AccntFolios, pbxBaseObj.InnCenterCommand, int.Parse(sOldFolioDate), null, null);
                    }
                    else
                    {
                        objMasterFolio.SaveFolioDetails(objAccount.AccountID, objAccount.FolioTypeMode, objAccount.ResFolios, pbxBaseObj.InnCenterCommand, int.Parse(sOldFolioDate), null, objAccount.AccFolios);
                    }
                    pbxBaseObj.EndInnTran();
                    sXMLData = innConstants.checkEventItemProcessed.Success.ToString();
                }
                catch (Exception e)
                {
                    pbxBaseObj.rollBackInnTrans();
                    throw (e);
                }
            }
            return sXMLData;
        }
        private DataSet getPBXDetailsBasedonStationID(string pStationID, DateTime pDateEffective, string pPropertyID, SqlConnection pConnBraviRel)
        {
            SqlParameter[] parm = new System.Data.SqlClient.SqlParameter[4];
            parm[0] = new System.Data.SqlClient.SqlParameter("@StationID", System.Data.SqlDbType.NVarChar);
            parm[0].Value = pStationID ;

            parm[1] = new System.Data.SqlClient.SqlParameter("@DateEffective", System.Data.SqlDbType.DateTime);
            parm[1].Value = pDateEffective;

            parm[2] = new System.Data.SqlClient.SqlParameter("@pbxPropertyID", System.Data.SqlDbType.NVarChar);
            parm[2].Value = pPropertyID ;

            parm[3] = new System.Data.SqlClient.SqlParameter("@errFlag", System.Data.SqlDbType.Int);
            parm[3].Direction = System.Data.ParameterDirection.Output;

            DataSet pbxDetails = SqlHelper.ExecuteDataset(pConnBraviRel, CommandType.StoredProcedure, "get_pbxDetailsBasedonStationID", parm);
            if (parm[3].Value.ToString() == innConstants.DEFAULTIDONE.ToString())
                pbxDetails = null;
            return pbxDetails;
        }
        /// <summary>
        /// Returns the scalar from get_HouseAccountIDBasedonPropertyID through Convert.ToInt32, so
        /// a null scalar becomes 0. Both callers pass DefaultIDMinusOne as the client ID and
        /// compare the result with DefaultIDMinusOne.
        /// </summary>
        public int getDefaultHouseAccountIDBasedonPropertyID(int pClientID,int pPropertyID, SqlConnection pSqlConnection)
        {
            SqlParameter[] parm = new System.Data.SqlClient.SqlParameter[2];
            parm[0] = new System.Data.SqlClient.SqlParameter("@ClientID", System.Data.SqlDbType.Int);
            parm[0].Value = pClientID;

            parm[1] = new System.Data.SqlClient.SqlParameter("@PropertyID", System.Data.SqlDbType.Int);
            parm[1].Value = pPropertyID;
            return (Convert.ToInt32((SqlHelper.ExecuteScalar(pSqlConnection, CommandType.StoredProcedure, "get_HouseAccountIDBasedonPropertyID", parm))));
        }

        /// <summary>
        /// Joins the non-empty parts with " - " in the order call type, number, duration, room. For
        /// example, "Local", "123", "5:00", "101" gives "Local - 123 - 5:00 - 101", and all four
        /// empty gives "".
        /// </summary>
        private string postCallChargeFolioItemCaption(string pCallType, string pphoneNo, string pDuration, string pRoomNo)
        {
            string sFolioCaption = string.Empty;            
            if (pCallType != string.Empty)
            {
                sFolioCaption = pCallType + " - ";
            }
            if (pphoneNo != string.Empty)
            {
                sFolioCaption = sFolioCaption + pphoneNo + " - ";
            }
            if (pDuration != string.Empty)
            {
                sFolioCaption = sFolioCaption + pDuration + " - ";
            }
            if (pRoomNo != string.Empty)
            {
                sFolioCaption = sFolioCaption + pRoomNo;
            }
            // A trailing separator is left when the room is empty: "Local - 123 - " is cut at its
            // last dash and trimmed to "Local - 123". Because the cut is at the last dash, dashes
            // inside the phone number are kept.
            if (sFolioCaption.EndsWith("- "))
            {
                sFolioCaption = sFolioCaption.Substring(0, sFolioCaption.LastIndexOf("-")).Trim();
            }
            return sFolioCaption;
        }
        /// <summary>
        /// Looks up the description for the raw call type value from the event; the scalar's
        /// ToString becomes the first part of the call caption.
        /// </summary>
        public string CallTypeDescbyCallTypeID(string pCallTypeValue, SqlConnection pSqlConnection)
        {
            SqlParameter[] parm = new System.Data.SqlClient.SqlParameter[1];
            parm[0] = new System.Data.SqlClient.SqlParameter("@callTypeValue", SqlDbType.NVarChar);
            parm[0].Value = pCallTypeValue;
            return ((SqlHelper.ExecuteScalar(pSqlConnection, CommandType.StoredProcedure, "get_CallTypeDescBasedonCallTypeID", parm))).ToString();
        }
        /// <summary>
        /// Returns the description alone when duration is empty, otherwise description, " - " and
        /// duration.
        /// </summary>
        private string GetVODDescription(string description, string duration)
        {
            string city = string.Empty;
            if (duration != string.Empty)
            {
                city = description + " - " + duration;
            }
            else
            {
                city = description;
            }
            return city;
        }
        /// <summary>
        /// Turns a device room status into a housekeeping room condition. The station gives the
        /// room, and the status is mapped for the RoomCondition reference type and the comtrol
        /// device interface. save_housekeeping_roomCondition_trans then stores the mapped condition
        /// for dateEffective.
        /// </summary>
        public string UpdateMaidCodeStatus(string stationID, string roomStatus, string propertyID, DateTime dateEffective)
        {
            PBXReservation pbxRes = new PBXReservation(connDBString);
            try
            {
                DataTable stationsTable = pbxRes.getRoomIDAndRoomNobasedOnStationID(stationID, propertyID);
                // No room for the station, or an empty mapping, saves nothing, and the method
                // still returns Success.
                if (stationsTable.Rows.Count > 0)
                {
                    string roomId = stationsTable.Rows[0]["RoomID"].ToString();
                    // propertyID and roomStatus must parse as integers, or Convert.ToInt32 throws
                    // before anything is saved.
                    string mappedValue = Utils.GetInterfaceEventMappingValue(Convert.ToInt32(propertyID), Convert.ToInt32(roomStatus), Convert.ToInt32(innConstants.SysReferenceType.RoomCondition), Convert.ToInt32(innConstants.deviceInterfaces.comtrolDevice), objSqlConnection);
                    if (mappedValue != string.Empty)
                    {
                        SqlParameter[] sqlParam = new SqlParameter[4];
                        sqlParam[0] = new SqlParameter("@dateEffective", SqlDbType.DateTime);
                        sqlParam[0].Value = dateEffective;
                        sqlParam[1] = new SqlParameter("@roomID", SqlDbType.Int);
                        sqlParam[1].Value = roomId;
                        sqlParam[2] = new SqlParameter("@roomConditionID", SqlDbType.Int);
                        sqlParam[2].Value = mappedValue;
                        sqlParam[3] = new SqlParameter("@userUpdate", SqlDbType.Int);
                        // The change is recorded with user ID 1.
                        sqlParam[3].Value = 1;
                        // Runs directly on objSqlConnection, outside the pbxBaseObj transaction
                        // used by the folio postings.
                        object obj = SqlHelper.ExecuteNonQuery(objSqlConnection, CommandType.StoredProcedure, "dbo.save_housekeeping_roomCondition_trans", sqlParam);
                    }
                }
            }
            catch (Exception e)
            {
                throw (e);
            }

            return innConstants.checkEventItemProcessed.Success.ToString();
        }
	}
}
