/*
 * Describes a folder category with a name, description and active flag.
 */
namespace DaltaLio.Models.General.Resources
{
	public class FolderResourceTypeModel
	{
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; }
    }
}
