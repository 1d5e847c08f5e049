/*
 * Encrypts and decrypts byte arrays using its settable TorlaNorAes instance.
 */
namespace TorlaNor.Abstractions.Security
{
    public interface ITorlaNorEncryptionEngine
    {
        ITorlaNorAes TorlaNorAes { get; set; }

        byte[] Encrypt(byte[] data);

        byte[] Decrypt(byte[] data);
    }
}
