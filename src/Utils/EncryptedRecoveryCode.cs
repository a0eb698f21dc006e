/*
 * Keeps a recovery code as Base64 of machine-scope DPAPI ciphertext and decrypts it only when
 * Value is read. Backup adds a second, current-user DPAPI layer with fixed entropy and writes it
 * to a file. Restore, which the parameterless constructor also runs, removes only that outer
 * layer.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Zalmelin.Security.SecurityHealthCheck.Utils
{
    public sealed class EncryptedRecoveryCode
    {
        /// <summary>
        /// Null means there is no code; this field never holds plaintext.
        /// </summary>
        private string m_encryptedCode = null;
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Backup and Restore must pass identical entropy bytes or unprotecting fails.
        /// </summary>
        private static string m_entrophy = "entrophy to protect recovery code";
        private static string m_filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Zalmelin", "Command Centre", "shc_setting");

        public EncryptedRecoveryCode()
        {
            Restore();
        }

        public EncryptedRecoveryCode(string code)
        {
            // Empty input leaves the object empty, so Value returns null and Backup writes
            // nothing.
            if(string.IsNullOrEmpty(code))
            {
                m_encryptedCode = null;
                return;
            }

            Value = code;
        }

        public string Value
        {
            get
            {
                if (!string.IsNullOrEmpty(m_encryptedCode))
                {
                    // Each read decrypts again; the plaintext is never cached.
                    return DecryptRecoveryCodeString(m_encryptedCode);
                }

                return null;
            }
            private set
            {
                m_encryptedCode = Protect(value);
            }
        }

        /// <summary>
        /// Lets a string be assigned directly; null or empty gives an empty instance.
        /// </summary>
        public static implicit operator EncryptedRecoveryCode(string code)
        {
            return new EncryptedRecoveryCode(code);
        }

        private static string Protect(string recoveryCode)
        {
            // Machine scope lets any account on this machine decrypt the result.
            var protectedCode = ProtectedData.Protect(Encoding.UTF8.GetBytes(recoveryCode), null, DataProtectionScope.LocalMachine);

            return Convert.ToBase64String(protectedCode);
        }

        private string DecryptRecoveryCodeString(string encryptedCode)
        {
            var data = Convert.FromBase64String(encryptedCode);
            var decrypted = ProtectedData.Unprotect(data, null, DataProtectionScope.LocalMachine);
            return Encoding.UTF8.GetString(decrypted);
        }

        public void Backup()
        {
            if(m_encryptedCode == null)
            {
                return;
            }

            // FileMode.Create replaces any earlier backup.
            using (var writer = new FileStream(m_filePath, FileMode.Create, FileAccess.Write))
            {
                var protectedCode = ProtectedData.Protect(Encoding.UTF8.GetBytes(m_encryptedCode), Encoding.UTF8.GetBytes(m_entrophy), DataProtectionScope.CurrentUser);
                writer.Write(protectedCode, 0, protectedCode.Length);
            }
        }

        public void Restore()
        {
            if(!File.Exists(m_filePath))
            {
                return;
            }

            var fileBytes = File.ReadAllBytes(m_filePath);

            try
            {
                // A file written by another user, or a corrupted file, makes this throw; the catch
                // leaves the object empty and logs the error.
                var data = ProtectedData.Unprotect(fileBytes, Encoding.UTF8.GetBytes(m_entrophy), DataProtectionScope.CurrentUser);
                m_encryptedCode = Encoding.UTF8.GetString(data);
            }
            catch (Exception ex)
            {
                m_encryptedCode = null;
                logger.Error(ex, "failed to restore recovery code");
            }
        }
    }
}
