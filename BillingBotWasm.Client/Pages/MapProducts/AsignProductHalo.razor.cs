/*
 * Shows a modal dialog in which the user picks a Halo item from a filterable grid and links it to
 * the product mapping passed in by the parent. The dialog, the toast and the grid are built by
 * hand in C# render-tree code rather than markup. Clicking a row's Assign button copies that
 * item's fields into the shared MapProduct object. It then creates or updates the mapping through
 * the injected data service and hands the service's result back through the parent's close
 * callback. Closing the dialog any other way also runs that callback, with an empty mapping.
 */
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Entities.Halo.GetItems;
using BillingBotWasm.Shared.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Notifications;
using System.Linq.Expressions;
using SfDialog = Syncfusion.Blazor.Popups.SfDialog;
using DialogTemplates = Syncfusion.Blazor.Popups.DialogTemplates;
using DialogEvents = Syncfusion.Blazor.Popups.DialogEvents;
using DialogCloseEventArgs = Syncfusion.Blazor.Popups.CloseEventArgs;
using SfTextBox = Syncfusion.Blazor.Inputs.SfTextBox;

namespace BillingBotWasm.Client.Pages.MapProducts
{
    /// <summary>
    /// Blazor component whose visibility, data and mapping record are all driven by the parent
    /// through parameters.
    /// </summary>
    public class AsignProductHalo : ComponentBase
    {
        /// <summary>
        /// Read only in the error path, where its TenantId is parsed into a Guid for the error log
        /// entry.
        /// </summary>
        [CascadingParameter] protected UserData? userData { get; set; }
        [Inject] IShowMessages showMessage { get; set; } = default!;
        [Inject] DataProcessingBillingBot dataProcessingBillingBot { get; set; } = default!;

        /// <summary>
        /// Bound as the grid's DataSource, so the grid shows exactly this list.
        /// </summary>
        [Parameter] public List<HaloItem> GridData { get; set; } = default!;
        /// <summary>
        /// Shared with the parent and changed in place: the four read-only boxes show its fields,
        /// and UpdateMapProduct overwrites its Halo fields and may assign its Id.
        /// </summary>
        [Parameter] public ProductsIntegration MapProduct { get; set; } = default!;
        /// <summary>
        /// Called with the saved mapping after an Assign, or with a new empty mapping when the
        /// dialog closes; the returned bool is not read here.
        /// </summary>
        [Parameter] public Func<ProductsIntegration, Task<bool>> CloseAsignProductHalo { get; set; } = default!;

        [Parameter] public bool AsignProductHaloVisible {  get; set; } = false;

        /// <summary>
        /// Filled by the reference capture in BuildDialogContent after the grid first renders.
        /// </summary>
        private SfGrid<HaloItem> Grid { get; set; } = default!;
        private TextAlign left = TextAlign.Left;
        private TextAlign center = TextAlign.Center;
        private TextAlign right = TextAlign.Right;

        /// <summary>
        /// Captured at render time; it stays default until the toast component has rendered once.
        /// </summary>
        private SfToast ToastObj { get; set; } = default!;
        public ToastModel toastModel = new ToastModel();
        /// <summary>
        /// Passed as the toast's X position.
        /// </summary>
        private string ToastPosition = "Right";

        /// <summary>
        /// Sequence numbers in each builder are fixed literals so Blazor's diff can match frames
        /// between renders; nested fragments such as ChildContent start their own numbering at 0.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfDialog>(0);
            builder.AddAttribute(1, "Width", "1200px");
            builder.AddAttribute(2, "IsModal", true);
            builder.AddAttribute(3, "ShowCloseIcon", true);
            builder.AddAttribute(4, "Visible", AsignProductHaloVisible);
            // Keeps the field in step when the dialog hides itself, for example through its close
            // icon, so the next render does not reopen it.
            builder.AddAttribute(5, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => AsignProductHaloVisible = value));
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(0);
                dialog.AddAttribute(1, "Header", (RenderFragment)(header => header.AddMarkupContent(0, "<h6>Map Halo Product</h6>")));
                // The method group is cast to RenderFragment, so the body is rebuilt from the
                // current MapProduct and GridData on each render.
                dialog.AddAttribute(2, "Content", (RenderFragment)BuildDialogContent);
                dialog.CloseComponent();

