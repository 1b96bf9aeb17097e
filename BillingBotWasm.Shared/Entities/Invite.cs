/*
 * Stores an e-mail invitation to a tenant, optionally tied to one company. CompanyId is nullable,
 * so EF Core treats the company link as optional, while the tenant link is required.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace BillingBotWasm.Shared.Entities
{
    public class Invite
    {
        [System.ComponentModel.DataAnnotations.Key]
        public Guid Id { get; set; }
        public Tenant Tenant { get; set; }
        public Guid TenantId { get; set; }
        public CompaniesIntegration Company { get; set; }
        public Guid? CompanyId { get; set; }
        public string Email { get; set; }
    }
}
