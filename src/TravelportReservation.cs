/*
 * Extends Reservation and implements IGDS; CreateNewReservation returns zero whatever GDSBase
 * object it receives.
 */
using Microsoft.ApplicationBlocks.Data;

namespace braviRel
{
    public class TravelportReservation : braviRel.Reservation,IGDS
    {
        public TravelportReservation()
        {
        }

        public int CreateNewReservation(GDSBase gDSEntityObj)
        {
            return 0;
        }

    }
}
