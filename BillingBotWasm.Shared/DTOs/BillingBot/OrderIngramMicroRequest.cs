/*
 * Request body pairing processed Ingram Micro orders with the UserData of the user who submits
 * them.
 */
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Services;
using System.Collections.Generic;

namespace BillingBotWasm.Shared.DTOs.BillingBot
{
    public class OrderIngramMicroRequest
    {
        public List<OrderIngramMicro> LinesProcessed { get; set; }
        public UserData userData { get; set; }
    }
}
