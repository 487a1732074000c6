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
    /// (client, property and room class 40; one plan a test) for two adults.
    /// </summary>
    public class RateEngineTests
    {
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
            ArrayList nights = new ArrayList();
            foreach (InventoryRate rate in best.InventoryRates)
            {
                foreach (DateTime night in rate.RatePeriod.Dates)
                {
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

                DataSet permutation = engine.RatePermutation;
                string xml = engine.PermutationXML;
                CombinedRate best = engine.BestRate;

                // The plan's rack rate (120) and its two rates derived from rate 4071 (90% and
                // less 5 of 100), each for the three nights.
                Assert.Equal(9, permutation.Tables[0].Rows.Count);
                Assert.Contains("<rate FromDate=\"2026-03-04\" ToDate=\"2026-03-04\" RateId=\"4071\">", xml);
                Assert.Equal("4071:90 4071:90 4071:90", nights(best));
                Assert.Equal(4012, best.InventoryRates[0].DerivedRateId);
            }
        }

        [Fact]
        public void BestRate_TakesTheCheaperOfTwoRatesEachNight()
        {
            using (SqlConnection connection = Db.Open())
            {
                CombinedRate best = newEngine(connection, 4002, new DateTime(2026, 3, 2), new DateTime(2026, 3, 5), innConstants.ratesCalculationOption.RoomRates).BestRate;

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

                Assert.Equal("4041:90 4041:90 4041:90 4041:135 4041:135", nights(best));
                Assert.Equal(2, best.InventoryRates[1].RatePeriod.Dates.Length);
            }
        }

        [Fact]
        public void BestRate_TakesTheOverrideOverTheRoomRateOnlyWhenRatesComeFromOverrides()
        {
            using (SqlConnection connection = Db.Open())
            {
                CombinedRate fromRoomRates = newEngine(connection, 4005, new DateTime(2026, 3, 2), new DateTime(2026, 3, 4), innConstants.ratesCalculationOption.RoomRates).BestRate;
                CombinedRate fromOverrides = newEngine(connection, 4005, new DateTime(2026, 3, 2), new DateTime(2026, 3, 4), innConstants.ratesCalculationOption.RateOverrides).BestRate;

                Assert.Equal("4051:100 4051:100", nights(fromRoomRates));
                Assert.Equal("4051:100 -1:150", nights(fromOverrides));
                Assert.Equal(0, fromOverrides.InventoryRates[1].InvRate);
            }
        }
    }
}
