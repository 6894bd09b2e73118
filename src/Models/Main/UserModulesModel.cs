/*
 * Holds the list of module enum values for a user.
 */
using DaltaLio.Helpers.Enums;
using System.Collections.Generic;

namespace DaltaLio.Models.Main
{
    public class UserModulesModel
    {
        public List<ModuleEnum> Modules { get; set; }
    }
}
