/*
 * Converts a virtual-key code to the character it produces under the keyboard's current state. It
 * calls the Win32 functions GetKeyboardState and ToAscii, and returns the null character when no
 * single character results.
 */
using System;
using System.Runtime.InteropServices;

namespace Welretix.UI
{
    /// <Summary>
    /// This class is used to convert key value to ASCII character
    /// </Summary>
    public class KeyCodeToAscii
    {
        /// <Summary>
        /// This function converts key value to ASCII characters
        /// For example if user presses A key on the keyboard, 
        /// this function will get the equivalent ASCII value 
        /// and store this value in ch
        /// </Summary>
        /// <Param Name="nVirtKey">Key code received</Param>
        /// <Param Name="nScanCode">Key which has been pressed received</Param>
        /// <Param Name="lppKeyState">Current keyboard state</Param>
        /// <Param Name="ch">Equivalent ASCII value</Param>
        /// <Param Name="nFlags">Success flag</Param>
        /// <Returns>Success state</Returns>
        [DllImport("User32.dll")]
        private static extern Int32 ToAscii(UInt32 uVirtKey, UInt32 uScanCode, Byte[] lpbKeyState, Byte[] lpChar, UInt32 uFlags);
        /// <Summary>
        /// This function translates the specified virtual-key code
        /// and keyboard state to an equivalent ASCII value. 
        /// </Summary>
        /// <Param Name="pbKeyState">Array of bytes to save current keystrokes</Param>
        /// <Returns>Success or failure</Returns>
        [DllImport("User32.dll")]
        private static extern Int32 GetKeyboardState(Byte[] pbKeyState);


        /// <Summary>
        /// Function to get a registered ASCII value passed through the Virtual Key Code
        /// </Summary>
        /// <Param Name="uVirtKey">VirtualKey code received</Param>
        /// <Returns>Registered ASCII Character</Returns>
        public static char GetAsciiCharacter(uint uVirtKey)
        {
            Byte[] keyState = new Byte[256];
            
            // Reading the current key state here lets ToAscii take Shift and Caps Lock into
            // account, so it yields the shifted or unshifted character.
            GetKeyboardState(keyState);
            
            Byte[] ch = new Byte[2];
            // A scan code and flags of 0 are passed. Only a result of 1 means exactly one
            // character was written to ch; 0 (no translation) and 2 (two characters) both fall
            // through to the null character.
            if (ToAscii(uVirtKey, 0, keyState, ch, 0) == 1)
            {
                // The single byte is taken as a character code in the range 0 to 255.
                return Convert.ToChar(ch[0]);
            }

            return '\0';
        }
    }
}
