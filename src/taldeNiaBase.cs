#region NameSpaces

using System;
using System.Data.SqlClient;
using System.IO;
using System.Web;
using System.Web.SessionState;

#endregion NameSpaces

namespace braviRel
{
    /// <summary>
    /// Base of the business objects: the shared connection, the signed-in user's settings, the
    /// entity the object works for and the last error message.
    /// </summary>
    public class taldeNiaBase
    {
        #region Properties

        public SqlConnection ConnBraviRel { get; set; }
        public UserContainer innUserContainer { get; set; }
        public int EntityID { get; set; }
        public string ErrorMsg { get; set; }

        private HttpSessionState ownSession;

        /// <summary>
        /// The web session of the current request. Callers with no web request (the interface
        /// services, the tests) get a session of their own, kept for the object's lifetime.
        /// </summary>
        protected HttpSessionState Session
        {
            get
            {
                if (HttpContext.Current != null && HttpContext.Current.Session != null)
                {
                    return HttpContext.Current.Session;
                }
                if (ownSession == null)
                {
                    HttpContext context = new HttpContext(new HttpRequest(string.Empty, "http://localhost/", string.Empty), new HttpResponse(TextWriter.Null));
                    SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer(Guid.NewGuid().ToString("N"),
                        new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
                    ownSession = context.Session;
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
        public void setParametersToSqlCommand(SqlParameter[] parameters, SqlCommand command)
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
