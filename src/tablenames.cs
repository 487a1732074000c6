namespace DataServices
{
    /// <summary>
    /// Entity types of the notes tables. A reservation's notes are loaded under this type and saved
    /// under entity type 3 (Reservation.saveReservation), so the two agree.
    /// </summary>
    public enum tablenames
    {
        reservation = 3
    }
}
