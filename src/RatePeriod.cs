#region NameSpaces

using System;

#endregion NameSpaces

namespace zenraLix
{
    /// <summary>
    /// The nights a rate covers, FromDate to ToDate inclusive; Dates holds each night.
    /// </summary>
    public class RatePeriod
    {
        public RatePeriod(DateTime fromDate, DateTime toDate)
        {
            this.FromDate = fromDate.Date;
            this.ToDate = toDate.Date;
            this.Dates = new DateTime[(this.ToDate - this.FromDate).Days + 1];
            for (int night = 0; night < this.Dates.Length; night++)
            {
                this.Dates[night] = this.FromDate.AddDays(night);
            }
        }

        public DateTime FromDate { get; }
        public DateTime ToDate { get; }
        public DateTime[] Dates { get; }
    }
}
