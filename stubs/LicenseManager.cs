// Stand-in for the server's licence manager (the item MileVo names ItemToGet.LicenseManager). The
// real one belongs to the host server and is not part of this code. This stand-in always refuses:
// no feature is licensed, every limit is 0, it has no serial number and the licence's validity
// cannot be read.
namespace MileVo;

public class LicenseManager
{
    public LicensedState GetFeatureState(string feature) => LicensedState.Unlicensed;

    public int GetLimit(string limit) => 0;

    public string SerialNumber => null;

    /// <summary>
    /// "True" or "False" when the licence can be read; null here.
    /// </summary>
    public string IsValid => null;
}
