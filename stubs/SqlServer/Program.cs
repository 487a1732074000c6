using MySqlConnector;
class P { static void Main(string[] a) {
 using (var c = new MySqlConnection(a[0])) { c.Open(); var cmd = new MySqlCommand("select version(), current_user()", c); using (var r = cmd.ExecuteReader()) { r.Read(); System.Console.WriteLine(r.GetString(0) + " " + r.GetString(1)); } }
} }
