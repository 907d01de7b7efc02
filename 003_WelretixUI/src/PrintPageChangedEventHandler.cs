/*
 * Delegate type for handlers notified of changed print page settings.
 */
namespace Welretix.UI
{
    public delegate void PrintPageChangedEventHandler(object sender, PageSettingsChangedEventArgs e);
}
