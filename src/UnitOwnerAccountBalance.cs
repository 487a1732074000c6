namespace braviRel
{
    /// <summary>
    /// The balance of a company or individual (unit owner) account folio.
    /// </summary>
    public class UnitOwnerAccountBalance : SummaryBase
    {
    }
}
