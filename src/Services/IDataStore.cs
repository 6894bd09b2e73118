/*
 * An async item store where changes report success as a bool, lookups and deletes take a string
 * id, and listing can force a refresh.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DaltaLio.Services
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
