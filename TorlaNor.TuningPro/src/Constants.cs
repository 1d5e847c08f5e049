namespace TorlaNor.TuningPro
{
    /// <summary>
    /// Holds the fixed names shared by the module's startup code.
    /// </summary>
    internal class Constants
    {
        // The name of the .Net Standard library where localization resources are stored.
        public const string LocalizationAssemblyName = "TorlaNor.Localization.TuningPro";

        // The name of the database file used.
        public const string DatabaseName = "TuningProDb.db3";
    }
}
