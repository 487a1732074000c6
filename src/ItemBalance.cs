namespace braviRel
{
    /// <summary>
    /// The summary of one folio item, counted whether or not the grid shows it.
    /// </summary>
    public class ItemBalance : SummaryBase
    {
        public string BalanceText { get; set; }

        protected override bool IsCounted(FolioItem item, bool includePending)
        {
            return item.transactionStatusID != 3 && item.transactionStatusID != 9;
        }
    }
}
