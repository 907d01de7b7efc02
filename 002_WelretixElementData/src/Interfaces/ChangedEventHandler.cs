/*
 * Handler signature for change notifications such as the Changed event of IScaleSettings.
 */
using System;

namespace Welretix.ElementData.Interfaces 
{ 
    public delegate void ChangedEventHandler(object sender, EventArgs e);
}
