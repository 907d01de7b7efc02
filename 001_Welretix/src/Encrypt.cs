/*
 * Encrypts and decrypts strings with a symmetric cipher, giving and taking Base64 text. The key
 * and IV are the UTF-8 bytes of the given strings and the plain text is handled as UTF-16.
 * DecryptData undoes EncryptData only with the same key and IV.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;


namespace Welretix
{
    class Encrypt
    {
        public static String EncryptData(String inputString, String key, String IV)
        {
            Rijndael rijndael = Rijndael.Create();

            //produce 128 bit key using utf8 encoding
            UTF8Encoding utf8 = new UTF8Encoding();
            // The setter checks the length: a 16-character ASCII key gives 16 bytes, a 128-bit
            // key, while a non-ASCII character adds bytes and can make the length invalid, which
            // throws CryptographicException; the IV must fill one 16-byte block.
            rijndael.Key = utf8.GetBytes(key);
            rijndael.IV = utf8.GetBytes(IV);

            String returnString;
            Byte[] results, input;

            //input is converted to bytes using unicode encoding
            UnicodeEncoding unicode = new UnicodeEncoding();
            // Two bytes per character, e.g. "abc" gives 6 bytes, padded to one 16-byte block,
            // which becomes 24 Base64 characters.
            input = unicode.GetBytes(inputString);

            MemoryStream memoryStream = new MemoryStream();
            // The transform comes from the platform's default symmetric algorithm; the Rijndael
            // object only supplies the length-checked key and IV.
            var crytoTransform = SymmetricAlgorithm.Create();
            CryptoStream cs = new CryptoStream(memoryStream, crytoTransform.CreateEncryptor(rijndael.Key, rijndael.IV), CryptoStreamMode.Write);
            cs.Write(input, 0, input.Length);
            cs.FlushFinalBlock();

            results = memoryStream.ToArray();
            returnString = System.Convert.ToBase64String(results);

            //close stream.
            cs.Close();
            memoryStream.Close();

            return returnString;
        }


        public static String DecryptData(String inputString, String key, String IV)
        {
            Rijndael rijndael = Rijndael.Create();

            //produce 128 bit key using utf8 encoding
            UTF8Encoding utf8 = new UTF8Encoding();
            rijndael.Key = utf8.GetBytes(key);
            rijndael.IV = utf8.GetBytes(IV);

            String returnString;
            Byte[] results, input;

            //input is converted to bytes using unicode encoding
            UnicodeEncoding unicode = new UnicodeEncoding();
            // The input is Base64 of the cipher bytes; the UTF-16 decoding happens only after
            // decryption.
            input = System.Convert.FromBase64String(inputString);

            MemoryStream memoryStream = new MemoryStream();
            var crytoTransform = SymmetricAlgorithm.Create();
            CryptoStream cs = new CryptoStream(memoryStream, crytoTransform.CreateDecryptor(rijndael.Key, rijndael.IV), CryptoStreamMode.Write);
            cs.Write(input, 0, input.Length);
            // With a wrong key or IV, removing the padding here usually throws
            // CryptographicException instead of returning text.
            cs.FlushFinalBlock();

            results = memoryStream.ToArray();
            returnString = unicode.GetString(results, 0, results.Length);

            //close stream.
            cs.Close();
            memoryStream.Close();

            return returnString;
        }
    }
}
