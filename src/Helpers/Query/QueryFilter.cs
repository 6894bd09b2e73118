/*
 * Immutable SQL fragment tagged with a numeric kind and created only through the static factories,
 * since the constructor is private. The kinds are -1 for a full overriding query, 0 for where, 1
 * for sort and 2 for group. EntityQueryBuilder matches on these numbers, so the two classes must
 * stay in step.
 */
namespace DaltaLio.Helpers.Query
{
    public class QueryFilter
    {
        public int QueryType { get; private set; }

        public string Expression { get; private set; } = string.Empty;

        QueryFilter(string expression, int queryType)
        {
            Expression = expression;
            QueryType = queryType;
        }

        public static QueryFilter OverridableSQLQuery(string expression)
        {
            return new QueryFilter(expression, -1);
        }

        public static QueryFilter Where(string expression)
        {
            return new QueryFilter(expression, 0);
        }

        public static QueryFilter SortBy(string expression)
        {
            return new QueryFilter(expression, 1);
        }

        public static QueryFilter GroupBy(string expression)
        {
            return new QueryFilter(expression, 2);
        }
    }
}
