/*
 * Carries a Travelport ID, name and transaction number on a GDSBase-derived object. The
 * three-argument constructor assigns them through the public properties, while the parameterless
 * one leaves the ID and name as empty strings and the transaction number at zero.
 */
using System;
using System.Data.SqlClient;

namespace braviRel
{
    public class TravelportEntity : GDSBase
    {
        string travelPortID = String.Empty;

        public string TravelPortID
        {
            get { return travelPortID; }
            set { travelPortID = value; }
        }

        string travelPortName = String.Empty;

        public string TravelPortName
        {
            get { return travelPortName; }
            set { travelPortName = value; }
        }     

        int travelPortTransID;

        public int TravelPortTransID
        {
            get { return travelPortTransID; }
            set { travelPortTransID = value; }
        }

        public TravelportEntity()
        {
        }

        public TravelportEntity(string travelPortID, string travelPortName, int travelPortTransID) {
        TravelPortID=travelPortID;
        TravelPortName=travelPortName;
        TravelPortTransID=travelPortTransID;
        }
    }
}
