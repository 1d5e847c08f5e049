/*
 * Presents a 128-bit AES in CBC mode with no padding behind ITorlaNorAes, forwarding the key and
 * transform creation to an inner Aes instance. It keeps separate encryption and decryption IVs so
 * each direction can chain on its own. The parameterless Create methods pair those IVs with the
 * current Key.
 */
using System.Security.Cryptography;
using TorlaNor.Abstractions.Security;

namespace TorlaNor.Common.Security
{
    public class TorlaNorAes : Aes, ITorlaNorAes
    {
        private readonly Aes _aesAlgorithm;

        public TorlaNorAes()
        {
            var initializationBytes = new byte[]
                {
                    0x0, 0x0, 0x0, 0x0, 0x0, 0x0, 0x0, 0x0, 0x0, 0x0, 0x0, 0x0, 0x0, 0x0, 0x0, 0x0
                };

            _aesAlgorithm = Aes.Create();
            _aesAlgorithm.KeySize = 128;
            // With no padding, every input must be a whole number of 16-byte blocks, or finishing
            // the transform throws.
            _aesAlgorithm.Padding = PaddingMode.None;
            _aesAlgorithm.Mode = CipherMode.CBC;

            DecryptionIv = initializationBytes;
            EncryptionIv = initializationBytes;
        }

        public override ICryptoTransform CreateDecryptor()
        {
            return CreateDecryptor(Key, DecryptionIv);
        }

        public override ICryptoTransform CreateEncryptor()
        {
            return CreateEncryptor(Key, EncryptionIv);
        }

        public override ICryptoTransform CreateDecryptor(byte[] key, byte[] iv)
        {
            return _aesAlgorithm.CreateDecryptor(key, iv);
        }

        public override ICryptoTransform CreateEncryptor(byte[] key, byte[] iv)
        {
            return _aesAlgorithm.CreateEncryptor(key, iv);
        }

        /// <summary>
        /// Both Generate methods do nothing, so no key or IV is produced here; Key or GlobalKey
        /// supplies the key.
        /// </summary>
        public override void GenerateIV()
        {
        }

        public override void GenerateKey()
        {
        }

        public override byte[] Key
        {
            get => _aesAlgorithm.Key;
            set => _aesAlgorithm.Key = value;
        }

        public byte[] EncryptionIv { get; set; }

        public byte[] DecryptionIv { get; set; }

        /// <summary>
        /// Another name for Key; both read and write the inner Aes key.
        /// </summary>
        public byte[] GlobalKey
        {
            get => Key;
            set => Key = value;
        }
    }
}
