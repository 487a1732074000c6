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
    public class RateCalculator
    {
        public RateCalculator(DateTime fromDate, DateTime toDate)
        {
        }
        public void IncludeRate(InventoryRate rate)
        {
            throw new NotImplementedException("Rates: the rate engine, nightly rates for a stay, and extending a stay by a night");
        }
        public CombinedRate[] LowestRates()
        {
            throw new NotImplementedException("Rates: the rate engine, nightly rates for a stay, and extending a stay by a night");
        }
    }
}
