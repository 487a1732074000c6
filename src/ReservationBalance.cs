namespace braviRel
{
    /// <summary>
    /// The balance of a reservation folio (and of a generic account folio).
    /// </summary>
    public class ReservationBalance : SummaryBase
    {
    }
}
