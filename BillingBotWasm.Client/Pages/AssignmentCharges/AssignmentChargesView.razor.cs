/*
 * Renders a Blazor page that lists the tenant's assignment charges in a Syncfusion grid, building
 * its markup in code instead of a Razor template. On initialisation it first loads the tenant's
 * Paddle subscription, redirects to /Subscription when none is found, then loads the charges and
 * clears the loading flag so the spinner gives way to the grid. Grid events flow back into the
 * class: a row selection or a command-button click stores the affected row in the shared
 * assignmentCharge field, which DeleteAssignmentCharge then sends to the API before removing the
 * row locally. Toolbar clicks trigger the grid's own export methods. Every data call follows the
 * same pattern: an error response is shown to the user, while an exception is logged through
 * CreateLogError and then shown.
 */
using System;
using System.Collections.Generic;
using BillingBotWasm.Client.Repositories;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Shared.Services;
using System.Threading.Tasks;
using System.Linq;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using BillingBotWasm.Shared.DTOs.Paddle;
using Syncfusion.Blazor.Notifications;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Rendering;

namespace BillingBotWasm.Client.Pages.AssignmentCharges
{
    /// <summary>
    /// The roles string is comma-separated, so a user in either the Employee or the Tenant role can
    /// open the page.
    /// </summary>
    [Authorize(Roles = "Employee, Tenant")]
    [Route("/assignmentcharges")]
    public class AssignmentChargesView : ComponentBase
    {
        /// <summary>
        /// Supplied by an ancestor component and passed to every data call; its TenantId is also
        /// parsed as a Guid when an error is logged.
        /// </summary>
        [CascadingParameter] protected UserData UserData { get; set; }

        /// <summary>
        /// Shows error text to the user, including the prefix text used for logged exceptions.
        /// </summary>
        [Inject] private IShowMessages? showMessage { get; set; }
        [Inject] private NavigationManager? navigationManager { get; set; }
        /// <summary>
        /// Wraps the API calls; each call returns a response with IsError, Message and Entry.
        /// </summary>
        [Inject] private DataProcessingBillingBot? dataProcessingBillingBot { get; set; }

        private string[] MenuItems = new string[] { "ColumnChooser", "Filter" };
        /// <summary>
        /// Stays null until LoadAssignmentCharges succeeds, so after a failed load the grid is
        /// rendered with a null data source.
        /// </summary>
        private List<AssignmentCharge> GridData { get; set; }
        /// <summary>
        /// Holds the row being acted on; RowSelectHandler and OnCommandClicked write it, and
        /// DeleteAssignmentCharge reads it.
        /// </summary>
        private AssignmentCharge assignmentCharge { get; set; }

        /// <summary>
        /// Stays null when the subscription call fails or throws, which OnInitializedAsync treats
        /// the same as having no subscription.
        /// </summary>
        private PaddleSubscriptionDTO? tenantsPaddle { get; set; }
        /// <summary>
        /// Starts as true so the first render shows the spinner instead of a grid with no data.
        /// </summary>
        private bool loading { get; set; } = true;


        private bool loadCompanies { get; set; }
        public bool AsignCompanyPax8Visible { get; set; }
        public bool EditCompanyVisible { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // The subscription is loaded first because its result decides whether to redirect.
            await LoadTenantPaddle();
            if (tenantsPaddle == null || tenantsPaddle.PaddleId == null)
            {
                // NavigateTo does not end this method, so the charges below are still loaded even
                // when a redirect is under way.
                navigationManager.NavigateTo("/Subscription", forceLoad: false);
            }

            await LoadAssignmentCharges();
            // Once this method completes, Blazor renders again and the else branch of
            // BuildRenderTree shows the grid.
            loading = false;
        }

