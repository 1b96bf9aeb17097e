/*
 * Logs one error per row for a tenant, with its message, time, source and type.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace BillingBotWasm.Shared.Entities
{
    [Table("LogErrors")]
    public class LogError
    {
        [System.ComponentModel.DataAnnotations.Key]
        public Guid Id { get; set; }
        public Guid TenantId { get; set; }

        public string MessageError { get; set; }

        public DateTime DateTimeError { get; set; }

        public string SourceError { get; set; }

        public string TypeError { get; set; }

        /// <summary>
        /// TenantId is the foreign key, so each logged error has to reference an existing tenant
        /// row.
        /// </summary>
        [ForeignKey("TenantId")]
        public Tenant Tenant { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
