#region NameSpaces

using System;
using System.Data.SqlClient;
using System.Web;

#endregion NameSpaces

namespace braviRel
{
    /// <summary>
    /// Base of the business objects: the shared connection, the signed-in user's settings, the
    /// entity the object works for and the last error message. Serializable, with the connection,
    /// the user's container and the own session left out.
    /// </summary>
    [Serializable]
    public class taldeNiaBase
    {
        #region Properties

        [field: NonSerialized]
        public SqlConnection ConnBraviRel { get; set; }
        [field: NonSerialized]
        public UserContainer innUserContainer { get; set; }
        public int EntityID { get; set; }
        public string ErrorMsg { get; set; }

        [NonSerialized]
        private HttpSessionStateBase ownSession;

        /// <summary>
        /// The web session of the current request. Callers with no web request (the interface
        /// services, the tests) get a session of their own, kept for the object's lifetime.
        /// </summary>
        protected HttpSessionStateBase Session
        {
            get
            {
                if (HttpContext.Current != null && HttpContext.Current.Session != null)
                {
                    return new HttpSessionStateWrapper(HttpContext.Current.Session);
                }
                if (ownSession == null)
                {
                    ownSession = new OwnSession();
                }
                return ownSession;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Turns a stored (server) date into the user's date. Server and users share one clock
        /// here, so the date is returned as it is.
        /// </summary>
        public string getClientDate(string date)
        {
            return date;
        }

        /// <summary>
        /// Turns a user's date into the stored (server) date; the reverse of getClientDate.
        /// </summary>
        public string getServerDate(string date)
        {
            return date;
        }

        /// <summary>
        /// Replaces the command's parameters with the given ones; null entries are skipped.
        /// </summary>
        public static void setParametersToSqlCommand(SqlParameter[] parameters, SqlCommand command)
        {
            command.Parameters.Clear();
            foreach (SqlParameter parameter in parameters)
            {
                if (parameter != null)
                {
                    command.Parameters.Add(parameter);
                }
            }
        }

        #endregion Methods
    }
}
