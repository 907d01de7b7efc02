namespace Welretix.ElementData.Interfaces 
{ 
    public enum Orientation
    {
        Rotate0,
        Rotate90,
        Rotate180,
        Rotate270
    }
}
