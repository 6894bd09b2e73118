/*
 * Wraps a batch of single claim lines with one draft flag so they can be submitted together; each
 * line also carries its own IsDraft.
 */
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.Models.Filter;
using System.Collections.Generic;
using System.Net.Http;

namespace DaltaLio.Models.HR.Claim
{
    public class ClaimApplicationRequestDto
    {
        public List<SingleClaimApplicationRequestDto> ClaimDetails { get; set; }
        public bool IsDraft { get; set; }
    }
}
