namespace TorlaNor.Abstractions
{
    public enum ModuleGenerationVersion
    {
        /// <summary>
        /// Zero means the generation has not been determined.
        /// </summary>
        Undefined = 0,
        Gen2,
        Gen3
    }
}
