#region NameSpaces

using System;

#endregion NameSpaces

namespace zenraLix
{
    /// <summary>
    /// A rate offered for the nights fromDate to toDate (inclusive), taken for all of them or not
    /// at all. It is priced per night, either by nightly amounts (a single amount is charged for
    /// every night) or by rate parts. invRate is 1 for an inventory rate and 0 for a rate override.
    /// </summary>
    public class InventoryRate
    {
        #region Variables

        /// <summary>
        /// The amount of each night of RatePeriod; NaN for a night no rate part prices.
        /// </summary>
        private double[] nightlyAmounts;

        #endregion Variables

        #region Constructors

        public InventoryRate(DateTime fromDate, DateTime toDate, int rateId, RateElement[] rateParts)
            : this(fromDate, toDate, rateId, 0, 1, rateParts)
        {
        }

        public InventoryRate(DateTime fromDate, DateTime toDate, int rateId, int derivedRateId, int invRate, double[] nightlyAmounts)
        {
            this.RatePeriod = new RatePeriod(fromDate, toDate);
            this.RateId = rateId;
            this.DerivedRateId = derivedRateId;
            this.InvRate = invRate;
            this.nightlyAmounts = new double[this.RatePeriod.Dates.Length];
            for (int night = 0; night < this.nightlyAmounts.Length; night++)
            {
                this.nightlyAmounts[night] = nightlyAmounts[Math.Min(night, nightlyAmounts.Length - 1)];
            }
        }

        public InventoryRate(DateTime fromDate, DateTime toDate, int rateId, int derivedRateId, int invRate, RateElement[] rateParts)
        {
            this.RatePeriod = new RatePeriod(fromDate, toDate);
            this.RateId = rateId;
            this.DerivedRateId = derivedRateId;
            this.InvRate = invRate;
            this.nightlyAmounts = new double[this.RatePeriod.Dates.Length];
            for (int night = 0; night < this.nightlyAmounts.Length; night++)
            {
                this.nightlyAmounts[night] = double.NaN;
            }
            foreach (RateElement part in rateParts)
            {
                for (long night = (long)part.StartingDay - 1; night < (long)part.StartingDay - 1 + part.Days && night < this.nightlyAmounts.Length; night++)
                {
                    if (night >= 0)
                    {
                        this.nightlyAmounts[night] = part.Amount;
                    }
                }
            }
        }

        #endregion Constructors

        #region Properties

        public int RateId { get; }
        public int DerivedRateId { get; }
        public int InvRate { get; }
        public int RateOverrideIdV1 { get; set; }

        /// <summary>
        /// The amount charged for each night (the first night's where the nights differ).
        /// </summary>
        public double Amount
        {
            get
            {
                return this.nightlyAmounts[0];
            }
        }

        public RatePeriod RatePeriod { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// The amount of the rate's night with the given index (0 is FromDate).
        /// </summary>
        internal double getNightAmount(int night)
        {
            return this.nightlyAmounts[night];
        }

        /// <summary>
        /// What the whole period costs; NaN when a night is left unpriced by the rate parts.
        /// </summary>
        internal double getTotal()
        {
            double total = 0;
            foreach (double amount in this.nightlyAmounts)
            {
                total += amount;
            }
            return total;
        }

        #endregion Methods
    }
}
