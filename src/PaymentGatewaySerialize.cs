#region Assembliesv
using System;
using System.Xml.Serialization;
using System.IO;
#endregion

namespace braviRel
{
    public class PaymentGatewaySerialize
    {
        public PaymentGatewaySerialize()
        {
        }

        // Serializes an object.
        public void SerializeObject(object o, string file)
        {
            // Failures while writing are printed to the console and rethrown, so the caller learns
            // that the file was not written; the file is closed either way.
            try
            {
                XmlSerializer serializer = new XmlSerializer(o.GetType());
                using (TextWriter writer = new StreamWriter(file))
                {
                    serializer.Serialize(writer, o);
                    writer.Close();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                throw;
            }
        }

        // Deserializes an xml file into an object
        public object DeSerializeObject(string file, Type type)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(type);
                using (System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(new System.IO.FileStream(file, System.IO.FileMode.Open)))
                {
                    // A null resolver stops the reader from fetching external DTDs or entities named
                    // in the file.
                    reader.XmlResolver = null;
                    new object();
                    return serializer.Deserialize(reader);
                }
            }
            catch (FileNotFoundException ex)
            {
                Console.WriteLine(ex.ToString());
            }
            // Null means the file was not found; any other exception propagates to the caller.
            return null;
        }
    }
}
