namespace braviRel.Enums
{
    /// <summary>
    /// Reservation status ids, as stored in the reservation's statusID.
    /// </summary>
    public enum ReservationStatus
    {
        CancelByManager = 4
    }
}
