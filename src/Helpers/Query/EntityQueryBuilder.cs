/*
 * Collects query filters through chainable calls and turns them into one SQL string in
 * GetSqlQuery. An override set by MainSqlQuery takes precedence over all other filters. Within
 * each kind, filters keep the order in which they were added. Expressions are pasted in as given,
 * so callers supply their own AND, commas and quoting.
 */
using System.Collections.Generic;
using System.Linq;

namespace DaltaLio.Helpers.Query
{
    /// <summary>
    /// Builds a paged SELECT for a local table from WHERE, GROUP BY and ORDER BY filters, unless a
    /// full query overrides it.
    /// </summary>
    public class EntityQueryBuilder
    {
        public PageOptions PageOptions { private set; get; }

        /// <summary>
        /// When set, GetSqlQuery returns only its expression and ignores added filters, count mode
        /// and paging; passing null to MainSqlQuery clears it.
        /// </summary>
        private QueryFilter OverridableSqlFilter = null;

        private readonly List<QueryFilter> Queries = new List<QueryFilter>();

        public EntityQueryBuilder(PageOptions pageOptions)
        {
            PageOptions = pageOptions;
        }

        public EntityQueryBuilder Add(QueryFilter query)
        {
            // A filter of kind -1 added here is never used, because GetSqlQuery reads only kinds
            // 0, 1 and 2.
            Queries.Add(query);

            return this;
        }

        public EntityQueryBuilder AddRange(List<QueryFilter> queries)
        {
            Queries.AddRange(queries);

            return this;
        }

        public EntityQueryBuilder MainSqlQuery(QueryFilter queryFilter)
        {
            OverridableSqlFilter = queryFilter;

            return this;
        }

        public string GetSqlQuery(string entityName, bool isSqlCount = false)
        {
            if (OverridableSqlFilter != null)
            {
                // A set override with a null expression yields an empty string.
                return OverridableSqlFilter?.Expression ?? "";
            }

            var WHERE = "";
            var GROUP_BY = "";
            var ORDER_BY = "";
            var SELECT = isSqlCount ? "COUNT(*)" : "*";
            var LIMIT_OFFSET = "";

            //** where condition
            var whereConditions = Queries.Where(x => x.QueryType == 0);
            // Conditions are joined with no separator, so Where of a = 1 then Where of AND b = 2
            // gives WHERE a = 1AND b = 2 unless the second one starts with a space.
            foreach (var whereCondition in whereConditions)
            {
                // Null or empty expressions are skipped, so they never produce a bare WHERE
                // keyword.
                if (whereCondition.Expression != null && whereCondition.Expression != "")
                {
                    if (WHERE == "") WHERE += "WHERE ";

                    WHERE += whereCondition.Expression;
                }
            }

            //** group by condition
            var groupConditions = Queries.Where(x => x.QueryType == 2);
            foreach (var groupCondition in groupConditions)
            {
                if (groupCondition.Expression != null && groupCondition.Expression != "")
                {
                    if (GROUP_BY == "") GROUP_BY += "GROUP BY ";

                    // Like the sort expressions, later ones must bring their own comma.
                    GROUP_BY += groupCondition.Expression;
                }
            }

            //** order by condition
            var orderCondtions = Queries.Where(x => x.QueryType == 1);
            foreach (var orderCondition in orderCondtions)
            {
                if (orderCondition.Expression != null && orderCondition.Expression != "")
                {
                    if (ORDER_BY == "") ORDER_BY += "ORDER BY ";

                    ORDER_BY += orderCondition.Expression;
                }
            }

            //** limit and offset
            LIMIT_OFFSET = isSqlCount ? "" : " LIMIT " + PageOptions.PageSize + " OFFSET " + PageOptions.Offset;

            // For entity Item, no filters, PageSize 5 and PageNumber 2, this gives SELECT * FROM
            // Item, blank gaps, LIMIT 5 OFFSET 5 and a semicolon. Count mode uses COUNT(*) and
            // drops the paging.
            return "SELECT " + SELECT + " FROM " + entityName + " " + WHERE + " " + GROUP_BY + " " + ORDER_BY + " " + LIMIT_OFFSET + "; ";
        }

    } // end of class
}