        //================================================================================
        #region Page layout
        //================================================================================
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals so the renderer can diff frames between renders;
            // the spinner and the container branches use distinct numbers.
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "BillingBot :: Assignment Charges")));
            builder.CloseComponent();

            if (loading)
            {
                builder.AddMarkupContent(3, "<div class=\"spinner-border text-primary\" style=\"width: 3rem; height: 3rem;\" role=\"status\"></div>");
            }
            else
            {
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "container-fluid");
                builder.AddAttribute(6, "style", "width: 70%;");
                builder.AddMarkupContent(7, "<div class=\"row mb-2\"><div class=\"col-8\"><h4>Assignment charge Management</h4></div></div>");
                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "row mx-4");
                // RenderGrid is passed as a RenderFragment, so it writes into its own builder
                // scope and may restart its sequence numbers at 0.
                builder.AddContent(10, (RenderFragment)RenderGrid);
                builder.CloseElement();
                builder.CloseElement();
            }

            // The toast sits outside the loading branch, so it is present in both states and its
            // reference is captured on the first render.
            builder.OpenComponent<SfToast>(11);
            builder.AddAttribute(12, "ID", "toast_type");
            builder.AddAttribute(13, "Timeout", 5000);
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(toast =>
            {
                toast.OpenComponent<Syncfusion.Blazor.Notifications.ToastPosition>(15);
                // ToastPosition supplies the horizontal position, which is "Right".
                toast.AddAttribute(16, "X", ToastPosition);
                toast.CloseComponent();
            }));
            // ToastObj is assigned only after this render, so ShowMessage cannot be used before
            // the first render has completed.
            builder.AddComponentReferenceCapture(17, reference => ToastObj = (SfToast)reference);
            builder.CloseComponent();

            builder.AddMarkupContent(18, "<link rel=\"stylesheet\" href=\"css/DesignGrid.css\">");
        }

        private void RenderGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfGrid<AssignmentCharge>>(0);
            builder.AddAttribute(1, "ID", "Grid");
            // The grid is bound to the list built in LoadAssignmentCharges, already sorted by
            // TypeAssignment.
            builder.AddAttribute(2, "DataSource", GridData);
            builder.AddAttribute(3, "Height", "500");
            builder.AddAttribute(4, "Width", "100%");
            builder.AddAttribute(5, "RowHeight", 25d);
            builder.AddAttribute(6, "AllowSorting", true);
            builder.AddAttribute(7, "AllowFiltering", true);
            builder.AddAttribute(8, "AllowResizing", true);
            builder.AddAttribute(9, "AllowReordering", true);
            builder.AddAttribute(10, "ShowColumnMenu", true);
            builder.AddAttribute(11, "ColumnMenuItems", MenuItems);
            // ToolbarClick compares the clicked item's Text with "PDF Export", "Excel Export" and
            // "CSV Export"; Search has no branch there.
            builder.AddAttribute(12, "Toolbar", new List<string>() { "ExcelExport", "PdfExport", "CsvExport", "Search" });
            builder.AddAttribute(13, "AllowExcelExport", true);
            builder.AddAttribute(14, "AllowPdfExport", true);
            builder.AddAttribute(15, "ChildContent", (RenderFragment)RenderGridContent);
            // Grid is used by ToolbarClick for exports and by DeleteAssignmentCharge to remove the
            // row after the API call.
            builder.AddComponentReferenceCapture(16, reference => Grid = (SfGrid<AssignmentCharge>)reference);
            builder.CloseComponent();
        }

        private void RenderGridContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridEvents<AssignmentCharge>>(0);
            // Passing this as the receiver ties each callback to this component, so Blazor
            // re-renders it after the handler returns.
            builder.AddAttribute(1, "CommandClicked", EventCallback.Factory.Create<CommandClickEventArgs<AssignmentCharge>>(this, OnCommandClicked));
            builder.AddAttribute(2, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<AssignmentCharge>>(this, RowSelectHandler));
            builder.AddAttribute(3, "OnToolbarClick", EventCallback.Factory.Create<ClickEventArgs>(this, ToolbarClick));
            builder.CloseComponent();

            builder.OpenComponent<GridFilterSettings>(4);
            // A filter bar row appears under the headers for every column that does not set
            // AllowFiltering to false.
            builder.AddAttribute(5, "Type", FilterType.FilterBar);
            builder.CloseComponent();

            builder.OpenComponent<GridEditSettings>(6);
            builder.AddAttribute(7, "AllowAdding", true);
            builder.AddAttribute(8, "AllowEditing", true);
            builder.AddAttribute(9, "AllowDeleting", true);
            builder.AddAttribute(10, "Mode", EditMode.Dialog);
            builder.CloseComponent();

            builder.OpenComponent<GridColumns>(11);
            builder.AddAttribute(12, "ChildContent", (RenderFragment)RenderGridColumns);
            builder.CloseComponent();
        }

        private void RenderGridColumns(RenderTreeBuilder builder)
        {
            // The Id column is the primary key the grid uses to locate a row; DeleteRecordAsync is
            // given this key, and the width of "0" keeps the column in place with no visible
            // width.
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", "Id");
            builder.AddAttribute(2, "HeaderText", "Id");
            builder.AddAttribute(3, "IsPrimaryKey", true);
            builder.AddAttribute(4, "Width", "0");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(5);
            builder.AddAttribute(6, "Field", "TypeAssignment");
            builder.AddAttribute(7, "HeaderText", "Type");
            builder.AddAttribute(8, "Width", "20");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(9);
            builder.AddAttribute(10, "Field", "Integration");
            builder.AddAttribute(11, "HeaderText", "Integration");
            builder.AddAttribute(12, "Width", "20");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(13);
            builder.AddAttribute(14, "Field", "CompanyName");
            builder.AddAttribute(15, "HeaderText", "Company");
            builder.AddAttribute(16, "Width", "40");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(17);
            builder.AddAttribute(18, "Field", "SourceCompanyName");
            builder.AddAttribute(19, "HeaderText", "Source Company");
            builder.AddAttribute(20, "Width", "40");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(21);
            builder.AddAttribute(22, "Field", "SourceProductName");
            builder.AddAttribute(23, "HeaderText", "Source Product");
            builder.AddAttribute(24, "Width", "40");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(25);
            builder.AddAttribute(26, "Field", "HaloCompanyNameDestination");
            builder.AddAttribute(27, "HeaderText", "Halo Destination");
            builder.AddAttribute(28, "Width", "40");
            // Filtering is turned off here, so this column gets no filter-bar input.
            builder.AddAttribute(29, "HeaderTextAlign", center);
            builder.AddAttribute(30, "AllowFiltering", false);
            builder.CloseComponent();

            // The Actions column has no Field; it only hosts command buttons.
            builder.OpenComponent<GridColumn>(31);
            builder.AddAttribute(32, "HeaderText", "Actions");
            builder.AddAttribute(33, "TextAlign", center);
            builder.AddAttribute(34, "Width", "15");
            builder.AddAttribute(35, "AllowFiltering", false);
            builder.AddAttribute(36, "ChildContent", (RenderFragment)(actions =>
            {
                actions.OpenComponent<GridCommandColumns>(37);
                actions.AddAttribute(38, "ChildContent", (RenderFragment)(commands =>
                {
                    commands.OpenComponent<GridCommandColumn>(39);
                    commands.AddAttribute(40, "ButtonOption", new CommandButtonOptions() { IconCss = "e-icons e-delete", CssClass = "e-flat" });
                    // OnCommandClicked matches on this exact Title, so renaming it here requires
                    // the same change there.
                    commands.AddAttribute(41, "Title", "Delete Assignment");
                    commands.CloseComponent();
                }));
                actions.CloseComponent();
            }));
            builder.CloseComponent();
        }
        #endregion

        //================================================================================
        #region Methods Get/Delete Data
        //================================================================================
        private async Task LoadAssignmentCharges()
        {
            try
            {
                // The response is checked for IsError before Entry is read.
                var responseHttp = await dataProcessingBillingBot.GetListAssignmentCharges(UserData);
                if (responseHttp.IsError)
                {
                    // Returning here leaves GridData unchanged, which on the first load means
                    // null.
                    await showMessage.ShowMessageError(responseHttp.Message); return;
                }

                // OrderBy is a stable sort, so entries with equal types keep the server's order;
                // types B, A, B come out as A, B, B with the two Bs in their original order.
                GridData = responseHttp.Entry.OrderBy(c => c.TypeAssignment).ToList();
            }
            catch (Exception ex)
            {
                // Guid.Parse requires TenantId to be Guid text; otherwise it throws from inside
                // this catch block. The message and stack trace are stored together in
                // MessageError.
                var newLogError = new LogError() { Id = Guid.NewGuid(), TenantId = Guid.Parse(UserData.TenantId), MessageError = $"Error. {ex.Message} - {ex.StackTrace}", DateTimeError = DateTime.Now, SourceError = "AssignmentChargesView.LoadAssignmentCharges", TypeError = "Log_client" };
                await dataProcessingBillingBot.CreateLogError(newLogError);

                // The user sees the prefix from MessageLogError followed by the exception message.
                await showMessage.ShowMessageError($"{await showMessage.MessageLogError()} {ex.Message}");
            }
        }

        private async Task LoadTenantPaddle()
        {
            try
            {
                var responseHttp = await dataProcessingBillingBot.GetTenantPaddle(UserData);
                if (responseHttp.IsError)
                {
                    // Returning here leaves tenantsPaddle null, which makes OnInitializedAsync
                    // redirect to /Subscription.
                    await showMessage.ShowMessageError(responseHttp.Message); return;
                }

                tenantsPaddle = responseHttp.Entry;
            }
            catch (Exception ex)
            {
                var newLogError = new LogError() { Id = Guid.NewGuid(), TenantId = Guid.Parse(UserData.TenantId), MessageError = $"Error. {ex.Message} - {ex.StackTrace}", DateTimeError = DateTime.Now, SourceError = "AssignmentChargesView.LoadTenantPaddle", TypeError = "Log_client" };
                await dataProcessingBillingBot.CreateLogError(newLogError);

                await showMessage.ShowMessageError($"{await showMessage.MessageLogError()} {ex.Message}");
            }
        }
        #endregion

        //================================================================================
        //Action button Delete AssignmentCharge.
        //================================================================================
        #region Actions buttons
        public async void OnCommandClicked(CommandClickEventArgs<AssignmentCharge> args)
        {
            // The Title of the clicked command column identifies which button was pressed.
            var commandText = args.CommandColumn.Title;
            // The field is overwritten with the clicked row itself, replacing any value set
            // earlier by RowSelectHandler.
            assignmentCharge = args.RowData;

            if (commandText == "Delete Assignment")
            {
                await DeleteAssignmentCharge();
            }
        }

        //================================================================================
        /// <summary>
        /// Method to export the information of the grid to Pdf, Excel or Csv.
        /// </summary>
        public async void ToolbarClick(ClickEventArgs args)
        {
            // Matching is done on the visible item text, so a button whose text differs from these
            // labels does nothing.
            if (args.Item.Text == "PDF Export")
            {
                await Grid.ExportToPdfAsync();
            }
            else if (args.Item.Text == "Excel Export")
            {
                await Grid.ExportToExcelAsync();
            }
            else if (args.Item.Text == "CSV Export")
            {
                await Grid.ExportToCsvAsync();
            }
        }
        #endregion

        //================================================================================
        //It is used to delete the selected AssignmentCharge by consuming the API Delete AssignmentCharge.
        //================================================================================
        #region Delete
        private async Task DeleteAssignmentCharge()
        {
            try
            {
                // Sends the row stored by OnCommandClicked.
                var responseHttp = await dataProcessingBillingBot.DeleteAssignmentCharge(assignmentCharge);
                if (responseHttp.IsError)
                {
                    // On an API error the grid is left untouched, so the row stays visible.
                    await showMessage.ShowMessageError(responseHttp.Message); return;
                }

                // The row is removed locally using the Id key as a string, matching the primary
                // key column, instead of reloading the whole list.
                await Grid.DeleteRecordAsync(assignmentCharge.Id.ToString(), assignmentCharge);
                // Selection is cleared so no removed row stays selected, and Refresh redraws the
                // grid from its updated data.
                await Grid.ClearSelectionAsync();
                await Grid.Refresh();
            }
            catch (Exception ex)
            {
                var newLogError = new LogError() { Id = Guid.NewGuid(), TenantId = Guid.Parse(UserData.TenantId), MessageError = $"Error. {ex.Message} - {ex.StackTrace}", DateTimeError = DateTime.Now, SourceError = "AssignmentChargesView.DeleteAssignmentCharge", TypeError = "Log_client" };
                await dataProcessingBillingBot.CreateLogError(newLogError);

                await showMessage.ShowMessageError($"{await showMessage.MessageLogError()} {ex.Message}");
            }
        }

        //===========================================================================
        //Method to click on a record and disable the caching of the data update view.
        //===========================================================================
        public void RowSelectHandler(RowSelectEventArgs<AssignmentCharge> args)
        {
            // PreventRender stops this selection from causing an extra render.
            args.PreventRender = true;
            // Stores the result of Clone rather than the grid's row object.
            this.assignmentCharge = (AssignmentCharge)args.Data.Clone();
        }
        #endregion

        //=================================================================
        // part to show toast of information
        //=================================================================
        #region Toast && Content Design
        public ToastModel toastModel = new ToastModel();
        /// <summary>
        /// Passed as the X setting of the toast position in BuildRenderTree.
        /// </summary>
        private string ToastPosition = "Right";

        /// <summary>
        /// Used as both TextAlign and HeaderTextAlign for columns in RenderGridColumns.
        /// </summary>
        TextAlign center = TextAlign.Center;
        TextAlign right = TextAlign.Right;

        /// <summary>
        /// Depends on ToastObj, which is set by the reference capture in BuildRenderTree.
        /// </summary>
        private async Task ShowMessage(ToastModel _toastModel)
        {
            await ToastObj.ShowAsync(_toastModel);
        }

        //================================================================
        // compoenent for grid 
        //================================================================
        SfGrid<AssignmentCharge>? Grid;
        private ToolBar? Toolbaritems;
        /// <summary>
        /// Null until the first render captures the SfToast instance.
        /// </summary>
        SfToast? ToastObj;
        TextAlign left = TextAlign.Left;
        #endregion
    }
}
