#region NameSpaces

using System;
using System.Collections;

#endregion NameSpaces

namespace braviRel
{
    /// <summary>
    /// Totals of a folio (or of one item): the charges, the taxes within them, the payments and
    /// the balance. Void items are never counted; pending items only when asked.
    /// </summary>
    public abstract class SummaryBase
    {
        public double TotalCharges { get; set; }
        public double TotalTaxes { get; set; }
        public double TotalPayments { get; set; }
        public double Balance { get; set; }

        /// <summary>
        /// Sums the items included in the grid, each with its sub-transactions.
        /// </summary>
        public void Summarize(ArrayList folioItems, bool includePending)
        {
            this.Summarize(folioItems, includePending, string.Empty, string.Empty);
        }

        /// <summary>
        /// As above, for the items dated from fromDate to toDate (an empty date leaves that end
        /// open). The to-date comes first, as FolioClass passes them.
        /// </summary>
        public void Summarize(ArrayList folioItems, bool includePending, string toDate, string fromDate)
        {
            this.TotalCharges = 0;
            this.TotalTaxes = 0;
            this.TotalPayments = 0;
            foreach (FolioItem item in folioItems)
            {
                if (!this.IsCounted(item, includePending))
                {
                    continue;
                }
                if (fromDate != null && fromDate != string.Empty && item.dateEffective.Date < Convert.ToDateTime(fromDate).Date)
                {
                    continue;
                }
                if (toDate != null && toDate != string.Empty && item.dateEffective.Date > Convert.ToDateTime(toDate).Date)
                {
                    continue;
                }
                item.Aggregate();
                if (item.ledgeraccounttypeid == innConstants.LEDGER_TYPE_PAYMENT)
                {
                    this.TotalPayments = Utils.getRoundValue(this.TotalPayments + item.amount_aggregate);
                }
                else
                {
                    this.TotalCharges = Utils.getRoundValue(this.TotalCharges + item.amount_aggregate);
                    this.TotalTaxes = Utils.getRoundValue(this.TotalTaxes + item.amount_taxes_aggregate);
                }
            }
            this.Balance = Utils.getRoundValue(this.TotalCharges + this.TotalPayments);
        }

        /// <summary>
        /// Whether an item counts: not void (status 3 or 9), not pending (status 1) unless asked,
        /// and shown in the folio's grid.
        /// </summary>
        protected virtual bool IsCounted(FolioItem item, bool includePending)
        {
            if (item.transactionStatusID == 3 || item.transactionStatusID == 9)
            {
                return false;
            }
            if (item.transactionStatusID == 1 && !includePending)
            {
                return false;
            }
            return item.isIncludedInGrid;
        }
    }
}
