namespace TorlaNor.Common
{
    public static class Math
    {
        /// <summary>
        /// Performs calculation of a specific algorithm.
        /// Should return base^pow mod mod
        /// </summary>
        public static uint CalculatePowMod(uint @base, uint pow, uint mod)
        {
            uint result = 1;
            // Costs pow multiplications. The ulong product cannot overflow because both factors
            // are below 2^32. pow 0 returns 1.
            for (int i = 0; i < pow; i++)
            {
                result = (uint)((ulong)result * @base % mod);
            }

            return result;
        }
    }
}
