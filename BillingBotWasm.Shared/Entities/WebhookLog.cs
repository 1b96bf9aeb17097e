using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace BillingBotWasm.Shared.Entities
{
    /// <summary>
    /// Id is already the primary key, so this extra unique index only duplicates the key
    /// constraint.
    /// </summary>
    [Index(nameof(Id), IsUnique = true, Name = "Index_WebhookLog_Id")]
    [Table("WebhookLog")]
    public class WebhookLog
    {
        /// <summary>
        /// This entity repeats the TenantsPaddle fields but uses a Guid key, so the same email can
        /// be logged any number of times.
        /// </summary>
        [Key]
        public Guid Id { get; set; }
        /// <summary>
        /// PaddleEmail is not the key here and has no index, so duplicates are allowed.
        /// </summary>
        public string PaddleEmail { get; set; }
        public string? PaddleId { get; set; }  //value in CustomData (Payload)
        public Guid? TenantId { get; set; }
        public Guid? UserId { get; set; }
        //Customer JSON Object
        public string? PaddleName { get; set; }

        //Subscription JSON Object
        public string? PaddleSubscriptionId { get; set; } //Subscription Fields: Id
        public string? PaddlePlanId { get; set; } //Subscription Fields: plan_id
        public DateTime? PaddleSubscriptionStart { get; set; } //Subscription Fields: billing/starts_at
        public DateTime? PaddleSubscriptionNextBill { get; set; } //Subscription Fields: billing/ends_at
        public string? PaddleBusinessId { get; set; } //Subscription Fields: business_id
        public string? PaddleCurrencyCode { get; set; } //Subscription Fields: currency_code
        public string? PaddleStatus { get; set; } //Subscription Fields: status
        public string? PaddleSubscriptionStatus { get; set; } //Subscription Fields: subscription_status
        public DateTime? PaddleSubscriptionLastStatusDate { get; set; } //Subscription Fields: update_time
        public bool? PaddleMarketingConsent { get; set; } //Subscription Fields: marketing_consent
        public string? PaddleLocale { get; set; } //Subscription Fields: locale
        public DateTime? PaddleCreatedDate { get; set; }
        public DateTime? PaddleUpdatedDate { get; set; }

        /// <summary>
        /// This is a shallow copy. All members are value types or strings.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
