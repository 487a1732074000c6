namespace braviRel
{
    /// <summary>
    /// A group's room block: its ID, whether its rooms are assigned automatically, its ad hoc rate
    /// and the stay its reservations take.
    /// </summary>
    public class RoomBlock
    {
        public RoomBlock()
        {
            RoomBlockStayInformation = new RoomBlockStayInformation();
        }
        public int RoomBlockID { get; set; }
        public bool AutoAssignRoom { get; set; }
        public double AdhocRateAmount { get; set; }
        public RoomBlockStayInformation RoomBlockStayInformation { get; set; }
    }
}
