namespace braviRel
{
    /// <summary>
    /// One component of a rate's package, priced for the stay's party, as FolioClass keeps it in
    /// PackageComponents between getComponentsForPackage and the posting of its folio items.
    /// </summary>
    public class packageGrp
    {
        public int packageID;
        public int ledgerAccountID;
        public string ledgerAccountName;
        public int ledgerAccountTypeID;
        public string componentName;
        public double amount;
        public int roomID;
        public string roomNumber;
    }
}
