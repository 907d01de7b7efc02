/*
 * Base for undoable actions: constructing one immediately calls OnModified on the measurement it
 * targets.
 */
using System;
using Welretix.ElementData;
using Welretix.ElementData.Interfaces;


namespace Welretix.ElementData 
{
    [CoverageExclude]
    public class ActionBase : EventArgs
    {
        public ActionBase(AbstractMeasurement appliesTo)
        {
            appliesTo.OnModified();
        }
    }

}
