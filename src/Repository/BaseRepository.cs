/*
 * Thin data-access wrappers that forward create, update, delete and read calls to App.Database.
 * BaseRepository takes the entity type on each method call. TableDbAccessor<T> is fixed to one
 * BaseEntity type and adds PopulateAsync, which refreshes a stored table page by page, plus a
 * paginated filtered read.
 */
using DaltaLio.Models.Database;
using DaltaLio.Helpers.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.General.Calendar;
using DaltaLio.Helpers.Query;

namespace DaltaLio.Repository
{
    public class BaseRepository
    {
        public BaseRepository()
        {

        }

        public virtual async Task CreateAsync<T>(T item)
        {
            await App.Database.CreateAsync(item);
        }

        public async Task CreateManyAsync<T>(List<T> items)
        {
            await App.Database.CreateManyAsync(items);
        }

        public virtual async Task DeleteAllAsync<T>()
        {
            await App.Database.DeleteAllAsync<T>();
        }

        public virtual async Task UpdateAsync<T>(T item)
        {
            await App.Database.UpdateAsync(item);
        }

        public async Task<List<T>> GetAllAsync<T>() where T: new()
        {
            return await App.Database.GetAllAsync<T>();
        }

        public async Task<T> GetByIdAsync<T>(string id) where T : new()
        {
            return await App.Database.GetByIdAsync<T>(id);
        }
    }

    /// <summary>
    /// Each instance serves only the table of T, and T must derive from BaseEntity and have a
    /// parameterless constructor.
    /// </summary>
    public class TableDbAccessor<T> where T : BaseEntity, new()
    {
        public virtual async Task CreateAsync(T item)
        {
            await App.Database.CreateAsync(item);
        }

        public async Task CreateManyAsync(List<T> items)
        {
            await App.Database.CreateManyAsync(items);
        }

        public virtual async Task DeleteAllAsync()
        {
            await App.Database.DeleteAllAsync<T>();
        }

        public virtual async Task UpdateAsync(T item)
        {
            await App.Database.UpdateAsync(item);
        }

        /// <summary>
        /// Only page 1 clears the table before inserting, so later pages append. After page 1 with
        /// 20 items the table holds 20 rows, and after page 2 with 20 more it holds 40.
        /// </summary>
        public virtual async Task PopulateAsync(EntityQueryBuilder queryBuilder, List<T> items)
        {
            // Delete All for first page
            if (queryBuilder.PageOptions.PageNumber == 1)
            {
                await DeleteAllAsync();
            }
            await CreateManyAsync(items);
        }

        public async Task<List<T>> GetAllAsync()
        {
            return await App.Database.GetAllAsync<T>();
        }

        public async Task<T> GetByIdAsync(string id)
        {
            return await App.Database.GetByIdAsync<T>(id);
        }

        /// <summary>
        /// Filtering and paging are done by App.Database from the query builder, over the rows
        /// already stored there.
        /// </summary>
        public async Task<PaginatedListResponse<T>> GetPaginatedFilterAsync(EntityQueryBuilder queryBuilder)
        {
            return await App.Database.GetPaginatedFilterAsync<T>(queryBuilder, "");
        }
    }
}
