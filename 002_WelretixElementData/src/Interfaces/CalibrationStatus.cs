namespace Welretix.ElementData.Interfaces 
{ 
    public enum CalibrationStatus
    {
        None,
        Conflicting,
        Provisional,
        Confirmed
    }
}