                dialog.OpenComponent<DialogEvents>(3);
                // Fires after the dialog has closed, whatever closed it, and routes to
                // DialogClose.
                dialog.AddAttribute(4, "Closed", EventCallback.Factory.Create<DialogCloseEventArgs>(this, DialogClose));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<SfToast>(7);
            builder.AddAttribute(8, "ID", "toast_type");
            // 15000 milliseconds, so a shown toast disappears after 15 seconds.
            builder.AddAttribute(9, "Timeout", 15000);
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(toast =>
            {
                toast.OpenComponent<Syncfusion.Blazor.Notifications.ToastPosition>(0);
                toast.AddAttribute(1, "X", ToastPosition);
                toast.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(11, reference => ToastObj = (SfToast)reference);
            builder.CloseComponent();
        }

        /// <summary>
        /// Lays out a dark card with two rows of read-only source and Halo fields above the
        /// selection grid.
        /// </summary>
        private void BuildDialogContent(RenderTreeBuilder content)
        {
            content.OpenElement(0, "div");
            content.AddAttribute(1, "class", "card");
            content.AddAttribute(2, "style", "background-color: #212121");

            content.OpenElement(3, "div");
            content.AddAttribute(4, "class", "card-header");

            content.OpenElement(5, "div");
            content.AddAttribute(6, "class", "row");
            content.AddAttribute(7, "style", "margin-bottom: 3px");
            // The setter and getter lambdas give each text box the Value, ValueChanged and
            // ValueExpression trio that a bound input uses; the boxes are read-only, so the values
            // only change when MapProduct is updated.
            BuildReadOnlyField(content, 8, "col-8", "Name Source", MapProduct.SourceProductName,
                value => MapProduct.SourceProductName = value, () => MapProduct.SourceProductName);
            BuildReadOnlyField(content, 9, "col-4", "SKU Source", MapProduct.SourceSku,
                value => MapProduct.SourceSku = value, () => MapProduct.SourceSku);
            content.CloseElement();

            content.OpenElement(10, "div");
            content.AddAttribute(11, "class", "row");
            content.AddAttribute(12, "style", "margin-bottom: 3px");
            BuildReadOnlyField(content, 13, "col-8", "Name Halo", MapProduct.NameHalo,
                value => MapProduct.NameHalo = value, () => MapProduct.NameHalo);
            BuildReadOnlyField(content, 14, "col-4", "SKU Halo", MapProduct.SkuHalo,
                value => MapProduct.SkuHalo = value, () => MapProduct.SkuHalo);
            content.CloseElement();

            content.CloseElement();

            content.OpenElement(15, "div");
            content.AddAttribute(16, "class", "row mb-2");
            content.OpenElement(17, "div");
            content.AddAttribute(18, "class", "col align-self-center d-flex");

            content.OpenComponent<SfGrid<HaloItem>>(19);
            content.AddAttribute(20, "ID", "Grid");
            content.AddAttribute(21, "DataSource", GridData);
            content.AddAttribute(22, "Height", "500");
            content.AddAttribute(23, "Width", "100%");
            // The d suffix passes a double; attribute values are boxed as objects and are not
            // converted to the parameter's type.
            content.AddAttribute(24, "RowHeight", 25d);
            content.AddAttribute(25, "AllowPaging", false);
            content.AddAttribute(26, "AllowFiltering", true);
            content.AddAttribute(27, "AllowSorting", true);
            content.AddAttribute(28, "AllowGrouping", false);
            content.AddAttribute(29, "AllowResizing", true);
            content.AddAttribute(30, "AllowReordering", false);
            content.AddAttribute(31, "AllowSelection", true);
            content.AddAttribute(32, "AllowExcelExport", false);
            content.AddAttribute(33, "AllowPdfExport", false);
            content.AddAttribute(34, "EnableHover", true);
            content.AddAttribute(35, "ChildContent", (RenderFragment)BuildGridContent);
            // Captures the live grid instance into Grid each time the component reference is
            // established.
            content.AddComponentReferenceCapture(36, reference => Grid = (SfGrid<HaloItem>)reference);
            content.CloseComponent();

            content.CloseElement();
            content.CloseElement();

            content.CloseElement();
        }

        /// <summary>
        /// Emits one labelled, read-only text box wrapped in a Bootstrap column div of the given
        /// class.
        /// </summary>
        private void BuildReadOnlyField(RenderTreeBuilder builder, int sequence, string columnClass, string label,
            string value, Action<string> valueChanged, Expression<Func<string>> valueExpression)
        {
            // The region gives the inner frames their own sequence space, so the calls at outer
            // positions 8, 9, 13 and 14 can all reuse 0 to 9 without clashing.
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", columnClass);
            builder.OpenElement(2, "label");
            builder.AddAttribute(3, "class", "form-text");
            builder.AddContent(4, label);
            builder.CloseElement();
            builder.OpenComponent<SfTextBox>(5);
            builder.AddAttribute(6, "Readonly", true);
            builder.AddAttribute(7, "Value", value);
            builder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<string>(this, valueChanged));
            builder.AddAttribute(9, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        private void BuildGridContent(RenderTreeBuilder grid)
        {
            grid.OpenComponent<GridEvents<HaloItem>>(0);
            // Only CommandClicked does any work; the row selection handler has an empty body.
            grid.AddAttribute(1, "CommandClicked", EventCallback.Factory.Create<CommandClickEventArgs<HaloItem>>(this, OnCommandClicked));
            grid.AddAttribute(2, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<HaloItem>>(this, RowSelectHandler));
            grid.CloseComponent();

            grid.OpenComponent<GridFilterSettings>(3);
            // Filters as the user types, waiting 100 milliseconds after the last keystroke before
            // applying.
            grid.AddAttribute(4, "Mode", FilterBarMode.Immediate);
            grid.AddAttribute(5, "ImmediateModeDelay", 100);
            grid.CloseComponent();

            grid.OpenComponent<GridEditSettings>(6);
            grid.AddAttribute(7, "AllowAdding", true);
            grid.AddAttribute(8, "AllowDeleting", true);
            grid.AddAttribute(9, "Mode", EditMode.Dialog);
            grid.CloseComponent();

            grid.OpenComponent<GridColumns>(10);
            grid.AddAttribute(11, "ChildContent", (RenderFragment)(columns =>
            {
                columns.OpenComponent<GridColumn>(0);
                // Marked as primary key so the grid can tell rows apart; a width of "0" keeps it
                // out of sight.
                columns.AddAttribute(1, "Field", "id");
                columns.AddAttribute(2, "HeaderText", "Id");
                columns.AddAttribute(3, "IsPrimaryKey", true);
                columns.AddAttribute(4, "Width", "0");
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(5);
                columns.AddAttribute(6, "Field", "name");
                columns.AddAttribute(7, "HeaderText", "Name Halo");
                columns.AddAttribute(8, "Width", "80");
                columns.AddAttribute(9, "HeaderTextAlign", center);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(10);
                columns.AddAttribute(11, "Field", "description");
                columns.AddAttribute(12, "HeaderText", "Description");
                columns.AddAttribute(13, "Width", "120");
                columns.AddAttribute(14, "HeaderTextAlign", center);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(15);
                // The grid shows qbosku as SKU, while an Assign stores the item's accountsid in
                // SkuHalo.
                columns.AddAttribute(16, "Field", "qbosku");
                columns.AddAttribute(17, "HeaderText", "SKU");
                columns.AddAttribute(18, "Width", "30");
                columns.AddAttribute(19, "HeaderTextAlign", center);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(20);
                columns.AddAttribute(21, "HeaderText", "Actions");
                columns.AddAttribute(22, "TextAlign", TextAlign.Center);
                columns.AddAttribute(23, "Width", "20");
                columns.AddAttribute(24, "ChildContent", (RenderFragment)(commandColumns =>
                {
                    commandColumns.OpenComponent<GridCommandColumns>(0);
                    commandColumns.AddAttribute(1, "ChildContent", (RenderFragment)(command =>
                    {
                        command.OpenComponent<GridCommandColumn>(0);
                        command.AddAttribute(1, "ButtonOption", new CommandButtonOptions
                        {
                            IconCss = "e-icons e-export",
                            Content = "Assign",
                            CssClass = "e-flat"
                        });
                        // This Title is the string OnCommandClicked compares against, so renaming
                        // one without the other stops Assign from doing anything.
                        command.AddAttribute(2, "Title", "Assign");
                        command.CloseComponent();
                    }));
                    commandColumns.CloseComponent();
                }));
                columns.CloseComponent();
            }));
            grid.CloseComponent();
        }

        /// <summary>
        /// Reacts to command buttons in the grid; only the Assign button leads to a save.
        /// </summary>
        public async void OnCommandClicked(CommandClickEventArgs<HaloItem> args)
        {
            if (args.CommandColumn.Title == "Assign")
            {
                await UpdateMapProduct(args.RowData);
            }
            // Requests a re-render so the hidden dialog and the changed fields show.
            StateHasChanged();
        }

        /// <summary>
        /// Copies the chosen item into MapProduct, saves it, and passes the saved record to the
        /// parent.
        /// </summary>
        public async Task UpdateMapProduct(HaloItem item)
        {
            try
            {
                // Hides the dialog first, before any service call runs.
                AsignProductHaloVisible = false;

                MapProduct.IdHalo = item.id;
                MapProduct.NameHalo = item.name;
                // DescriptionHalo also receives the item's name, not its description.
                MapProduct.SkuHalo= item.accountsid;
                MapProduct.DescriptionHalo= item.name;

                // If the service reports an error, this blank instance is what the parent
                // receives, after the error message has been shown.
                ProductsIntegration mapProductResponse = new ProductsIntegration();

                // An empty Id marks a mapping that has never been saved, so it is created; any
                // other Id is updated.
                if (MapProduct.Id == Guid.Empty)
                {
                    // The new Id is assigned before the create call, so MapProduct keeps it even
                    // if the create fails.
                    MapProduct.Id = Guid.NewGuid();

                    BaseResponse<ProductsIntegration> response = await dataProcessingBillingBot.CreateMapProduct(MapProduct);

                    if (response.IsError)
                    {
                        await showMessage.ShowMessageError(response.Message);
                    }
                    else
                    {
                        mapProductResponse = response.Entry;
                    }
                }
                else
                {
                    BaseResponse<ProductsIntegration> response = await dataProcessingBillingBot.UpdateMapProduct(MapProduct);

                    if (response.IsError)
                    {
                        await showMessage.ShowMessageError(response.Message);
                    }
                    else
                    {
                        mapProductResponse = response.Entry;
                    }
                }

                // Set on both success and error, so the parent always gets Update equal to
                // "update" after an Assign.
                mapProductResponse.Update = "update";
                CloseAsignProductHalo.Invoke(mapProductResponse);
            }
            catch (Exception ex)
            {
                // Any exception is written to the server error log with the full stack trace and
                // then shown to the user.
                LogError log = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "AsignProductHalo.UpdateMapProduct",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot.CreateLogError(log);
                // The shown text is the service's standard log message followed by the exception
                // message.
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }
        }

        /// <summary>
        /// Hides the dialog and gives the parent a new, empty mapping whose Update is not set,
        /// unlike the result after an Assign.
        /// </summary>
        private void DialogClose(object args)
        {
            ProductsIntegration mapProductResponse = new ProductsIntegration();
            AsignProductHaloVisible = false;
            CloseAsignProductHalo.Invoke(mapProductResponse);
        }

        public async Task RowSelectHandler(RowSelectEventArgs<HaloItem> args)
        {

        }

        private async Task ShowMessage(ToastModel _toastModel)
        {
            await ToastObj.ShowAsync(_toastModel);
        }
    }
}
