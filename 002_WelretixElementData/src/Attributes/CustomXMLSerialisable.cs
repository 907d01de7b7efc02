/*
 * Applies to a single property or field and carries an Order number.
 */
using System;


namespace Welretix.ElementData.Attributes
{
    /// <summary>
    /// 
    /// Only fields or properties marked with the custom attribute are serlisable and applies to all derived classes.
    /// 
    /// Use OrderBy to order the fields and properties enumerated for XMLAction when it's written to undo-redo file.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property | System.AttributeTargets.Field, AllowMultiple = false)]
    public class CustomXMLSerialisable : System.Attribute
    {
        /// <summary>
        /// Defaults to 0; Path sets 10 on PathPoints and 11 on IsClosed.
        /// </summary>
        public int Order { get; set; }

        public CustomXMLSerialisable() : base()
        {
            //Default value
            this.Order = 0;
        }
    }
}
