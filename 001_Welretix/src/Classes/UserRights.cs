using System.Security.Principal;

namespace Welretix.Classes
{
	/// <summary>
	/// What the signed-in user may do. Only the machine's administrators may download files
	/// into the program (FileIO.Download).
	/// </summary>
	static class UserRights
	{
		public static bool UserIsAdmin()
		{
			using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
			{
				return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
			}
		}
	}
}
