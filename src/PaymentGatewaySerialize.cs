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
            // Failures while writing are only printed to the console and are not rethrown, so the
            // caller cannot tell whether the file was written.
            try
            {
                XmlSerializer serializer = new XmlSerializer(o.GetType());
                TextWriter writer = new StreamWriter(file);

                serializer.Serialize(writer, o);
                writer.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }

        // Deserializes an xml file into an object
        public object DeSerializeObject(string file, Type type)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(type);
                System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(new System.IO.FileStream(file, System.IO.FileMode.Open));
                // A null resolver stops the reader from fetching external DTDs or entities named
                // in the file.
                reader.XmlResolver = null;
                new object();
                return serializer.Deserialize(reader);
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
