/*
 * Nests two enumerations numbered from 1 inside an empty class: one for customer type and one for
 * environment type.
 */
namespace DaltaLio.Helpers.Enums
{
    public class CustomerEnum
    {
        public CustomerEnum()
        {
        }

        public enum CustomerEnumType
        {
            SELSAVIK = 1,
            DaltaLio = 2
        }

        public enum EnvironmentEnumType
        {
            DEVELOP = 1,
            PROD = 2
        }
    }
}
