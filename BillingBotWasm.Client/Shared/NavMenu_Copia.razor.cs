/*
 * Blazor code-behind for a navigation menu that tracks whether it is collapsed and passes a
 * clicked link's page title up to the parent through a callback.
 */
using BillingBotWasm.Shared.Services;
using Microsoft.AspNetCore.Components;

namespace BillingBotWasm.Client.Shared;
public partial class NavMenu_Copia
{
    private bool collapseNavMenu = true;

    [Parameter] public UserData UserData { get; set; }
    [Parameter] public EventCallback<string> UpdatePageTitle { get; set; }

    /// <summary>
    /// The menu starts collapsed, and a null class leaves it expanded.
    /// </summary>
    private string? NavMenuCssClass => collapseNavMenu ? "collapse" : null;

    private async Task OnNavLinkClicked(string pageTitle)
    {
        await UpdatePageTitle.InvokeAsync(pageTitle);
    }

    private void ToggleNavMenu()
    {
        collapseNavMenu = !collapseNavMenu;
    }
}
