/*
 * Generic item with an optional id, text and description.
 */
namespace DaltaLio.Models.Common
{
    public class Item
    {
        public string? Id { get; set; }
        public string? Text { get; set; }
        public string? Description { get; set; }
    }
}
