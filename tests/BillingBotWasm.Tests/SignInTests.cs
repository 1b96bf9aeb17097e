/*
 * Checks where the index page sends a signed-in user, and what the main layout does with a Pax8
 * token close to expiry. A user without a tenant goes to tenant creation. An unpaid tenant goes to
 * the subscription page and nothing is saved to browser storage. A paid tenant goes to the
 * ready-to-invoice page after its UserData is filled in and saved once. The layout test adds a
 * Pax8 integration whose token expires two seconds ahead and polls the alerts until the layout's
 * timer has refreshed it.
 */
using System.Reflection;
using BillingBotWasm.Client.Shared;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Services;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using IndexPage = BillingBotWasm.Client.Pages.Index;

namespace BillingBotWasm.Tests;

public class SignInTests : ServerPageTest
{
    [Fact]
    public async Task A_user_without_a_tenant_is_sent_to_create_one()
    {
        await SignInAs("new@example.com");
        // An empty UserData leaves the index page to work out the tenant from the signed-in user.
        var page = RenderComponent<IndexPage>(p => p.AddCascadingValue(new UserData()));

        var nav = Services.GetRequiredService<NavigationManager>();
        page.WaitForAssertion(() => Assert.EndsWith("/CreateTenant", nav.Uri), TimeSpan.FromSeconds(10));
    }

    [Fact]
    public async Task A_tenant_lands_by_its_subscription_and_only_a_paid_one_is_saved_for_invoicing()
    {
        await SignInAs("land@example.com");
        var tenantId = (await Server.NewTenant("land@example.com", paid: false)).TenantId;
        var nav = Services.GetRequiredService<NavigationManager>();

        RenderComponent<IndexPage>(p => p.AddCascadingValue(new UserData()))
            .WaitForAssertion(() => Assert.EndsWith("/Subscription", nav.Uri), TimeSpan.FromSeconds(10));
        // bUnit records each JS call by identifier; an empty list here means the unpaid landing
        // stored no user data.
        Assert.Empty(JSInterop.Invocations["localStorage.setItem"]);

        Server.Store.MarkPaid("land@example.com");
        // A fresh UserData lets the assertions see exactly what the paid landing filled in.
        var user = new UserData();
        RenderComponent<IndexPage>(p => p.AddCascadingValue(user))
            .WaitForAssertion(() => Assert.EndsWith("/readytoinvoice", nav.Uri), TimeSpan.FromSeconds(10));
        Assert.Equal((tenantId, "Tenant"), (user.TenantId, user.Role));
        Assert.NotNull(user.PaddleSubscriptionId);
        // The single setItem call uses "UserData" as its storage key.
        Assert.Equal("UserData", JSInterop.Invocations["localStorage.setItem"].Single().Arguments[0]);
    }

    [Fact]
    public async Task The_layout_refreshes_a_due_Pax8_token_and_saves_it()
    {
        await SignInAs("pax@example.com");
        var tenantId = Guid.Parse((await Server.NewTenant("pax@example.com", paid: false)).TenantId!);
        Server.Store.MarkPaid("pax@example.com");
        var pax8 = new Integration
        {
            Id = Guid.NewGuid(), TenantId = tenantId, CodeIntegration = "pax8", NameIntegration = "Pax8", ClientId = Server.Sample.Pax8.ClientId,
            ClientSecret = Server.Sample.Pax8.ClientSecret, AccessTokenOAuth2 = "pax8.old", RefreshTokenOAuth2 = "refresh.old", TimeExpirationTokenPax8OAuth2 = DateTime.UtcNow.AddSeconds(2),
        };
        // The store's list is shared with the server, so it is changed under the store's lock.
        lock (Server.Store.Lock) Server.Store.Integrations.Add(pax8);

        var layout = RenderComponent<MainLayout>(p => p.Add(l => l.Body, b => { b.OpenComponent<IndexPage>(0); b.CloseComponent(); }));
        // The timer ticks outside the renderer, so the test polls for its message.
        for (var i = 0; i < 100 && !Alerts().Any(a => a.Contains("Refresh successful")); i++) await Task.Delay(100);
        // The layout never stops its timer; stop it before the server stand-in goes away.
        (typeof(MainLayout).GetField("timerPax8", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(layout.Instance) as IDisposable)?.Dispose();

        Assert.Contains(Alerts(), a => a.Contains("Update Credential pax8 Refresh successful"));
        // These read the same Integration object added to the store above, so they see the
        // refreshed token and expiry on it directly.
        Assert.NotEqual("pax8.old", pax8.AccessTokenOAuth2);
        Assert.True(pax8.TimeExpirationTokenPax8OAuth2 > DateTime.UtcNow.AddMinutes(30));
    }
}
