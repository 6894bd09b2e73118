/*
 * Wraps one sqlite-net async connection behind generic create, update, delete, read and count
 * methods that every caller goes through. The paginated reads are built on top of these methods.
 * The filtered read sends two SQL strings from EntityQueryBuilder, one for the rows and one for
 * the total, and both results go into PaginatedListResponse. That class derives the page count
 * from the total and the page size.
 */
using DaltaLio.Helpers.Query;
using DaltaLio.Models.BusinessPartner.BusinessPartnerModel;
using DaltaLio.Models.Common;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DaltaLio.Models.Dtos;
using SQLite;
using System;


namespace DaltaLio.Models.Database
{
    public class AppDatabase
    {
        /// <summary>
        /// Every method in this class shares this single connection. It is opened once in the
        /// constructor.
        /// </summary>
        private readonly SQLiteAsyncConnection connection;

        /// <summary>
        /// The constructor creates tables only for EmployeeDetailsModel and BusinessPartnerModel.
        /// CreateTableAsync keeps an existing table and its rows, so opening the same file again
        /// loses no data.
        /// </summary>
        public AppDatabase(string dbPath)
        {
            connection = new SQLiteAsyncConnection(dbPath);

            // Wait() blocks until each table exists, so the constructor does not return before the
            // tables are ready for the first query.
            connection.CreateTableAsync<EmployeeDetailsModel>().Wait();
            connection.CreateTableAsync<BusinessPartnerModel>().Wait();
        }

        public virtual async Task CreateAsync<T>(T item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            await connection.InsertAsync(item);
        }

        public async Task CreateManyAsync<T>(List<T> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            // Null entries are removed before the emptiness check, so a list that holds only nulls
            // throws the same exception as an empty list.
            items = items.Where(x => x != null).ToList();

            if (!items.Any())
            {
                throw new Exception("Items need to have at least one data.");
            }

            await connection.InsertAllAsync(items);
        }

        public virtual async Task DeleteAllAsync<T>()
        {
            await connection.DeleteAllAsync<T>();
        }

        public virtual async Task UpdateAsync<T>(T item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            await connection.UpdateAsync(item);
        }

        public virtual async Task<List<T>> GetAllAsync<T>() where T : new()
        {
            return await connection.Table<T>().ToListAsync();
        }

        public virtual async Task<T> GetByIdAsync<T>(string id) where T : new()
        {
            return await connection.Table<T>().FirstOrDefaultAsync();
        }

        public virtual async Task<int> GetCount<T>() where T : new()
        {
            return await connection.Table<T>().CountAsync();
        }

        /// <summary>
        /// Runs the raw SQL and returns the first column of the first row as an int. The filtered
        /// read uses it for its COUNT query.
        /// </summary>
        public virtual async Task<int> GetCount(string sql)
        {
            return await connection.ExecuteScalarAsync<int>(sql);
        }


        /// <summary>
        /// Loads every row of the table and counts them, then returns all of them in one list. The
        /// page size only feeds the page count: 25 rows at a page size of 10 give 3 pages.
        /// </summary>
        public virtual async Task<PaginatedListResponse<T>> GetPaginatedAllAsync<T>(EntityQueryBuilder queryBuilder)
            where T : new()
        {
            var pageOptions = queryBuilder.PageOptions;

            var data = await GetAllAsync<T>();

            var count = data.Count();

            return new PaginatedListResponse<T>(data, count, pageOptions.PageSize);
        }

        public virtual async Task<PaginatedListResponse<T>> GetPaginatedFilterAsync<T>(EntityQueryBuilder queryBuilder,
            string query = "") where T : new()
        {
            var pageOptions = queryBuilder.PageOptions;

            // When the page options ask for everything, the builder's SQL is skipped completely
            // and the whole table is returned.
            if (pageOptions.All)
            {
                return await GetPaginatedAllAsync<T>(queryBuilder);
            }


            // The type name is passed to the query builder as the entity name, which it uses to
            // build both SQL strings.
            string entityName = typeof(T).Name;

            // The false/true flag picks the row query and the count query. The count is the number
            // used for RecordCount and PageCount, not data.Count, which is only the current page.
            var data = await connection.QueryAsync<T>(queryBuilder.GetSqlQuery(entityName, false));
            var count = await GetCount(queryBuilder.GetSqlQuery(entityName, true));


            return new PaginatedListResponse<T>(data, count, pageOptions.PageSize);
        }
    }
}
