/*
 * Keeps one access and refresh token pair per row for a tenant's integration. It records four
 * timestamps (last use, creation, expiry and last refresh) and two flags for refresh and purge
 * handling. TenantId and IntegrationId are plain Guids, with no navigation or index declared.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace BillingBotWasm.Shared.Entities
{
    [Table("LiveTokens")]
    public class LiveToken
    {
        [System.ComponentModel.DataAnnotations.Key]
        public Guid Id { get; set; }
        public Guid TenantId { get; set; }
        public Guid IntegrationId { get; set; }
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public string TokenType { get; set; }
        public DateTime TokenLastUsed { get; set; }
        public DateTime TokenCreated { get; set; }
        public DateTime TokenExpires { get; set; }
        public DateTime TokenLastRefresh { get; set; }
        public bool AutoRefresh { get; set; }
        public bool PurgeOnExpire { get; set; }
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
