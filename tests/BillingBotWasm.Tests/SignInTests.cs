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
        var page = RenderComponent<IndexPage>(p => p.AddCascadingValue(new UserData()));

        var nav = Services.GetRequiredService<NavigationManager>();
        page.WaitForAssertion(() => Assert.EndsWith("/CreateTenant", nav.Uri), TimeSpan.FromSeconds(10));
    }
}
