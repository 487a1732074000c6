#region NameSpaces

using System;
using System.Collections;
using System.Data.SqlClient;

#endregion NameSpaces

namespace braviRel
{
    public class DeviceFactory : taldeNiaBase, IAdapter
    {
        public DeviceFactory(SqlConnection conn)
        {
            this.ConnBraviRel = conn;
        }
        public static Hashtable LoadHashData(string eventInfo)
        {
            throw new NotImplementedException("PBX and POS interfaces: call, video-on-demand, minibar, internet and restaurant postings, room status, replies");
        }
    }
}
