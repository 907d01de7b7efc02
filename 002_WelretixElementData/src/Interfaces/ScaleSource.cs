namespace Welretix.ElementData.Interfaces 
{ 
    public enum ScaleSource
    {
        None,
        UserDropDown,
        AutoScale,
        Calibration
    }
}
