/*
 * Runs the PBX and POS adapters against the configured database and checks the results through
 * direct SQL reads. Events are XML strings built by Event, CheckEvent and ItemEvent, with keys
 * paired with values. Tests that produce a POS reply start PbxWebService first, so a listener is
 * up on the configured port before the adapter sends. That process writes everything it receives
 * to a file, which the tests read through Recorded. When no listener is running, the reply goes to
 * the private posresponse queue instead, and ReceiveQueued reads it from there.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Messaging;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;
using Xunit;

namespace braviRel.Tests
{
    /// <summary>
    /// The PBX and POS interfaces, called as the interface service calls them: an event string
    /// for a property, with the PBX interface's web service (stubs/PbxWebService) on 127.0.0.1.
    /// </summary>
    public class AdapterTests
    {
        /// <summary>
        /// Read on every access, so every adapter and every Scalar query uses the same "dbString"
        /// app setting; a missing key gives null.
        /// </summary>
        private static string ConnString
        {
            get { return ConfigurationManager.AppSettings["dbString"]; }
        }

        /// <summary>
        /// A value read back from the database stand-in.
        /// </summary>
        /// <summary>
        /// Reads one stored value; the values in the query are passed as @p0, @p1, ...
        /// </summary>
        private static object Scalar(string sql, params object[] values)
        {
            // The connection is disposed on leaving the block, so each query opens its own
            // connection and leaves nothing open between assertions.
            using (SqlConnection conn = Db.Open())
            {
                SqlCommand command = new SqlCommand(sql, conn);
                // Values are bound by position: Scalar("... @p0 AND @p1", 6201, 1) binds 6201 to
                // @p0 and 1 to @p1, so the order of arguments must match the placeholder numbers.
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }
                // Gives the first column of the first row, or null when no row matches, so an
                // assertion on a missing row fails on a null rather than throwing here.
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// An event string as the interface service hands it on: one element per key.
        /// </summary>
        private static string Event(params string[] keysAndValues)
        {
            // Arguments are taken in key, value pairs, so an odd-length list throws
            // IndexOutOfRangeException on the last key. Event("a", "x&y") gives
            // "<Event><a>x&amp;y</a></Event>".
            StringBuilder xml = new StringBuilder("<Event>");
            for (int i = 0; i < keysAndValues.Length; i += 2)
            {
                // Only the value is escaped; the key is written as given, so a key must already be
                // a valid element name.
                xml.Append("<" + keysAndValues[i] + ">" + SecurityElement.Escape(keysAndValues[i + 1]) + "</" + keysAndValues[i] + ">");
            }
            return xml.Append("</Event>").ToString();
        }

        /// <summary>
        /// Builds the POS check header (POSPOSTREQUESTEVENT). The transID is written twice, as
        /// pszPOSTransactionIDNumber and nTransID, and must match the nTransID of the ItemEvent
        /// that follows it. The guest name written here is the one expected back in the reply to
        /// the PBX web service.
        /// </summary>
        private static string CheckEvent(int transID, string roomNumber, string checkNumber, string total)
        {
            return Event("pszRoomNumber", roomNumber, "pszStatus", "1", "pszAccountNumber", "", "pszGuestID", "", "pszTime", "1930",
                "pszDuration", "", "pszExpirationDate", "", "pszChargeDescription", "Dinner", "nTotalChargeAmount", total,
                "nPrepaymentAmount", "0", "nTipAmount", "0", "pszRevenueCode", "1", "pszFolioPostingTransCode", "2",
                "pszTerminalNumber", "1", "pszPOSTransactionIDNumber", transID.ToString(), "pszAgentID", "", "pszTableID", "12",
                "nNumberOfCovers", "2", "pszMealTimePeriod", "", "pszServerID", "5", "pszCheckNumber", checkNumber,
                "pszChargeNumber", "1", "pszTenderKeyNumber", "1", "bSplitIndicator", "False", "pszFullName", "Di Eng",
                "pszTrack2", "", "pszPOSIdentifier", "POS1", "pszAccountType", "", "pszPMSIdentifier", "PMS1",
                "nNumberOfChildCovers", "0", "nTransID", transID.ToString(), "nSequenceNumber", "0");
        }

        /// <summary>
        /// Builds one check item (POSPOSTREQUESTDATAEVENT). It is joined to its header by nTransID.
        /// Tests that pass a zero amount, or a transID with no stored header, get "NoData".
        /// </summary>
        private static string ItemEvent(int transID, int sequenceNumber, string chargeAmount)
        {
            return Event("nChargeAmount", chargeAmount, "nTipAmount", "0", "nServiceCharge", "0", "nTaxAmount", "0", "nDiscount", "0",
                "pszCategory", "1", "pszSelectedItemDescription", "Steak", "pszSelectedItemNumber", "12", "pszTenderKeyNumber", "1",
                "pszTerminalNumber", "1", "nTransID", transID.ToString(), "nSequenceNumber", sequenceNumber.ToString());
        }

        /// <summary>
        /// The PBX interface's web service stand-in on PbxPort, recording what it is sent.
        /// </summary>
        private sealed class PbxWebService : IDisposable
        {
            private readonly Process process;
            /// <summary>
            /// A new GUID per instance gives each test its own record file, so one test never reads
            /// another test's traffic.
            /// </summary>
            public readonly string RecordFile = Path.Combine(Path.GetTempPath(), "pbx-" + Guid.NewGuid().ToString("N") + ".txt");

            public PbxWebService()
            {
                string port = ConfigurationManager.AppSettings["PbxPort"];
                string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PbxWebService.exe");
                // Starts PbxWebService.exe under mono with the port and the record-file path as
                // arguments; the path is quoted because the temp directory may contain spaces.
                process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + port + " \"" + RecordFile + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
                // Polls the port up to 100 times, 100 ms apart, about ten seconds in all. The
                // constructor returns on the first successful connection, so adapters only send
                // once the listener is up.
                for (int i = 0; i < 100; i++)
                {
                    try
                    {
                        using (new TcpClient("127.0.0.1", int.Parse(port)))
                        {
                            return;
                        }
                    }
                    catch (SocketException)
                    {
                        Thread.Sleep(100);
                    }
                }
            }

            public string Recorded
            {
                // An empty string until the service writes its first message, so Assert.Contains
                // fails cleanly instead of throwing FileNotFoundException.
                get { return File.Exists(RecordFile) ? File.ReadAllText(RecordFile) : string.Empty; }
            }

            public void Dispose()
            {
                // The process is killed and waited for before the file is deleted, so the service
                // no longer holds the file open when File.Delete runs.
                process.Kill();
                process.WaitForExit();
                File.Delete(RecordFile);
            }
        }

        /// <summary>
        /// The first message on the interface service's reply queue whose body holds the text.
        /// </summary>
        private static string ReceiveQueued(string text)
        {
            // The local private queue posresponse is where ProcessResponse puts a reply it could
            // not deliver to the web service.
            using (MessageQueue queue = new MessageQueue(@".\private$\posresponse"))
            {
                // The body must be read with a string XmlMessageFormatter so that Body comes back
                // as the string the adapter queued.
                queue.Formatter = new XmlMessageFormatter(new[] { typeof(string) });
                for (int i = 0; i < 50; i++)
                {
                    // Receive removes each message, so non-matching messages are consumed. An
                    // empty queue makes Receive throw MessageQueueException after five seconds,
                    // and null comes back only after 50 non-matching messages.
                    string body = (string)queue.Receive(TimeSpan.FromSeconds(5)).Body;
                    if (body.Contains(text))
                    {
                        return body;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Station 2101 belongs to room 101 under property 601, so the call lands on that room's
        /// folio 6201 as a master item plus a tax item.
        /// </summary>
        [Fact]
        public void CallCharge_IsPostedToTheGuestFolioWithItsTax()
        {
            PBXAdapter adapter = new PBXAdapter(ConnString);
            string call = Event("pszStationNumber", "2101", "pszPhoneNumber", "5551234", "nAmount", "2.50", "pszTime", "1015",
                "pszDuration", "3:00", "pszCallType", "L");

            Assert.Equal("Success", adapter.CreateFolioItemForPBX(call, "CALLCHARGE", "601", new DateTime(2026, 3, 2)));

            // The caption is call type description, number, duration and room, joined by " - ";
            // "L" reads as "Local", as HouseAccountAndCallType_AreLookedUp checks.
            Assert.Equal("Local - 5551234 - 3:00 - 101", Scalar("SELECT displayCaption FROM folioItem WHERE folioID = @p0 AND isMaster = @p1 AND amount = @p2", 6201, 1, 2.5m));
            // The tax posted on the 2.50 call is 0.25, stored as its own folioItem row under
            // ledger account 6310.
            Assert.Equal(0.25m, Scalar("SELECT amount FROM folioItem WHERE folioID = @p0 AND ledgerAccountID = @p1", 6201, 6310));
        }

        [Fact]
        public void CallCharge_FromARoomWhoseFolioIsClosed_GoesToTheHouseAccount()
        {
            PBXAdapter adapter = new PBXAdapter(ConnString);

            // Room 102's folio 6202 is closed, so the charge still returns "Success" but is posted
            // elsewhere.
            Assert.Equal("Success", adapter.PostCallChargeEvent("2102", "5550102", 1.0, new DateTime(2026, 3, 2), "0900", "1:00", "L", "601"));

            // Nothing is added to the closed folio 6202; the next assertion finds the charge on
            // the house-account folio 6250, still captioned with room 102.
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM folioItem WHERE folioID = @p0", 6202));
            Assert.Equal("Local - 5550102 - 1:00 - 102", Scalar("SELECT displayCaption FROM folioItem WHERE folioID = @p0 AND isMaster = @p1 AND displayCaption LIKE @p2", 6250, 1, "%5550102%"));
        }

        [Fact]
        public void CallCharge_FromAStationWithNoRoomMapping_FailsWhenThereIsNoHouseAccount()
        {
            PBXAdapter adapter = new PBXAdapter(ConnString);

            // Station 2999 has no room, and property 603 has no default house account, so the
            // adapter returns this message instead of "Success".
            Assert.Equal("There is no default HouseAccount for this Property", adapter.PostCallChargeEvent("2999", "5550999", 1.0, new DateTime(2026, 3, 2), "0900", "1:00", "L", "603"));
        }

        [Fact]
        public void VideoOnDemand_ByRoomNumber_IsPostedToTheGuestFolio()
        {
            PBXAdapter adapter = new PBXAdapter(ConnString);
            string movie = Event("pszRoomNumber", "103", "pszStationNumber", "", "nChargeAmount", "9.99", "pszTime", "2000",
                "pszDuration", "120", "pszDescription", "Movie");

            Assert.Equal("Success", adapter.CreateFolioItemForVideoOnDemand(movie, "VIDEOONDEMAND", "601", "3", DateTime.Today));

            // The caption is the event's pszDescription and pszDuration, "Movie - 120", posted
            // under ledger account 6303 on folio 6203 for room 103.
            Assert.Equal("Movie - 120", Scalar("SELECT displayCaption FROM folioItem WHERE folioID = @p0 AND isMaster = @p1 AND ledgerAccountID = @p2", 6203, 1, 6303));
        }

        [Fact]
        public void ReservationForARoom_IsFound()
        {
            POSAdapter adapter = new POSAdapter(ConnString);

            // The result comes back as a DataSet; its first table holds one row per matching
            // reservation.
            DataTable reservation = adapter.getReservationDetailsBasedonRoomNumber("6022", "-1", "602").Tables[0];

            // Row 0 is the reservation found for the given arguments: reservation 6105 in room
            // 202.
            Assert.Equal(6105, reservation.Rows[0]["reservationID"]);
            Assert.Equal("202", reservation.Rows[0]["roomNumber"]);
        }

        [Fact]
        public void PosCheck_IsPostedToTheRoomsFolioAndAccepted()
        {
            // The service must be running before the adapter posts, because each POS event sends a
            // reply to it.
            using (PbxWebService service = new PbxWebService())
            {
                POSAdapter adapter = new POSAdapter(ConnString);

                // A food-and-beverage check: its items become the posting's sub-transactions.
                Assert.Equal("Success", adapter.PosRelatedEvents(CheckEvent(6401, "201", "77", "25.00"), "POSPOSTREQUESTEVENT", "602", "C1", "8", DateTime.Today));
                // Only the item event, joined to the header by transID 6401, produces the folio
                // posting checked below.
                Assert.Equal("Success", adapter.PosRelatedEvents(ItemEvent(6401, 1, "25.00"), "POSPOSTREQUESTDATAEVENT", "602", "C1", "8", DateTime.Today));

                // The master item's caption is "BAR-" followed by the check's
                // pszChargeDescription.
                Assert.Equal("BAR-Dinner", Scalar("SELECT displayCaption FROM folioItem WHERE folioID = @p0 AND isMaster = @p1", 6204, 1));
                // The item becomes a non-master sub-item: CONCAT of caption and amount gives "Food
                // 25.0000", the amount at four decimal places.
                Assert.Equal("Food 25.0000", Scalar("SELECT CONCAT(displayCaption, ' ', amount) FROM folioItem WHERE folioID = @p0 AND isMaster = @p1", 6204, 0));
                // The reply carries the guest name from the check's pszFullName, with an empty
                // ReservationID and GenericStatus 1.
                Assert.Contains("<GuestName>Di Eng</GuestName><ReservationID></ReservationID><GenericStatus>1</GenericStatus>", service.Recorded);
                Assert.Contains("<GeneralRemark>Accepted</GeneralRemark><PmsIdentifier>PMS1</PmsIdentifier><TransID>6401</TransID>", service.Recorded);
            }
        }

        [Fact]
        public void PosCheck_SentAgain_VoidsTheFirstPosting()
        {
            using (new PbxWebService())
            {
                POSAdapter adapter = new POSAdapter(ConnString);
                // Trans IDs 6402 and 6403 send the same check number 78 for room 203, so the
                // second check arrives as a duplicate of the first.
                for (int transID = 6402; transID <= 6403; transID++)
                {
                    // The header's result is not checked; only the item event's result and the
                    // stored statuses matter here.
                    adapter.PosRelatedEvents(CheckEvent(transID, "203", "78", "30.00"), "POSPOSTREQUESTEVENT", "602", "C1", "2", DateTime.Today);
                    Assert.Equal("Success", adapter.PosRelatedEvents(ItemEvent(transID, 1, "30.00"), "POSPOSTREQUESTDATAEVENT", "602", "C1", "2", DateTime.Today));
                }
            }

            // Ordered by transactionID, the first posting now has status 3 and the second has 1:
            // the repeat voided the earlier posting and kept its own.
            Assert.Equal("3,1", Scalar("SELECT GROUP_CONCAT(transactionStatusID ORDER BY transactionID) FROM folioItem WHERE folioID = @p0 AND isMaster = @p1", 6206, 1));
        }

        [Fact]
        public void UpdateMaidCodeStatus_RecordsTheMappedRoomCondition()
        {
            PBXAdapter adapter = new PBXAdapter(ConnString);

            // Maid code "2" from station 2101 under property 601 is stored for that station's
            // room.
            Assert.Equal("Success", adapter.UpdateMaidCodeStatus("2101", "2", "601", new DateTime(2026, 3, 2)));

            // The stored roomConditionID is 4, the condition mapped from maid code 2, on room
            // 6011.
            Assert.Equal(4, Scalar("SELECT roomConditionID FROM housekeepingRoomCondition WHERE roomID = @p0", 6011));
        }

        [Fact]
        public void HouseAccountAndCallType_AreLookedUp()
        {
            PBXAdapter adapter = new PBXAdapter(ConnString);
            using (SqlConnection conn = Db.Open())
            {
                // Property 601 has house account 6050; the -1 first argument is passed as the
                // tests call it.
                Assert.Equal(6050, adapter.getDefaultHouseAccountIDBasedonPropertyID(-1, 601, conn));
                // A property with no default house account gives -1, which is why
                // PostCallChargeEvent reports the missing house account.
                Assert.Equal(-1, adapter.getDefaultHouseAccountIDBasedonPropertyID(-1, 602, conn));
                // The same connection is passed to every lookup, so all three read through one
                // open connection.
                Assert.Equal("Local", adapter.CallTypeDescbyCallTypeID("L", conn));
            }
        }

        [Fact]
        public void PosItemEvent_WithNoAmounts_IsNoData()
        {
            POSAdapter adapter = new POSAdapter(ConnString);

            // An item with sequence 0 and a zero charge on trans 6201 posts nothing and returns
            // "NoData".
            Assert.Equal("NoData", adapter.PosRelatedEvents(ItemEvent(6201, 0, "0"), "POSPOSTREQUESTDATAEVENT", "602", "C1", "8", DateTime.Today));
        }

        [Fact]
        public void PosReply_IsSentToThePbxWebService()
        {
            using (PbxWebService service = new PbxWebService())
            {
                POSAdapter adapter = new POSAdapter(ConnString);
                // An ending event for a check never stored: nothing is posted and the reply is Denied.
                Assert.Equal("NoData", adapter.PosRelatedEvents(ItemEvent(6202, 1, "0"), "POSPOSTREQUESTDATAEVENT", "602", "C1", "8", DateTime.Today));

                // The recorded text is the message name "POSPOSTRESPONSE", a space, then the XML
                // body. Every field is written, even empty ones, in this exact order, with SeqID
                // taken from the item event.
                Assert.Contains("POSPOSTRESPONSE <ReservationDetails><GuestName></GuestName><ReservationID></ReservationID><GenericStatus>0</GenericStatus>"
                    + "<FolioPostingTransCode>0</FolioPostingTransCode><GeneralResponseCode></GeneralResponseCode><GeneralRemark>Denied</GeneralRemark>"
                    + "<PmsIdentifier></PmsIdentifier><TransID>6202</TransID><SeqID>1</SeqID><AttemptCount>0</AttemptCount></ReservationDetails>", service.Recorded);
            }
        }

        [Fact]
        public void PosReply_ForAGuestNameWithMarkup_IsSentWithTheNameAsText()
        {
            using (PbxWebService service = new PbxWebService())
            {
                POSAdapter adapter = new POSAdapter(ConnString);

                // The name and reservation ID carry markup characters; the second argument is the
                // web service's host.
                adapter.ProcessResponse(POSAdapter.PosPostResponseMessageBody("Lee & Sons <Ltd>", "A&1", "1", "0", "", "Accepted", "PMS1", "6204", "1"), "127.0.0.1");

                // In the recorded reply, & and < > arrive as &amp;, &lt; and &gt;, so the values
                // stay text inside their elements.
                Assert.Contains("<GuestName>Lee &amp; Sons &lt;Ltd&gt;</GuestName><ReservationID>A&amp;1</ReservationID><GenericStatus>1</GenericStatus>", service.Recorded);
            }
        }

        [Fact]
        public void PosReply_ThatCannotReachTheWebService_IsQueued()
        {
            // No PbxWebService is started in this test, so nothing listens on the port when the
            // reply is sent.
            string body = POSAdapter.PosPostResponseMessageBody("Ann Lee", "6203", "1", "0", "", "Accepted", "PMS", "6203", "1");
            POSAdapter adapter = new POSAdapter(ConnString);

            // The delivery fails, so the body is put on the posresponse queue instead of being
            // lost.
            adapter.ProcessResponse(body, "127.0.0.1");

            // The queued body equals the built body exactly, found by its TransID among any other
            // queued replies.
            Assert.Equal(body, ReceiveQueued("<TransID>6203</TransID>"));
        }
    }
}
