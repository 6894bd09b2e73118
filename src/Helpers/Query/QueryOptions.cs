/*
 * Pairs an API query string with a local database query builder, both made from the same page
 * options. The constructor builds the API string from a query model that holds the page size and
 * page number. Api appends extra text after an ampersand, and Db adds filters to the builder.
 */
using System.Collections.Generic;
using DaltaLio.Models.Common.Query;

namespace DaltaLio.Helpers.Query
{
    public class QueryOptions
    {
        PageOptions PageOptions { set; get; }

        public string ApiQuery { private set; get; }

        public EntityQueryBuilder DbQuery { private set; get; }

        /// <summary>
        /// pageOptions must not be null, because GetQueryString reads it before the builder is
        /// created.
        /// </summary>
        public QueryOptions(PageOptions pageOptions)
        {
            PageOptions = pageOptions;

            ApiQuery = GetQueryString();

            DbQuery = new EntityQueryBuilder(pageOptions);
        }

        /// <summary>
        /// Each non-empty call appends again, so calling twice with x gives the base string
        /// followed by &amp;x&amp;x.
        /// </summary>
        public QueryOptions Api(string apiQuery = "")
        {
            if (apiQuery != "")
            {
                ApiQuery = ApiQuery + "&" + apiQuery;
            }

            return this;
        }

        public QueryOptions Db(List<QueryFilter> queries)
        {
            DbQuery.AddRange(queries);

            return this;
        }

        public bool IsFirstPage
        {
            get
            {
                // True only for page number 1.
                return this.PageOptions.PageNumber == 1;
            }
        }

        public string GetQueryString()
        {
            QueryModel queryModel = new QueryModel
            {
                PageSize = PageOptions.PageSize,
                PageNumber = PageOptions.PageNumber
            };

            return queryModel.GetQueryString(true);
        }


    } //** end QueryOptions
} //** end DaltaLio.Helpers.Query
