/*
 * Turns POS charge events relayed by the PBX into folio postings, and answers each finished POS
 * transaction with an Accepted or Denied message. PosRelatedEvents parses the event text into a
 * key/value table. It maps the room number and puts mapped terminal and meal-period labels in
 * front of the charge description. It then stores either a request header or a request line
 * through stored procedures, keyed by transaction ID and sequence number. When the event carries
 * the ending sequence number, the stored header and lines for that transaction are read back, and
 * createFolioItemForPos posts them to a reservation folio, an account folio or the property's
 * house account inside the base object's transaction. The response XML is then built and handed to
 * ProcessResponse, and every database call shares the one SqlConnection made by the string
 * constructor.
 */
#region USING DIRECTIVES
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web.Configuration;
using Microsoft.ApplicationBlocks.Data;
using System.Messaging;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;
#endregion

namespace braviRel
{
    /// <summary>
    /// POSAdapter This class processes POS posting events and posts them to folios.
    /// </summary>
    public class POSAdapter
    {
        #region CLASS MEMBERS
        /// <summary>
        /// Connection string given to the string constructor; here it is only used to build the
        /// shared connection and the base object.
        /// </summary>
        private String connDBString = String.Empty;
        /// <summary>
        /// Built from the same connection string. createFolioItemForPos starts, ends and rolls back
        /// the folio save through it, and passes its InnCenterCommand to SaveFolioDetails.
        /// </summary>
        public innCrsBase posBaseObj;
        /// <summary>
        /// One connection shared by every SqlHelper call, lookup and log write in this class. It is
        /// also handed to the property, reservation, account, folio and DeviceFactory objects.
        /// </summary>
        public SqlConnection objSqlConnection;
        /// <summary>
        /// Settings of the property in the current event. PosRelatedEvents replaces it at the start
        /// of every call, so it always reflects the last property processed.
        /// </summary>
        public property objProp;
        #endregion CLASS MEMBERS

        #region CONSTRUCTORS
        /// <summary>
        /// Leaves the connection, base object and property unset. createFolioItemForPos calls
        /// posBaseObj, so only an instance from the string constructor can post to a folio.
        /// </summary>
        public POSAdapter()
        {
        }
        /// <summary>
        /// The connection object is created but not opened here; SqlHelper and the other objects
        /// receive it as it is.
        /// </summary>
        public POSAdapter(String pConnString)
        {
            connDBString = pConnString;
            objSqlConnection = new SqlConnection(connDBString);
            posBaseObj = new innCrsBase(connDBString);
        }
        #endregion CONSTRUCTORS

