/*
 * Holds a scale value with its source, descriptive text and an attached object.
 */
namespace Welretix.ElementData.Interfaces
{
    public class CalibrationInfo
    {
        public double Scale;
        public ScaleSource Source;
        public string Info;
        public object Tag;
    }
}
