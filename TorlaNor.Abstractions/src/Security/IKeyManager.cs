/*
 * GetKey outputs a prime and an exponent beside the key; ParseKey takes both back in.
 */
namespace TorlaNor.Abstractions.Security
{
    public interface IKeyManager
    {
        byte[] GetKey(out uint randomPrime, out uint pow);
        byte[] ParseKey(byte[] inputKeyBuffer, uint pow, uint primeNumber);
    }
}
