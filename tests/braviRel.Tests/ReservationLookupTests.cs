/*
 * These tests load reservations by ID, call one Reservation look-up each, and compare what comes
 * back with rows the test data holds, flattening tables to strings through Rows. Every test opens
 * its own connection with Db.Open and closes it by leaving its using block. Several tests change
 * stored data (the tax exemption, removing room keys, posting folios on check-out) and then reload
 * to check it. They depend on the assembly's setting that runs tests one at a time, so that no
 * other test sees these changes while they happen.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using Xunit;

namespace braviRel.Tests
{
    /// <summary>
    /// The look-ups and reads the reservation pages and the channel interface make through a
    /// Reservation: availability of an edited stay, the credit limit, tax exemption, room keys, CRS
    /// codes, states and countries, and other reads (data: 30-reslookups.sql).
    /// </summary>
    public class ReservationLookupTests
    {
        /// <summary>
        /// Every test that loads a reservation passes the same two fixed extra arguments, 1 and -1,
        /// so changing them here changes what all tests load.
        /// </summary>
        private static Reservation Load(SqlConnection conn, int reservationID)
        {
            return Reservation.GetReservation(reservationID, 1, -1, conn);
        }

        /// <summary>
        /// Each row as its columns' values joined by spaces, dates as MM-dd.
        /// </summary>
        private static string[] Rows(DataTable table, params string[] columns)
        {
            ArrayList rows = new ArrayList();
            foreach (DataRow row in table.Rows)
            {
                ArrayList values = new ArrayList();
                foreach (string column in columns)
                {
                    // Non-date values go through ToString, so money columns keep the database
                    // scale: a tax of 10 comes out as "10.0000", and a DBNull comes out as an
                    // empty string.
                    values.Add(row[column] is DateTime ? ((DateTime)row[column]).ToString("MM-dd") : row[column].ToString());
                }
                rows.Add(string.Join(" ", (string[])values.ToArray(typeof(string))));
            }
            // Rows come out in the table's own order, so each assertion also depends on the order
            // the query returns them in.
            return (string[])rows.ToArray(typeof(string));
        }

        /// <summary>
        /// Reservation 33001 (room 11, May 1-3) stretched to May 5; reservation 33002 holds room 12
        /// on May 3.
        /// </summary>
        private static Reservation EditedStay(SqlConnection conn)
        {
            Reservation res = Load(conn, 33001);
            res.EndDate = new DateTime(2032, 5, 5);
            // The details list is rebuilt after EndDate changes, so the look-ups that follow take
            // in the nights of May 3 and 4.
            res.setReservDetailslist();
            return res;
        }

        [Fact]
        public void EditedStay_IsOfferedTheRoomsFreeOnEveryNight_ItsOwnRoomIncluded()
        {
            using (SqlConnection conn = Db.Open())
            {
                Reservation res = EditedStay(conn);
                // The availability query runs on a command tied to this explicit transaction,
                // which is committed once the rooms have been read.
                SqlTransaction tran = conn.BeginTransaction();

                DataTable rooms = res.getAvalibleRoomsForTheReservation(1, new SqlCommand { Connection = conn, Transaction = tran });
                tran.Commit();

                // Room 3312 is left out because reservation 33002 holds it on May 3, one of the
                // new nights. Room 3311 is this reservation's own room and is still offered.
                Assert.Equal(new[] { "3311", "3313" }, Rows(rooms, "roomID"));
                // For room 3312, May 4 to 6 misses May 3 and gives true, while May 2 to 4 covers
                // May 3 and gives false.
                Assert.Equal(new[] { true, false }, new[] { res.checkSyndicateRooms(new DateTime(2032, 5, 4), new DateTime(2032, 5, 6), 3312),
                    res.checkSyndicateRooms(new DateTime(2032, 5, 2), new DateTime(2032, 5, 4), 3312) });
            }
        }

        [Fact]
        public void SplitStay_IsNotOfferedARoomOnTheNightAnotherReservationHoldsIt()
        {
            using (SqlConnection conn = Db.Open())
            {
                Reservation res = EditedStay(conn);
                res.IsRoomsSplit = true;

                // With IsRoomsSplit set, the result has one row per night and free room rather
                // than rooms free on every night. Here no command is passed at all.
                DataView nights = res.getAvalibleRoomsForTheReservation(1, null).DefaultView;
                nights.RowFilter = "roomID IN (3311, 3312)";

                // Nights run from May 1 to May 4, since the stay ends May 5. Room 3311 is free on
                // all four nights, and room 3312 on every night except May 3.
                Assert.Equal(new[] { "05-01 3311", "05-01 3312", "05-02 3311", "05-02 3312", "05-03 3311", "05-04 3311", "05-04 3312" },
                    Rows(nights.ToTable(), "dateEffective", "roomID"));
            }
        }

        [Fact]
        public void CreditLimit_OnAConnectionWithoutItsString_IsTheFixedAmountReadThroughTheSetting()
        {
            using (SqlConnection conn = Db.Open())
            {
                Reservation res = Load(conn, 33014);
                // The new connection has no connection string. The Open state checked below shows
                // the method opened one from the setting itself.
                res.ConnBraviRel = new SqlConnection();

                res.calculateReservationCreditLimit();

                Assert.Equal(300d, res.ResMasterFolio.CreditLimit);
                Assert.Equal(ConnectionState.Open, res.ConnBraviRel.State);
                // This connection is not covered by the using block, so the test closes it itself.
                res.ConnBraviRel.Close();
            }
        }

        /// <summary>
        /// Each folio: room charges of 100 + 10 tax on both nights, a minibar charge of 20 and a
        /// payment of 50.
        /// </summary>
        [Theory]
        [InlineData(33011, 120)]  // 50% of all charges (240)
        [InlineData(33012, 110)]  // 50% of the room charges (220)
        [InlineData(33013, 95)]   // 50% of the balance (190)
        [InlineData(33015, 110)]  // the first night's room charge
        public void CreditLimit_IsWhatTheReservationsPropertyPolicyGives(int reservationID, double creditLimit)
        {
            using (SqlConnection conn = Db.Open())
            {
                Reservation res = Load(conn, reservationID);

                // The charges are 2 × (100 + 10) + 20 = 240 in all, of which 220 are room charges.
                // The balance is 240 − 50 = 190, and the first night costs 100 + 10 = 110.
                res.calculateReservationCreditLimit();

                Assert.Equal(creditLimit, res.ResMasterFolio.CreditLimit);
            }
        }

        [Fact]
        public void TaxExemption_ForTheSecondNight_VoidsThatNightsTax()
        {
            using (SqlConnection conn = Db.Open())
            {
                Reservation res = Load(conn, 33016);
                DateTime first = new DateTime(2032, 6, 1), second = new DateTime(2032, 6, 2);
                // Before the exemption, the search over the second night alone finds only that
                // night's tax of 10.
                Assert.Equal(new[] { "06-02 10.0000" }, Rows(res.getFolioItemsForExemption(33016, second, second, conn).Tables[0], "dateEffective", "amount"));

                res.setExemption(33016, 1, second, second, new DateTime(2032, 5, 20), conn);

                // After the exemption, searching both nights finds only the first night's tax, so
                // the voided second-night item no longer counts as open for exemption.
                Assert.Equal(new[] { "06-01 10.0000" }, Rows(res.getFolioItemsForExemption(33016, first, second, conn).Tables[0], "dateEffective", "amount"));
                // The reservation is loaded again so that the balance comes from what is stored,
                // not from the copy in memory.
                Assert.Equal(180d, Load(conn, 33016).CalculateReservationTotalBalance(3301));
            }
        }

        [Fact]
        public void RoomKeys_WaitingAtTheStation_AreReadThenRemoved()
        {
            using (SqlConnection conn = Db.Open())
            {
                Reservation res = new Reservation(conn);

                DataTable keys = res.getKeyInformation("FD1", "ENC1", 3301, conn).Tables[0];
                // The keys are read before they are removed, so the table asserted below still
                // holds the room that was waiting.
                res.removeKeyInformation("FD1", "ENC1", 3301, conn);

                Assert.Equal(new[] { "11" }, Rows(keys, "roomNumber"));
                Assert.Empty(res.getKeyInformation("FD1", "ENC1", 3301, conn).Tables[0].Rows);
                // The overload with the extra argument 1 still returns the removed key's row,
                // while the plain call returns none.
                Assert.Single(res.getKeyInformation("FD1", "ENC1", 3301, conn, 1).Tables[0].Rows);
            }
        }

        [Fact]
        public void CrsCodes_AreTranslated()
        {
            using (SqlConnection conn = Db.Open())
            {
                Reservation res = new Reservation(conn);
                int crsID = res.getInnCenterCRSId("Channel Seven");

                // Assert.Equal compares these values one by one with Equals, so the types matter
                // as well as the values: the rate plan value is the string "12", and the others
                // are ints. The last call looks up the same source code under 34 instead of 33,
                // finds no mapping and gives -1.
                Assert.Equal(new object[] { 7, 2, "12", 331, "DBL", 1, 5, 3301, 41, 42, -1 }, new object[] {
                    crsID,
                    res.getInnCenterCRSCCTypeId(crsID, 33, "VI"),
                    res.getinnCenterRatePlanListValueByCRSRatePlanCode(crsID, "BAR", 33),
                    res.getinnCenterRoomClassIdByCRSRoomTypeCode(crsID, "DBL", "3301"),
                    res.getCRSRoomTypeCodeByinnCenterRoomClassId(crsID, "331", "3301"),
                    res.getinnCenterResStatusIdByCRSResStatusId(crsID, "HK"),
                    res.getinnCenterSourceIdByCrsResSourceId(crsID, "WEB", 33),
                    res.getPropertyId(crsID, "HOTEL33"),
                    res.getListIdBasedonCrsChainCode(crsID, "CH"),
                    res.getListIdBasedonOrigionCode(crsID, "GDS"),
                    res.getinnCenterSourceIdByCrsResSourceId(crsID, "WEB", 34) });
            }
        }

        [Fact]
        public void StatesAndCountries_AreFoundByCodeOrName()
        {
            using (SqlConnection conn = Db.Open())
            {
                Reservation res = new Reservation(conn);

                DataTable state = res.getStateAndCountryIdBasedonState("California");

                // The IDs are compared as strings, so the test does not depend on the columns'
                // numeric types.
                Assert.Equal(new object[] { "10", "1" }, new object[] { state.Rows[0]["stateID"].ToString(), state.Rows[0]["countryID"].ToString() });
                Assert.Equal(new[] { "11", "1", "2", "United Kingdom" }, new[] { res.getStateIdBasedOnState("NY"),
                    res.getCountryIdBasedOnState("NY"), res.getCountryIdBasedonCountry("GB"), res.getCountryNameBasedonCountryId("2") });
            }
        }

        [Fact]
        public void UnknownStateCode_GivesNoRowAndNoIDs()
        {
            using (SqlConnection conn = Db.Open())
            {
                Reservation res = new Reservation(conn);

                Assert.Empty(res.getStateAndCountryIdBasedonState("ZZ").Rows);
                // A code that is not found gives the string "-1" rather than an empty value or an
                // exception.
                Assert.Equal(new[] { "-1", "-1" }, new[] { res.getStateIdBasedOnState("ZZ"), res.getCountryIdBasedOnState("ZZ") });
            }
        }

        [Fact]
        public void OtherReads_GiveTheReservationPropertyAndConfirmationNumber_AndCheckOutPostsThePendingItems()
        {
            using (SqlConnection conn = Db.Open())
            {
                Reservation res = Load(conn, 33017);

                // These reads go by the ID passed in, reservation 33001, and not by the loaded
                // reservation 33017.
                DataSet info = res.getReservationInformation(33001);
                Assert.Equal(new[] { "Ida" }, Rows(info.Tables[0], "guestFirstName"));
                // Table 1 holds one row per night of the stay, each with the room number assigned
                // that night.
                Assert.Equal(new[] { "05-01 11", "05-02 11" }, Rows(info.Tables[1], "dateEffective", "roomNumber"));
                Assert.Equal(1, Convert.ToInt32(res.getPropertyDetails(3301).Tables[0].Rows[0]["assignRoomsAutomatic"]));
                Assert.Equal(433001, res.getConfirmationNo(33001));

                res.postFoliosOnCheckOut(innConstants.DefaultGuid, 1);

                ArrayList statuses = new ArrayList();
                // The reservation is reloaded so the statuses come from the stored folio items
                // after check-out.
                foreach (FolioItem item in Load(conn, 33017).ResMasterFolio.FolioItems)
                {
                    statuses.Add(item.amount + ":" + item.transactionStatusID);
                }
                // The item with amount 8 must be found with status 2 and never with status 1,
                // which is how the test checks that check-out posted the pending items.
                Assert.Contains("8:2", statuses.ToArray());
                Assert.DoesNotContain("8:1", statuses.ToArray());
            }
        }
    }
}
