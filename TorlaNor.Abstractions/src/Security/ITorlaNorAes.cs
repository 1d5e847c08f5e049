/*
 * Holds a global key with separate encryption and decryption IVs, and creates an ICryptoTransform
 * for each direction.
 */
using System.Security.Cryptography;

namespace TorlaNor.Abstractions.Security
{
    public interface ITorlaNorAes
    {
        ICryptoTransform CreateDecryptor();
        ICryptoTransform CreateEncryptor();
        byte[] EncryptionIv { get; set; }
        byte[] DecryptionIv { get; set; }
        byte[] GlobalKey { get; set; }
    }
}
