#region NameSpaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.SessionState;

#endregion NameSpaces

namespace braviRel
{
    public abstract class SummaryBase
    {
        public double Balance { get; set; }
        public void Summarize(ArrayList folioItems, bool includePending)
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        public void Summarize(ArrayList folioItems, bool includePending, string toDate, string fromDate)
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
    }
}
