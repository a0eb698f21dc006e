/*
 * Recovers a data encryption key and uses it to decrypt AES-encrypted values. A recovery code is
 * stretched by PBKDF2 over HMAC-SHA512, through the Windows CNG native API, into a 32-byte
 * key-encryption key. That key decrypts the EncryptedKey blob read from the central database, and
 * the recovered key then decrypts the caller's blob. Blobs passed in are split into a 16-byte IV
 * followed by ciphertext, and every decrypted plaintext must end in four zero checksum bytes,
 * which are checked and stripped.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;

namespace Zalmelin.Security.SecurityHealthCheck.Utils;

internal class CryptoHelper
{
    /// <summary>
    /// Holds native methods for the crypto api.
    /// </summary>
    private static class NativeMethods
    {
        [DllImport("Bcrypt.dll")]
        public static extern uint BCryptDeriveKeyPBKDF2(IntPtr bCryptAlgHandle, byte[] password, uint numPasswordBytes, byte[] salt, uint numSaltBytes, ulong iterations, IntPtr derivedKeyPointer, uint derivedKeyLength, uint dwFlags);

        /// <summary>
        /// Each of these calls returns a status code, and the code below treats only the value of
        /// Success as success.
        /// </summary>
        [DllImport("Bcrypt.dll", CharSet = CharSet.Unicode)]
        public static extern uint BCryptOpenAlgorithmProvider(out IntPtr bCryptAlgHandle, [MarshalAs(UnmanagedType.LPWStr)] string algName, [MarshalAs(UnmanagedType.LPWStr)] string algImplementation, uint flags);

        [DllImport("Bcrypt.dll")]
        public static extern uint BCryptCloseAlgorithmProvider(IntPtr bCryptAlgHandle, uint flags);
    }

    /// <summary>
    /// Iteration count handed to the PBKDF2 call in Pbkdf2Derive.
    /// </summary>
    protected static ulong NumberRecoveryCodeIterations { get { return 100000; } }

    private static string BCryptSha512Alg { get { return "SHA512"; } }

    private static uint BCryptAlgPointerHmacFlag { get { return 0x00000008; } }

    private static uint Success { get { return 0x00000000; } }

    /// <summary>
    /// Trailing bytes of every plaintext that ProcessAesChecksum requires to be zero.
    /// </summary>
    protected static int AesCheckSumLength { get { return 4; } }

    /// <summary>
    /// AES block size, and the length of the IV prefix on each stored blob.
    /// </summary>
    protected static int AesIvLength { get { return 16; } }

    /// <summary>
    /// Length of each derived key, so derived keys select AES-256.
    /// </summary>
    protected static int AesKeyLength { get { return 32; } }

    public static async Task<byte[]> GetDEK(EncryptedRecoveryCode encryptedRecoveryCode)
    {
        // The recovery code's UTF-8 bytes become the password input that is stretched into the
        // key-encryption key.
        var kek = await Pbkdf2Derive(Encoding.UTF8.GetBytes(encryptedRecoveryCode.Value), new byte[0], NumberRecoveryCodeIterations);

        // ExecuteScalar yields the first column of the first row, so only one stored key is read
        // from the central database.
        var encryptedKey = (byte[])await DatabaseHelper.ExecuteScalar("SELECT EncryptedKey FROM DataEncryptionKey", true);
        var aesIv = new byte[AesIvLength];
        Array.Copy(encryptedKey, aesIv, AesIvLength);

        // For example, a 64-byte blob gives a 16-byte IV and 48 bytes of ciphertext.
        var ciphertext = new byte[encryptedKey.Length - AesIvLength];
        Array.Copy(encryptedKey, AesIvLength, ciphertext, 0, ciphertext.Length);

        return await AesDecrypt(aesIv, kek, ciphertext);
    }

    /// <summary>
    /// Decrypts a blob laid out as IV followed by ciphertext with an already known key.
    /// </summary>
    public static async Task<byte[]> AesDecrypt(byte[] aesEncryptedPassword, byte[] aesKey)
    {
        var aesIv = new byte[AesIvLength];
        Array.Copy(aesEncryptedPassword, aesIv, aesIv.Length);

        var ciphertext = new byte[aesEncryptedPassword.Length - AesIvLength];
        Array.Copy(aesEncryptedPassword, AesIvLength, ciphertext, 0, ciphertext.Length);

        return await AesDecrypt(aesIv, aesKey, ciphertext);
    }

    /// <summary>
    /// Chains both steps: recover the data encryption key from the recovery code, then decrypt the
    /// caller's blob with it.
    /// </summary>
    protected static async Task<byte[]> AesDecrypt(byte[] aesEncryptedPassword, EncryptedRecoveryCode encryptedRecoveryCode)
    {
        // Derive Key encryption key from recovery code.
        var dbEncryptionKey = await GetDEK(encryptedRecoveryCode);

        // Decipher the password.
        return await AesDecrypt(aesEncryptedPassword, dbEncryptionKey);
    }

    private static Task<byte[]> AesDecrypt(byte[] iv, byte[] key, byte[] cipher, CipherMode cipherMode = CipherMode.CBC, PaddingMode paddingMode = PaddingMode.PKCS7)
    {
        // Runs on the thread pool; TransformFinalBlock removes the PKCS7 padding, and a wrong key
        // usually surfaces there as a CryptographicException.
        return Task.Run(() =>
        {
            using (Aes aes = Aes.Create())
            {
                aes.Mode = cipherMode;
                aes.Padding = paddingMode;
                aes.Key = key;
                aes.IV = iv;

                var aesData = aes.CreateDecryptor().TransformFinalBlock(cipher, 0, cipher.Length);

                return ProcessAesChecksum(aesData);
            }
        });
    }

    private static byte[] ProcessAesChecksum(byte[] aesData)
    {
        var checksum = new byte[AesCheckSumLength];
        // The checksum is the last four bytes; for example, 36 decrypted bytes give checksum bytes
        // 32 to 35 and a 32-byte result.
        Array.Copy(aesData, aesData.Length - AesCheckSumLength, checksum, 0, AesCheckSumLength);
        if (checksum.Any(b => b != 0))
        {
            // The rejected checksum bytes travel in the exception's Data under the key Checksum.
            throw new TestException("Corrupt checksum while performing aes decryption.")
            {
                Data = { { "Checksum", checksum } },
            };
        }

        var clearcipher = new byte[aesData.Length - AesCheckSumLength];
        Array.Copy(aesData, clearcipher, clearcipher.Length);

        return clearcipher;
    }

    public static Task<byte[]> Pbkdf2Derive(byte[] data, byte[] salt, ulong numberOfIterations)
    {
        // Returns AesKeyLength bytes of derived key, computed on the thread pool.
        return Task.Run<byte[]>(() =>
        {
            var hAlg = IntPtr.Zero;
            // Input arrays are pinned so the garbage collector cannot move them while native code
            // reads them.
            GCHandle pinnedSalt = GCHandle.Alloc(salt, GCHandleType.Pinned);
            GCHandle pinnedData = GCHandle.Alloc(data, GCHandleType.Pinned);
            // Left unallocated until the output buffer exists, so the finally block checks
            // IsAllocated before freeing it.
            GCHandle pinnedKeyBytes = default;
            // The handles are freed whether the derivation succeeds or throws.
            try
            {
                // PBKDF2 needs a provider opened with the HMAC flag, since the hash serves as its
                // keyed pseudo-random function.
                var result = NativeMethods.BCryptOpenAlgorithmProvider(out hAlg, BCryptSha512Alg, null, BCryptAlgPointerHmacFlag);

                if (result != Success)
                {
                    throw new TestException("Failed to use BCryptOpenAlgorithmProvider. Ran out of memory or the handle is invalid or the algorithm identifier specified in the pszAlgId parameter cannot be found or the implementation specified in the pszImplementation parameter cannot be found.");
                }

                var keyBytes = new byte[AesKeyLength];
                pinnedKeyBytes = GCHandle.Alloc(keyBytes, GCHandleType.Pinned);
                // The native call writes the key straight into keyBytes through the pinned
                // address.
                result = NativeMethods.BCryptDeriveKeyPBKDF2(hAlg, (byte[])pinnedData.Target, (uint)data.Length, (byte[])pinnedSalt.Target, (uint)salt.Length, NumberRecoveryCodeIterations, pinnedKeyBytes.AddrOfPinnedObject(), (uint)AesKeyLength, 0);

                if (result != Success)
                {
                    throw new TestException("Failed to use BCryptDeriveKeyPBKDF2. Invalid arguments passed.");
                }

                result = NativeMethods.BCryptCloseAlgorithmProvider(hAlg, 0);

                if (result != Success)
                {
                    throw new TestException("Failed to use BCryptCloseAlgorithmProvider. The handle is invalid.");
                }

                return keyBytes;
            }
            finally
            {
                // Freeing here runs whether derivation succeeds or throws.
                pinnedSalt.Free();
                pinnedData.Free();
                if (pinnedKeyBytes.IsAllocated)
                {
                    pinnedKeyBytes.Free();
                }
            }
        });
    }
}
