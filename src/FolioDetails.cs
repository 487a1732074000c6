/*
 * Holds a folio's name, description and integer detail mode as read/write properties over private
 * fields, with no validation or logic.
 */
using System.Data.SqlClient;
using Microsoft.ApplicationBlocks.Data;

namespace braviRel 
{
    public class FolioDetails 
    {
        // Fields
        private string folioName;
        private string folioDescription;
        /// <summary>
        /// Defaults to 0, and the two strings to null, until a caller sets them.
        /// </summary>
        private int folioDetailMode;
  
        /// <summary>
        /// Getters and setters pass values through unchanged.
        /// </summary>
        public string FolioName
        {
            //FolioName
            get
            {
                return this.folioName;
            }
            set
            {
                this.folioName = value;
            }
        }

        public string FolioDescription
        {
            //FolioDescription
            get
            {
                return this.folioDescription;
            }
            set
            {
                this.folioDescription = value;
            }
        }

        public int FolioDetailMode
        {
            //FolioDetailMode
            get
            {
                return this.folioDetailMode;
            }
            set
            {
                this.folioDetailMode = value;
            }
        }
	    
      
    }
}
