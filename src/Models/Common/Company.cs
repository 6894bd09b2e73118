/*
 * Plain holder for a company's id, name and URL, all of them optional.
 */
namespace DaltaLio.Models.Common
{
    public class Company
    {
        public string? Id { get; set; }
        public string? Name { get; set; }
        public string? Url { get; set; }
    }
}
