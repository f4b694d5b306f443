using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace TriggerAction.CommonHelpers
{
    /// <summary>
    /// 文字列の暗号化と復号化（AES）
    /// http://msdn.microsoft.com/ja-jp/library/system.security.cryptography.rijndaelmanaged.aspx
    /// http://msdn.microsoft.com/ja-jp/library/system.security.cryptography.rfc2898derivebytes.aspx
    /// http://msdn.microsoft.com/ja-jp/library/system.security.cryptography.icryptotransform.aspx
    /// 
    /// 計算量（最劣）
    /// Encypt : O(n)
    /// Decrypt: O(n)
    /// </summary>
    public static class StringCrypter
    {
        // private properties
        private const int Keysize = 256;
        /// <summary>
        /// PBKDF2 iteration count used for both encrypting and decrypting; changing it makes every
        /// existing ciphertext undecryptable with the same passphrase.
        /// </summary>
        private const int DerivationIterations = 1221;
        /// <summary>
        /// Index into m_passBaseList used by Encrypt; it must stay below the list count or Encrypt
        /// throws when indexing the list.
        /// </summary>
        private const int LatestVersion = 1;

        // password string base
        private static List<string> m_passBaseList = new List<string>{
                    "",
                    "PASSWORD_BASE_PLACEHOLDER",
        };
        // Create password from passBase
        // If passBase = "", throw exception (lower security)
        private static string CreatePassword(string passBase)
        {
            //// reverse password
            char[] arr = passBase.Reverse().ToArray();
            // Swaps the first and last characters of the reversed string, so the result is the
            // reversed text with its ends exchanged; an empty base gives an empty array and arr[0]
            // throws IndexOutOfRangeException.
            char tmp = arr[0];
            arr[0] = arr[arr.Length - 1];
            arr[arr.Length - 1] = tmp;
            return new string(arr);
        }

        // 
        // Use the latest version to encrypt.
        // 
        /// <summary>
        /// Encrypt The Plain Text With UTF-8 Encoding
        /// </summary>
        /// <param name="plainText">plain text</param>
        /// <returns>encrypted text and used encrypt version</returns>
        public static Tuple<string,int> Encrypt(string plainText)
        {
            // The returned version must be stored with the ciphertext, because Decrypt needs it to
            // pick the same passphrase base.
            return Encrypt(plainText, LatestVersion);
        }
        private static Tuple<string,int> Encrypt(string plainText, int version)
        {
            // If plainText is not encrypted, do not encrypt
            // If plainText is null, do not encrypt
            if (version == 0 || plainText == null)
            {
                // Version 0 means stored as plain text, so the input comes back unchanged,
                // including null.
                return new Tuple<string,int>(plainText, 0);
            }

            // create complex password
            string passPhrase = CreatePassword(m_passBaseList[version]);

            // Because salt and IV are random per call, encrypting the same text twice gives
            // different output.
            string ret = EncryptMain(plainText, passPhrase);

            return new Tuple<string,int>(ret, version);
        }

        /// <summary>
        /// Decrypt the base64 encrypted string (you have to specify encrypted version)
        /// </summary>
        /// <param name="cipherText">encrypted text</param>
        /// <param name="version">encrypted version</param>
        /// <returns>Urnencrypted text</returns>
        public static string Decrypt(string cipherText, int version)
        {
            // If cipherText is not encrypted, do not decrypt
            // If cipherText is null, do not decrypt
            if (version == 0 || cipherText == null)
            {
                // Version 0 and null pass through untouched, matching what Encrypt returns for the
                // same cases.
                return cipherText;
            }

            // Version is not latest
            if (version < m_passBaseList.Count)
            {
                // Any version below the list count is accepted here, so older passphrase bases
                // must never be removed or reordered in m_passBaseList.
                string passPhrase = CreatePassword(m_passBaseList[version]);
                string ret = DecryptMain(cipherText, passPhrase);
                return ret;
            }
            else
            {
                // A negative version also passes the first check but fails when indexing the list,
                // with ArgumentOutOfRangeException rather than this exception.
                throw new NotImplementedException("Version error.");
            }
        }
        public static string Decrypt(string cipherText, string version)
        {
            // A version string that does not parse is treated as 0, so the text is returned
            // without decrypting.
            return Decrypt(cipherText, CommonUtils.SafeConvertStringToInt(version, 0));
        }        

        // 
        // Encrypt Main Function
        // 
        /// <summary>
        /// Encrypt the plainText to base64 string
        /// Encrypt with Salt, IV and key derived from passPhrase.
        /// It is current version. (in the source code)
        /// 
        /// encrypted text depends on these factors.
        ///
        /// 1. When this function is called, the hash is created with salt and IV.
        ///    These salt and IV are created randomly when this function is called.
        ///    So, the encrypted text is different every time this function is called.
        ///    Even if the input text and password are the same.
        ///
        /// 2. Iteration number
        ///    This number is in the source code.
        ///    However, Iteration number is 1000 by default unless you assign it.
        ///    http://msdn.microsoft.com/ja-jp/library/z8bxa52y.aspx
        ///    
        ///    you can assign it like this.
        ///    public Rfc2898DeriveBytes(string password, int saltSize, int iterations);
        ///    
        ///    And the hash operation
        ///    is repeated as the iteration number.
        ///  
        /// 3. Length of salt and IV
        ///    Salt and IV is in front of encrypted text.
        ///    These salt and IV are base64 from serialized binary byte array.
        ///    
        ///    salt length shold be longer than 64 bits (should be enough longer)
        ///    IV length should be the block size (256 bits here)
        ///
        ///    This length hungs on Rijndael or AES.
        ///    (I don't understand more details)
        ///
        /// 4. Length of Password
        ///    This program uses fixed password (in the source code)
        /// 
        /// 5. Variety of Password
        ///    Contains number, alphabet, ...
        ///    but the variety of this program's password is not very much.
        /// ====
        /// </summary>
        private static string EncryptMain(string plainText, string passPhrase)
        {
            //salt length should be longer than 32 bit.
            byte[] saltStringBytes = Generate256BitsOfRandomEntropy();
            // The IV is 32 bytes because the block size below is 256 bits; the IV length must
            // equal the block size.
            byte[] ivStringBytes = Generate256BitsOfRandomEntropy();

            byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);

            using (Rfc2898DeriveBytes password = new Rfc2898DeriveBytes(passPhrase, saltStringBytes, DerivationIterations))
            {
                // A 32-byte key gives a 256-bit Rijndael key.
                byte[] keyBytes = password.GetBytes(Keysize / 8);
                using (RijndaelManaged symmetricKey = new RijndaelManaged())
                {
                    // A 256-bit block is Rijndael, not standard AES, which fixes the block at 128
                    // bits; the decrypting side must use the same block size.
                    symmetricKey.BlockSize = 256;
                    symmetricKey.Mode = CipherMode.CBC;
                    symmetricKey.Padding = PaddingMode.PKCS7;
                    using (ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, ivStringBytes))
                    {
                        using (MemoryStream memoryStream = new MemoryStream())
                        {
                            using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                            {
                                cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                                // FlushFinalBlock writes the PKCS7 padding block; reading
                                // memoryStream before it would lose the last block.
                                cryptoStream.FlushFinalBlock();
                                // Output layout is salt(32) + IV(32) + ciphertext; for a 10-byte
                                // UTF-8 input that is 32 + 32 + 32 = 96 bytes before Base64.
                                byte[] cipherTextBytes = saltStringBytes;
                                cipherTextBytes = cipherTextBytes.Concat(ivStringBytes).ToArray();
                                cipherTextBytes = cipherTextBytes.Concat(memoryStream.ToArray()).ToArray();
                                memoryStream.Close();
                                cryptoStream.Close();

                                return Convert.ToBase64String(cipherTextBytes);
                            }
                        }
                    }
                }
            }
        }

        // 
        // Decrypt Main Function
        // 
        /// <summary>
        /// Decrypt the cipherText
        /// Decrypt with Salt, IV and key derived from passPhrase.
        /// It is current version. (in the source code)
        /// </summary>
        private static string DecryptMain(string cipherText, string passPhrase)
        {
            //
            // 復号化に必要なデータを抽出する
            //    ・暗号化されたバイナリ文字列
            //    ・暗号化された文字列の長さ
            //    ・salt
            //    ・IV

            byte[] cipherTextBytesWithSaltAndIv = Convert.FromBase64String(cipherText);
            // The first 32 bytes are the salt, matching the layout written by EncryptMain.
            byte[] saltStringBytes = cipherTextBytesWithSaltAndIv.Take(256 / 8).ToArray(); 
            byte[] ivStringBytes = cipherTextBytesWithSaltAndIv.Skip(256 / 8).Take(256 / 8).ToArray(); 
            // Everything after the 64-byte salt and IV is ciphertext; input shorter than 64 bytes
            // leaves it empty and decryption fails.
            byte[] cipherTextBytes = cipherTextBytesWithSaltAndIv.Skip((256 / 8) * 2).Take(cipherTextBytesWithSaltAndIv.Length - ((256 / 8) * 2)).ToArray();

            using (Rfc2898DeriveBytes password = new Rfc2898DeriveBytes(passPhrase, saltStringBytes, DerivationIterations))
            {
                byte[] keyBytes = password.GetBytes(Keysize / 8);
                using (RijndaelManaged symmetricKey = new RijndaelManaged())
                {
                    symmetricKey.BlockSize = 256;
                    symmetricKey.Mode = CipherMode.CBC;
                    symmetricKey.Padding = PaddingMode.PKCS7;
                    using (ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, ivStringBytes))
                    {
                        using (MemoryStream memoryStream = new MemoryStream(cipherTextBytes))
                        {
                            using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                            {
                                // Plain text is never longer than the padded ciphertext, so this
                                // buffer is large enough.
                                byte[] plainTextBytes = new byte[cipherTextBytes.Length];
                                int decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
                                memoryStream.Close();
                                cryptoStream.Close();

                                // Only the bytes actually read are decoded, which drops the
                                // trailing buffer space left after padding removal.
                                return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
                            }
                        }
                    }
                }
            }
        }

        private static byte[] Generate256BitsOfRandomEntropy()
        {
            var randomBytes = new byte[256 / 8]; // 32 Bytes will give us 256 bits.
            using (var rngCsp = new RNGCryptoServiceProvider())
            {
                // Fill the array with cryptographically secure random bytes.
                rngCsp.GetBytes(randomBytes);
            }
            // Each call returns fresh random bytes, used for both salt and IV.
            return randomBytes;
        }
    }
}
