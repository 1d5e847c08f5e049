namespace TorlaNor.Data.Abstractions.BackendClient
{
    /// <summary>
    /// Service that handles all aspects of the cryptography of the Backend Calls, like data encryption and decryption.
    /// Each App start generates a new pseudo random key if needed to encrypt and decrypt data that is exchanged.
    /// </summary>
    public interface IBackendSecurityService 
    {
        /// <summary>
        /// This property returns a public key in hexadecimal that is used for the data transmission.
        /// Keep in mind, that this key is really public. Don't use this as a big secret to avoid access to your backend.
        /// More authentication has to been established and used for that purpose.
        /// </summary>
        string PublicKeyInHex { get; }
        
        /// <summary>
        /// This function decrypts the content of the posted string by the backend using the generated key first.
        /// </summary>
        string Decrypt(string content);
        
        /// <summary>
        /// This property holds a session key to encrypt/decrypt content the backend is responding with.
        /// </summary>        
        byte[] RandomAesKey { get; }
    }
}
