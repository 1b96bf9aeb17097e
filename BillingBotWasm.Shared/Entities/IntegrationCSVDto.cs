/*
 * Names one imported CSV integration and its file, scoped by TenantId.
 */
namespace BillingBotWasm.Shared.Entities;

public class IntegrationCSVDto
{
    public Guid Id { get; set; }
    public Guid TenantId { get; set; }
    public string? NameIntegration { get; set; }
    public string? FileNameIntegration { get; set; }
}
