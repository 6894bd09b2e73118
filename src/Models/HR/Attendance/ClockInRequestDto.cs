/*
 * Carries a clock indicator code and the device position for a clock request.
 */
namespace DaltaLio.Models.HR.Attendance
{
    public class ClockInRequestDto
    {
        public string Indicator { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
