/*
 * Has no fields, so an instance holds nothing beyond its type.
 */
namespace MessageData.ReqFreeStudyJsonTypes
{
    public class Data
    {

    }
}
