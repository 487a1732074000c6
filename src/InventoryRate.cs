#region NameSpaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.SessionState;

#endregion NameSpaces

namespace zenraLix
{
    public class InventoryRate
    {
        public InventoryRate(DateTime fromDate, DateTime toDate, int rateId, RateElement[] rateParts)
        {
        }
        public InventoryRate(DateTime fromDate, DateTime toDate, int rateId, int derivedRateId, int invRate, double[] nightlyAmounts)
        {
        }
        public InventoryRate(DateTime fromDate, DateTime toDate, int rateId, int derivedRateId, int invRate, RateElement[] rateParts)
        {
        }
        public int RateId { get; }
        public int DerivedRateId { get; }
        public int InvRate { get; }
        public int RateOverrideIdV1 { get; set; }
        public double Amount { get; }
        public RatePeriod RatePeriod { get; }
    }
}
