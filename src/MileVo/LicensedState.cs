/*
 * Three license states; Unlicensed is 0, so a default value means Unlicensed.
 */
namespace MileVo
{
    public enum LicensedState
    {
        Unlicensed,
        InGracePeriod,
        Licensed
    }
}
