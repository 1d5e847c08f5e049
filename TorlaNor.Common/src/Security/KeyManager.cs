/*
 * Runs the app side of a key exchange over 16-byte buffers. GetKey picks a modulus from _primes, a
 * random base and a random exponent. It computes base^pow mod prime and scatters these three
 * 32-bit values, plus filler bytes, into its buffer. The exponent and modulus go back to the
 * caller through out parameters. ParseKey raises a value read from a reply to that exponent,
 * modulo that prime, and repeats the result to fill an AES key.
 */
using System;
using System.Security.Cryptography;
using TorlaNor.Abstractions.Security;

namespace TorlaNor.Common.Security
{
    public class KeyManager : IKeyManager
    {
        /// <summary>
        /// TorlaNor's primes
        /// </summary>
        private readonly int[] _primes =
        {
            1879048469, 1879048481, 1879048489, 1879048517, 1879048559, 1879048631, 1879048651, 1879048667, 1879048727, 1879048729, 1879048739, 1879048747,
            1895825411, 1895825413, 1895825443, 1895825461, 1895825483, 1895825507, 1895825513, 1895825563, 1895825593, 1895825597, 1895825621, 1895825627,
            1895825653, 1895825689, 1895825693, 1895825731, 1895825749, 1895825783, 1895825821, 1895825857, 1895825879, 1895825881, 1895825891, 1895825923,
            1895825929, 1895825959, 1895825993, 1879113473, 1879113503, 1879113553, 1879113571, 1879113589, 1879113629, 1879113637, 1879113641, 1879113679,
            1879113703, 1879113739, 1879048469, 1912602647, 1912602661, 1912602667, 1912602677, 1912602689, 1912602707, 1912602709, 1912602739, 1912602749,
            1912602763, 1912602817, 1912602827, 1912602859, 1912602863, 1912602893, 1912602907, 1912602911, 1912602917, 1912602931, 1912602943, 1912602961,
            1912603009, 1912603027, 1912603031, 1912603051, 1912603073, 1912603081, 1912603087, 1912603093, 1912603097, 1912603117, 1912603123, 1912603127,
            1912603151, 1912603169, 1912603229, 1912603237, 1912603247, 1912603261, 1912603283, 1912603291
        };

        /// <summary>
        /// Returns random prime number from TorlaNor prime numbers list
        /// </summary>
        private uint GetRandomPrimeNumber()
        {
            // GetInt32(n) returns 0 to n - 1, so every array entry is equally likely to be picked.
            uint randomNum = (uint)RandomNumberGenerator.GetInt32(_primes.Length);

            return (uint)_primes[randomNum];
        }

        /// <summary>
        /// Returns 0 to int.MaxValue - 1 from the cryptographic random generator.
        /// </summary>
        private static int NextRandom() => RandomNumberGenerator.GetInt32(int.MaxValue);

        /// <summary>
        /// The base ends up between 3 and randomPrime - 1, and pow between 0 and 65534.
        /// CalculatePowMod multiplies pow times, so with base 5, pow 3 and prime 7 it gives 125 mod
        /// 7 = 6.
        /// </summary>
        public byte[] GetKey(out uint randomPrime, out uint pow)
        {
            // Generate random prime key
            randomPrime = GetRandomPrimeNumber();
            // Generate random uint from 3 to prime number
            uint @base = (uint)(NextRandom() % (randomPrime - 3) + 3);
            // Generate random ushort
            pow = (uint)(NextRandom() % ushort.MaxValue - 2 + 2);

            // Get base^pow mod primeNumber
            uint powMod = Math.CalculatePowMod(@base, pow, randomPrime);

            // Layout by index, least significant byte first: randomPrime sits at 0, 15, 6 and 9;
            // base at 12, 1, 5 and 11; powMod at 7, 10, 13 and 2. Indexes 3, 4, 8 and 14 hold
            // random filler from 0 to 254.
            return new byte[] 
            {   
                (byte)(randomPrime & 0xFF),
                (byte)((@base & 0xFF00) >> 8),
                (byte)((powMod & 0xFF000000) >> 24),

                (byte)(NextRandom() % 0xFF),
                (byte)(NextRandom() % 0xFF),
                (byte)((@base & 0xFF0000) >> 16),

                (byte)((randomPrime & 0xFF0000) >> 16),
                (byte)(powMod & 0xFF),
                (byte)(NextRandom() % 0xFF),

                (byte)((randomPrime & 0xFF000000) >> 24),
                (byte)((powMod & 0xFF00) >> 8),
                (byte)((@base & 0xFF000000) >> 24),

                (byte)(@base & 0xFF),
                (byte)((powMod & 0xFF0000) >> 16),
                (byte)(NextRandom() % 0xff),
                (byte)((randomPrime & 0xFF00) >> 8)
            };
        }

        /// <summary>
        /// Parse TorlaNor AES key
        /// </summary>
        /// <returns>AES key derived from the received key buffer, or null if the buffer is not 16 bytes long</returns>
        public byte[] ParseKey(byte[] inputKeyBuffer, uint pow, uint primeNumber)
        {
            if (inputKeyBuffer.Length == 16)
            {
                // Reads the reply's value from indexes 6, 12, 2 and 10, least significant byte
                // first. The pow and primeNumber passed in should be the ones GetKey reported.
                uint @base = (uint)inputKeyBuffer[6] | (uint)((uint)inputKeyBuffer[12] << 8) | (uint)((uint)inputKeyBuffer[2] << 16) | (uint)((uint)inputKeyBuffer[10] << 24);
                uint powMod = Math.CalculatePowMod(@base, pow, primeNumber);

                var outputKey = new byte[16];
                // Writes powMod little-endian into each 4-byte slot, so 0x11223344 gives 44 33 22
                // 11 four times.
                for (int i = 0; i < outputKey.Length; i += 4)
                {
                    outputKey[i] = (byte)(powMod & 0xFF);
                    outputKey[i + 1] = (byte)((powMod & 0xFF00) >> 8);
                    outputKey[i + 2] = (byte)((powMod & 0xFF0000) >> 16);
                    outputKey[i + 3] = (byte)((powMod & 0xFF000000) >> 24);
                }

                return outputKey;
            }
            else
            {
                return null;
            }
        }
    }
}
