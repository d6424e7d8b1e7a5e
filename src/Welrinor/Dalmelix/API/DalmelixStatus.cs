/*
 * The Status of a Dalmelix API answer; 0 is success, which IsSuccess and IsVerifiedSuccess test.
 */
namespace Welrinor.Dalmelix.API
{
    public enum DalmelixStatus
    {
        SUCCESS = 0
    }
}
