/*
 * Holds the shared database file name that the module's storage setup uses.
 */
namespace TorlaNor.Plus
{
    internal class Constants
    {
        //Shared storage
        public const string DatabaseName = "TorlaNorDb.db3";
    }
}
