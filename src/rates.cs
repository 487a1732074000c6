#region NameSpaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using System.Xml.Serialization;

#endregion NameSpaces

namespace CalculateLowestRate
{
    /// <summary>
    /// The rates document that RateEngine.PermutationXML writes: the stay's first and last nights
    /// and the candidate rates.
    /// </summary>
    [XmlType(Namespace = "http://localhost/myChamberDev/Rates.xsd")]
    [XmlRoot(Namespace = "http://localhost/myChamberDev/Rates.xsd", IsNullable = false)]
    public class rates
    {
        [XmlAttribute(DataType = "date")]
        public DateTime FromDate;
        [XmlAttribute(DataType = "date")]
        public DateTime ToDate;
        [XmlElement("rate")]
        public rate[] rate;
    }
}
