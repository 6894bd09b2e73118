/*
 * Lists a clinic by code and name, with a panel flag that starts false, plus status and creation
 * details.
 */
using System;

namespace DaltaLio.Models.HR.Claim
{
    public  class ClinicModel
    {
        public string Code { get; set; } 
        public string Name { get; set; } 
        public bool IsPanel { get; set; } = false;
        public string Status { get; set; }  
        public DateTime CreateDate { get; set; }  
        public int CreatedBy { get; set; }
    }
}
