/*
 * Drives the Paddle subscription page and its activation dialog for a tenant created unpaid.
 * Before payment, Activate Now is disabled and Sign Up only opens a new tab. After MarkPaid, a
 * fresh render enables activation, and confirming it raises the activated alert. A product mapping
 * page then renders instead of redirecting to the subscription page. Activating through the dialog
 * while still unpaid is refused with a 402 alert and leaves the stored PaddleId null.
 */
using BillingBotWasm.Client.Pages.MapProducts;
using BillingBotWasm.Client.Pages.Paddle;
using BillingBotWasm.Client.Pages.ReadyToInvoices;
using BillingBotWasm.Shared.Services;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace BillingBotWasm.Tests;

public class SubscriptionTests : ServerPageTest
{
    [Fact]
    public async Task An_unpaid_tenant_can_only_sign_up_and_once_paid_activates_and_passes_the_check()
    {
        await SignInAs("sub@example.com", "Tenant");
        var user = await Server.NewTenant("sub@example.com", paid: false);
        // The role is set on the returned user to match the role signed in with.
        user.Role = "Tenant";
        var page = RenderComponent<PaddleSubscription>(p => p.AddCascadingValue(user));
        // First throws when no button has exactly this trimmed text.
        AngleSharp.Dom.IElement Button(string text) => page.FindAll("button").First(b => b.TextContent.Trim() == text);

        // No subscription yet: Activate stays disabled; Sign Up opens the sign-up site in a new tab.
        page.WaitForAssertion(() => Assert.True(Button("Activate Now").HasAttribute("disabled")));
        Button("Sign Up").Click();
        // The second argument to window.open is the target, so "_blank" means a new tab.
        page.WaitForAssertion(() => Assert.Equal("_blank", JSInterop.Invocations["open"].Single().Arguments[1]));

        Assert.True(Server.Store.MarkPaid("sub@example.com"));
        // A new render loads the subscription state after payment.
        page = RenderComponent<PaddleSubscription>(p => p.AddCascadingValue(user));
        page.WaitForAssertion(() => Assert.False(Button("Activate Now").HasAttribute("disabled")));
        Button("Activate Now").Click();
        page.WaitForAssertion(() => Assert.Contains("Are you sure?", page.Markup));
        // The confirmation adds a second Activate Now button after the first in the markup, so
        // Last clicks the dialog's one.
        page.FindAll("button").Last(b => b.TextContent.Trim() == "Activate Now").Click();
        page.WaitForAssertion(() => Assert.Contains(Alerts(), a => a.Contains("Subscription has been activated")));

        var nav = Services.GetRequiredService<NavigationManager>();
        var behind = RenderComponent<MapProducts>(p => p.AddCascadingValue(user));
        // The page's own heading, with no move to /Subscription, shows the paid check passed.
        behind.WaitForAssertion(() => Assert.Contains("Product Lifecycle Management", behind.Markup), TimeSpan.FromSeconds(10));
        Assert.False(nav.Uri.EndsWith("/Subscription"));
    }

    [Fact]
    public async Task Activating_an_unpaid_tenant_shows_the_billing_refusal()
    {
        await SignInAs("trial@example.com", "Tenant");
        var user = await Server.NewTenant("trial@example.com", paid: false);
        user.Role = "Tenant";
        var dialog = RenderComponent<ShowSubscriptionPaddle>(p => p.AddCascadingValue(user).Add(d => d.ShowSubscriptionPaddleVisible, true));

        dialog.FindAll("button").First(b => b.TextContent.Trim() == "Activate Now").Click();

        dialog.WaitForAssertion(() => Assert.Contains(Alerts(), a => a.Contains("PostActivePaddleSubscriptionAsync 402")));
        Assert.DoesNotContain(Alerts(), a => a.Contains("activated"));
        // The refusal leaves the stored subscription without a PaddleId.
        Assert.Null(Server.Store.SubscriptionOf(Server.Store.TenantByEmail("trial@example.com")!)!.PaddleId);
    }
}
