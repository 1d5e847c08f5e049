/*
 * Encrypts and decrypts byte arrays, with a separate IV reset for each direction and a write-only
 * global key.
 */
namespace TorlaNor.ModuleApi.Common.Abstraction;

public interface ITorlaNorEncryptionEngine
{
    public byte[] Encrypt(byte[] data);
    public byte[] Decrypt(byte[] data);
    public void ResetEncryptionIv();
    public void ResetDecryptIv();
    public byte[] GlobalKey { set; }
}
