/*
 * Loads an entity's notes from the database into NotesItem objects and writes back only those
 * whose dirty flag marks an insert or an update. The constructor turns each row of get_notes for
 * the entity's ID and type into an item marked unchanged. saveNotes runs on a command whose
 * connection and transaction the caller supplies. It stamps each saved note with the holder's
 * current EntityRefID and EntityType, so notes added while the entity had no ID are saved under
 * the ID set before the call.
 */
#region NameSpaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using Microsoft.ApplicationBlocks.Data;

#endregion NameSpaces

namespace braviRel
{
    /// <summary>
    /// The notes of one reservation or account: NotesItems, loaded for the entity given, saved back
    /// under EntityRefID and EntityType.
    /// </summary>
    public class NotesClass : taldeNiaBase
    {
        /// <summary>
        /// Loads the notes of the entity. An entity not saved yet (ID -1 or 0) starts with no notes
        /// and reads nothing.
        /// </summary>
        public NotesClass(int entityRefID, int entityType, SqlConnection conn)
        {
            this.ConnBraviRel = conn;
            this.EntityRefID = entityRefID;
            this.EntityType = entityType;
            // The list is created before the ID check, so an unsaved entity gets an empty list,
            // not null.
            this.NotesItems = new ArrayList();
            if (entityRefID != innConstants.DefaultIDMinusOne && entityRefID != innConstants.DEFAULTIDZERO)
            {
                SqlParameter[] arParms = new SqlParameter[2];
                arParms[0] = new SqlParameter("@entityRefID", SqlDbType.Int);
                arParms[0].Value = entityRefID;
                arParms[1] = new SqlParameter("@entityType", SqlDbType.Int);
                arParms[1].Value = entityType;
                DataSet dsNotes = SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_notes", arParms);
                // Only the first result table is read.
                foreach (DataRow row in dsNotes.Tables[0].Rows)
                {
                    NotesItem item = new NotesItem();
                    item.NoteID = Convert.ToInt32(row["noteID"]);
                    item.NoteTypeID = Convert.ToInt32(row["noteTypeID"]);
                    item.NoteStatusID = Convert.ToInt32(row["noteStatusID"]);
                    item.Note = row["note"].ToString();
                    item.ReferenceID = Convert.ToInt32(row["entityRefID"]);
                    item.ReferenceTypeID = Convert.ToInt32(row["entityType"]);
                    // Marked unchanged so that saveNotes skips loaded notes until their flag is
                    // changed.
                    item.DirtyFlag = innConstants.DIRTY_FLAG_NO_CHANGE;
                    this.NotesItems.Add(item);
                }
            }
        }
        public int EntityRefID { get; set; }
        public int EntityType { get; set; }
        public int ConfirmationNumber { get; set; }
        public ArrayList NotesItems { get; set; }

        /// <summary>
        /// Saves the new (dirty flag insert) and changed (dirty flag update) notes under EntityRefID
        /// and EntityType, on the caller's command and transaction. Saved notes are marked unchanged.
        /// </summary>
        public void saveNotes(SqlCommand cmd)
        {
            // NotesItems has a public setter and may be null; then nothing is written.
            if (this.NotesItems == null)
            {
                return;
            }
            // Each element is cast to NotesItem, so any other object in the ArrayList throws
            // InvalidCastException.
            foreach (NotesItem item in this.NotesItems)
            {
                if (item.DirtyFlag == innConstants.DIRTY_FLAG_INSERT || item.DirtyFlag == innConstants.DIRTY_FLAG_UPDATE)
                {
                    // The holder's current reference overwrites the item's, so a note loaded under
                    // one ID is saved under the ID set now.
                    item.ReferenceID = this.EntityRefID;
                    item.ReferenceTypeID = this.EntityType;
                    SqlParameter[] arParms = new SqlParameter[6];
                    arParms[0] = new SqlParameter("@noteID", SqlDbType.Int);
                    // An insert always sends -1, whatever NoteID holds: an insert item with NoteID
                    // 7 still goes as -1.
                    arParms[0].Value = item.DirtyFlag == innConstants.DIRTY_FLAG_INSERT ? innConstants.DefaultIDMinusOne : item.NoteID;
                    arParms[1] = new SqlParameter("@entityRefID", SqlDbType.Int);
                    arParms[1].Value = this.EntityRefID;
                    arParms[2] = new SqlParameter("@entityType", SqlDbType.Int);
                    arParms[2].Value = this.EntityType;
                    arParms[3] = new SqlParameter("@noteTypeID", SqlDbType.Int);
                    arParms[3].Value = item.NoteTypeID;
                    arParms[4] = new SqlParameter("@noteStatusID", SqlDbType.Int);
                    arParms[4].Value = item.NoteStatusID;
                    arParms[5] = new SqlParameter("@note", SqlDbType.NVarChar, 2000);
                    // ADO.NET treats a null Value as an unsupplied parameter, so a null note is
                    // sent as DBNull.
                    arParms[5].Value = item.Note == null ? (object)DBNull.Value : item.Note;

                    cmd.CommandText = "save_note";
                    cmd.CommandType = CommandType.StoredProcedure;
                    setParametersToSqlCommand(arParms, cmd);
                    // The first value the procedure returns becomes NoteID, giving an inserted
                    // note its new ID.
                    item.NoteID = Convert.ToInt32(cmd.ExecuteScalar());
                    // Resetting the flag stops a second saveNotes call from writing the note
                    // again.
                    item.DirtyFlag = innConstants.DIRTY_FLAG_NO_CHANGE;
                }
            }
        }
    }
}
