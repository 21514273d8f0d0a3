/*
 * Declares no fields, so an instance carries no values at all.
 */
namespace MessageData.ReqFreeStudyNumJsonTypes
{
    public class Data
    {

    }
}
