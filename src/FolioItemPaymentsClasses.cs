#region NameSpaces

using System;
using System.Collections.Generic;

#endregion NameSpaces

namespace braviRel
{
    /// <summary>
    /// The payment allocations chosen on the screen before they are saved, kept by the item they
    /// belong to.
    /// </summary>
    public class FolioItemPaymentsClasses
    {
        private Dictionary<Guid, List<FolioItemPayment>> folioItemPayments = new Dictionary<Guid, List<FolioItemPayment>>();

        /// <summary>
        /// Returns the allocations kept for the key, or null when there are none.
        /// </summary>
        public List<FolioItemPayment> getFolioItemPayObject(Guid keyType)
        {
            List<FolioItemPayment> payments;
            return folioItemPayments.TryGetValue(keyType, out payments) ? payments : null;
        }

        public void setFolioItemPayObject(Guid keyType, List<FolioItemPayment> payments)
        {
            folioItemPayments[keyType] = payments;
        }

        public void removeFolioItemPayObjectkeyType(Guid keyType)
        {
            folioItemPayments.Remove(keyType);
        }

        public void clearHashTable()
        {
            folioItemPayments.Clear();
        }
    }
}
