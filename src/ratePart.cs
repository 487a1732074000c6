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
    /// A part of a rate: amount for each of days nights from night startingDay (1 is the first).
    /// </summary>
    [XmlType(Namespace = "http://localhost/myChamberDev/Rates.xsd")]
    public class ratePart
    {
        [XmlAttribute]
        public double amount;
        [XmlAttribute]
        public uint startingDay;
        [XmlAttribute]
        public uint days;
    }
}
