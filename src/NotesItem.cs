#region NameSpaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.SessionState;

#endregion NameSpaces

namespace braviRel
{
    public class NotesItem : IEditable
    {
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
