/*
 * Static ids held once per process and shared by every caller.
 */
namespace braviRel
{
    public static class SessionData
    {
        public static int ClientID;
        public static int SourceID;
        public static int UserID;
    }
}
