/*
 * A Paddle customer's email and id, a subscription id, and two status strings.
 */
namespace BillingBotWasm.Shared.DTOs.Paddle
{
    public class PaddleSubscriptionDTO
    {
        //Correo del paddle
        public string PaddleEmail { get; set; }
        //Paddle Id
        public string PaddleId { get; set; }
        //Paddle Subscription
        public string PaddleSubscriptionId { get; set; }
        /// <summary>
        /// PaddleStatus and PaddleSubscriptionStatus are independent strings; nothing here keeps
        /// them in step.
        /// </summary>
        public string PaddleStatus { get; set; }
        public string PaddleSubscriptionStatus { get; set; }
    }
}