        #region METHODS
        /// <summary>
        /// Handles one POS event and returns the name of a checkEventItemProcessed value: Success,
        /// NoData or Fail. A header event gives Success once its row is inserted, and a line event
        /// gives NoData when all of its amounts are zero. When the sequence number equals
        /// POSEndingSequenceNo, that earlier result is dropped, the posting outcome decides the
        /// value and a response is sent. Any exception is logged with its stack trace and rethrown,
        /// so a call that throws sends no response.
        /// </summary>
        public string PosRelatedEvents(String pPOSEventInfo, String pEvent, String pPropertyID, String pClientCode, String sFolioPostingTransactionCode, DateTime dateEffective)
        {
            String Value = innConstants.checkEventItemProcessed.Fail.ToString();

            // Progress messages are written through Log.error on the shared connection, here and
            // below, whether or not anything failed.
            Log.error("PosRelatedEvents() - Started - pPropertyID=" + pPropertyID, objSqlConnection);

            // The property is reloaded on every call, and later steps read its posting settings
            // and PBX address, so its preferences are loaded here as the PBX adapter does.
            objProp = new property(objSqlConnection, Convert.ToInt32(pPropertyID));
            // This runs before the try, so a failure while loading the property propagates without
            // the catch's log entry.
            objProp.fillPropertyPreferences();

            try
            {
                // The event text becomes key/value pairs named after the PBX fields, such as
                // pszRoomNumber or nTransID. Later steps call ToString on many of these values, so
                // a key that is missing but still read makes that step throw a
                // NullReferenceException.
                Hashtable sDataElements = DeviceFactory.LoadHashData(pPOSEventInfo);

                String roomNumber = String.Empty;

                // When present, the room number is replaced by the interface mapping's room ID for
                // this property. An absent or empty pszRoomNumber leaves roomNumber empty, and the
                // header row is stored with an empty room.
                if (sDataElements["pszRoomNumber"] != null && sDataElements["pszRoomNumber"].ToString() != String.Empty)
                {
                    roomNumber = sDataElements["pszRoomNumber"].ToString();

                    if (roomNumber != null && roomNumber != String.Empty)
                        roomNumber = Utils.GetInterfaceMappingRoomID(Convert.ToInt32(pPropertyID), roomNumber, this.objSqlConnection).ToString();
                }

                // A missing or blank terminal defaults to "0". This gives Convert.ToInt32 below a
                // number, and the stored rows get "0" instead of a blank.
                if (sDataElements["pszTerminalNumber"] == null || sDataElements["pszTerminalNumber"].ToString() == String.Empty)
                    sDataElements["pszTerminalNumber"] = "0";

                // Label mapped to this terminal number for the comtrol device interface; an empty
                // string means there is no mapping.
                String mappedVal = Utils.GetInterfaceEventMappingValue(Convert.ToInt32(pPropertyID), Convert.ToInt32(sDataElements["pszTerminalNumber"]), Convert.ToInt32(innConstants.SysReferenceType.TerminalNumber), Convert.ToInt32(innConstants.deviceInterfaces.comtrolDevice), this.objSqlConnection);

                // Combines the two labels. For example, terminal mapped to "Bar" with meal period
                // mapped to "Dinner" gives "Bar-Dinner". With no terminal mapping it is just
                // "Dinner", and with no meal mapping it stays "Bar".
                if (sDataElements["pszMealTimePeriod"] != null && sDataElements["pszMealTimePeriod"].ToString() != String.Empty)
                {
                    String mealPeriod = Utils.GetInterfaceEventMappingValue(Convert.ToInt32(pPropertyID), Convert.ToInt32(sDataElements["pszMealTimePeriod"]), Convert.ToInt32(innConstants.SysReferenceType.MealPeriod), Convert.ToInt32(innConstants.deviceInterfaces.comtrolDevice), this.objSqlConnection);

                    if (mappedVal == String.Empty)
                    {
                        mappedVal = mealPeriod;
                    }
                    else if (mealPeriod != String.Empty)
                    {
                        mappedVal = mappedVal + "-" + mealPeriod;
                    }
                }

                // The prefix is written back into sDataElements, so the header insert stores the
                // longer text. For example, "Bar-Dinner" and "Burger" become "Bar-Dinner-Burger".
                // With no mapping the description is left as it came.
                if (mappedVal.ToString() != String.Empty)
                {
                    sDataElements["pszChargeDescription"] = String.Format("{0}-{1}", mappedVal, sDataElements["pszChargeDescription"]);
                }

                // Every key read in this call must be present. nNumberOfCovers,
                // nNumberOfChildCovers, nTransID and nSequenceNumber must parse as integers, and
                // bSplitIndicator must read as True or False. Otherwise the parse throws and the
                // catch logs and rethrows.
                if (pEvent == innConstants.posRelatedEvent.POSPOSTREQUESTEVENT.ToString())
                {
                    Log.error("It is a POSPOSTREQUESTEVENT....so insert started - Pos_RequestInfo table ", objSqlConnection);
                    insertPOSPostRequest(roomNumber,
                                 sDataElements["pszStatus"].ToString(),
                                 sDataElements["pszAccountNumber"].ToString(),
                                 sDataElements["pszGuestID"].ToString(),
                                 sDataElements["pszTime"].ToString(),
                                 sDataElements["pszDuration"].ToString(),
                                 sDataElements["pszExpirationDate"].ToString(),
                                 sDataElements["pszChargeDescription"].ToString(),
                                 Convert.ToDouble(sDataElements["nTotalChargeAmount"]),
                                 Convert.ToDouble(sDataElements["nPrepaymentAmount"]),
                                 Convert.ToDouble(sDataElements["nTipAmount"]),
                                 sDataElements["pszRevenueCode"].ToString(),
                                 sDataElements["pszFolioPostingTransCode"].ToString(),
                                 sDataElements["pszTerminalNumber"].ToString(),
                                 sDataElements["pszPOSTransactionIDNumber"].ToString(),
                                 sDataElements["pszAgentID"].ToString(),
                                 sDataElements["pszTableID"].ToString(),
                                 int.Parse(sDataElements["nNumberOfCovers"].ToString()),
                                 sDataElements["pszMealTimePeriod"].ToString(),
                                 sDataElements["pszServerID"].ToString(),
                                 sDataElements["pszCheckNumber"].ToString(),
                                 sDataElements["pszChargeNumber"].ToString(),
                                 sDataElements["pszTenderKeyNumber"].ToString(),
                                 Convert.ToBoolean(sDataElements["bSplitIndicator"].ToString()),
                                 sDataElements["pszFullName"].ToString(),
                                 sDataElements["pszTrack2"].ToString(),
                                 sDataElements["pszPOSIdentifier"].ToString(),
                                 sDataElements["pszAccountType"].ToString(),
                                 sDataElements["pszPMSIdentifier"].ToString(),
                                 int.Parse(sDataElements["nNumberOfChildCovers"].ToString()),
                                 int.Parse(sDataElements["nTransID"].ToString()),
                                 int.Parse(sDataElements["nSequenceNumber"].ToString()),
                                 pPropertyID,
                                 pClientCode);
                    // Success only means the insert returned without an exception; its
                    // affected-row count is not checked.
                    Value = innConstants.checkEventItemProcessed.Success.ToString();
                    Log.error("It is a POSPOSTREQUESTEVENT....so insert ended - Pos_RequestInfo table ", objSqlConnection);

                }
                else if (pEvent == innConstants.posRelatedEvent.POSPOSTREQUESTDATAEVENT.ToString())
                {
                    Log.error("It is a POSPOSTREQUESTDATAEVENT....so processing started - Pos_RequestDataInfo table ", objSqlConnection);
                    // A line whose five amounts are all zero is not stored. For example, charge 0,
                    // tip 0, service 0, tax 0 and discount 0 give NoData. A single non-zero
                    // amount, such as tax 0.50, stores the line. Every one of these keys must be
                    // present and numeric.
                    if (double.Parse(sDataElements["nChargeAmount"].ToString()) == innConstants.DEFAULTIDZERO &&
                        Convert.ToDouble(sDataElements["nTipAmount"]) == innConstants.DEFAULTIDZERO &&
                        double.Parse(sDataElements["nServiceCharge"].ToString()) == innConstants.DEFAULTIDZERO &&
                                 double.Parse(sDataElements["nTaxAmount"].ToString()) == innConstants.DEFAULTIDZERO &&
                                 double.Parse(sDataElements["nDiscount"].ToString()) == innConstants.DEFAULTIDZERO)
                    {
                        Value = innConstants.checkEventItemProcessed.NoData.ToString();
                    }
                    else
                    {
                        // Each line is stored against the same transaction ID and sequence number
                        // as its header, which is how the ending step finds it again.
                        insertPOSPostRequestData(
                                 Convert.ToDouble(sDataElements["nChargeAmount"]),
                                 Convert.ToDouble(sDataElements["nTipAmount"]),
                                 sDataElements["pszTerminalNumber"].ToString(),
                                 sDataElements["pszCategory"].ToString(),
                                 Convert.ToDouble(sDataElements["nServiceCharge"]),
                                 Convert.ToDouble(sDataElements["nTaxAmount"]),
                                 Convert.ToDouble(sDataElements["nDiscount"]),
                                 sDataElements["pszSelectedItemDescription"].ToString(),
                                 sDataElements["pszSelectedItemNumber"].ToString(),
                                 sDataElements["pszTenderKeyNumber"].ToString(),
                                 int.Parse(sDataElements["nTransID"].ToString()),
                                 int.Parse(sDataElements["nSequenceNumber"].ToString()),
                                 pPropertyID,
                                 pClientCode);
                        Value = innConstants.checkEventItemProcessed.Success.ToString();
                    }
                    // The ending-sequence check below still runs after NoData, because a line with
                    // nothing to store can still be the last one.
                    Log.error("It is a POSPOSTREQUESTDATAEVENT .... so processing ended - Pos_RequestDataInfo table ", objSqlConnection);
                }

                //check nSequenceNumber  if it is the ending sequence number then create Folio entries and send response message and update both tables..
                if (sDataElements["nSequenceNumber"].ToString() == innConstants.POSEndingSequenceNo.ToString())
                {
                    Log.error("It is a POSEndingSequenceNo....so processing started ", objSqlConnection);
                    // Resets the result, so that the earlier insert's Success cannot stand for the
                    // posting; only createFolioItemForPos can turn this into Success.
                    Value = innConstants.checkEventItemProcessed.Fail.ToString();
                    String returnResponse = String.Empty;
                    DataTable dtPostRequest = null;
                    DataTable dtPostRequestData = null;

                    //call the GetPostRequestData
                    DataSet ds = RetrivePOSInfo(int.Parse(sDataElements["nTransID"].ToString()), int.Parse(pPropertyID), 0);

                    // Both tables are read below: Tables[0] holds the header rows and Tables[1]
                    // the line rows. Fewer tables, or no header row, leave NoData, and a Denied
                    // response goes out.
                    if (ds.Tables.Count > innConstants.DEFAULTIDONE)
                    {
                        dtPostRequest = ds.Tables[0];
                        if (dtPostRequest.Rows.Count > innConstants.DEFAULTIDZERO)
                        {
                            Log.error("POSPOSTREQUESTEVENT and POSPOSTREQUESTDATAEVENT - CreateFolioItemsForPos - Started ", objSqlConnection);

                            dtPostRequestData = ds.Tables[1];
                            // Only the first header row is used. It supplies the request ID, the
                            // check number, and the name, account number and PMS identifier that
                            // the response echoes.
                            DataRow rowPosInfoDetails = dtPostRequest.Rows[0];
                            Value = createFolioItemForPos(dtPostRequest, dtPostRequestData, int.Parse(pPropertyID), objProp, rowPosInfoDetails["posRequestID"].ToString(), rowPosInfoDetails["checkNumber"].ToString(), sFolioPostingTransactionCode, dateEffective);
                            // The Accepted body is built whatever createFolioItemForPos returned.
                            // When it returned Fail, the check below replaces this body with a
                            // Denied one.
                            returnResponse = PosPostResponseMessageBody(rowPosInfoDetails["fullname"].ToString(), rowPosInfoDetails["accountNumber"].ToString(), "1", "0", String.Empty, "Accepted", rowPosInfoDetails["pmsIdentifier"].ToString(), sDataElements["nTransID"].ToString(), sDataElements["nSequenceNumber"].ToString());

                            Log.error("POSPOSTREQUESTEVENT and POSPOSTREQUESTDATAEVENT - CreateFolioItemsForPos and pospostresponse - Ended ", objSqlConnection);
                        }
                        else
                        {
                            Value = innConstants.checkEventItemProcessed.NoData.ToString();
                        }
                    }
                    else
                    {
                        Value = innConstants.checkEventItemProcessed.NoData.ToString();
                    }

                    // A Denied body has an empty name, account and PMS identifier, but still
                    // echoes the transaction and sequence numbers of this event.
                    if (Value != innConstants.checkEventItemProcessed.Success.ToString())
                    {
                        Log.error("POSPOSTREQUESTDATAEVENT - It is not a success - Send message as Denied...", objSqlConnection);
                        returnResponse = PosPostResponseMessageBody(String.Empty, String.Empty, "0", "0", String.Empty, "Denied", String.Empty, sDataElements["nTransID"].ToString(), sDataElements["nSequenceNumber"].ToString());
                    }
                    // The address comes from the property loaded at the start of the call. When it
                    // is empty, ProcessResponse sends nothing.
                    ProcessResponse(returnResponse, objProp.PIpAddress);
                    Log.error("It is a POSEndingSequenceNo .... so processing started ", objSqlConnection);
                }
            }
            catch (Exception ex)
            {
                // Errors from the inserts, lookups and posting all end up here; the call logs them
                // and rethrows, and never returns Fail for an exception.
                Log.error("Error occured in PosRelatedEvents function : Message=" + ex.Message.ToString() + ", Stack Trace=" + ex.StackTrace.ToString(), objSqlConnection);
                throw ex;
            }
            Log.error("PosRelatedEvents() - Ended - retValue=" + Value, objSqlConnection);
            return Value;
        }

