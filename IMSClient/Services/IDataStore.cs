/*
 * Generic asynchronous CRUD store keyed by a string id. Add, update and delete report a bool, and
 * GetItemsAsync takes a forceRefresh flag that defaults to false.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IMSClient.Services
{
    public interface IDataStore<T>
    {
        Task<bool> AddItemAsync(T item);
        Task<bool> UpdateItemAsync(T item);
        Task<bool> DeleteItemAsync(string id);
        Task<T> GetItemAsync(string id);
        Task<IEnumerable<T>> GetItemsAsync(bool forceRefresh = false);
    }
}
