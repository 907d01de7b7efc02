/*
 * Class-level marker, allowed once per class, for the custom XML serialisation.
 */
using System;


namespace Welretix.ElementData.Attributes
{
    //Any class that extends the CustomXMLSerialisable class must also set the attribute to serializable
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false)]
    public class CustomXMLSerialzable : System.Attribute
    {
        public CustomXMLSerialzable() : base()
        {
        }
    }
}
