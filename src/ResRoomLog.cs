/*
 * Declares ResRoomLog in braviRel, a class with no members of its own.
 */
namespace braviRel
{
    public class ResRoomLog
    {
    }
}
