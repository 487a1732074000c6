namespace braviRel
{
    /// <summary>
    /// The balance of an account folio.
    /// </summary>
    public class AccountBalance : SummaryBase
    {
    }
}
