/*
 * Runs the rate engine and the reservation's pricing and extension methods against a seeded
 * database, with one open connection per test. The first group builds a RateEngine directly, sets
 * its user container, and reads RatePermutation, PermutationXML and BestRate. It flattens the
 * winning combination to one "rateId:amount" entry per night. The second group builds an unsaved
 * Reservation through newStay, and for some tests prices, charges, saves and reloads it through
 * savedStay and saveAndLoad. It then calls checkWhetherRoomAvalibleToExtend or
 * extendNightForReservation and compares nightly rates and folio charges as strings.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using braviRel;
using zenraLix;
using Xunit;

namespace braviRel.Tests
{
    /// <summary>
    /// The rate engine on its own, as a rates page runs it, over the rates of data/40-rates.sql
    /// (client, property and room class 40; one plan a test) for two adults; then stays of two
    /// adults at property 41 priced night by night and extended by a night as the reservation pages
    /// do it, each on its own dates.
    /// </summary>
    public class RateEngineTests
    {
        /// <summary>
        /// Passed unchanged as the second argument of CreateAutoGenerationItems whenever savedStay
        /// builds the folio's room charges.
        /// </summary>
        private const int RoomCharge = 4100;

        /// <summary>
        /// Every engine prices two adults and no children, so only the plan, the dates and the rate
        /// source vary between tests. UseRatesFrom is set on the container before any result is
        /// read. The override test below shows that this value alone changes which rates are
        /// chosen.
        /// </summary>
        private static RateEngine newEngine(SqlConnection connection, int ratePlanID, DateTime arrive, DateTime depart, int useRatesFrom)
        {
            RateEngine engine = new RateEngine(arrive, depart, 2, 0, 40, 1, ratePlanID, string.Empty, "40", "40", connection);
            engine.innUserContainer = new UserContainer { UseRatesFrom = useRatesFrom };
            return engine;
        }

        /// <summary>
        /// Each night of the combination as "rateId:amount".
        /// </summary>
        private static string nights(CombinedRate best)
        {
            // ArrayList.ToArray(typeof(string)) yields the string[] that string.Join needs.
            // Entries keep the order of InventoryRates, then the order of each period's dates.
            ArrayList nights = new ArrayList();
            foreach (InventoryRate rate in best.InventoryRates)
            {
                // The loop variable is not read: each date only repeats its rate's entry, because
                // Amount is a per-night figure. A rate covering three nights at 90 yields
                // "4041:90" three times.
                foreach (DateTime night in rate.RatePeriod.Dates)
                {
                    // InvariantCulture fixes the decimal point, so 101.25 prints as "101.25"
                    // whatever the thread culture is.
                    nights.Add(rate.RateId + ":" + rate.Amount.ToString(CultureInfo.InvariantCulture));
                }
            }
            return string.Join(" ", (string[])nights.ToArray(typeof(string)));
        }

        [Fact]
        public void RateEngine_PricesAStayFromThePlansRatesAndDerivedRates()
        {
            using (SqlConnection connection = Db.Open())
            {
                RateEngine engine = newEngine(connection, 4001, new DateTime(2026, 3, 2), new DateTime(2026, 3, 5), innConstants.ratesCalculationOption.RoomRates);

                // The same engine serves all three reads, and the last assert reads
                // RatePermutation again once BestRate has run.
                DataSet permutation = engine.RatePermutation;
                string xml = engine.PermutationXML;
                CombinedRate best = engine.BestRate;

                // The plan's rack rate (120) and its two rates derived from rate 4071 (90% and
                // less 5 of 100), each for the three nights.
                Assert.Equal(9, permutation.Tables[0].Rows.Count);
                // Each rate's night appears in the XML as a FromDate/ToDate pair; for a single
                // night both dates are the same.
                Assert.Contains("<rate FromDate=\"2026-03-04\" ToDate=\"2026-03-04\" RateId=\"4071\">", xml);
                // Per night, the derived 90 (90% of 100) beats the rack 120 and the 95 (100 less
                // 5), so all three nights take 90.
                Assert.Equal("4071:90 4071:90 4071:90", nights(best));
                // The combination reports the amount under rate 4071 but keeps the derived rate
                // that produced it in DerivedRateId.
                Assert.Equal(4012, best.InventoryRates[0].DerivedRateId);
                // Read again after the best rate.
                Assert.Equal(9, engine.RatePermutation.Tables[0].Rows.Count);
            }
        }

        [Fact]
        public void BestRate_TakesTheCheaperOfTwoRatesEachNight()
        {
            using (SqlConnection connection = Db.Open())
            {
                CombinedRate best = newEngine(connection, 4002, new DateTime(2026, 3, 2), new DateTime(2026, 3, 5), innConstants.ratesCalculationOption.RoomRates).BestRate;

                // The middle night takes 4022 at 80 while the others stay on 4021 at 100, so the
                // cheaper rate is chosen night by night, not for the whole stay.
                Assert.Equal("4021:100 4022:80 4021:100", nights(best));
            }
        }

        [Fact]
        public void BestRate_UsesAWeekendOnlySeasonOnlyAtTheWeekend()
        {
            using (SqlConnection connection = Db.Open())
            {
                // Friday and Saturday nights.
                CombinedRate best = newEngine(connection, 4003, new DateTime(2026, 3, 6), new DateTime(2026, 3, 8), innConstants.ratesCalculationOption.RoomRates).BestRate;

                // Only the second night takes 4032 at 60; the first stays on 4031 at 100, so the
                // season applies to its own nights only.
                Assert.Equal("4031:100 4032:60", nights(best));
            }
        }

        [Fact]
        public void BestRate_PricesTwoNightsPastAThreeNightRateWithOneRatePart()
        {
            using (SqlConnection connection = Db.Open())
            {
                // 270 for three nights, then 270 over the two nights after them: 540, below three
                // nights and two singles at 150 (570).
                CombinedRate best = newEngine(connection, 4004, new DateTime(2026, 3, 2), new DateTime(2026, 3, 7), innConstants.ratesCalculationOption.RoomRates).BestRate;

                // nights() prints per-night amounts, so the three-night part shows 90 (270 / 3)
                // and the two leftover nights show 135 (270 / 2).
                Assert.Equal("4041:90 4041:90 4041:90 4041:135 4041:135", nights(best));
                // The second InventoryRate spans only the two leftover nights, so the multi-night
                // rate is applied once and then cut to the remaining length.
                Assert.Equal(2, best.InventoryRates[1].RatePeriod.Dates.Length);
            }
        }

        [Fact]
        public void BestRate_TakesTheOverrideOverTheRoomRateOnlyWhenRatesComeFromOverrides()
        {
            using (SqlConnection connection = Db.Open())
            {
                // The same plan and dates are priced twice, and only UseRatesFrom differs.
                CombinedRate fromRoomRates = newEngine(connection, 4005, new DateTime(2026, 3, 2), new DateTime(2026, 3, 4), innConstants.ratesCalculationOption.RoomRates).BestRate;
                CombinedRate fromOverrides = newEngine(connection, 4005, new DateTime(2026, 3, 2), new DateTime(2026, 3, 4), innConstants.ratesCalculationOption.RateOverrides).BestRate;

                Assert.Equal("4051:100 4051:100", nights(fromRoomRates));
                // Under overrides the second night is priced from an override, which has rate id
                // -1 and amount 150. It wins although it is dearer than the room rate, while the
                // first night keeps rate 4051 at 100.
                Assert.Equal("4051:100 -1:150", nights(fromOverrides));
                // An override night carries InvRate 0.
                Assert.Equal(0, fromOverrides.InventoryRates[1].InvRate);
            }
        }

        [Fact]
        public void BestRate_PricesAnOverrideNightForTheParty()
        {
            using (SqlConnection connection = Db.Open())
            {
                // Three adults where the plan's rate includes two: 99, and 12.50 for the third.
                RateEngine engine = new RateEngine(new DateTime(2026, 3, 10), new DateTime(2026, 3, 11), 3, 0, 40, 1, 4005, string.Empty, "40", "40", connection);
                engine.innUserContainer = new UserContainer { UseRatesFrom = innConstants.ratesCalculationOption.RateOverrides };

                // 99 for the two included adults plus 12.50 for the third gives 111.5, reported
                // under rate id -1.
                Assert.Equal("-1:111.5", nights(engine.BestRate));

                // With no override of its own plan, a derived rate takes 90% of its parent plan's
                // override (data/74-reservation-mends.sql): 90, and 11.25 for the third adult.
                engine = new RateEngine(new DateTime(2026, 3, 20), new DateTime(2026, 3, 21), 3, 0, 40, 1, 4001, string.Empty, "40", "40", connection);
                engine.innUserContainer = new UserContainer { UseRatesFrom = innConstants.ratesCalculationOption.RateOverrides };
                // The derived plan's night is reported under rate 4071: 90% of the parent override
                // 100 is 90, and 90% of 12.50 is 11.25, so 101.25 in all.
                Assert.Equal("4071:101.25", nights(engine.BestRate));
            }
        }

        /// <summary>
        /// A new booking of two adults at property 41 (in the room given, or the first free one of
        /// the class for -1), under the plan, for a user whose rates come from useRatesFrom.
        /// </summary>
        private static Reservation newStay(SqlConnection connection, DateTime arrive, int nights, int roomID, int roomClassID, string ratePlanID, int useRatesFrom)
        {
            // SessionData is shared by all tests: client 30 is the one the reservation tests set too.
            SessionData.ClientID = 30;
            // With roomID -1 the constructor picks the first free room of roomClassID. The
            // departure is arrive plus nights, so nights equals the number of room assignments.
            Reservation res = new Reservation(0, innConstants.defaultReservationID, 1, -1, false, false, true, false, connection,
                2, 0, arrive, arrive.AddDays(nights), string.Empty, roomID, roomClassID, 41, 30);
            res.InnClientID = 30;
            res.ReservationStatusValue = "1";
            res.GuestFirstName = "Rae";
            res.GuestLastName = "Rates";
            res.RatePlanID = ratePlanID;
            res.PromoCode = string.Empty;
            // Every stay gets this long-stay format. The long-stay test depends on it, since its
            // room charges fall on the first day of each month.
            res.innUserContainer = new UserContainer { UserName = "rates", UseRatesFrom = useRatesFrom,
                LongReservationFormat = (int)Enums.LongStayOptions.FirstDayEachMonth };
            return res;
        }

        /// <summary>
        /// The stay priced, charged and saved as the reservation page does it, then loaded again as
        /// the page that extends it has it.
        /// </summary>
        private static Reservation savedStay(SqlConnection connection, DateTime arrive, int nights, int roomID, string ratePlanID, int useRatesFrom, bool isLongRes = false)
        {
            // The room class is always 41 here; only the room, the plan, the rate source and the
            // long-stay flag vary.
            Reservation res = newStay(connection, arrive, nights, roomID, 41, ratePlanID, useRatesFrom);
            res.IsLongRes = isLongRes;
            string message;
            // setRateDetails fills each night's rateID and rateValue in RoomsAssignmentList and
            // returns the plan's rates, which the folio needs to build charges.
            DataSet rates = res.setRateDetails(res, 30, 1, true, 0, out message);
            // The folio gets the reservation's user container, so both work from the same
            // UseRatesFrom.
            res.ResMasterFolio.innUserContainer = res.innUserContainer;
            // Room charges are generated from the nightly assignments and the returned rates
            // before the save. The reloaded stay therefore has folio charges that an extension can
            // build on.
            res.ResMasterFolio.CreateAutoGenerationItems(res.RoomsAssignmentList, RoomCharge, 1, rates, true, 0, res);
            return saveAndLoad(connection, res);
        }

        /// <summary>
        /// The stay saved as the reservation page saves it, then loaded again with the same user and
        /// long-stay setting.
        /// </summary>
        private static Reservation saveAndLoad(SqlConnection connection, Reservation res)
        {
            // The command carries this transaction, so everything saveReservation writes is
            // committed together.
            SqlTransaction transaction = connection.BeginTransaction();
            // No earlier rooms list is passed, as for a new booking, and no nights are excluded.
            res.saveReservation(new SqlCommand { Connection = connection, Transaction = transaction }, null, res.RoomsAssignmentList, null, false, 71, string.Empty, 1);
            transaction.Commit();
            // The id assigned by the save is used to read the stay back from the database.
            Reservation loaded = Reservation.GetReservation(res.ReservationID, 1, -1, connection);
            // Copied onto the loaded object so that a later extension or save uses the same rate
            // source and long-stay handling as the first save.
            loaded.innUserContainer = res.innUserContainer;
            loaded.IsLongRes = res.IsLongRes;
            return loaded;
        }

        /// <summary>
        /// Each night as "date rateID:rateValue".
        /// </summary>
        private static string[] nightlyRates(Reservation res)
        {
            ArrayList rates = new ArrayList();
            foreach (RoomAssignment night in res.RoomsAssignmentList)
            {
                // dateEffective is already a formatted string, so each entry reads like
                // "MM/dd/yyyy 4111:100.00".
                rates.Add(night.dateEffective + " " + night.rateID + ":" + night.rateValue);
            }
            return (string[])rates.ToArray(typeof(string));
        }

        /// <summary>
        /// The folio's charges that are not deleted, as "MM/dd caption amount (taxes)".
        /// </summary>
        private static string[] charges(Reservation res)
        {
            ArrayList charges = new ArrayList();
            foreach (FolioItem item in res.ResMasterFolio.FolioItems)
            {
                // Only items whose status is not Delete are compared.
                if (item.transactionStatusID != (int)innConstants.TransactionStatusCodes.Delete)
                {
                    string taxes = string.Empty;
                    // Each sub-transaction prints as a bracketed tax line; in these tests a 100
                    // charge carries a 10 tax, shown as "(MM/dd 10)".
                    foreach (FolioItem tax in item.subTransactions)
                    {
                        taxes += " (" + tax.dateEffective.ToString("MM/dd") + " " + tax.amount.ToString(CultureInfo.InvariantCulture) + ")";
                    }
                    // An empty displayCaption leaves two spaces, as in the ad hoc test's "03/21
                    // 120".
                    charges.Add(item.dateEffective.ToString("MM/dd") + " " + item.displayCaption + " " + item.amount.ToString(CultureInfo.InvariantCulture) + taxes);
                }
            }
            return (string[])charges.ToArray(typeof(string));
        }

        [Fact]
        public void SetRateDetails_PricesEachNightOfTheStayAndGivesThePlansRates()
        {
            using (SqlConnection connection = Db.Open())
            {
                Reservation res = newStay(connection, new DateTime(2032, 2, 1), 3, -1, 41, "4101", innConstants.ratesCalculationOption.RoomRates);

                string message;
                DataSet rates = res.setRateDetails(res, 30, 1, true, 0, out message);

                // A successful pricing leaves the message empty.
                Assert.Equal(string.Empty, message);
                Assert.Equal(new[] { "02/01/2032 4111:100.00", "02/02/2032 4111:100.00", "02/03/2032 4111:100.00" }, nightlyRates(res));
                Assert.Equal("Double rack", ((RoomAssignment)res.RoomsAssignmentList[2]).rateName);
                // The returned DataSet holds exactly one row for rate 4111.
                Assert.Single(rates.Tables[0].Select("rateid = 4111"));
            }
        }

        [Fact]
        public void SetRateDetails_OfASplitStay_PricesEachRoomClassFromItsOwnRate()
        {
            using (SqlConnection connection = Db.Open())
            {
                Reservation res = newStay(connection, new DateTime(2032, 2, 10), 3, -1, 41, "4101", innConstants.ratesCalculationOption.RoomRates);
                // Only the last night is moved, to room 4201 of class 42, before pricing. That
                // night is priced from class 42's rate (80), and the first two from class 41's
                // (100).
                RoomAssignment lastNight = (RoomAssignment)res.RoomsAssignmentList[2];
                lastNight.roomID = "4201";
                lastNight.roomNumber = "21";
                lastNight.roomClassID = "42";

                string message;
                res.setRateDetails(res, 30, 1, false, 0, out message);

                Assert.Equal(new[] { "02/10/2032 4111:100.00", "02/11/2032 4111:100.00", "02/12/2032 4112:80.00" }, nightlyRates(res));
            }
        }

        [Fact]
        public void SetRateDetails_WithNoRateForTheStay_SaysNoRateCombinationCanBeFound()
        {
            using (SqlConnection connection = Db.Open())
            {
                // The plan's rates are sold in 2032 only.
                Reservation res = newStay(connection, new DateTime(2033, 1, 10), 2, -1, 41, "4101", innConstants.ratesCalculationOption.RoomRates);

                string message;
                DataSet rates = res.setRateDetails(res, 30, 1, true, 0, out message);

                // When no rate is on sale, the method returns null and sets the message rather
                // than throwing.
                Assert.Equal("No rate combination can be found!", message);
                Assert.Null(rates);
            }
        }

        [Fact]
        public void CheckWhetherRoomAvalibleToExtend_CopiesTheLastNightsRoomChargeToTheNewNight()
        {
            using (SqlConnection connection = Db.Open())
            {
                Reservation res = savedStay(connection, new DateTime(2032, 3, 1), 2, 4101, "4101", innConstants.ratesCalculationOption.RoomRates);

                int reason;
                // On success the in-memory reservation gains a night: a third assignment, a later
                // ResDetails[3] and EndDate, and a third room charge equal to the last one.
                bool canExtend = res.checkWhetherRoomAvalibleToExtend(res, 1, 30, out reason);

                Assert.True(canExtend);
                Assert.Equal((int)innConstants.ExtendReason.WITH_RATE, reason);
                Assert.Equal(3, res.RoomsAssignmentList.Count);
                Assert.Equal(new DateTime(2032, 3, 4), Convert.ToDateTime(res.ResDetails[3]));
                Assert.Equal(new DateTime(2032, 3, 4), res.EndDate);
                Assert.Equal(new[] { "03/01 Double rack 100 (03/01 10)", "03/02 Double rack 100 (03/02 10)", "03/03 Double rack 100 (03/03 10)" }, charges(res));
            }
        }

        [Fact]
        public void CheckWhetherRoomAvalibleToExtend_WhenTheRoomIsTakenTheNextNight_GivesNoRooms()
        {
            using (SqlConnection connection = Db.Open())
            {
                // The stay is unsaved and uses room 4103, which the seeded data holds for the
                // night after departure.
                Reservation res = newStay(connection, new DateTime(2032, 3, 3), 2, 4103, 41, "4101", innConstants.ratesCalculationOption.RoomRates);

                int reason;
                bool canExtend = res.checkWhetherRoomAvalibleToExtend(res, 1, 30, out reason);

                Assert.False(canExtend);
                Assert.Equal((int)innConstants.ExtendReason.NOROOMS, reason);
                // A refused extension leaves the two nights as they were.
                Assert.Equal(2, res.RoomsAssignmentList.Count);
            }
        }

        [Fact]
        public void CheckWhetherRoomAvalibleToExtend_AnOverriddenLastNight_IsExtendedAtTheNextNightsOverride()
        {
            using (SqlConnection connection = Db.Open())
            {
                // Saved under RateOverrides, so the extension looks up the next night's override
                // instead of repeating the last night's room rate.
                Reservation res = savedStay(connection, new DateTime(2032, 4, 1), 2, 4101, "4101", innConstants.ratesCalculationOption.RateOverrides);

                int reason;
                bool canExtend = res.checkWhetherRoomAvalibleToExtend(res, 1, 30, out reason);

                Assert.True(canExtend);
                Assert.Equal((int)innConstants.ExtendReason.WITH_RATE, reason);
                // The first two nights keep the plan's 90, and the new night is a Rate Override
                // charge of 95 with its own 9.5 tax.
                Assert.Equal(new[] { "04/01 Lodge rack 90 (04/01 9)", "04/02 Lodge rack 90 (04/02 9)", "04/03 Rate Override 95 (04/03 9.5)" }, charges(res));
                // Every night's DepartDate moves to the new departure, not only the added night's.
                foreach (RoomAssignment night in res.RoomsAssignmentList)
                {
                    Assert.Equal(new DateTime(2032, 4, 4), Convert.ToDateTime(night.DepartDate));
                }
            }
        }

        [Fact]
        public void CheckWhetherRoomAvalibleToExtend_AnOverriddenLastNightWithNoOverrideNext_AsksForAManualOverride()
        {
            using (SqlConnection connection = Db.Open())
            {
                Reservation res = savedStay(connection, new DateTime(2032, 4, 10), 2, 4101, "4101", innConstants.ratesCalculationOption.RateOverrides);

                int reason;
                bool canExtend = res.checkWhetherRoomAvalibleToExtend(res, 1, 30, out reason);

                Assert.True(canExtend);
                Assert.Equal((int)innConstants.ExtendReason.WITH_MANUALOVERRIDE, reason);
                // canExtend is true, but the reason is WITH_MANUALOVERRIDE and no night is added,
                // so the new night is left unpriced.
                Assert.Equal(2, res.RoomsAssignmentList.Count);
            }
        }

        [Fact]
        public void CheckWhetherRoomAvalibleToExtend_OfALongStay_RecreatesItsMonthlyRoomCharges()
        {
            using (SqlConnection connection = Db.Open())
            {
                // May at the monthly rate, and 1 June at 100 a night.
                Reservation res = savedStay(connection, new DateTime(2032, 5, 1), 32, 4102, "4104", innConstants.ratesCalculationOption.RoomRates, true);

                int reason;
                bool canExtend = res.checkWhetherRoomAvalibleToExtend(res, 1, 30, out reason);

                Assert.True(canExtend);
                Assert.Equal((int)innConstants.ExtendReason.WITH_RATE, reason);
                // The 32-night stay fills one month at 3100 plus one night in the next. After
                // extension that month's charge covers two nights at 100 each, 200, and every
                // charge carries a 10% tax.
                Assert.Equal(new[] { "05/01 Double monthly 3100 (05/01 310)", "06/01 Double monthly 200 (06/01 20)" }, charges(res));
            }
        }

        [Fact]
        public void ExtendNightForReservation_PricesTheNewNightFromThePlansRates()
        {
            using (SqlConnection connection = Db.Open())
            {
                Reservation res = savedStay(connection, new DateTime(2032, 3, 10), 2, 4101, "4101", innConstants.ratesCalculationOption.RoomRates);

                // This returns only a bool; the new night's rate and charge are read back from the
                // lists.
                bool isExtended = res.extendNightForReservation(res, 30, 1);

                Assert.True(isExtended);
                // Index 2 is the added third night.
                Assert.Equal("03/12/2032 4111:100.00", nightlyRates(res)[2]);
                Assert.Equal("03/12 Double rack 100 (03/12 10)", charges(res)[2]);
            }
        }

        [Fact]
        public void ExtendNightForReservation_SavedAndLoadedAgain_HasTheNewDeparture()
        {
            using (SqlConnection connection = Db.Open())
            {
                Reservation res = savedStay(connection, new DateTime(2032, 2, 26), 1, 4101, "4101", innConstants.ratesCalculationOption.RoomRates);
                res.extendNightForReservation(res, 30, 1);

                // Saved again through saveAndLoad, so the departure one day later and the two
                // nights are read from the database.
                Reservation loaded = saveAndLoad(connection, res);
                Assert.Equal(new DateTime(2032, 2, 28), loaded.EndDate);
                Assert.Equal(2, loaded.RoomsAssignmentList.Count);
            }
        }

        [Fact]
        public void ExtendNightForReservation_WhenRatesComeFromOverrides_PricesTheNewNightAtItsOverride()
        {
            using (SqlConnection connection = Db.Open())
            {
                Reservation res = savedStay(connection, new DateTime(2032, 4, 20), 1, 4101, "4101", innConstants.ratesCalculationOption.RateOverrides);

                bool isExtended = res.extendNightForReservation(res, 30, 1);

                Assert.True(isExtended);
                // The new night's rateID is the ManualOverride plan's id as a string, and the
                // night is charged 75 with a 7.5 tax.
                Assert.Equal(((int)innConstants.RATEPLAN.ManualOverride).ToString(), ((RoomAssignment)res.RoomsAssignmentList[1]).rateID);
                Assert.Equal(new[] { "04/20 Double rack 100 (04/20 10)", "04/21 Rate Override 75 (04/21 7.5)" }, charges(res));
            }
        }

        [Fact]
        public void ExtendNightForReservation_OfAnAdHocRate_ChargesTheAdHocAmount()
        {
            using (SqlConnection connection = Db.Open())
            {
                // The AdHocRate plan id is passed as a string, with AdhocRateAmount giving the
                // night's price; the stay is not saved first.
                Reservation res = newStay(connection, new DateTime(2032, 3, 20), 1, 4101, 41, ((int)innConstants.RATEPLAN.AdHocRate).ToString(), innConstants.ratesCalculationOption.RoomRates);
                res.AdhocRateAmount = 120;

                bool isExtended = res.extendNightForReservation(res, 30, 1);

                // A new booking's folio has no property before its first charges, so no tax yet.
                Assert.True(isExtended);
                Assert.Equal(new[] { "03/21  120" }, charges(res));
            }
        }

        [Fact]
        public void ExtendNightForReservation_OfAPackage_ChargesTheRoomWithoutTheComponentsAndThenTheComponents()
        {
            using (SqlConnection connection = Db.Open())
            {
                Reservation res = newStay(connection, new DateTime(2032, 3, 25), 1, 4101, 41, "4103", innConstants.ratesCalculationOption.RoomRates);

                bool isExtended = res.extendNightForReservation(res, 30, 1);

                Assert.True(isExtended);
                // The package night posts the room at 100 with its tax and no component, then the
                // 30 breakfast as a separate charge without tax.
                Assert.Equal(new[] { "03/26 Double and breakfast 100 (03/26 10)", "03/26 Breakfast 30" }, charges(res));
            }
        }
    }
}