        /// <summary>
        /// Posts one stored POS transaction to a folio and returns Success. It returns Fail only
        /// when there is no reservation or account to post to and the property has no
        /// unassigned-postings account. The steps run in order: pick the ledger account, pick the
        /// target folio, void an open item with the same check number, build the new item and any
        /// sub transactions in memory, save them in one base-object transaction, then mark the
        /// request data processed. Any exception rolls back and propagates to PosRelatedEvents.
        /// </summary>
        private String createFolioItemForPos(DataTable dtPostRequest, DataTable dtPostRequestData, int pPropertyID, property objProp, String posRequestID, String checkNumber, String sFolioPostingTransactionCode, DateTime dateEffective)
        {
            String retVal = innConstants.checkEventItemProcessed.Fail.ToString();
            try
            {
                Log.error("POSPOSTREQUESTDATAEVENT - inside function - createFolioItemForPos() - Start", objSqlConnection);
                String iRoomID = innConstants.DefaultIDMinusOneString;
                // Room and account number come from the first header row; the room number is the
                // mapped room ID stored at insert time.
                String sPbxRoomNumber = dtPostRequest.Rows[0]["roomNumber"].ToString();
                String iaccountnumber = dtPostRequest.Rows[0]["accountnumber"].ToString();

                // Special characters are stripped, and an empty result becomes
                // DefaultIDMinusOneString. The reservation lookup therefore always gets a value,
                // and the same value picks the master folio or a sub folio below.
                iaccountnumber = Utils.ReplaceAllSpecialChar(iaccountnumber);
                iaccountnumber = Utils.IsStringEmptyOrNull(iaccountnumber) ? innConstants.DefaultIDMinusOneString : iaccountnumber;



                //------------------------------------------------------------------
                DataSet dsDetails = this.getReservationDetailsBasedonRoomNumber(sPbxRoomNumber, iaccountnumber, pPropertyID.ToString());
                //------------------------------------------------------------------
                int pbxReservationID = innConstants.DefaultIDMinusOne;
                // Stays DefaultIDMinusOneString and is parsed to an int only when passed to
                // SaveFolioDetails.
                String pbxFolioItemID = innConstants.DefaultIDMinusOneString;
                // Starts as Closed, so when no reservation row is found the posting takes the
                // account branch.
                int folioStatus = (int)innConstants.FolioStatusID.Closed;
                FolioClass thisFolio = null;
                Reservation ResObj = null;
                Account accObj = null;
                int m_LedgerAccountId = innConstants.DefaultIDMinusOne;
                String m_LedgerAccountName = string.Empty;
                DataRow dPropRow = null;
                //We must first get the ledger account id and ledger account name

                switch (sFolioPostingTransactionCode)
                {
                    // The posting transaction code picks which property setting names the ledger
                    // account. For example, "9" uses MiniBarPostTo and "8" uses
                    // PointOfSalePostsTo. Any code not listed, including an empty one, uses
                    // OtherDevicesPostsTo.
                    case "8": m_LedgerAccountId = objProp.PointOfSalePostsTo;
                        break;
                    case "3": m_LedgerAccountId = objProp.VideoOnDemandPostsTo;
                        break;
                    case "9": m_LedgerAccountId = objProp.MiniBarPostTo;
                        break;
                    case "5": m_LedgerAccountId = objProp.InternetChargesPostsTo;
                        break;
                    default: m_LedgerAccountId = objProp.OtherDevicesPostsTo;
                        break;
                }

                // When the chosen setting is DefaultIDMinusOne, or the lookup returns no row,
                // dPropRow stays null and the fallback below supplies the ledger account.
                if (m_LedgerAccountId != innConstants.DefaultIDMinusOne)
                {
                    Log.error("POSPOSTREQUESTEVENT and POSPOSTREQUESTDATAEVENT - inside function - createFolioItemForPos() - objProp.PointOfSalePostsTo != innConstants.DefaultIDMinusOne ", objSqlConnection);
                    dPropRow = Utils.GetLedgerAccountDetailByID(m_LedgerAccountId, pPropertyID, objSqlConnection);

                    if (dPropRow != null)
                        m_LedgerAccountName = dPropRow["ledgerAccountName"].ToString();

                    Log.error("POSPOSTREQUESTEVENT and POSPOSTREQUESTDATAEVENT - inside function - createFolioItemForPos() - m_LedgerAccountId =" + m_LedgerAccountId.ToString() + ", m_LedgerAccountName = " + m_LedgerAccountName.ToString(), objSqlConnection);
                }

                if (dPropRow == null)
                {
                    Log.error("POSPOSTREQUESTEVENT and POSPOSTREQUESTDATAEVENT - inside function - createFolioItemForPos() - dPropRow == null ", objSqlConnection);
                    FolioQueries FolioCategoriesObj = new FolioQueries(objSqlConnection);
                    // Fallback: the property's "Room Charge" folio categories, filtered to the
                    // ledger account named POSLedgerAccName. The first match is taken, so at least
                    // one must exist; otherwise the index throws, which rolls back and propagates.
                    DataRow[] foundRowsLedger = FolioCategoriesObj.GetFolioCategories(innConstants.DefaultIDMinusOne, pPropertyID, innConstants.DefaultIDMinusOne, "Room Charge", -1).Tables[0].Select("ledgerAccountName='" + innConstants.POSLedgerAccName + "'");
                    m_LedgerAccountId = int.Parse(foundRowsLedger[0]["ledgerAccountID"].ToString());
                    m_LedgerAccountName = foundRowsLedger[0]["ledgerAccountName"].ToString();
                    Log.error("POSPOSTREQUESTEVENT and POSPOSTREQUESTDATAEVENT - inside function - createFolioItemForPos() - m_LedgerAccountId =" + m_LedgerAccountId.ToString() + ", m_LedgerAccountName = " + m_LedgerAccountName.ToString(), objSqlConnection);

                }
                // A null DataSet (the lookup reported an error) or an empty table keeps the
                // defaults: no reservation, room "-1" and a Closed status. Otherwise the first row
                // supplies all three.
                if (dsDetails != null && dsDetails.Tables[0].Rows.Count > 0)
                {
                    Log.error("POSPOSTREQUESTEVENT and POSPOSTREQUESTDATAEVENT - inside function - createFolioItemForPos() - dsDetails != null && dsDetails.Tables[0].Rows.Count > 0 ", objSqlConnection);
                    pbxReservationID = Convert.ToInt32(dsDetails.Tables[0].Rows[0]["reservationID"].ToString());
                    iRoomID = dsDetails.Tables[0].Rows[0]["roomID"].ToString();
                    folioStatus = Convert.ToInt32(dsDetails.Tables[0].Rows[0]["foliostatusID"].ToString());
                    Log.error("POSPOSTREQUESTEVENT and POSPOSTREQUESTDATAEVENT - inside function - createFolioItemForPos() - pbxReservationID=" + pbxReservationID.ToString() + ", iRoomID=" + iRoomID.ToString() + ", folioStatus=" + folioStatus.ToString(), objSqlConnection);

                }
                // Only an open reservation folio is posted through the reservation. A closed one,
                // or no reservation at all, goes to an account.
                if (folioStatus != (int)innConstants.FolioStatusID.Closed)
                {
                    Log.error("POSPOSTREQUESTEVENT and POSPOSTREQUESTDATAEVENT - inside function - createFolioItemForPos() - folioStatus != (int)innConstants.FolioStatusID.Closed ", objSqlConnection);
                    ResObj = new Reservation(1, pbxReservationID, innConstants.DefaultIDMinusOne, innConstants.DefaultIDMinusOne, false, false, false, false, this.objSqlConnection);
                    //we will get the value in folio id, which will determine where the transation posts..
                    //if this is -1 , then the replacement part will be master folio, else it will be sub folio..
                    //--------------------------
                    if (iaccountnumber == innConstants.DefaultIDMinusOneString || iaccountnumber != innConstants.DefaultIDMinusOneString && ResObj.ResMasterFolio.FolioID.ToString() == iaccountnumber)
                        thisFolio = ResObj.ResMasterFolio;
                    else
                        thisFolio = ResObj.ResMasterFolio.SubFolios.getFolioObject(Convert.ToInt32(iaccountnumber));

                    Log.error("POSPOSTREQUESTEVENT and POSPOSTREQUESTDATAEVENT - inside function - createFolioItemForPos() - iaccountnumber=" + iaccountnumber.ToString(), objSqlConnection);
                }
                else
                {
                    //Load the account ..
                    String accountNO = string.Empty;
                    // The account branch starts again from the raw header account number. When it
                    // is non-empty, it is cleaned and turned into an account ID by
                    // GetAccountIDBasedonAccountNO.
                    accountNO = dtPostRequest.Rows[0]["accountnumber"].ToString();

                    if (accountNO != String.Empty)
                    {
                        accountNO = Utils.ReplaceAllSpecialChar(accountNO);
                        accountNO = Convert.ToString(Utils.GetAccountIDBasedonAccountNO(accountNO, pPropertyID, objSqlConnection));
                    }

                    // A positive account ID posts to that account's master folio. An empty value,
                    // or an ID of zero or below, falls through to the house account.
                    if (accountNO != String.Empty && Convert.ToInt64(accountNO) > 0)
                    {
                        IAdapter adapter = new DeviceFactory(objSqlConnection);
                        accObj = new Account(1, Convert.ToInt32(accountNO), "Accounts", objSqlConnection);
                        thisFolio = accObj.accMasterFolio;

                        Log.error("POSPOSTREQUESTEVENT and POSPOSTREQUESTDATAEVENT - inside function - createFolioItemForPos() account posting for accountNO=" + accountNO + ", AccountName=" + accObj.AccountName, objSqlConnection);
                    }
                    else
                    {
                        IAdapter adapter = new DeviceFactory(objSqlConnection);
                        // With no unassigned-postings account, the method returns Fail before any
                        // transaction starts, and PosRelatedEvents then sends Denied.
                        if (objProp.UnassignedPostingsTo == innConstants.DefaultIDMinusOneString)
                        {
                            Log.error("POSPOSTREQUESTEVENT and POSPOSTREQUESTDATAEVENT - inside function - createFolioItemForPos() - objProp.UnassignedPostingsTo == innConstants.DefaultIDMinusOneString ", objSqlConnection);
                            return innConstants.checkEventItemProcessed.Fail.ToString();
                        }
                        else
                        {
                            Log.error("POSPOSTREQUESTEVENT and POSPOSTREQUESTDATAEVENT - inside function - createFolioItemForPos() - Else part (objProp.UnassignedPostingsTo == innConstants.DefaultIDMinusOneString )", objSqlConnection);
                            // The property's UnassignedPostingsTo setting is taken as the house
                            // account ID and loaded with the HouseAccount type; the setting must
                            // be numeric.
                            int houseAccID = Convert.ToInt32(objProp.UnassignedPostingsTo);
                            accObj = new Account(1, houseAccID, "Accounts", objSqlConnection, Convert.ToString(innConstants.AccountTypes.HouseAccount));
                            thisFolio = accObj.accMasterFolio;
                            Log.error("POSPOSTREQUESTEVENT and POSPOSTREQUESTDATAEVENT - inside function - createFolioItemForPos() - Else part (objProp.UnassignedPostingsTo == innConstants.DefaultIDMinusOneString ) - m_HouseAccID=" + houseAccID.ToString() + ", houseAccount.AccountName=" + accObj.AccountName, objSqlConnection);
                        }
                    }
                }

                // The property ID is set on the folio before its items are scanned and the new
                // item is created on it.
                thisFolio.PropertyID = pPropertyID;
                // Candidates for a duplicate are items linked to a POS request (positive
                // referenceId, negative referenceTypeId) that are still open: not unposted, not
                // void and not yet audited. The new item is created later, so it is never among
                // them.
                IEnumerable<FolioItem> cstFolioItems = thisFolio.FolioItems.Cast<FolioItem>().Where(ft => ft.referenceId > 0 && ft.referenceTypeId < 0 && ft.transactionStatusID != (int)innConstants.TransactionStatus.Unposted && ft.dateAudited == null && ft.transactionStatusID != (int)innConstants.TransactionStatus.Void) ;

                foreach (FolioItem fItem in cstFolioItems)
                {
                    // Each candidate's stored request is fetched by its request ID, with
                    // transaction ID 0. The candidate counts as a duplicate only when that
                    // request's check number equals the one being posted.
                    DataSet dsPostRequest = RetrivePOSInfo(0, Convert.ToInt32(pPropertyID), fItem.referenceId);
                    if (dsPostRequest.Tables[0].Rows.Count > 0 && dsPostRequest.Tables[0].Rows[0]["checkNumber"].ToString() == checkNumber)
                    {
                        // The matching item is selected by its GUID, and its sub transactions are
                        // flagged for inclusion so the void covers them too. It is voided with the
                        // reason "Duplicate Check Number". The break means only the first match is
                        // voided. ResObj or accObj is null, depending on which branch picked the
                        // folio.
                        thisFolio.SelectedItem(new Guid(fItem.itemID.ToString()));
                        FolioItem selectedfItem = thisFolio.GetSelectedItem();
                        foreach (FolioItem subTransaction in selectedfItem.subTransactions)
                        {
                            subTransaction.isIncludedInGrid = true;
                        }
                        selectedfItem.voidPaymentItem(ResObj, accObj, "Duplicate Check Number", this.objSqlConnection, "comtrol", true);
                        break;
                    }
                }
                //----------------POST TO FOLIO----------------------------
                FolioItem fItem_POS = null;
                if (dtPostRequest != null && dtPostRequest.Rows.Count > 0)
                {
                    Log.error("POSPOSTREQUESTEVENT and POSPOSTREQUESTDATAEVENT - inside function - createFolioItemForPos() - dtPostRequest.Rows.Count > 0", objSqlConnection);

                    // The caption comes from the stored charge description, or is "POS" when that
                    // description is empty. For example, "Bar-Dinner-Burger" stays
                    // "Bar-Dinner-Burger".
                    String m_DisplayCaption = POSCaption("0", dtPostRequest.Rows[0]["ChargeDescription"].ToString() == String.Empty ? "POS" : dtPostRequest.Rows[0]["ChargeDescription"].ToString());
                    double totalChargeAmount = 0;
                    // For the food and beverage code the item is created with amount 0, and its
                    // sub transactions below carry the amounts. Any other code takes the header's
                    // totalChargeAmount, for example 25.40.
                    if (sFolioPostingTransactionCode != ((int)innConstants.transactionCodeForFoodBeverage).ToString())
                        totalChargeAmount = double.Parse(dtPostRequest.Rows[0]["totalChargeAmount"].ToString());


                    // iRoomID is "-1" unless a reservation row supplied a room ID; both values
                    // parse as int. The remaining arguments are fixed defaults, apart from ledger
                    // account, caption, room, amount, property and effective date.
                    fItem_POS = thisFolio.CreateNewFolioItem(innConstants.DefaultIDMinusOne, m_LedgerAccountName, m_LedgerAccountId, m_DisplayCaption, int.Parse(iRoomID), sPbxRoomNumber, -1, -1, totalChargeAmount, "1.gif", innConstants.DEFAULTIDONE, true, innConstants.DefaultIDMinusOne, innConstants.DEFAULTIDONE, pPropertyID, null, dateEffective);
                    //set the Reference ID here..
                    fItem_POS.referenceId = Convert.ToInt32(posRequestID);
                    retVal = innConstants.checkEventItemProcessed.Success.ToString();

                    Log.error("POSPOSTREQUESTEVENT and POSPOSTREQUESTDATAEVENT - inside function - createFolioItemForPos() - dtPostRequest.Rows.Count > 0 - m_DisplayCaption=" + m_DisplayCaption.ToString(), objSqlConnection);
                }

                // Only the food and beverage code breaks the posting into one sub transaction per
                // stored line row.
                if (sFolioPostingTransactionCode == ((int)innConstants.transactionCodeForFoodBeverage).ToString())
                {
                    if (dtPostRequestData != null && dtPostRequestData.Rows.Count > 0)
                    {
                        foreach (DataRow drPosItem in dtPostRequestData.Rows)
                        {
                            Log.error("POSPOSTREQUESTEVENT and POSPOSTREQUESTDATAEVENT - inside function - createFolioItemForPos() - Iterating ( foreach(DataRow drPosItem in dtPostRequestData.Rows) )", objSqlConnection);

                            double tipAmount = Convert.ToDouble(drPosItem["TipAmount"].ToString());
                            double serviceKharge = Convert.ToDouble(drPosItem["servicecharge"].ToString());
                            double taxAmount = Convert.ToDouble(drPosItem["taxamount"].ToString());
                            double discount = Convert.ToDouble(drPosItem["discount"].ToString());
                            double chargeAmount = Convert.ToDouble(drPosItem["ChargeAmount"].ToString());
                            int category = Convert.ToInt32(drPosItem["Category"]);
                            String description = String.Empty;
                            // The label mapped to the row's category for the row's property; an
                            // empty string means there is no mapping.
                            description = Utils.GetInterfaceEventMappingValue(Convert.ToInt32(drPosItem["PropertyID"]), category, Convert.ToInt32(innConstants.SysReferenceType.Category), Convert.ToInt32(innConstants.deviceInterfaces.comtrolDevice), this.objSqlConnection);

                            // Default labels by category number. For example, 1 gives "Food", 15
                            // gives "Tax", 25 gives "Service Charge" and 35 gives "Discount". A
                            // category of 39 or more, or a negative one, keeps an empty
                            // description.
                            if (description == String.Empty)
                            {
                                if (category == 0)
                                {
                                    description = "General Items";
                                }
                                else if (category == 1)
                                {
                                    description = "Food";
                                }
                                else if (category == 2)
                                {
                                    description = "Beverage";
                                }
                                else if (category >= 3 && category < 11)
                                {
                                    description = "Sales";
                                }
                                else if (category == 11)
                                {
                                    description = "Non Taxable";
                                }
                                else if (category > 11 && category < 20)
                                {
                                    description = "Tax";
                                }
                                else if (category > 19 && category < 30)
                                {
                                    description = "Service Charge";
                                }
                                else if (category > 29 && category < 39)
                                {
                                    description = "Discount";
                                }
                            }
                            // The sub transaction takes the row's ChargeAmount text as its amount,
                            // under the same ledger account as the parent item.
                            fItem_POS.CreateSubTransactionForPOS(description, drPosItem["ChargeAmount"].ToString(), innConstants.DEFAULTIDONE, true, m_LedgerAccountName, m_LedgerAccountId.ToString(), this.objSqlConnection,dateEffective);

                            Log.error("POSPOSTREQUESTEVENT and POSPOSTREQUESTDATAEVENT - inside function - createFolioItemForPos() - Iterating ( foreach(DataRow drPosItem in dtPostRequestData.Rows) ) - created fItem.CreateSubTransactionForPOS()", objSqlConnection);
                        }
                    }
                }

                // Both saves run between StartInnTran and EndInnTran. An exception from either one
                // reaches the catch, which rolls the transaction back.
                posBaseObj.StartInnTran();
                if (folioStatus != (int)innConstants.FolioStatusID.Closed)
                {
                    Log.error("POSPOSTREQUESTEVENT and POSPOSTREQUESTDATAEVENT - inside function - createFolioItemForPos() - folioStatus != (int)innConstants.FolioStatusID.Closed - Start", objSqlConnection);
                    // Reservation posting saves against the reservation ID with folio type 1 and
                    // the reservation's AccntFolios.
                    thisFolio.SaveFolioDetails(pbxReservationID, 1, ResObj.AccntFolios, posBaseObj.InnCenterCommand, int.Parse(pbxFolioItemID), null, null);
                    Log.error("POSPOSTREQUESTEVENT and POSPOSTREQUESTDATAEVENT - inside function - createFolioItemForPos() - folioStatus != (int)innConstants.FolioStatusID.Closed - End", objSqlConnection);
                }
                else
                {
                    Log.error("POSPOSTREQUESTEVENT and POSPOSTREQUESTDATAEVENT - inside function - createFolioItemForPos() - Else part of (folioStatus != (int)innConstants.FolioStatusID.Closed) - Start", objSqlConnection);
                    // Account posting saves with the account's ID, folio type mode and folio
                    // collections; accObj is always set on this path.
                    thisFolio.SaveFolioDetails(accObj.AccountID, accObj.FolioTypeMode, accObj.ResFolios, posBaseObj.InnCenterCommand, int.Parse(pbxFolioItemID), null, accObj.AccFolios);
                    Log.error("POSPOSTREQUESTEVENT and POSPOSTREQUESTDATAEVENT - inside function - createFolioItemForPos() - Else part of (folioStatus != (int)innConstants.FolioStatusID.Closed) - End", objSqlConnection);
                }
                // The item is marked not dirty once its save has returned, before the transaction
                // ends.
                fItem_POS.DirtyFlag = 0;
                posBaseObj.EndInnTran();

                int j = 0;
                // The request data is marked after EndInnTran. This update uses the shared
                // connection outside the transaction, so it is not undone if it fails; its row
                // count is only logged.
                j = updatePOSStatusForEachRequestData(Int32.Parse(dtPostRequest.Rows[0]["transID"].ToString()), pPropertyID);
                Log.error("POSPOSTREQUESTEVENT and POSPOSTREQUESTDATAEVENT - inside function - createFolioItemForPos() - updatePOSStatusForEachRequestData() - effRows=" + j.ToString(), objSqlConnection);

                retVal = innConstants.checkEventItemProcessed.Success.ToString();
                Log.error("POSPOSTREQUESTEVENT and POSPOSTREQUESTDATAEVENT - inside function - createFolioItemForPos() - End", objSqlConnection);
            }
            catch (Exception ex)
            {
                // The rollback is called for any exception, including ones thrown before
                // StartInnTran was reached.
                this.posBaseObj.rollBackInnTrans();
                throw ex;
            }
            return retVal;
        }

