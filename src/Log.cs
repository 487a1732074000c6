#region NameSpaces

using System;
using System.Data.SqlClient;

#endregion NameSpaces

namespace braviRel
{
    public static class Log
    {
        public static void error(string message, SqlConnection conn)
        {
            throw new NotImplementedException("PBX and POS interfaces: call, video-on-demand, minibar, internet and restaurant postings, room status, replies");
        }
    }
}
