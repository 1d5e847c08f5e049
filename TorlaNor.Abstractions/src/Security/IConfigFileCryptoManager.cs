/*
 * Holds a raw config file as a string; Process takes an encryption engine, and the encrypted
 * output is read back as a list of byte arrays.
 */
using System.Collections.Generic;

namespace TorlaNor.Abstractions.Security
{
    public interface IConfigFileCryptoManager
    {
        string RawConfigFile { get; set; }
        IList<byte[]> CryptedBuffer { get; }
        void Process(ITorlaNorEncryptionEngine rcce);
    }
}
