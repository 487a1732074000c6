/*
 * Declares one operation: creating a reservation from a GDSBase, returning an int.
 */
namespace braviRel
{
    public interface IGDS
    {
        int CreateNewReservation(GDSBase gDSEntityObj);
    }
}
