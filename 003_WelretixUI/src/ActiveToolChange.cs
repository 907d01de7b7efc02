/*
 * Delegate type for handlers that receive a list of measurement tools.
 */
using System.Collections.Generic;
using Welretix.ElementData.Interfaces;

namespace Welretix.UI
{
    public delegate void ActiveToolChange(List<IMeasurementTool> tools);
}
