/*
 * An integration's id with its code and name. Here null! only silences warnings, so both strings
 * start as null.
 */
using System;

namespace BillingBotWasm.Shared.DTOs.Integrations
{
    public class IntegrationResponseDto
    {
        public Guid Id { get; set; }
        //Codigo de Integracion
        public string CodeIntegration { get; set; } = null!;

        //Nombre de Integracion
        public string NameIntegration { get; set; } = null!;
    }
}
