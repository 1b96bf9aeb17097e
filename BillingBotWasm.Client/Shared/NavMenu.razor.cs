/*
 * Renders the sidebar navigation by building the render tree in code. Nothing is drawn until
 * UserData carries a non-empty TenantId. After that, a dock div holds a list of NavLink entries
 * followed by a build-info footer. SidebarToggle picks between the compact and expanded variants
 * of the logo and footer, and Toggle flips it and re-renders. MenuItemMarkup builds each entry's
 * list-item HTML, and AddNavLink wraps it in a NavLink.
 */
using BillingBotWasm.Shared.Models;
using BillingBotWasm.Shared.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Configuration;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using System.Collections.Generic;
using System.Dynamic;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text.Json;
using System.Threading.Tasks;

namespace BillingBotWasm.Client.Shared
{
    public class NavMenu : ComponentBase
    {
        /// <summary>
        /// Added as a value-less attribute to every element and markup string so the component's
        /// scoped CSS selectors match them.
        /// </summary>
        private const string ScopeId = "b-g0ts3av790";

        /// <summary>
        /// True selects the expanded layout (larger logo and full build text); false selects the
        /// compact one.
        /// </summary>
        [Parameter] public bool SidebarToggle { get; set; }

        [CascadingParameter] public Task<AuthenticationState> AuthenticationState { get; set; }
        [Parameter] public UserData UserData { get; set; }

        private bool collapseNavMenu = true;

        public Orientation VerOrientation = Orientation.Vertical;

        private string? NavMenuCssClass => collapseNavMenu ? "collapse" : null;

        private List<CustomMenuItem> MenuItems;

        SfSidebar? sidebarObj;

        /// <summary>
        /// StateHasChanged makes BuildRenderTree run again so the other logo and footer variant
        /// appears.
        /// </summary>
        public void Toggle()
        {
            SidebarToggle = !SidebarToggle;
            StateHasChanged();
        }

        void OnInitialize()
        {
            SidebarToggle = false; // by default sidebar will be in collapsed state
        }

        protected override async Task OnInitializedAsync()
        {
        }

        private void ToggleNavMenu()
        {
            collapseNavMenu = !collapseNavMenu;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // An empty or null TenantId renders nothing at all, so the menu stays hidden until
            // tenant data arrives through the UserData parameter.
            if (string.IsNullOrEmpty(UserData.TenantId))
            {
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "dock");
            // A name-only AddAttribute emits a boolean attribute, which is the form the scoped-CSS
            // marker needs.
            builder.AddAttribute(2, ScopeId);

            builder.OpenElement(3, "ul");
            builder.AddAttribute(4, "class", "nav-link");
            builder.AddAttribute(5, "style", "padding: 0; margin: 0; list-style-type: none;");
            builder.AddAttribute(6, ScopeId);

            builder.OpenElement(7, "li");
            builder.AddAttribute(8, "class", "sidebar-item");
            builder.AddAttribute(9, "style", "text-align: center; padding: 0; margin: 0;");
            builder.AddAttribute(10, ScopeId);
            // The two branches use different sequence numbers (11 and 12), so toggling is seen as
            // replacing the logo frame rather than editing it.
            if (!SidebarToggle)
            {
                builder.AddMarkupContent(11, $"<img src=\"robot-logo.png\" class=\"mx-auto py-2\" width=\"auto\" height=\"40\" {ScopeId}>");
            }
            else
            {
                builder.AddMarkupContent(12, $"<img src=\"billingbotlogoblue2_crop.png\" class=\"mx-auto py-2\" width=\"auto\" height=\"60\" {ScopeId}>");
            }
            builder.CloseElement();

            AddNavLink(builder, 13, "/dashboard", MenuItemMarkup("e-order", "Dashboard"));
            AddNavLink(builder, 14, "/Integrations", MenuItemMarkup("e-field-settings", "Integrations"));
            AddNavLink(builder, 15, "/mapproducts", MenuItemMarkup("e-changes-track", "Product Management"));
            AddNavLink(builder, 16, "/companies", MenuItemMarkup("e-people", "Client Management"));
            AddNavLink(builder, 17, "/haloprocessedinvoices", MenuItemMarkup("e-table-of-content", "Invoice History"));
            // Written inline rather than through MenuItemMarkup because its icon and text colours
            // are set by inline styles instead of utility classes.
            AddNavLink(builder, 18, "/assignmentcharges",
                $"<li class=\"sidebar-item nav-link\" {ScopeId}><span class=\"e-icons e-restart-at-1\" style=\"color: #50a5d6\" {ScopeId}></span>\n" +
                $"<span class=\"e-text\" title=\"Charge Mappings\" style=\"color: #ffffff\" {ScopeId}>Charge Mappings</span></li>");
            AddNavLink(builder, 19, "/ingrammicroview", MenuItemMarkup("e-web-layout", "Ingram Micro"));
            AddNavLink(builder, 23, "/IntegrationsCSV", MenuItemMarkup("e-export-csv", "Imports CSV"));
            AddNavLink(builder, 20, "/readytoinvoice", MenuItemMarkup("e-changes-accept", "Ready To Invoice"));

            builder.CloseElement();

            // The footer follows the same compact versus expanded rule as the logo at the top.
            if (!SidebarToggle)
            {
                builder.AddMarkupContent(21,
                    $"<div class=\"build-info-small logo-container\" {ScopeId}><img src=\"/images/White_isotype.svg\" width=\"180\" height=\"60\" alt=\"Logo\" {ScopeId}>\n" +
                    $"W2407.420UAT<br {ScopeId}>\n" +
                    "2024-07-21\n" +
                    "</div>");
            }
            else
            {
                builder.AddMarkupContent(22,
                    $"<div class=\"build-info logo-container\" {ScopeId}><img src=\"/images/White_full_pelrora.svg\" width=\"180\" height=\"60\" alt=\"Logo\" {ScopeId}>\n" +
                    $"Build Number: W2407.420UAT<br {ScopeId}>\n" +
                    "Build Date: 2024-07-21\n" +
                    "</div>");
            }

            // Closes the outer dock div; the ul was already closed above, so the footer sits
            // beside the list inside the dock.
            builder.CloseElement();
        }

        /// <summary>
        /// Returns raw HTML in which the title is used unencoded as both the tooltip and the
        /// visible text. For example, ("e-order", "Dashboard") yields a li whose icon span has the
        /// classes "e-icons e-order text-blue-500" and whose text span reads Dashboard.
        /// </summary>
        private static string MenuItemMarkup(string icon, string title)
        {
            return $"<li class=\"sidebar-item nav-link\" {ScopeId}><span class=\"e-icons {icon} text-blue-500\" {ScopeId}></span>\n" +
                   $"<span class=\"e-text text-white\" title=\"{title}\" {ScopeId}>{title}</span></li>";
        }

        /// <summary>
        /// The region gives the inner sequence numbers 0 to 5 their own numbering space, so every
        /// call can reuse them while the outer sequence tells the links apart.
        /// </summary>
        private static void AddNavLink(RenderTreeBuilder builder, int sequence, string href, string itemMarkup)
        {
            builder.OpenRegion(sequence);
            builder.AddMarkupContent(0, "\n");
            builder.OpenComponent<NavLink>(1);
            builder.AddComponentParameter(2, "href", href);
            builder.AddComponentParameter(3, "style", "color: #121212");
            // The markup is passed as NavLink's ChildContent, so it renders inside the anchor that
            // NavLink produces, which gets the active class when the current URL matches href.
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(5, itemMarkup)));
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
