/*
 * Declares a generic asynchronous store: items are saved and deleted by passing the item itself,
 * but fetched singly by a string id or all at once.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace TorlaNor.Data.Abstractions.Data
{
    public interface IDataStore<T>
    {
        Task<bool> SaveItemAsync(T item, CancellationToken cancellationToken = default);
        Task<bool> DeleteItemAsync(T item, CancellationToken cancellationToken = default);
        Task<T> GetItemAsync(string id, CancellationToken cancellationToken = default);
        Task<IEnumerable<T>> GetItemsAsync(CancellationToken cancellationToken = default);
    }
}
