/*
 * Request body pairing processed lines with the UserData of the user who submits them.
 */
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Services;
using System.Collections.Generic;

namespace BillingBotWasm.Shared.DTOs.BillingBot
{
    public class ProcessedLineRequest
    {
        public List<ProcessedLine> LinesProcessed { get; set; }
        public UserData userData { get; set; }
    }
}
