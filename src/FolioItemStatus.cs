/*
 * Holds a transaction status ID, which defaults to -1, and three dates kept as strings.
 */
using System.Data.SqlClient;

namespace braviRel
{
    public class FolioItemStatus : taldeNiaBase
    {
        public int transactionStatusID = -1;
        public string dateAudited;
        public string dateStatement;
        public string dateCommission;
    }
}