        /// <summary>
        /// Builds the folio caption from the item description alone. Example: "Burger" becomes
        /// "Burger - ", which ends with "- ", so it is cut at the last "-" and trimmed back to
        /// "Burger". An empty description gives an empty caption.
        /// </summary>
        private String POSCaption(String pCategory, String pItemDescription)
        {
            String value = String.Empty;
            if (pItemDescription != String.Empty)
            {
                value = value + pItemDescription + " - ";
            }

            // The cut uses the last "-", so a hyphen inside the description survives: "A-B - " is
            // cut at index 4 to "A-B ", then trimmed to "A-B".
            if (value.EndsWith("- "))
                value = value.Substring(0, value.LastIndexOf("-")).Trim();
            return value;
        }

        /// <summary>
        /// This method insert PosRequestInfo data elements which are sent by PBX when it receives PosPostRequest event from POS.
        /// </summary>
        /// <returns>Number of rows effected.</returns>
        private int insertPOSPostRequest(String pszRoomNumber, String pszStatus, String pszAccountNumber, String pszGuestID,
            String pszTime, String pszDuration, String pszExpirationDate, String pszChargeDescription, double nTotalChargeAmount,
            double nPrepaymentAmount, double nTipAmount, String pszRevenueCode, String pszFolioPostingTransCode, String pszTerminalNumber,
            String pszPOSTransactionIDNumber, String pszAgentID, String pszTableID, int nNumberOfCovers, String pszMealTimePeriod,
            String pszServerID, String pszCheckNumber, String pszChargeNumber, String pszTenderKeyNumber, bool bSplitIndicator,
            String pszFullName, String pszTrack2, String pszPOSIdentifier, String pszAccountType, String pszPMSIdentifier, int nNumberOfChildCovers, int nTransID, int nSequenceNumber, String pPropertyID, String pClientCode)
        {
            // Returns the rows affected by insert_POSPostRequest; the caller does not read this
            // value.
            int returnVal = innConstants.DEFAULTIDZERO;

            try
            {
                // Thirty-five parameters in fixed slots. A slot left without a parameter would
                // fail when SqlHelper attaches the array, so the size and the indices must change
                // together.
                SqlParameter[] paramTable = new SqlParameter[35];
                paramTable[0] = new SqlParameter("@roomNumber", SqlDbType.NVarChar);
                paramTable[0].Value = pszRoomNumber;
                paramTable[1] = new SqlParameter("@status", SqlDbType.NVarChar);
                paramTable[1].Value = pszStatus;
                paramTable[2] = new SqlParameter("@accountNo", SqlDbType.NVarChar);
                paramTable[2].Value = pszAccountNumber;
                paramTable[3] = new SqlParameter("@guestID", SqlDbType.NVarChar);
                paramTable[3].Value = pszGuestID;
                paramTable[4] = new SqlParameter("@time", SqlDbType.NVarChar);
                paramTable[4].Value = pszTime;
                paramTable[5] = new SqlParameter("@duration", SqlDbType.NVarChar);
                paramTable[5].Value = pszDuration;
                paramTable[6] = new SqlParameter("@expirationDate", SqlDbType.NVarChar);
                paramTable[6].Value = pszExpirationDate;
                paramTable[7] = new SqlParameter("@chargeDescription", SqlDbType.NVarChar);
                paramTable[7].Value = pszChargeDescription;
                paramTable[8] = new SqlParameter("@totalChargeAmount", SqlDbType.Decimal);
                // Amounts arrive as double and are sent as Decimal parameters; ADO.NET converts
                // them when the command runs.
                paramTable[8].Value = nTotalChargeAmount;
                paramTable[9] = new SqlParameter("@prePaymentAmount", SqlDbType.Decimal);
                paramTable[9].Value = nPrepaymentAmount;
                paramTable[10] = new SqlParameter("@tipAmount", SqlDbType.Decimal);
                paramTable[10].Value = nTipAmount;
                paramTable[11] = new SqlParameter("@revenueCode", SqlDbType.NVarChar);
                paramTable[11].Value = pszRevenueCode;
                paramTable[12] = new SqlParameter("@folioPostingTransCode", SqlDbType.NVarChar);
                paramTable[12].Value = pszFolioPostingTransCode;
                paramTable[13] = new SqlParameter("@terminalNumber", SqlDbType.NVarChar);
                paramTable[13].Value = pszTerminalNumber;
                paramTable[14] = new SqlParameter("@posTransactionIDNumber", SqlDbType.NVarChar);
                paramTable[14].Value = pszPOSTransactionIDNumber;
                paramTable[15] = new SqlParameter("@agentID", SqlDbType.NVarChar);
                paramTable[15].Value = pszAgentID;
                paramTable[16] = new SqlParameter("@tableID", SqlDbType.NVarChar);
                paramTable[16].Value = pszTableID;
                paramTable[17] = new SqlParameter("@numberOfCovers", SqlDbType.Int);
                paramTable[17].Value = nNumberOfCovers;
                paramTable[18] = new SqlParameter("@mealTimePeriod", SqlDbType.NVarChar);
                paramTable[18].Value = pszMealTimePeriod;
                paramTable[19] = new SqlParameter("@serverID", SqlDbType.NVarChar);
                paramTable[19].Value = pszServerID;
                paramTable[20] = new SqlParameter("@checkNumber", SqlDbType.NVarChar);
                paramTable[20].Value = pszCheckNumber;
                paramTable[21] = new SqlParameter("@chargeNumber", SqlDbType.NVarChar);
                paramTable[21].Value = pszChargeNumber;
                paramTable[22] = new SqlParameter("@tenderKeyNumber", SqlDbType.NVarChar);
                paramTable[22].Value = pszTenderKeyNumber;
                paramTable[23] = new SqlParameter("@splitIndicator", SqlDbType.Bit);
                paramTable[23].Value = bSplitIndicator;
                paramTable[24] = new SqlParameter("@fullName", SqlDbType.NVarChar);
                paramTable[24].Value = pszFullName;
                paramTable[25] = new SqlParameter("@track", SqlDbType.NVarChar);
                paramTable[25].Value = pszTrack2;
                paramTable[26] = new SqlParameter("@posIdentifier", SqlDbType.NVarChar);
                paramTable[26].Value = pszPOSIdentifier;
                paramTable[27] = new SqlParameter("@accountType", SqlDbType.NVarChar);
                paramTable[27].Value = pszAccountType;
                paramTable[28] = new SqlParameter("@pmsIdentifier", SqlDbType.NVarChar);
                paramTable[28].Value = pszPMSIdentifier;
                paramTable[29] = new SqlParameter("@numberOfChileCovers", SqlDbType.Int);
                paramTable[29].Value = nNumberOfChildCovers;
                paramTable[30] = new SqlParameter("@transID", SqlDbType.Int);
                paramTable[30].Value = nTransID;
                paramTable[31] = new SqlParameter("@sequenceNumber", SqlDbType.Int);
                paramTable[31].Value = nSequenceNumber;
                paramTable[32] = new SqlParameter("@propertyID", SqlDbType.Int);
                // The property ID is parsed here, so non-numeric text throws before the procedure
                // runs.
                paramTable[32].Value = int.Parse(pPropertyID);
                paramTable[33] = new SqlParameter("@itemStatus", SqlDbType.Bit);
                // Every new header row is stored with itemStatus false.
                paramTable[33].Value = false;
                paramTable[34] = new SqlParameter("@clientCode", SqlDbType.NVarChar);
                paramTable[34].Value = pClientCode;

                returnVal = SqlHelper.ExecuteNonQuery(this.objSqlConnection, CommandType.StoredProcedure, "insert_POSPostRequest", paramTable);
            }
            catch (Exception ex)
            {
                // Logged with its stack trace and rethrown, so PosRelatedEvents logs the same
                // failure a second time.
                Log.error("Error occured in insertPOSPostRequest function : Message=" + ex.Message.ToString() + ", Stack Trace=" + ex.StackTrace.ToString(), objSqlConnection);
                throw ex;
            }
            return returnVal;
        }

