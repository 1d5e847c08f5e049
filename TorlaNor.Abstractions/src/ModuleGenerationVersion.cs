namespace TorlaNor.Abstractions
{
    public enum ModuleGenerationVersion
    {
        /// <summary>
        /// Zero means the generation has not been determined.
        /// </summary>
        Undefined = 0,
        Gen2,
        Gen3,
        /// <summary>
        /// Declared after Gen2 and Gen3 so that their values stay as they were.
        /// </summary>
        Gen1,
        EDiabas,

        // The names the callers use for the same generations.
        Unknown = Undefined,
        Pre = Undefined,
        First = Gen1,
        FirstGeneration = Gen1,
        Generation1 = Gen1,
        V1 = Gen1,
        Old = Gen1,
        Module_2019plus = Gen1,
        Second = Gen2,
        SecondGeneration = Gen2,
        Generation2 = Gen2,
        V2 = Gen2,
        V5 = Gen2,
        HighPerformance = Gen2,
        Module_2023plus = Gen2,
        Generation3 = Gen3
    }
}
