/*
 * Numbers the eight sales document types from 0 to 7, starting with SO.
 */
using Xamarin.Forms.Xaml;

namespace DaltaLio.Helpers.Enums
{
    public class SalesModuleEnum
    {
        public enum SalesTypeModuleEnum
        {
            SO = 0,
            PR = 1,
            DO = 2,
            CN = 3,
            SI = 4,
            QUO = 5,
            BP = 6,
            PI = 7
        }
    }
}
