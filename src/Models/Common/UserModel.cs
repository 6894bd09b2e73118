/*
 * User id plus the employee details read from the JSON key "employeeDetails".
 */
using Newtonsoft.Json;

namespace DaltaLio.Models.Common
{
    public class UserModel
    {
        public int Id { get; set; }

        [JsonProperty("employeeDetails")]
        public EmployeeDetailsModel EmployeeDetails { get; set; }
    }
}
