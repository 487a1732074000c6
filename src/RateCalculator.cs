#region NameSpaces

using System;
using System.Collections;

#endregion NameSpaces

namespace zenraLix
{
    /// <summary>
    /// Finds the cheapest way to price the nights fromDate to toDate (inclusive: toDate is the
    /// last night stayed) from the rates included: each rate is taken for all its nights or not
    /// at all, no two taken rates share a night, and every night is priced.
    /// </summary>
    public class RateCalculator
    {
        #region Variables

        private DateTime fromDate;
        private DateTime toDate;
        private ArrayList rates = new ArrayList();

        #endregion Variables

        public RateCalculator(DateTime fromDate, DateTime toDate)
        {
            this.fromDate = fromDate.Date;
            this.toDate = toDate.Date;
        }

        /// <summary>
        /// Adds a rate the stay may be priced from. A rate with a night outside the stay is never
        /// taken.
        /// </summary>
        public void IncludeRate(InventoryRate rate)
        {
            this.rates.Add(rate);
        }

        /// <summary>
        /// The lowest combination, cheapest first: one CombinedRate, or none when the included
        /// rates leave a night unpriced. Of two combinations at the same cost the one built from
        /// the rates included first is kept. The rates in it are split into runs of nights with
        /// the same amount, so each charges one Amount a night.
        /// </summary>
        public CombinedRate[] LowestRates()
        {
            int nights = (this.toDate - this.fromDate).Days + 1;
            if (nights <= 0)
            {
                return new CombinedRate[0];
            }

            // cost[n] is the cheapest price of the first n nights, lastRate[n] the rate that ends it.
            double[] cost = new double[nights + 1];
            InventoryRate[] lastRate = new InventoryRate[nights + 1];
            for (int n = 1; n <= nights; n++)
            {
                cost[n] = double.PositiveInfinity;
            }
            for (int night = 0; night < nights; night++)
            {
                if (double.IsPositiveInfinity(cost[night]))
                {
                    continue;
                }
                foreach (InventoryRate rate in this.rates)
                {
                    int start = (rate.RatePeriod.FromDate - this.fromDate).Days;
                    int end = start + rate.RatePeriod.Dates.Length;
                    if (start == night && end <= nights && cost[night] + rate.getTotal() < cost[end])
                    {
                        cost[end] = cost[night] + rate.getTotal();
                        lastRate[end] = rate;
                    }
                }
            }
            if (double.IsPositiveInfinity(cost[nights]))
            {
                return new CombinedRate[0];
            }

            ArrayList taken = new ArrayList();
            for (int n = nights; n > 0; n -= lastRate[n].RatePeriod.Dates.Length)
            {
                taken.Insert(0, lastRate[n]);
            }

            ArrayList runs = new ArrayList();
            foreach (InventoryRate rate in taken)
            {
                int runStart = 0;
                for (int night = 1; night <= rate.RatePeriod.Dates.Length; night++)
                {
                    if (night == rate.RatePeriod.Dates.Length || rate.getNightAmount(night) != rate.getNightAmount(runStart))
                    {
                        InventoryRate run = new InventoryRate(rate.RatePeriod.Dates[runStart], rate.RatePeriod.Dates[night - 1],
                            rate.RateId, rate.DerivedRateId, rate.InvRate, new double[] { rate.getNightAmount(runStart) });
                        run.RateOverrideIdV1 = rate.RateOverrideIdV1;
                        runs.Add(run);
                        runStart = night;
                    }
                }
            }
            return new CombinedRate[] { new CombinedRate((InventoryRate[])runs.ToArray(typeof(InventoryRate))) };
        }
    }
}