        /// <summary>
        /// This method insert PosRequestData elements which are sent by PBX when it receives PosPostRequestData event from POS.
        /// </summary>
        /// <returns>Number of rows effected.</returns>
        private int insertPOSPostRequestData(double nChargeAmount, double nTipAmount, String pszTerminalNumber, String pszCategory,
            double nServiceCharge, double nTaxAmount, double nDiscount, String pszSelectedItemDescription,
            String pszSelectedItemNumber, String pszTenderKeyNumber, int nTransID, int nSequenceNumber, String pPropertyID, String pClientCode)
        {
            // Returns the rows affected by insert_POSPostRequestData; the caller does not read
            // this value.
            int returnVal = innConstants.DEFAULTIDZERO;

            try
            {
                // Fifteen fixed slots, which must stay in step with the parameters filled below.
                SqlParameter[] paramTable = new SqlParameter[15];

                paramTable[0] = new SqlParameter("@chargeAmount", SqlDbType.Decimal);
                paramTable[0].Value = nChargeAmount;
                paramTable[1] = new SqlParameter("@tipAmount", SqlDbType.Decimal);
                paramTable[1].Value = nTipAmount;
                paramTable[2] = new SqlParameter("@terminalNumber", SqlDbType.NVarChar);
                paramTable[2].Value = pszTerminalNumber;
                // Category is stored as text, but createFolioItemForPos converts the stored
                // Category column with Convert.ToInt32, so it has to hold a whole number.
                paramTable[3] = new SqlParameter("@category", SqlDbType.NVarChar);
                paramTable[3].Value = pszCategory;
                paramTable[4] = new SqlParameter("@serviceCharge", SqlDbType.Decimal);
                paramTable[4].Value = nServiceCharge;
                paramTable[5] = new SqlParameter("@taxAmount", SqlDbType.Decimal);
                paramTable[5].Value = nTaxAmount;
                paramTable[6] = new SqlParameter("@discount", SqlDbType.Decimal);
                paramTable[6].Value = nDiscount;
                paramTable[7] = new SqlParameter("@selectedItemDescription", SqlDbType.NVarChar);
                paramTable[7].Value = pszSelectedItemDescription;
                paramTable[8] = new SqlParameter("@selectedItemNumber", SqlDbType.NVarChar);
                paramTable[8].Value = pszSelectedItemNumber;
                paramTable[9] = new SqlParameter("@tenderKeyNumber", SqlDbType.NVarChar);
                paramTable[9].Value = pszTenderKeyNumber;
                paramTable[10] = new SqlParameter("@transID", SqlDbType.Int);
                paramTable[10].Value = nTransID;
                paramTable[11] = new SqlParameter("@sequenceNumber", SqlDbType.Int);
                paramTable[11].Value = nSequenceNumber;
                paramTable[12] = new SqlParameter("@propertyID", SqlDbType.Int);
                paramTable[12].Value = int.Parse(pPropertyID);
                paramTable[13] = new SqlParameter("@itemStatus", SqlDbType.Bit);
                // Every new line row is stored with itemStatus false, like the header.
                paramTable[13].Value = false;
                paramTable[14] = new SqlParameter("@clientCode", SqlDbType.NVarChar);
                paramTable[14].Value = pClientCode;
                returnVal = SqlHelper.ExecuteNonQuery(this.objSqlConnection, CommandType.StoredProcedure, "insert_POSPostRequestData", paramTable);
            }
            catch (Exception ex)
            {
                Log.error("Error occured in insertPOSPostRequestData function : Message=" + ex.Message.ToString() + ", Stack Trace=" + ex.StackTrace.ToString(), objSqlConnection);
                throw ex;
            }
            return returnVal;
        }

