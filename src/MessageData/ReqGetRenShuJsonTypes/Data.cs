/*
 * Has no fields, so an instance carries no values.
 */
namespace MessageData.ReqGetRenShuJsonTypes
{
    public class Data
    {

    }
}
