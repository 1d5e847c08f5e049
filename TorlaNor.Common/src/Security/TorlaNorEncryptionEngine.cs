/*
 * Encrypts and decrypts through an ITorlaNorAes and carries the CBC chain from one call to the
 * next. After each call, the IV for the next call in that direction comes from the ciphertext just
 * produced or consumed. Calls in each direction must therefore keep their order.
 */
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using TorlaNor.Abstractions.Security;

namespace TorlaNor.Common.Security
{
    public class TorlaNorEncryptionEngine : ITorlaNorEncryptionEngine
    {
        public ITorlaNorAes TorlaNorAes { get; set; }

        public TorlaNorEncryptionEngine(ITorlaNorAes aesAlg)
        {
            this.TorlaNorAes = aesAlg;
        }

        private byte[] PerformCrypto(ICryptoTransform cryptoTransform, byte[] data)
        {
            byte[] result;
            using (var ms = new MemoryStream())
            {
                using (var cs = new CryptoStream(ms, cryptoTransform, CryptoStreamMode.Write))
                {
                    cs.Write(data, 0, data.Length);
                    // FlushFinalBlock completes the last block. The MemoryStream's bytes can still
                    // be read with ToArray after the CryptoStream has closed it.
                    cs.FlushFinalBlock();
                    cs.Dispose();
                }
                result = ms.ToArray();
            }
                
            return result;
        }

        public byte[] Encrypt(byte[] data)
        {
            var encryptor = this.TorlaNorAes.CreateEncryptor();
            var encrypted = PerformCrypto(encryptor, data);

            // ConfigFileCryptoManager.Process sends one 16-byte block at a time, so the ciphertext
            // is exactly one block and becomes the next IV. Its frames therefore form one CBC
            // chain.
            this.TorlaNorAes.EncryptionIv = encrypted;

            return encrypted;
        }

        public byte[] Decrypt(byte[] data)
        {
            var decryptor = this.TorlaNorAes.CreateDecryptor();
            var decrypted = PerformCrypto(decryptor, data);

            this.TorlaNorAes.DecryptionIv = data.Skip(data.Length - 16).ToArray();
            return decrypted;
        }
    }
}
