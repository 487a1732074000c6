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
    public class GiftCertificate : taldeNiaBase
    {
        public GiftCertificate(SqlConnection conn)
        {
            this.ConnBraviRel = conn;
        }
        public bool CheckFolioItemAddedToGridorNot(FolioItem item, Hashtable giftDetails)
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        public int getNewGiftCertificateNumber(int clientID)
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
    }
}
