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
    public class FolioItemPaymentsClasses
    {
        public List<FolioItemPayment> getFolioItemPayObject(Guid keyType)
        {
            throw new NotImplementedException("Folios: payments, transfers, voids, card authorisations and charge routing");
        }
        public void setFolioItemPayObject(Guid keyType, List<FolioItemPayment> payments)
        {
            throw new NotImplementedException("Folios: payments, transfers, voids, card authorisations and charge routing");
        }
        public void removeFolioItemPayObjectkeyType(Guid keyType)
        {
            throw new NotImplementedException("Folios: payments, transfers, voids, card authorisations and charge routing");
        }
        public void clearHashTable()
        {
            throw new NotImplementedException("Folios: payments, transfers, voids, card authorisations and charge routing");
        }
    }
}
