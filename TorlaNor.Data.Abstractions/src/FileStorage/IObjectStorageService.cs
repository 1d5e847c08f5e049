namespace TorlaNor.Data.Abstractions.FileStorage
{
    /// <summary>
    /// A service implementing this interface is deserializing and serializing data of an object to given type and filename.
    /// </summary>
    public interface IObjectStorageService
    {
        /// <summary>
        /// Returns true, if the object has been persisted successfully.
        /// </summary>
        bool PersistObject(object objectToSerialize, string filename);

        /// <summary>
        /// Returns the deserialized object from persistance or null if no object is persisted or cannot be serialized to the generic object type.
        /// </summary>
        T GetPersistedObject<T>(string filename);

        /// <summary>
        /// Deletes all persisted data.
        /// </summary>
        bool DeletePersistStorage(string filename);
    }
}
