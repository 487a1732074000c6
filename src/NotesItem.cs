namespace braviRel
{
    /// <summary>
    /// One note of a reservation or an account. NoteID -1 marks a note not saved yet.
    /// </summary>
    public class NotesItem : IEditable
    {
        public NotesItem()
        {
            NoteID = innConstants.DefaultIDMinusOne;
        }
        public int NoteID { get; set; }
        public string Note { get; set; }
        public int NoteTypeID { get; set; }
        public int NoteStatusID { get; set; }
        public int ReferenceID { get; set; }
        public int ReferenceTypeID { get; set; }
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
