/*
 * Wraps a settable reference to a MainLayout component instance.
 */
using BillingBotWasm.Client.Shared;

namespace BillingBotWasm.Client.Helpers
{
    public class ServiceMainLayout
    {
        public MainLayout Layout { get; set; }
    }
}
