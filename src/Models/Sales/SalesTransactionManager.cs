/*
 * Empty class with only a parameterless constructor and no state.
 */
namespace DaltaLio.Models.Sales
{
    public class SalesTransactionManager
    {
        public SalesTransactionManager()
        {

        }
    }
}
