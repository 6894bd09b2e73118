/*
 * Describes one clocking indicator option with its code, description and enabled flag.
 */
using System;

namespace DaltaLio.Models.HR.Attendance
{
    public class ClockIndicatorModel
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public bool IsEnabled { get; set; }
        public System.DateTime CreateDate { get; set; }
    }
}
