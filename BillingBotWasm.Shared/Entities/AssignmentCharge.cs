/*
 * Maps one row of the AssignmentCharges table. Each row links a source company and product from an
 * integration to a destination company, given by integer id and name, and is scoped to a tenant
 * through TenantId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BillingBotWasm.Shared.Entities;
[Table("AssignmentCharges")]
public class AssignmentCharge
{
    [Key]
    public Guid Id { get; set;}
    public Guid TenantId { get; set;}
    public Guid? CompanyId { get; set; }
    public Guid IntegrationId { get; set;}
    public string? Integration { get; set; }
    public string? SourceCompanyId { get; set;}
    public string? SourceCompanyName { get; set;}
    public string? SourceProductId { get; set;}
    public string? SourceProductName { get; set;}
    public string? TypeAssignment { get; set;}
    public int HaloCompanyIdDestination { get; set;}
    public string? HaloCompanyNameDestination { get; set;}
    [ForeignKey(nameof(TenantId))]
    public Tenant? Tenant { get; set; }
    /// <summary>
    /// Propiedad para asignar el nombre de la compania
    /// </summary>
    [NotMapped]
    public string? CompanyName { get; set; }
    /// <summary>
    /// Makes a shallow copy, so the clone shares the same Tenant object as the original; callers
    /// must cast the returned object.
    /// </summary>
    public object Clone()
    {
        return this.MemberwiseClone();
    }
}
