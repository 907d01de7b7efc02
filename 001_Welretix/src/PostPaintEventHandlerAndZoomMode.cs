/*
 * Declares a paint callback type that receives only the PaintEventArgs, and a four-value zoom
 * choice; neither holds any logic.
 */
using TallComponents.Interaction.WinForms.Controls;
using DotNetBarExtensions;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using TallComponents.Interaction.WinForms.Events;
using TallComponents.PDF;
using TallComponents.Interaction.WinForms.Actions;
using Welretix.UI;
using Welretix.ElementData.Interfaces;
using Welretix.ElementData;
using Welretix.Classes;
using Welretix.Components.PDF;
using DevComponents.DotNetBar;


namespace Welretix
{
   /// <summary>
   /// Handlers get no sender argument, so they cannot tell which control raised the call.
   /// </summary>
   public delegate void PostPaintEventHandler(PaintEventArgs e);
				public enum ZoomMode
				{
					/// <summary>
					/// As the first member, Normal is 0, so an unset ZoomMode field defaults to it.
					/// </summary>
					Normal,
					FitEntirePage,
					FitPageWidth,
					ActualSize
				}
}
