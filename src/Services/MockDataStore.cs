/*
 * Keeps Item records in an in-memory list seeded with six entries whose ids are fresh GUID
 * strings, and serves them through the IDataStore<Item> methods. Every method works synchronously
 * on that list and wraps its result in a completed task, so awaiting it never yields. The add,
 * update and delete methods report true whatever happened.
 */
using DaltaLio.Models.Common;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DaltaLio.Services
{
    public class MockDataStore : IDataStore<Item>
    {
        /// <summary>
        /// Shared by all methods; GetItemsAsync hands out this same list rather than a copy, so
        /// callers see later changes.
        /// </summary>
        private readonly List<Item> items;

        public MockDataStore()
        {
            items = new List<Item>()
            {
                new Item { Id = System.Guid.NewGuid().ToString(), Text = "First item", Description="This is an item description."},
                new Item { Id = System.Guid.NewGuid().ToString(), Text = "Second item", Description="This is an item description."},
                new Item { Id = System.Guid.NewGuid().ToString(), Text = "Third item", Description="This is an item description."},
                new Item { Id = System.Guid.NewGuid().ToString(), Text = "Fourth item", Description="This is an item description."},
                new Item { Id = System.Guid.NewGuid().ToString(), Text = "Fifth item", Description="This is an item description."},
                new Item { Id = System.Guid.NewGuid().ToString(), Text = "Sixth item", Description="This is an item description."},
            };
        }

        public async Task<bool> AddItemAsync(Item item)
        {
            items.Add(item);

            return await Task.FromResult(true);
        }

        /// <summary>
        /// Removes the first entry with a matching Id and appends the new one, so an updated item
        /// moves to the end of the list; with no match nothing is removed and the item is simply
        /// added.
        /// </summary>
        public async Task<bool> UpdateItemAsync(Item item)
        {
            var oldItem = items.Where((Item arg) => arg.Id == item.Id).FirstOrDefault();
            items.Remove(oldItem);
            items.Add(item);

            return await Task.FromResult(true);
        }

        public async Task<bool> DeleteItemAsync(string id)
        {
            var oldItem = items.Where((Item arg) => arg.Id == id).FirstOrDefault();
            items.Remove(oldItem);

            return await Task.FromResult(true);
        }

        public async Task<Item> GetItemAsync(string id)
        {
            return await Task.FromResult(items.FirstOrDefault(s => s.Id == id));
        }

        public async Task<IEnumerable<Item>> GetItemsAsync(bool forceRefresh = false)
        {
            return await Task.FromResult(items);
        }
    }
}
