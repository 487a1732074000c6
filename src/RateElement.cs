namespace zenraLix
{
    /// <summary>
    /// One part of a multi-night rate: Amount is charged for each of Days nights, from night
    /// StartingDay of the rate on (its first night is 1). A 3-night rate stretched to 5 nights
    /// has a part (90, 1, 3) and a part (135, 4, 2).
    /// </summary>
    public class RateElement
    {
        public RateElement(double amount, uint startingDay, uint days)
        {
            this.Amount = amount;
            this.StartingDay = startingDay;
            this.Days = days;
        }

        public double Amount { get; }
        public uint StartingDay { get; }
        public uint Days { get; }
    }
}
