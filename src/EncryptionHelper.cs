using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

/// <summary> 
/// This class uses a symmetric key algorithm (Rijndael/AES) to encrypt and  
/// decrypt data. As long as encryption and decryption routines use the same key, 
/// and initialization vector ("IV"), decrypted data will match the  
/// original clear text.
/// </summary>
public static class EncryptionHelper
{

    /// <summary> 
    /// Encrypt the given string using AES.  The string can be decrypted using  
    /// Decrypt().  
    /// </summary> 
    /// <param name="clearText">The text to encrypt.</param> 
    public static string Encrypt(string clearText)
    {
        string sharedSecret = "<SHARED_SECRET>";
        // Both methods use UTF-16 (Encoding.Unicode). Changing one side makes existing saves
        // unreadable.
        byte[] clearBytes = Encoding.Unicode.GetBytes(clearText);
        using (Aes encryptor = Aes.Create())
        {
            Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(sharedSecret, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            // Key and IV come from the same derived stream, in order: the first 32 bytes are the
            // AES-256 key, the next 16 the IV. Decrypt must read them in the same order.
            encryptor.Key = pdb.GetBytes(32);
            encryptor.IV = pdb.GetBytes(16);
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    cs.Write(clearBytes, 0, clearBytes.Length);
                    // Close flushes the final padded block. Reading ms before this would give
                    // truncated ciphertext.
                    cs.Close();
                }
                clearText = Convert.ToBase64String(ms.ToArray());
            }
        }
        return clearText;
    }

    /// <summary> 
    /// Decrypt the given string.  Assumes the string was encrypted using  
    /// Encrypt(). 
    /// </summary> 
    /// <param name="cipherText">The text to decrypt.</param> 
    public static string Decrypt(string cipherText)
    {
        string sharedSecret = "<SHARED_SECRET>";

        // Spaces become '+' again, so a base64 string whose '+' characters were turned into spaces
        // still decodes.
        cipherText = cipherText.Replace(" ", "+");
        // Invalid base64 throws FormatException here. A wrong key or bad padding throws
        // CryptographicException when the stream is closed.
        byte[] cipherBytes = Convert.FromBase64String(cipherText);
        using (Aes encryptor = Aes.Create())
        {
            Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(sharedSecret, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            encryptor.Key = pdb.GetBytes(32);
            encryptor.IV = pdb.GetBytes(16);
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    cs.Write(cipherBytes, 0, cipherBytes.Length);
                    cs.Close();
                }
                cipherText = Encoding.Unicode.GetString(ms.ToArray());
            }
        }
        return cipherText;
    }
}
