/*
 * Where a page scale came from; the last three names alias earlier values.
 */
namespace Welretix.ElementData.Interfaces 
{ 
    public enum ScaleSource
    {
        None,
        UserDropDown,
        AutoScale,
        Calibration,
        AutoDetect = AutoScale,
        UserTypedBoundingBox = UserDropDown,
        UserDrawnScale = Calibration
    }
}