        /// <summary>
        /// This method retrive PosRequestInfo and PosRequestData elements for a transaction or a POS request.
        /// </summary>
        /// <returns>POS request information.</returns>
        private DataSet RetrivePOSInfo(int pTrnsID, int pPropertyID, int posRequestID)
        {
            // Called in two ways. PosRelatedEvents passes a transaction ID with request ID 0, and
            // the duplicate scan passes transaction ID 0 with a request ID. The callers read
            // Tables[0] as header rows and Tables[1] as line rows.
            DataSet retVal = null;

            try
            {
                SqlParameter[] paramTable = new SqlParameter[3];
                paramTable[0] = new SqlParameter("@transID", SqlDbType.Int);
                paramTable[0].Value = pTrnsID;
                paramTable[1] = new SqlParameter("@propertyID", SqlDbType.Int);
                paramTable[1].Value = pPropertyID;
                paramTable[2] = new SqlParameter("@posRequestID", SqlDbType.Int);
                paramTable[2].Value = posRequestID;
                // An exception from the procedure is rethrown unlogged; the callers' catch blocks
                // log it or roll back.
                retVal = SqlHelper.ExecuteDataset(objSqlConnection, CommandType.StoredProcedure, "dbo.get_PosRequestData", paramTable);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retVal;
        }

        /// <summary>
        /// This method retrive Reservation Details based on RoomNumber.
        /// </summary>
        /// <returns>Reservation details, or null when the lookup reports an error.</returns>
        public DataSet getReservationDetailsBasedonRoomNumber(String pRoomNumber, String pFolioId, String pPropertyID)
        {
            // pFolioId is the cleaned account number, or DefaultIDMinusOneString. It goes into an
            // Int parameter, so text that is not numeric fails when the command runs.
            SqlParameter[] paramTable = new SqlParameter[4];
            paramTable[0] = new SqlParameter("@roomNo", SqlDbType.NVarChar);
            paramTable[0].Value = pRoomNumber;
            paramTable[1] = new SqlParameter("@folioId", SqlDbType.Int);
            paramTable[1].Value = pFolioId;
            paramTable[2] = new SqlParameter("@pbxPropertyID", SqlDbType.NVarChar);
            paramTable[2].Value = pPropertyID;
            paramTable[3] = new SqlParameter("@errFlag", SqlDbType.Int);
            paramTable[3].Direction = ParameterDirection.Output;
            DataSet ds = SqlHelper.ExecuteDataset(objSqlConnection, CommandType.StoredProcedure, "get_pbxDetailsBasedonRoomNumber", paramTable);
            // The output flag is read after the procedure has finished. When it equals
            // DEFAULTIDONE, the DataSet is dropped and null is returned, which the caller treats
            // like finding no reservation.
            if (Convert.ToString(paramTable[3].Value) == innConstants.DEFAULTIDONE.ToString())
            {
                ds = null;
            }
            return ds;
        }

        /// <summary>
        /// This method update PosRequestData elements which are sent by PBX when it receives PosPostRequestData event from POS.
        /// </summary>
        /// <returns>Number of rows effected.</returns>
        private int updatePOSStatusForEachRequestData(int pTransID, int pPropertyID)
        {
            // Returns the rows affected by update_POSRequestData; createFolioItemForPos only logs
            // the count.
            int returnVal = innConstants.DEFAULTIDZERO;

            try
            {
                SqlParameter[] paramTable = new SqlParameter[2];
                paramTable[0] = new SqlParameter("@transID", SqlDbType.Int);
                paramTable[0].Value = pTransID;
                paramTable[1] = new SqlParameter("@propertyID", SqlDbType.Int);
                paramTable[1].Value = pPropertyID;
                // Called once per posted transaction, with the transaction ID from the stored
                // header row.
                returnVal = SqlHelper.ExecuteNonQuery(this.objSqlConnection, CommandType.StoredProcedure, "update_POSRequestData", paramTable);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return returnVal;
        }

        /// <summary>
        /// This method is used to build the POS Response Info message
        /// </summary>
        /// <returns></returns>
        public static String PosPostResponseMessageBody(String pFullName, String pAccountNumber, String pGenericStatus, String pFolioPostingTransCode, String pGeneralResponseCode, String pGeneralRemark, String pPmsIdentifier, String pTransID, String pSeqID)
        {
            // The guest's values are escaped, so that markup in them stays text. ProcessResponse
            // checks that the result is valid XML before sending it.
            StringBuilder retVal = new StringBuilder();
            // Example result:
            // <ReservationDetails><GuestName>Guest</GuestName>…<GenericStatus>1</GenericStatus>…<GeneralRemark>Accepted</GeneralRemark>…<AttemptCount>0</AttemptCount></ReservationDetails>,
            // with the elements always in this order.
            try
            {
                retVal.Append("<ReservationDetails>");
                retVal.Append("<GuestName>" + SecurityElement.Escape(pFullName) + "</GuestName>");
                retVal.Append("<ReservationID>" + SecurityElement.Escape(pAccountNumber) + "</ReservationID>");
                // Status, transaction code, response code, remark and IDs are appended without
                // escaping. The callers in this class pass fixed literals here and the numeric
                // transaction and sequence numbers taken from the event.
                retVal.Append("<GenericStatus>" + pGenericStatus + "</GenericStatus>");
                retVal.Append("<FolioPostingTransCode>" + pFolioPostingTransCode + "</FolioPostingTransCode>");
                retVal.Append("<GeneralResponseCode>" + pGeneralResponseCode + "</GeneralResponseCode>");
                retVal.Append("<GeneralRemark>" + pGeneralRemark + "</GeneralRemark>");
                retVal.Append("<PmsIdentifier>" + SecurityElement.Escape(pPmsIdentifier) + "</PmsIdentifier>");
                retVal.Append("<TransID>" + pTransID + "</TransID>");
                retVal.Append("<SeqID>" + pSeqID + "</SeqID>");
                // AttemptCount always starts at 0 in a newly built body.
                retVal.Append("<AttemptCount>0</AttemptCount>");
                retVal.Append("</ReservationDetails>");
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retVal.ToString();
        }

        /// <summary>
        /// Sends POS Response Info to the PBX web service, or to the message queue when that call fails.
        /// </summary>
        public void ProcessResponse(String body, String ipAddress)
        {
            // Nothing is sent and nothing is logged here when the address is empty or the body is
            // not valid XML; the response for that event is dropped.
            if (!Utils.IsStringEmptyOrNull(ipAddress) && Utils.IsValidXML(body, objSqlConnection))
            {
                // The port comes from the PbxPort app setting, which must exist and be an integer.
                // Otherwise ToString or Int32.Parse throws to the caller.
                if (PBXReservation.AsyncWebserviceCall(ipAddress, Int32.Parse(ConfigurationManager.AppSettings["PbxPort"].ToString()), body, "POSPOSTRESPONSE"))
                {
                    Log.error("Pos Response information successfully sent to 'PlaceXmlinQueue' WebMethod", objSqlConnection);
                }
                else
                {
                    Log.error("Exception occured in 'PlaceXmlinQueue' Webmethod", objSqlConnection);
                    // The queue is used only when the web call returns false; an exception from
                    // the call propagates instead of falling back.
                    Utils.SendMessageToQueue(body, "POSPOSTRESPONSE", objSqlConnection);
                }
            }
        }
        #endregion METHODS

    }
}
