/*
 * Tests how a folio posts room charges from a stay's nights and rates, and how it moves, re-posts
 * and sums them. The helpers build a list of room-nights, read the rate data sets, create an empty
 * master folio and set up a reservation. Each test passes these to one folio method and checks the
 * items that result. The regeneration tests call CreateAutoGenerationItems first and then
 * CreateAutoGenerationItemsForRecreation on the changed nights. The long-stay tests call
 * LongStayRates directly. ChargedFolio posts a fixed set of items, and the cancellation and
 * credit-limit tests total them in different ways. Each test opens its own connection through
 * Db.Open and disposes of it at the end.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using braviRel;
using Xunit;

namespace braviRel.Tests
{
    /// <summary>
    /// Room charges generated from a stay's rates, room moves, cancellation and credit amounts, as
    /// a Reservation runs them on its master folio, against the database stand-in
    /// (data/16-roomcharges.sql).
    /// </summary>
    public class RoomChargeTests
    {
        /// <summary>
        /// A stay's room-nights as a Reservation builds them: one a night from the date given, in
        /// room 161 of property 1601 for two adults, on one rate.
        /// </summary>
        private static ArrayList Nights(DateTime first, int count, string rateID, string rateValue, string propertyID = "1601")
        {
            ArrayList nights = new ArrayList();
            // Each night gets the first date plus its offset, so count nights run from first up to
            // the night before first.AddDays(count).
            for (int night = 0; night < count; night++)
            {
                RoomAssignment assignment = new RoomAssignment();
                // The date is kept as text in Global.strDateFormat, the same format for every
                // night this helper builds.
                assignment.dateEffective = first.AddDays(night).ToString(Global.strDateFormat);
                assignment.rateID = rateID;
                assignment.rateValue = rateValue;
                assignment.rateName = "Rate " + rateID;
                assignment.roomID = "161";
                assignment.roomNumber = "161";
                assignment.roomClassID = "161";
                assignment.propertyID = propertyID;
                assignment.maxAdults = "2";
                assignment.maxChildren = "0";
                // The first generation test sets this to 0 for its custom-priced night, so 1 here
                // marks a night priced from the rate.
                assignment.InvRate = 1;
                nights.Add(assignment);
            }
            return nights;
        }

        /// <summary>
        /// The rate details of plan 1601 for the stay, as the Reservation reads them.
        /// </summary>
        private static DataSet Rates(SqlConnection conn, DateTime start, DateTime end)
        {
            // Only the dates change between calls; plan 1601 and the other arguments are the same
            // for every test that uses it.
            return new FolioQueries(conn).getInventoryRates(2, 2, start, end, 1, -1, -1, -1, -1, -1, null, 1601, null);
        }

        /// <summary>
        /// The long-stay rates of plan 1602, as the Reservation reads them for a long stay.
        /// </summary>
        private static DataSet LongStayRates(SqlConnection conn, DateTime start, DateTime end)
        {
            // Same as Rates, but it reads the monthly rates of plan 1602 that the long-stay tests
            // split into lines.
            return new FolioQueries(conn).getMonthlyInventoryRates(2, 2, start, end, 1, -1, 16, -1, -1, -1, null, 1602, null);
        }

        /// <summary>
        /// A new reservation's master folio.
        /// </summary>
        private static FolioClass NewFolio(SqlConnection conn, int reservationID)
        {
            // The generation tests check the whole item list right after posting, so a folio built
            // this way holds no items before that.
            return new FolioClass(reservationID, 1, 3, conn, "Master", "Master Folio", 1, 1601, -1);
        }

        /// <summary>
        /// Builds a reservation on plan 1601 for the given dates. Its property detail holds only a
        /// clientID of 16.
        /// </summary>
        private static Reservation Stay(SqlConnection conn, DateTime start, DateTime end)
        {
            Reservation reservation = new Reservation(conn);
            reservation.RatePlanID = "1601";
            reservation.RatePlanName = "B&B";
            reservation.StartDate = start;
            reservation.EndDate = end;
            reservation.propertyOptions = new property(conn, 1601);
            // Replaces any detail the property constructor loaded with a table that has a single
            // clientID column and one row.
            reservation.propertyOptions.PropertyDetail = new DataSet();
            reservation.propertyOptions.PropertyDetail.Tables.Add().Columns.Add("clientID");
            reservation.propertyOptions.PropertyDetail.Tables[0].Rows.Add("16");
            return reservation;
        }

        /// <summary>
        /// Room charges that still count: items with transaction status 3 are left out, which is
        /// the status ChargedFolio gives its void charge.
        /// </summary>
        private static FolioItem[] RoomCharges(FolioClass folio)
        {
            return folio.FolioItems.Cast<FolioItem>().Where(item => item.ledgerAccountName == "Room Charge" && item.transactionStatusID != 3).ToArray();
        }

        /// <summary>
        /// Shows each item as day of month, ledger account and amount, so a 630 room charge on the
        /// 6th reads "6 Room Charge 630". Month and year are dropped.
        /// </summary>
        private static object[] Lines(FolioClass folio)
        {
            return folio.FolioItems.Cast<FolioItem>().Select(item => (object)(item.dateEffective.Day + " " + item.ledgerAccountName + " " + item.amount)).ToArray();
        }

        [Fact]
        public void Generate_CaptionsCustomAndDerivedNightsAndPostsLongStayLinesWithTheirComponents()
        {
            using (SqlConnection conn = Db.Open())
            {
                // A custom-priced night, a night on the derived rate 1605, a night on 1601.
                DateTime june = new DateTime(2026, 6, 1);
                // Starts with three plain nights on 1601 at 100. The first night is then made
                // custom-priced at 85, and the second is put on the derived rate 1605 at 90.
                ArrayList nights = Nights(june, 3, "1601", "100");
                ((RoomAssignment)nights[0]).InvRate = 0;
                ((RoomAssignment)nights[0]).rateValue = "85";
                ((RoomAssignment)nights[1]).DerivedRateID = 1605;
                ((RoomAssignment)nights[1]).rateValue = "90";
                FolioClass folio = NewFolio(conn, 16001);
                folio.CreateAutoGenerationItems(nights, 16001, 1, Rates(conn, june, june.AddDays(3)), false, 0, Stay(conn, june, june.AddDays(3)));
                // Each night keeps its own caption, and its amount is the rateValue set on that
                // night (85, 90, 100). So a custom or derived night is not repriced from the rate
                // table.
                Assert.Equal(new[] { "Bed and Breakfast", "Member", "Rate 1601" }, folio.FolioItems.Cast<FolioItem>().Select(item => item.displayCaption));
                Assert.Equal(new[] { 85.0, 90, 100 }, folio.FolioItems.Cast<FolioItem>().Select(item => item.amount));
                // The derived rate ID on the second room assignment is carried onto the second
                // posted item.
                Assert.Equal(1605, folio.getFolioItem(1).DerivedRateID);

                // A long stay of 1 Jul to 15 Aug, lines from the first of each month, with the
                // monthly parking of package 163.
                DateTime july = new DateTime(2026, 7, 1);
                Reservation longStay = Stay(conn, july, july.AddDays(45));
                longStay.IsLongRes = true;
                // The 103.33 nightly value is not what gets charged: the lines below come from the
                // monthly rates of plan 1602.
                longStay.RoomsAssignmentList = Nights(july, 45, "1606", "103.33");
                FolioClass longFolio = NewFolio(conn, 16002);
                // The split format is read from the folio's user container, not from the
                // reservation.
                longFolio.innUserContainer = new UserContainer { LongReservationFormat = (int)Enums.LongStayOptions.FirstDayEachMonth };
                longFolio.CreateAutoGenerationItems(longStay.RoomsAssignmentList, 16001, 1, LongStayRates(conn, july, july.AddDays(45)), false, 0, longStay);
                // The 45 nights split into 31 in July and 14 in August. July posts the full 3100.
                // August posts 3100 × 14 / 31 = 1400. Each room line is followed by its package
                // line at one tenth of it (310, 140).
                Assert.Equal(new object[] { "1 Room Charge 3100", "1 Package 310", "1 Room Charge 1400", "1 Package 140" }, Lines(longFolio));
                // ItemQuantity is the number of nights a line covers, and a package line repeats
                // the count of its room line.
                Assert.Equal(new[] { 31, 31, 14, 14 }, longFolio.FolioItems.Cast<FolioItem>().Select(item => item.ItemQuantity));
            }
        }

        [Fact]
        public void Regenerate_ChargesOnlyTheNewNightsAndReportsANightWithoutARate()
        {
            using (SqlConnection conn = Db.Open())
            {
                // Booked 10-13 Jun, changed to 8-24 Jun: nightly to the 14th, then the weekly rate
                // (a week from the 15th and a prorated night on the 22nd), and no rate for the night
                // of the 23rd.
                FolioClass folio = NewFolio(conn, 16003);
                Reservation reservation = Stay(conn, new DateTime(2026, 6, 8), new DateTime(2026, 6, 24));
                DataSet rates = Rates(conn, new DateTime(2026, 6, 8), new DateTime(2026, 6, 24));
                // The first posting covers only the three nights of the original booking, the 10th
                // to the 12th.
                folio.CreateAutoGenerationItems(Nights(new DateTime(2026, 6, 10), 3, "1601", "100"), 16001, 1, rates, false, 0, reservation);
                ArrayList nights = Nights(new DateTime(2026, 6, 8), 16, "1601", "100");
                // Indexes 7 to 14 are the nights of the 15th to the 22nd and go on the weekly rate
                // 1602. Index 15, the night of the 23rd, is left with no rate.
                for (int night = 7; night < 16; night++)
                {
                    ((RoomAssignment)nights[night]).rateID = night < 15 ? "1602" : string.Empty;
                }

                // The last two arguments are the previous arrival and departure as text. The
                // nights already charged, the 10th to the 12th, are kept rather than charged
                // again.
                folio.CreateAutoGenerationItemsForRecreation(nights, 16001, 1, rates, false, 0, reservation, "06/10/2026", "06/13/2026");

                // Nightly charges for the 8th, 9th, 13th and 14th join the kept 10th to 12th. Then
                // come the week on the 15th and one night on the 22nd. The 23rd posts nothing.
                Assert.Equal(new[] { 8, 9, 10, 11, 12, 13, 14, 15, 22 }, RoomCharges(folio).Select(item => item.dateEffective.Day));
                // Items 7 and 8 are the last two: the week at 630 for 7 nights, then the single
                // night at 100.
                Assert.Equal(new object[] { 630.0, 7, 100.0 }, new object[] { folio.getFolioItem(7).amount, folio.getFolioItem(7).ItemQuantity, folio.getFolioItem(8).amount });
                // The night without a rate is reported through Errmsg rather than by an exception,
                // and the rest of the stay is still posted.
                Assert.Equal("The reservation is successfully extended, but a rate could not be determined", reservation.Errmsg);
            }
        }

        [Fact]
        public void LongStayRates_SplitsTheStayByEachLongReservationFormat()
        {
            using (SqlConnection conn = Db.Open())
            {
                // 10 Jan to 20 Feb on the monthly rate (3100, prorated by the days of the month).
                DateTime start = new DateTime(2026, 1, 10);
                DateTime end = new DateTime(2026, 2, 20);
                DataTable rates = LongStayRates(conn, start, end).Tables[0];
                // 41 nights from the 10th of January run to the 19th of February. February has 28
                // days in this year.
                ArrayList nights = Nights(start, 41, "1606", "100");
                FolioClass folio = NewFolio(conn, 16004);
                // Date booked: a full period of 31 nights at 3100, then 10 nights at 3100 × 10 /
                // 28 = 1107.14. First of each month: 3100 × 22 / 31 = 2200 and 3100 × 19 / 28 =
                // 2103.57. Format 3 splits 21 and 20 nights, which works out at 100 a night.
                foreach (object[] expected in new[]
                {
                    new object[] { Enums.LongStayOptions.DateBooked, new[] { 31, 10 }, new[] { 3100, 1107.14 } },
                    new object[] { Enums.LongStayOptions.FirstDayEachMonth, new[] { 22, 19 }, new[] { 2200, 2103.57 } },
                    new object[] { 3, new[] { 21, 20 }, new[] { 2100.0, 2000 } },
                })
                {
                    // The first element is a boxed enum in two rows and a plain int in the third.
                    // Convert.ToInt32 turns either into the int the method takes.
                    DataTable lines = folio.LongStayRates(start, end, rates, nights, Convert.ToInt32(expected[0]));
                    Assert.Equal((int[])expected[1], lines.Rows.Cast<DataRow>().Select(row => (int)row["Interval"]));
                    Assert.Equal((double[])expected[2], lines.Rows.Cast<DataRow>().Select(row => (double)row["Amount"]));
                    // The second line takes its rate from the monthly rate, its room from the
                    // nights and its display name from the rate.
                    Assert.Equal(new object[] { 1606, 161, "Monthly" }, new[] { lines.Rows[1]["rateID"], lines.Rows[1]["roomID"], lines.Rows[1]["rateDisplayName"] });
                }
            }
        }

        [Fact]
        public void LongStayRates_AStayShorterThanTheMonthEndsWithItsLastNight()
        {
            using (SqlConnection conn = Db.Open())
            {
                // 20 nights from 29 Jan by the date booked, 5 nights from 20 Jan by the first of
                // each month: one line each, prorated from 3100 a month.
                FolioClass folio = NewFolio(conn, 16004);
                DateTime late = new DateTime(2026, 1, 29), mid = new DateTime(2026, 1, 20);
                // By date booked, the period from the 29th of January has 31 days, so 20 nights
                // come to 3100 × 20 / 31 = 2000. By first of month, 5 January nights come to 3100
                // × 5 / 31 = 500.
                DataRow booked = folio.LongStayRates(late, late.AddDays(20), LongStayRates(conn, late, late.AddDays(20)).Tables[0], Nights(late, 20, "1606", "100"), (int)Enums.LongStayOptions.DateBooked).Rows[0];
                DataRow firstDay = folio.LongStayRates(mid, mid.AddDays(5), LongStayRates(conn, mid, mid.AddDays(5)).Tables[0], Nights(mid, 5, "1606", "100"), (int)Enums.LongStayOptions.FirstDayEachMonth).Rows[0];
                Assert.Equal(new object[] { 20, 2000.0, 5, 500.0 }, new[] { booked["Interval"], booked["Amount"], firstDay["Interval"], firstDay["Amount"] });
            }
        }

        [Fact]
        public void LongStayRates_TheCheapestCoveringRateComesWithItsOwnPackage()
        {
            using (SqlConnection conn = Db.Open())
            {
                // March on plan 8200000: 2900 without a package between 3100 and 3000 with parking.
                DateTime march = new DateTime(2026, 3, 1);
                // Plan 8200000 has three rates covering March; the test expects the cheapest one
                // to be picked.
                DataTable rates = new FolioQueries(conn).getMonthlyInventoryRates(2, 2, march, march.AddDays(31), 1, -1, 16, -1, -1, -1, null, 8200000, null).Tables[0];
                DataRow line = NewFolio(conn, 16004).LongStayRates(march, march.AddDays(31), rates, Nights(march, 31, "8200002", "100"), (int)Enums.LongStayOptions.DateBooked).Rows[0];
                // The line takes the 2900 rate and its empty package. It does not take the parking
                // package of a dearer rate.
                Assert.Equal(new object[] { 8200002, 2900.0, DBNull.Value }, new[] { line["rateID"], line["Amount"], line["packageID"] });
            }
        }

        [Fact]
        public void ReRoom_MovesEachNightsItemsToItsRoomAndDateAndTheRestToTheFirstRoom()
        {
            using (SqlConnection conn = Db.Open())
            {
                // Stored stay of 1-4 Sep in room 161: nights 2 and 3 move to room 162.
                FolioClass folio = new FolioClass(16090, 1, 0, conn, "Master", "Master Folio", 1, 1601, -1);
                ArrayList rooms = Nights(new DateTime(2026, 9, 1), 3, "1601", "100");
                ((RoomAssignment)rooms[1]).roomID = ((RoomAssignment)rooms[2]).roomID = "162";
                // The departure is passed before the arrival.
                folio.changeRoomchargeForEachFolio(rooms, new DateTime(2026, 9, 4), new DateTime(2026, 9, 1));
                // Items on a night take that night's room. The test name says items outside the
                // nights go to the first room (161).
                Assert.Equal(new[] { 161, 162, 162, 162, 161 }, folio.FolioItems.Cast<FolioItem>().Select(item => item.roomID));
                // A sub-transaction follows its parent into the new room.
                Assert.Equal(162, ((FolioItem)folio.getFolioItem(1).subTransactions[0]).roomID);
                // Every item is flagged for update, including the ones whose room did not change.
                Assert.All(folio.FolioItems.Cast<FolioItem>(), item => Assert.Equal(innConstants.DIRTY_FLAG_UPDATE, item.DirtyFlag));
                // Clears isItemModified on every item, which the next line checks.
                folio.setIsModifiedToFalse();
                Assert.DoesNotContain(folio.FolioItems.Cast<FolioItem>(), item => item.isItemModified);

                // The stay moves to 5-8 Sep in room 163: the room charges keep their dates, the
                // minibar follows its night.
                FolioClass moved = new FolioClass(16090, 1, 0, conn, "Master", "Master Folio", 1, 1601, -1);
                ArrayList later = Nights(new DateTime(2026, 9, 5), 3, "1601", "100");
                foreach (RoomAssignment night in later)
                {
                    night.roomID = night.roomNumber = "163";
                }
                // Room charges are moved first, then every other item, each by its own method and
                // with the same old dates.
                moved.changeRoomchargeForEachFolioForRecreation(later, new DateTime(2026, 9, 4), new DateTime(2026, 9, 1));
                moved.changeNonRoomchargeForEachFolio(later, new DateTime(2026, 9, 4), new DateTime(2026, 9, 1));
                // Room charges keep the 1st to the 3rd. The third item moves from its stored night
                // to the 6th, the matching night of the new stay.
                Assert.Equal(new[] { 1, 2, 6, 3, 20 }, moved.FolioItems.Cast<FolioItem>().Select(item => item.dateEffective.Day));
                // All items take the new room number, whatever their date.
                Assert.All(moved.FolioItems.Cast<FolioItem>(), item => Assert.Equal("163", item.roomNumber));
            }
        }

        /// <summary>
        /// Three room charges of 100 (with 10% tax), one void, a minibar of 20 and a payment of 50
        /// on 1-3 Oct.
        /// </summary>
        private static FolioClass ChargedFolio(SqlConnection conn, int reservationID)
        {
            FolioClass folio = NewFolio(conn, reservationID);
            // Math.Min makes the fourth charge fall on the 3rd as well, so the 3rd has two
            // charges.
            for (int day = 1; day <= 4; day++)
            {
                folio.CreateNewFolioItem(-1, new DateTime(2026, 10, Math.Min(day, 3)), "Room Charge", 16001, "Rack", 161, "161", 1601, 2, 100, "2.gif", 1, true, 2, 1);
            }
            // Voids the extra charge on the 3rd, leaving one live charge of 100 for each night.
            folio.getFolioItem(3).transactionStatusID = 3;
            folio.CreateNewFolioItem(-1, new DateTime(2026, 10, 2), "Minibar", 16004, "Minibar", 161, "161", -1, -1, 20, "2.gif", 1, false, 1, 1);
            // The payment is a negative amount, and the totals below keep it out of every charge
            // sum.
            folio.CreateNewFolioItem(-1, new DateTime(2026, 10, 3), "Cash", 16005, "Cash", 161, "161", -1, -1, -50, "2.gif", 1, false, 3, 1);
            return folio;
        }

        [Fact]
        public void CancelNoShowCharge_SumsTheRoomOrFolioChargesOrTheChosenNights()
        {
            using (SqlConnection conn = Db.Open())
            {
                FolioClass folio = ChargedFolio(conn, 16005);
                // Three live room charges at 100 make 300. The void charge is not counted.
                Assert.Equal(300.0, folio.calPercentCancelNoShowCharge((int)Enums.CancelCharges.PostRoomCharges));
                // The extra true adds the 10% tax: 3 × 110 = 330.
                Assert.Equal(330.0, folio.calPercentCancelNoShowCharge((int)Enums.CancelCharges.PostRoomCharges, true));
                // Adds the minibar's 20 to the room charges, but not the payment.
                Assert.Equal(320.0, folio.calPercentCancelNoShowCharge((int)Enums.CancelCharges.PostRoomFolioCharges));
                ArrayList firstNight = new ArrayList { new DateTime(2026, 10, 1) };
                // Only the charge on a chosen date counts: 100, or 110 with tax.
                Assert.Equal(100.0, folio.calNightsCancelNoShowCharge(firstNight));
                Assert.Equal(110.0, folio.calNightsCancelNoShowCharge(firstNight, true));

                // A week charged at once counts its share for the nights chosen.
                FolioClass week = NewFolio(conn, 16006);
                // One item of 630 carries a quantity of 7, for a whole week.
                week.CreateNewFolioItem(-1, new DateTime(2026, 10, 1), "Room Charge", 16001, "Weekly", 161, "161", 1602, 2, 630, "2.gif", 1, false, 2, 7);
                ArrayList twoNights = new ArrayList { new DateTime(2026, 10, 1), new DateTime(2026, 10, 2) };
                // Passing 7 prices each chosen night at 630 / 7 = 90, so two nights come to 180.
                Assert.Equal(180.0, week.calNightsCancelNoShowCharge(twoNights, false, 7));
                // A sub-folio's week counts its own share, added to the master's once.
                FolioClass extras = new FolioClass(-1, 1, 16006, 1, 3, conn, false, "Extras", "Extras", 1);
                extras.CreateNewFolioItem(-1, new DateTime(2026, 10, 1), "Room Charge", 16001, "Weekly", 161, "161", 1602, 2, 630, "2.gif", 1, false, 2, 7);
                // Attaches the sub-folio at index 1, so the master's total includes it.
                week.SubFolios.setFolioObject(1, extras);
                // 180 from the master plus 180 from the sub-folio makes 360.
                Assert.Equal(360.0, week.calNightsCancelNoShowCharge(twoNights, false, 7));
            }
        }

        [Fact]
        public void CreditLimit_CountsTotalOrRoomChargesTheBalanceOrTheChosenNights()
        {
            using (SqlConnection conn = Db.Open())
            {
                FolioClass folio = ChargedFolio(conn, 16007);
                // Type 1 counts every charge with tax: 330 + 20 = 350. The payment is not
                // subtracted.
                Assert.Equal(350.0, folio.calPercentReservationCreditLimit(1, true));
                // Type 2 counts room charges only: 330 with tax, or 300 without.
                Assert.Equal(330.0, folio.calPercentReservationCreditLimit(2, true));
                Assert.Equal(300.0, folio.calPercentReservationCreditLimit(2, false));
                // Type 3 gives the balance: 350 in charges less the 50 payment is 300.
                Assert.Equal(300.0, folio.calPercentReservationCreditLimit(3, true));
                ArrayList nights = new ArrayList { new DateTime(2026, 10, 1), new DateTime(2026, 10, 2) };
                // The two chosen nights give 2 × 110 with tax or 2 × 100 without; the minibar on
                // the 2nd is not added.
                Assert.Equal(220.0, folio.calNightsChargeReservationCreditLimit(nights, true));
                Assert.Equal(200.0, folio.calNightsChargeReservationCreditLimit(nights));
            }
        }

        [Fact]
        public void Rule_AThreeNightStayOnANightlyRateGivesThreeCharges()
        {
            using (SqlConnection conn = Db.Open())
            {
                DateTime start = new DateTime(2026, 4, 1);
                FolioClass folio = NewFolio(conn, 16008);
                // Unlike the other generation calls, this one passes true as the fourth argument.
                folio.CreateAutoGenerationItems(Nights(start, 3, "1601", "100"), 16001, 1, Rates(conn, start, start.AddDays(3)), true, 0, Stay(conn, start, start.AddDays(3)));
                Assert.Equal(new[] { 1, 2, 3 }, RoomCharges(folio).Select(item => item.dateEffective.Day));
                // Each charge comes to 110, the 100 rate plus its 10% tax.
                Assert.All(RoomCharges(folio), item => Assert.Equal(110.0, item.GetAmount(true, true, 1, false)));
            }
        }

        [Fact]
        public void Rule_AWeeklyRateOverSevenNightsGivesOneCharge()
        {
            using (SqlConnection conn = Db.Open())
            {
                DateTime start = new DateTime(2026, 4, 6);
                FolioClass folio = NewFolio(conn, 16009);
                folio.CreateAutoGenerationItems(Nights(start, 7, "1602", "90"), 16001, 1, Rates(conn, start, start.AddDays(7)), false, 0, Stay(conn, start, start.AddDays(7)));
                // Seven nights on the weekly rate post one line of 630, which is 7 × the 90 on
                // each night.
                Assert.Equal(new object[] { "6 Room Charge 630" }, Lines(folio));
                Assert.Equal(7, folio.getFolioItem(0).ItemQuantity);
            }
        }

        [Fact]
        public void Rule_APackagePostsItsComponentsBesideTheRoomCharges()
        {
            using (SqlConnection conn = Db.Open())
            {
                // Eight nights on the weekly rate with breakfast (700 a week, 110 a further
                // night): the week and the prorated eighth night each post their breakfast.
                DateTime start = new DateTime(2026, 4, 13);
                FolioClass folio = NewFolio(conn, 16010);
                folio.CreateAutoGenerationItems(Nights(start, 8, "1603", "100"), 16001, 1, Rates(conn, start, start.AddDays(8)), false, 0, Stay(conn, start, start.AddDays(8)));
                // The week posts 630 plus 70 of breakfast (700). The eighth night posts 100 plus
                // 10 (110).
                Assert.Equal(new object[] { "13 Room Charge 630", "13 Package 70", "20 Room Charge 100", "20 Package 10" }, Lines(folio));
                Assert.Equal("Breakfast", folio.getFolioItem(1).displayCaption);
            }
        }

        [Fact]
        public async Task Rule_MovingTheArrivalLaterOnAWeeklyRateEndsAndChargesEachNightOnce()
        {
            using (SqlConnection conn = Db.Open())
            {
                // A week from 10 Nov, moved to 12-20 Nov: the old week covers the 12th to the
                // 16th, the 17th to the 19th are charged a night each.
                FolioClass folio = NewFolio(conn, 16011);
                Reservation reservation = Stay(conn, new DateTime(2026, 11, 12), new DateTime(2026, 11, 20));
                DataSet rates = Rates(conn, new DateTime(2026, 11, 10), new DateTime(2026, 11, 20));
                folio.CreateAutoGenerationItems(Nights(new DateTime(2026, 11, 10), 7, "1602", "90"), 16001, 1, rates, false, 0, reservation);
                ArrayList nights = Nights(new DateTime(2026, 11, 12), 8, "1602", "90");

                // Runs the regeneration on a worker thread so it can be timed.
                Task regenerate = Task.Run(() => folio.CreateAutoGenerationItemsForRecreation(nights, 16001, 1, rates, false, 0, reservation, "11/10/2026", "11/17/2026"));

                // Fails the test if regeneration is still running after 30 seconds, instead of
                // blocking the test run.
                Assert.Same(regenerate, await Task.WhenAny(regenerate, Task.Delay(TimeSpan.FromSeconds(30))));
                // Awaiting again rethrows any exception thrown during regeneration.
                await regenerate;
                // The old week stays as one 630 line covering the 12th to the 16th. Only the
                // nights after it, the 17th to the 19th, are charged at 100 each.
                Assert.Equal(new object[] { "10 Room Charge 630", "17 Room Charge 100", "18 Room Charge 100", "19 Room Charge 100" }, Lines(folio));
            }
        }

        [Fact]
        public void Rule_ANightBeforeTheLockDateIsNotPostedNorItsComponents()
        {
            using (SqlConnection conn = Db.Open())
            {
                // Property 1602 is locked before 10 May: of 9 and 10 May on the nightly rate with
                // breakfast, only the 10th is posted.
                DateTime start = new DateTime(2026, 5, 9);
                FolioClass folio = NewFolio(conn, 16012);
                Reservation reservation = Stay(conn, start, start.AddDays(2));
                // Both nights are on property 1602 with rate 1604 at 120.
                folio.CreateAutoGenerationItems(Nights(start, 2, "1604", "120", "1602"), 16001, 1, Rates(conn, start, start.AddDays(2)), false, 0, reservation);
                // The night of the 9th posts nothing, not even its package. The 10th posts 100
                // plus 20 of breakfast, which matches the 120 rate value.
                Assert.Equal(new object[] { "10 Room Charge 100", "10 Package 20" }, Lines(folio));
                // ErrorMsg is the skipped night's date followed by the FolioItemsAddMsg text from
                // app settings. It is a different property from the Errmsg read in the
                // regeneration test.
                Assert.Equal("05/09/2026" + ConfigurationManager.AppSettings["FolioItemsAddMsg"], reservation.ErrorMsg);
            }
        }
    }
}
