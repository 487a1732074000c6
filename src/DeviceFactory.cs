#region NameSpaces

using System;
using System.Collections;
using System.Data.SqlClient;
using System.Xml;

#endregion NameSpaces

namespace braviRel
{
    /// <summary>
    /// The interface service's device: reads the event strings that the telephone switch and the
    /// point-of-sale terminals send.
    /// </summary>
    public class DeviceFactory : taldeNiaBase, IAdapter
    {
        public DeviceFactory(SqlConnection conn)
        {
            this.ConnBraviRel = conn;
        }

        /// <summary>
        /// The event string is XML whose root holds one child element per field, named by the
        /// field's key: "&lt;PBXEvent&gt;&lt;pszStationNumber&gt;101&lt;/pszStationNumber&gt;...&lt;/PBXEvent&gt;".
        /// Returns each child's text under its element name; a field not sent is not in the table.
        /// </summary>
        public static Hashtable LoadHashData(string eventInfo)
        {
            Hashtable dataElements = new Hashtable();
            XmlDocument eventDocument = new XmlDocument();
            eventDocument.LoadXml(eventInfo);
            foreach (XmlNode field in eventDocument.DocumentElement.ChildNodes)
            {
                if (field.NodeType == XmlNodeType.Element)
                {
                    dataElements[field.Name] = field.InnerText;
                }
            }
            return dataElements;
        }
    }
}
