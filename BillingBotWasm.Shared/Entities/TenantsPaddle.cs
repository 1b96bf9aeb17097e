using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace BillingBotWasm.Shared.Entities
{
    /// <summary>
    /// TenantId is nullable. The unique index allows only one row per non-null tenant; how several
    /// null values are treated depends on the database provider.
    /// </summary>
    [Index(nameof(TenantId), IsUnique = true, Name = "Index_TenantPaddle_Id")]
    [Table("TenantsPaddle")]
    public class TenantsPaddle
    {
        /// <summary>
        /// The email is the primary key, so one row exists per payer email. Changing the email
        /// means deleting the row and inserting a new one, not updating it.
        /// </summary>
        [Key]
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
        /// This is a shallow copy of a type made only of strings, value types and nullable value
        /// types.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
