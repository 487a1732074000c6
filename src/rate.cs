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
    /// One candidate rate over FromDate to ToDate: Items holds either its nightly amounts
    /// (doubles) or its rate parts (ratePart).
    /// </summary>
    [XmlType(Namespace = "http://localhost/myChamberDev/Rates.xsd")]
    public class rate
    {
        [XmlAttribute(DataType = "date")]
        public DateTime FromDate;
        [XmlAttribute(DataType = "date")]
        public DateTime ToDate;
        [XmlAttribute]
        public int RateId;
        [XmlElement("amount", typeof(double))]
        [XmlElement("ratePart", typeof(ratePart))]
        public ArrayList Items;
    }
}
