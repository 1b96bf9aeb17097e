/*
 * Groups integrated companies with the companies left unassigned; the unassigned ones are held
 * only as string id and name pairs.
 */
using BillingBotWasm.Shared.Entities;
using System.Collections.Generic;

namespace BillingBotWasm.Shared.DTOs.Integrations
{
    public class CompaniesAndUnassignedDto
    {
        public List<CompaniesIntegration> companiesIntegration { get; set; }
        public List<CompaniesUnassigned> companiesUnassigned { get; set; }
    }

    public class CompaniesUnassigned
    {
        public string IdCompany { get; set; }
        public string NameCompany { get; set; }
    }
}
