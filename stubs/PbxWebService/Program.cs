// Stand-in for the PBX interface's web service, the device's service that braviRel's POS replies go
// to (PBXReservation.AsyncWebserviceCall). It is not part of the product. It listens on 127.0.0.1 at
// the port given, takes the SOAP 1.1 call of the PlaceXmlinQueue web method at any path, and records
// each message it is given, one line each: "<messageLabel> <xmlData>", to standard output and, when a
// file is given, appended to that file. It answers PlaceXmlinQueueResult true.
//   mono PbxWebService.exe <port> [record file]
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace PbxWebServiceStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8085;
            string recordFile = args.Length > 1 ? args[1] : null;
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("PBX web service stand-in listening on 127.0.0.1:" + port);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string request;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    request = reader.ReadToEnd();
                }
                string answer;
                try
                {
                    XmlDocument envelope = new XmlDocument();
                    envelope.LoadXml(request);
                    XmlNamespaceManager names = new XmlNamespaceManager(envelope.NameTable);
                    names.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
                    names.AddNamespace("t", "http://tempuri.org/");
                    XmlNode call = envelope.SelectSingleNode("/soap:Envelope/soap:Body/t:PlaceXmlinQueue", names);
                    string line = call["messageLabel"].InnerText + " " + call["xmlData"].InnerText;
                    Console.WriteLine(line);
                    if (recordFile != null)
                    {
                        File.AppendAllText(recordFile, line + Environment.NewLine);
                    }
                    context.Response.StatusCode = 200;
                    answer = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                        + "<PlaceXmlinQueueResponse xmlns=\"http://tempuri.org/\"><PlaceXmlinQueueResult>true</PlaceXmlinQueueResult></PlaceXmlinQueueResponse>"
                        + "</soap:Body></soap:Envelope>";
                }
                catch (Exception ex)
                {
                    Console.WriteLine("not a PlaceXmlinQueue call: " + ex.Message);
                    context.Response.StatusCode = 500;
                    answer = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                        + "<soap:Fault><faultcode>soap:Client</faultcode><faultstring>not a PlaceXmlinQueue call</faultstring></soap:Fault>"
                        + "</soap:Body></soap:Envelope>";
                }
                byte[] content = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.ContentLength64 = content.Length;
                context.Response.OutputStream.Write(content, 0, content.Length);
                context.Response.Close();
            }
        }
    }
}
