/*
 * Declares a callback type that reports, through one flag, whether handling occurred.
 */
using System.Windows.Forms;
using Welretix.ElementData.Interfaces;
using Welretix.ElementData;
using DotNetBarExtensions;
using Welretix.UI;

namespace Welretix.Classes
{
   public delegate void DalvolioExportHandler(bool handled);
}
