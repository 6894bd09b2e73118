/*
 * Holds the leave-in-lieu balance read from the JSON field leaveInLieuBalance.
 */
using Newtonsoft.Json;

namespace DaltaLio.Models.HR.Leave
{
    public class LeaveLieuBalanceModel
    {
        [JsonProperty("leaveInLieuBalance")]
        public double LeaveInLieuBalance { get; set; }
    }
}
