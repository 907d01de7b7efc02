/*
 * Converts a virtual-key code into the character it produces under the current keyboard state,
 * using the Windows GetKeyboardState and ToAscii calls.
 */
using System;
using System.Runtime.InteropServices;

namespace Welretix
{
    public class KeyCodeToAscii
    {
        [DllImport("User32.dll")]
        private static extern int ToAscii(
           uint uVirtKey,
           uint uScanCode,
           byte[] lpbKeyState,
           byte[] lpChar,
           uint uFlags);

        [DllImport("User32.dll")]
        private static extern int GetKeyboardState(byte[] pbKeyState);

        public static char GetAsciiCharacter(uint uVirtKey)
        {
            byte[] arrKeyState = new byte[256];
            //For ctrl/alt/shift states or if you want to do it yourself...
            GetKeyboardState(arrKeyState);
            // Argh - C# needs byte passed by reference and won't take an 
            // array element :(
            byte[] chars = new byte[2];
            // Not sure about last var: uFlags - 0 is "the menu is not active"...

            if (ToAscii(uVirtKey, 0, arrKeyState, chars, 0) == 1)
            {
                // Reached only when ToAscii returns 1, which means it wrote one character into
                // chars; other results, such as 0 when the key has no translation, fall through to
                // '\0'.
                return Convert.ToChar(chars[0]);
            }

            return '\0';
        }
    }
}
