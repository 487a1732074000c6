#region NameSpaces

using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using Microsoft.ApplicationBlocks.Data;

#endregion NameSpaces

namespace braviRel
{
    /// <summary>
    /// The PBX interface's side of a reservation: the room behind a telephone station, and the
    /// replies sent to the PBX interface's web service.
    /// </summary>
    public class PBXReservation
    {
        private SqlConnection pbxConnection;

        /// <summary>
        /// The path of the PBX interface's web service on its host.
        /// </summary>
        private const string PbxWebServicePath = "/PbxWebService.asmx";

        public PBXReservation(string connectionString)
        {
            pbxConnection = new SqlConnection(connectionString);
        }

        /// <summary>
        /// The room (roomID, roomNumber) that the property's interface mapping gives the station;
        /// no rows when the station is not mapped.
        /// </summary>
        public DataTable getRoomIDAndRoomNobasedOnStationID(string stationID, string propertyID)
        {
            SqlParameter[] parm = new SqlParameter[2];
            parm[0] = new SqlParameter("@stationID", SqlDbType.NVarChar);
            parm[0].Value = stationID;
            parm[1] = new SqlParameter("@propertyID", SqlDbType.Int);
            parm[1].Value = Convert.ToInt32(propertyID);
            return SqlHelper.ExecuteDataset(pbxConnection, CommandType.StoredProcedure, "get_roomIDAndRoomNoBasedOnStationID", parm).Tables[0];
        }

        /// <summary>
        /// Calls the PlaceXmlinQueue web method of the PBX interface's web service at
        /// http://ipAddress:port/PbxWebService.asmx (SOAP 1.1) with the message body and its label.
        /// Returns false when the service can't be reached or does not answer with success.
        /// </summary>
        public static bool AsyncWebserviceCall(string ipAddress, int port, string body, string messageLabel)
        {
            StringBuilder envelope = new StringBuilder();
            envelope.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            envelope.Append("<soap:Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">");
            envelope.Append("<soap:Body>");
            envelope.Append("<PlaceXmlinQueue xmlns=\"http://tempuri.org/\">");
            envelope.Append("<xmlData>" + SecurityElement.Escape(body) + "</xmlData>");
            envelope.Append("<messageLabel>" + SecurityElement.Escape(messageLabel) + "</messageLabel>");
            envelope.Append("</PlaceXmlinQueue>");
            envelope.Append("</soap:Body>");
            envelope.Append("</soap:Envelope>");
            byte[] content = Encoding.UTF8.GetBytes(envelope.ToString());
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://" + ipAddress + ":" + port + PbxWebServicePath);
                request.Method = "POST";
                request.ContentType = "text/xml; charset=utf-8";
                request.Headers.Add("SOAPAction", "\"http://tempuri.org/PlaceXmlinQueue\"");
                request.Timeout = 10000;
                request.ContentLength = content.Length;
                using (Stream requestStream = request.GetRequestStream())
                {
                    requestStream.Write(content, 0, content.Length);
                }
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    return response.StatusCode == HttpStatusCode.OK;
                }
            }
            catch (WebException)
            {
                return false;
            }
        }
    }
}
