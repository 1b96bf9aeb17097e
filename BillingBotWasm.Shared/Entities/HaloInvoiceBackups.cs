/*
 * Stores the header of a backed-up invoice, keyed by InvoiceId and scoped by TenantId, with its
 * lines held in Lines.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace BillingBotWasm.Shared.Entities
{
    [Index(nameof(TenantId), nameof(InvoiceId), nameof(client_id), Name = "Index1_HaloInvoiceBackups")]
    [Table("HaloInvoiceBackups")]
    public class HaloInvoiceBackups
    {
        [System.ComponentModel.DataAnnotations.Key]
        public Guid InvoiceId { get; set; }
        public Guid TenantId { get; set; }
        // INVOICE TABLE
        public int? id { get; set; }
        public int? client_id { get; set; }
        public string name { get; set; }
        public DateTime? invoice_date { get; set; }
        public string Package { get; set; }
        /// <summary>
        /// Not initialised: it stays null until assigned or loaded through EF Core.
        /// </summary>
        public List<HaloInvoiceBackupLines> Lines { get; set; }
        /// <summary>
        /// Shallow copy: the clone shares the same Lines list, so adding or removing a line through
        /// either object affects both.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
