#region NameSpaces

using System.Data;
using System.Data.SqlClient;

#endregion NameSpaces

namespace braviRel
{
    public class RateQueries : taldeNiaBase
    {
        public RateQueries(SqlConnection conn)
        {
            this.ConnBraviRel = conn;
        }
        /// <summary>
        /// The rate's details (get_rates_detail): rateDisplayName, ratePlanID, rateInterval,
        /// packageID and, for a derived rate, its offset and the plan it derives from.
        /// </summary>
        public DataSet getRateDetails(int rateID)
        {
            SqlParameter[] paramsRateDetails = new SqlParameter[1];
            paramsRateDetails[0] = new SqlParameter("@rateID", rateID);
            return Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_rates_detail", paramsRateDetails);
        }
    }
}
