/*
 * Two cancel-charge choices numbered from 1: room charges or room-folio charges.
 */
namespace braviRel.Enums
{
    public enum CancelCharges
    {
        PostRoomCharges = 1,
        PostRoomFolioCharges = 2
    }
}
