using System.Windows.Forms;

namespace Welretix.Dialogs
{
	/// <summary>
	/// The colour picker of the ribbon's colour swatches: opens with the custom colours shown,
	/// and any colour may be picked.
	/// </summary>
	public class ColourDialogEx : ColorDialog
	{
		public ColourDialogEx()
		{
			AnyColor = true;
			FullOpen = true;
		}
	}
}
