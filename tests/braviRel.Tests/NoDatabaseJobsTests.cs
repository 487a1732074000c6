/*
 * Runs helpers that need no database: an XML file round trip, binary round trip of payment
 * details, dropping nights from a room list and splitting a long stay into monthly rate segments.
 * Each test builds its own inputs and cleans up any temporary file.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using braviRel;
using Xunit;

namespace braviRel.Tests
{
    /// <summary>
    /// Jobs that run with no database.
    /// </summary>
    public class NoDatabaseJobsTests
    {
        /// <summary>
        /// Public, with public fields, so the round trip can write and read both values.
        /// </summary>
        public class SavedSetting
        {
            public string Name;
            public int Value;
        }

        [Fact]
        public void PaymentGatewaySerialize_WritesAnObjectAndReadsItBack()
        {
            // A unique temporary path, so runs never share a file.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            PaymentGatewaySerialize serializer = new PaymentGatewaySerialize();

            serializer.SerializeObject(new SavedSetting { Name = "gateway", Value = 42 }, file);
            SavedSetting back = (SavedSetting)serializer.DeSerializeObject(file, typeof(SavedSetting));
            // The file read is closed again, so it can be written and read once more.
            serializer.SerializeObject(new SavedSetting { Name = "gateway", Value = 43 }, file);
            SavedSetting again = (SavedSetting)serializer.DeSerializeObject(file, typeof(SavedSetting));
            File.Delete(file);

            Assert.Equal("gateway", back.Name);
            Assert.Equal(42, back.Value);
            Assert.Equal(43, again.Value);
            // The file was deleted, so reading returns null instead of throwing.
            Assert.Null(serializer.DeSerializeObject(file, typeof(SavedSetting)));
            // The path treats the file as a folder, so writing throws DirectoryNotFoundException.
            Assert.Throws<DirectoryNotFoundException>(() => serializer.SerializeObject(back, Path.Combine(file, "setting.xml")));
        }

        [Fact]
        public void PaymentInfo_CrossesABinaryFormatterWithItsCardAndBillingAddress()
        {
            PaymentInfo card = new PaymentInfo("Ann Lee", "4111111111111111", "12/30", "123", "1 Shore Rd", string.Empty, "Lakeside",
                "ME", "04101", true, string.Empty, string.Empty, 1);
            card.ConnBraviRel = new System.Data.SqlClient.SqlConnection();
            card.innUserContainer = new UserContainer { UserName = "frontdesk" };
            BinaryFormatter formatter = new BinaryFormatter();
            PaymentInfo back;
            using (MemoryStream stream = new MemoryStream())
            {
                formatter.Serialize(stream, card);
                stream.Position = 0;
                back = (PaymentInfo)formatter.Deserialize(stream);
            }

            Assert.Equal(new[] { "4111111111111111", "1 Shore Rd", "Lakeside", "ME", "04101" },
                new[] { back.CreditCardNo, back.Address1, back.City, back.State, back.PostalCode });
            // The connection and user container come back null after the round trip; only card and
            // address values survive.
            Assert.Null(back.ConnBraviRel);
            Assert.Null(back.innUserContainer);
        }

        [Fact]
        public void RemoveRoomsFromResRoomsAssignmentList_DropsTheListedNights()
        {
            ArrayList nights = new ArrayList();
            foreach (string date in new[] { "03/01/2026", "03/02/2026", "03/03/2026" })
            {
                RoomAssignment night = new RoomAssignment();
                night.dateEffective = date;
                nights.Add(night);
            }

            // The dates to drop are given as one comma-separated string and matched against each
            // night's dateEffective string.
            ArrayList kept = new Reservation().removeRoomsFromResRoomsAssignmentList(nights, "03/02/2026,03/03/2026");

            Assert.Single(kept);
            Assert.Equal("03/01/2026", ((RoomAssignment)kept[0]).dateEffective);
        }

        [Fact]
        public void LongStayRatesforPackages_SplitsAStayIntoMonthlySegments()
        {
            DataTable segments = new FolioClass((System.Data.SqlClient.SqlConnection)null)
                .LongStayRatesforPackages(new DateTime(2026, 1, 15), new DateTime(2026, 3, 15), 3100, 2);

            // 15 January to 15 March splits by calendar month into 17, 28 and 14 days. At 3100 a
            // month, January's 17 of 31 days cost 3100 ÷ 31 × 17 = 1700, and full February costs
            // 3100.
            Assert.Equal(new[] { 17, 28, 14 }, new[] { (int)segments.Rows[0]["Interval"], (int)segments.Rows[1]["Interval"], (int)segments.Rows[2]["Interval"] });
            Assert.Equal(3, segments.Rows.Count);
            Assert.Equal(1700.0, (double)segments.Rows[0]["Amount"]);
            Assert.Equal(3100.0, (double)segments.Rows[1]["Amount"]);
        }
    }
}
