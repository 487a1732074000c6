namespace zenraLix
{
    /// <summary>
    /// A set of rates that together price every night of a stay, in date order; each InventoryRate
    /// in it charges one Amount for every night of its RatePeriod. An empty one (IsNull) means no
    /// combination was found.
    /// </summary>
    public class CombinedRate
    {
        public CombinedRate()
            : this(new InventoryRate[0])
        {
        }

        public CombinedRate(InventoryRate[] inventoryRates)
        {
            this.InventoryRates = inventoryRates;
        }

        public bool IsNull
        {
            get
            {
                return this.InventoryRates.Length == 0;
            }
        }

        public InventoryRate[] InventoryRates { get; }
    }
}
