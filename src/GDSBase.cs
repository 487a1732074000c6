/*
 * Empty base type taken by IGDS.CreateNewReservation as its argument.
 */
namespace braviRel
{
    public class GDSBase
    {
    }
}
