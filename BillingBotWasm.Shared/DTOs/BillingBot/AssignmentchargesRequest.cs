/*
 * Request body pairing a list of assignment charges with the UserData of the user who submits
 * them.
 */
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Services;
using System.Collections.Generic;

namespace BillingBotWasm.Shared.DTOs.BillingBot
{
    public class AssignmentchargesRequest
    {
        public List<AssignmentCharge> AssignmentCharges { get; set; }
        public UserData userData { get; set; }
    }
}
