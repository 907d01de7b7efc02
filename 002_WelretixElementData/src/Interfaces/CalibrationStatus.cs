/*
 * Four distinct calibration states; the later names are aliases sharing the values of None,
 * Provisional and Confirmed.
 */
namespace Welretix.ElementData.Interfaces 
{ 
    public enum CalibrationStatus
    {
        None,
        Conflicting,
        Provisional,
        Confirmed,
        NotSet = None,
        NothingSet = None,
        OneScale = Provisional,
        OKMulipleScales = Confirmed
    }
}
