/*
 * Request to save an Integration for a user, with a flag saying whether its credentials are to be
 * modified.
 */
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Services;

namespace BillingBotWasm.Shared.DTOs.Integrations
{
    public class SaveIntegrationDto
    {
        public Integration integration { get; set; }

        public UserData userData { get; set; }

        public bool ModifyCredentialsIntegration { get; set; }
    }
}
