using System.Security.Cryptography;
using System.Text;
using TorlaNor.Data.Abstractions.BackendClient;

namespace TorlaNor.Bootstrapper.Services;

/// <summary>
/// One random AES-256 session key per app start, sent to the backend in hex; the backend answers
/// with Base64(IV[16] + AES-CBC/PKCS7(UTF-8 content)) under that key.
/// </summary>
public class BackendSecurityService : IBackendSecurityService
{
    public byte[] RandomAesKey { get; } = RandomNumberGenerator.GetBytes(32);

    public string PublicKeyInHex => Convert.ToHexString(RandomAesKey);

    public string Decrypt(string content)
    {
        var data = Convert.FromBase64String(content);
        using var aes = Aes.Create();
        aes.Key = RandomAesKey;
        return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16)));
    }
}
