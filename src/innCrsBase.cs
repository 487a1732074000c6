#region NameSpaces

using System;
using System.Data.SqlClient;

#endregion NameSpaces

namespace braviRel
{
    public class innCrsBase
    {
        public innCrsBase(string connectionString)
        {
        }
        public SqlCommand InnCenterCommand { get; set; }
        public void StartInnTran()
        {
            throw new NotImplementedException("PBX and POS interfaces: call, video-on-demand, minibar, internet and restaurant postings, room status, replies");
        }
        public void EndInnTran()
        {
            throw new NotImplementedException("PBX and POS interfaces: call, video-on-demand, minibar, internet and restaurant postings, room status, replies");
        }
        public void rollBackInnTrans()
        {
            throw new NotImplementedException("PBX and POS interfaces: call, video-on-demand, minibar, internet and restaurant postings, room status, replies");
        }
    }
}
