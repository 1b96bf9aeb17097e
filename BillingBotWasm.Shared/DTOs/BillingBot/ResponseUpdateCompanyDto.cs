/*
 * Pairs a company id, held as a string, with a source company name.
 */
namespace BillingBotWasm.Shared.DTOs.BillingBot
{
    public class ResponseUpdateCompanyDto
    {
        public ResponseUpdateCompanyDto()
        {
        }
        public string CompanyId { get; set; }
        public string SourceCompanyName { get; set; }
    }
}
