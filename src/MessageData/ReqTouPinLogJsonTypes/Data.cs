/*
 * Declares no fields, so an instance carries no values.
 */
namespace MessageData.ReqTouPinLogJsonTypes
{
    public class Data
    {
    }
}
