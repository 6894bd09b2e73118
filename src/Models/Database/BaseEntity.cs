/*
 * Gives entities an auto-incremented SQLite integer key and a separate string Id, and inherits
 * property-change notification.
 */
using DaltaLio.Helpers;
using SQLite;

namespace DaltaLio.Models.Database
{
    public class BaseEntity : HasNotifyPropertyChanged
    {
        [PrimaryKey, AutoIncrement] public int DatabaseId { get; set; }

        public string Id { get; set; }
    }
}
