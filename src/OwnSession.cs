using System.Collections;
using System.Web;

namespace braviRel
{
    /// <summary>
    /// The session values of a caller that runs with no web request (the interface services, the
    /// tests): kept in memory for the object that holds it.
    /// </summary>
    public class OwnSession : HttpSessionStateBase
    {
        private readonly Hashtable items = new Hashtable();

        public override object this[string name]
        {
            get { return items[name]; }
            set { items[name] = value; }
        }
    }
}
