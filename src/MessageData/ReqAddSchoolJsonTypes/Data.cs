/*
 * Empty payload type: its JSON data has no fields to read.
 */
namespace MessageData.ReqAddSchoolJsonTypes
{
    public class Data
    {
    }
}
