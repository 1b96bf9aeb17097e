/*
 * A Blazor component that shows a modal dialog for importing a CSV file and previewing it in a
 * grid. When a file is picked, OnChange reads it into a UTF-8 string and clears the parent-owned
 * lists. It then reads the header with the configured delimiter and turns each data row into an
 * ExpandoObject keyed NameField1..NameFieldN. It fills GridField, FieldsCsv and FieldName in
 * place, so the parent sees the results. The private dynamicObject field carries the row being
 * built between loadFileCsvIntoDictionary and LoadValueField. Send Data copies the headers into
 * FieldTitles and reports true through CloseLoadFileCsv, while closing the dialog reports false.
 */
namespace BillingBotWasm.Client.Pages.ImportsCSV
{
    using BillingBotWasm.Client.Helpers;
    using BillingBotWasm.Shared.Models;
    using CsvHelper.Configuration;
    using CsvHelper;
    using System.Data;
    using s = System;
    using System.Drawing;
    using Syncfusion.Blazor.Grids;
    using Syncfusion.Blazor.Buttons;
    using Syncfusion.Blazor.Notifications;
    using System.Dynamic;
    using Syncfusion.Blazor.Popups;
    using BillingBotWasm.Shared.Entities;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;

    public class LoadCSV : ComponentBase
    {
        #region Properties
        /// <summary>
        /// Row currently being built, as a key/value bag. LoadValueField writes into it, so it must
        /// be replaced with a fresh object before each row or the repeated keys would collide.
        /// </summary>
        private dynamic dynamicObject = new ExpandoObject();
        /// <summary>
        /// Set by ReadHeaderCsv on each upload; its count decides how many NameField names and grid
        /// columns exist, and OnSendData turns each entry into a FieldTitle.
        /// </summary>
        public List<string> FieldHeaders { get; set; } = new List<string>();
        [Parameter]
        public Func<bool, Task<bool>> CloseLoadFileCsv { get; set; }
        [Parameter]
        public bool LoadFileCsvVisible { get; set; }
        [Parameter]
        public List<FieldTitle> FieldTitles { get; set; }
        [Parameter]
        public List<string> FieldName { get; set; }
        [Parameter]
        public List<ExpandoObject> GridField { get; set; }
        [Parameter]
        public IntegrationCSV integrationCSV { get; set; }
        [Parameter]
        public List<FieldCsv> FieldsCsv { get; set; }
        private bool SetAutoUpload { get; set; }
        /// <summary>
        /// Gates rendering of the preview grid; it is set to true after the first parsed file and
        /// never reset here.
        /// </summary>
        private bool UploadedFile { get; set; }
        private string[] MenuItems = new string[] { "ColumnChooser", "Filter" }; // Shows Hide Column list & Search option in Toolbar menu 


        /// <summary>
        /// Handles the uploader's ValueChange. For each file it runs four steps in order: clear the
        /// lists, read the header, read the rows, then build the column names. LoadNameFields needs
        /// FieldHeaders from the header step, and the grid needs all three lists filled before
        /// UploadedFile lets it render.
        /// </summary>
        private async Task OnChange(Syncfusion.Blazor.Inputs.UploadChangeEventArgs args)
        {
            try
            {
                // AllowMultiple is false in the uploader, but every file in the event is still
                // processed; each one clears the lists, so the last file's data wins.
                foreach (Syncfusion.Blazor.Inputs.UploadFiles file in args.Files)
                {
                    if (file != null)
                    {
                        MemoryStream data = new MemoryStream();
                        // The read stream is capped at 512000 bytes. A larger file throws here,
                        // before any list is cleared, so the previous upload's data stays visible.
                        await file.File.OpenReadStream(512000L).CopyToAsync(data);
                        integrationCSV.FileNameIntegration = file.File.Name;
                        // The whole file is decoded once as UTF-8, and the same string feeds both
                        // the header pass and the row pass.
                        var dataString = s.Text.Encoding.UTF8.GetString(data.ToArray());
                        data.Close();

                        // The lists are cleared rather than replaced because they belong to the
                        // parent; new instances would not be seen by it.
                        GridField.Clear();
                        FieldsCsv.Clear();
                        FieldName.Clear();

                        //Read Header
                        ReadHeaderCsv(dataString);

                        //Read Rows
                        loadFileCsvIntoDictionary(dataString);

                        //Cargando los names de fields para la tabla
                        LoadNameFields();

                        //Activar para mostrar tabla
                        UploadedFile = true;
                    }
                }

            }
            catch (s.Exception e)
            {
                // Failures are only written to the console. If parsing fails after the clears, the
                // lists stay empty or partly filled and UploadedFile keeps its prior value.
                s.Console.WriteLine(e.Message);
            }
        }


        /// <summary>
        /// Parses just the header line, using the integration's delimiter with surrounding spaces
        /// trimmed; for example a configured " ; " becomes ";".
        /// </summary>
        private void ReadHeaderCsv(string csvData)
        {
            var config = new CsvConfiguration(s.Globalization.CultureInfo.InvariantCulture)
            {
                Delimiter = integrationCSV.DelimiterField.Trim(),
            };

            using (var reader = new StringReader(csvData))
            using (var csv = new CsvReader(reader, config))
            {
                // CsvHelper needs a Read before ReadHeader can take the first record as the
                // header.
                csv.Read();
                csv.ReadHeader();
                string[] headerRecord = csv.Context.Reader.HeaderRecord;
                // Replaces the previous header list as a whole.
                FieldHeaders = headerRecord.ToList();
            }

        }

        /// <summary>
        /// Builds the grid rows like loadFileCsvIntoDictionary, but parses through the overload
        /// that takes no configuration. The delimiter therefore follows CsvHelper's defaults for
        /// the invariant culture, not integrationCSV.
        /// </summary>
        public void loadFileCsvIntoList(string csvData)
        {

            // Llama a ReadCsvADictionary para cargar el CSV a una lista de diccionarios
            var listaDeDictionarios = ReadCsvADictionary(csvData).ToList();

            // Recorre cada diccionario en la lista
            foreach (var dictionary in listaDeDictionarios)
            {

                //Creo un nuevo objeto dinamico por linea
                dynamicObject = new ExpandoObject();
                // Per-row 1-based column counter, reset so each row's keys start again at
                // NameField1.
                var index = 0;

                // Recorre cada registro en el diccionario y los guarda en dinamic object para cargarlo luego a gridfield
                foreach (var keyValuePair in dictionary)
                {
                    //Se extrae Key y Value de cada registro
                    var key = keyValuePair.Key;
                    var value = keyValuePair.Value;

                    //Se crean los objetos FieldsCSV para mandarlo al Create del Presenter despues
                    FieldCsv field = new FieldCsv()
                    {
                        NameField = key,
                        ValueField = value.ToString()
                    };
                    // Incremented before use, so the first cell becomes NameField1.
                    index = index + 1;

                    //Se carga el Value al Object
                    LoadValueField(index, value.ToString());

                    //Se carga a la lista de FieldsCSV
                    FieldsCsv.Add(field);
                }

                //Llenar grid con el dinamic object
                GridField.Add(dynamicObject);

            }

            // Ahora GridField contiene la lista de diccionarios
            var gridFieldList = GridField.Cast<ExpandoObject>().ToList();
        }

        /// <summary>
        /// Reads every data row after the header into a dictionary keyed by header text, with
        /// values typed as object. It uses the invariant-culture defaults rather than the
        /// integration's delimiter.
        /// </summary>
        private List<Dictionary<string, object>> ReadCsvADictionary(string csvData)
        {
            using (var reader = new StringReader(csvData))
            using (var csv = new CsvReader(reader, s.Globalization.CultureInfo.InvariantCulture))
            {
                var records = new List<Dictionary<string, object>>();
                csv.Read();
                csv.ReadHeader();

                // Lee el CSV y guarda los datos
                while (csv.Read())
                {
                    var record = new Dictionary<string, object>();

                    // Cells are read by position up to the header's length. If two headers share a
                    // name, the later cell overwrites the earlier one and the row dictionary has
                    // fewer entries.
                    for (int i = 0; i < csv.Context.Reader.HeaderRecord.Length; i++)
                    {
                        record[csv.Context.Reader.HeaderRecord[i]] = csv.GetField(i);
                    }

                    records.Add(record);
                }

                return records;
            }

        }

        /// <summary>
        /// The path OnChange uses. With the delimiter ";", a header "Id;Color" and a row "7;blue"
        /// become an ExpandoObject {NameField1:"7", NameField2:"blue"} added to GridField.
        /// FieldsCsv also gains the pairs (Id,7) and (Color,blue).
        /// </summary>
        public void loadFileCsvIntoDictionary(string csvData)
        {
            var config = new CsvConfiguration(s.Globalization.CultureInfo.InvariantCulture)
            {
                Delimiter = integrationCSV.DelimiterField.Trim(),
            };

            // Llama a ReadCsvADictionary para cargar el CSV a una lista de diccionarios
            var listaDeDictionarios = ReadCsvADictionary(csvData, config).ToList();

            // Recorre cada diccionario en la lista
            foreach (var dictionary in listaDeDictionarios)
            {

                //Creo un nuevo objeto dinamico por linea
                dynamicObject = new ExpandoObject();
                // Counts columns within one row, so the keys match the names LoadNameFields
                // creates.
                var index = 0;

                // Recorre cada registro en el diccionario y los guarda en dinamic object para cargarlo luego a gridfield
                foreach (var keyValuePair in dictionary)
                {
                    //Se extrae Key y Value de cada registro
                    var key = keyValuePair.Key;
                    var value = keyValuePair.Value;

                    //Se crean los objetos FieldsCSV para mandarlo al Create del Presenter despues
                    FieldCsv field = new FieldCsv()
                    {
                        NameField = key,
                        ValueField = value.ToString()
                    };
                    // The counter follows the order in which the row dictionary is enumerated;
                    // each step yields the next NameField key.
                    index = index + 1;

                    //Se carga el Value al Object
                    LoadValueField(index, value.ToString());

                    //Se carga a la lista de FieldsCSV
                    FieldsCsv.Add(field);
                }

                //Llenar grid con el dinamic object
                GridField.Add(dynamicObject);

            }

            // Ahora GridField contiene la lista de diccionarios
            var gridFieldList = GridField.Cast<ExpandoObject>().ToList();
        }

        /// <summary>
        /// Same row parsing as the private overload, but uses the caller's configuration, so the
        /// delimiter matches the one ReadHeaderCsv used. Values come back as strings.
        /// </summary>
        public List<Dictionary<string, string>> ReadCsvADictionary(string csvData, CsvConfiguration config)
        {
            using (var reader = new StringReader(csvData))
            using (var csv = new CsvReader(reader, config))
            {
                var records = new List<Dictionary<string, string>>();
                csv.Read();
                csv.ReadHeader();

                // Lee el CSV y guarda los datos
                while (csv.Read())
                {
                    var record = new Dictionary<string, string>();

                    // The header length bounds the loop, so a row's dictionary has at most one
                    // entry per distinct header.
                    for (int i = 0; i < csv.Context.Reader.HeaderRecord.Length; i++)
                    {
                        record[csv.Context.Reader.HeaderRecord[i]] = csv.GetField(i);
                    }

                    records.Add(record);
                }

                return records;
            }

        }

        /// <summary>
        /// Produces the field names the grid columns bind to, and they match the keys
        /// LoadValueField writes: three headers give NameField1, NameField2 and NameField3.
        /// </summary>
        private void LoadNameFields()
        {
            for (int i = 0; i < FieldHeaders.Count; i++)
            {
                // Appends to the parent's list; OnChange clears it before each upload, so only
                // the current file's names are present.
                FieldName.Add("NameField" + (i + 1).ToString());
            }
        }

        /// <summary>
        /// Adds one cell to the current dynamicObject through its dictionary view. Add throws if
        /// the key already exists, which is why each row starts with a fresh object and a counter
        /// that only increases.
        /// </summary>
        private void LoadValueField(int i, string value)
        {
            //Cargar Name y value en el dynamic object

            var dictionary = dynamicObject as IDictionary<string, object>;
            dictionary.Add("NameField" + i.ToString(), value);

        }

        /// <summary>
        /// Sets PostRawFile to false on the removal event, so the raw file is not posted when it is
        /// removed.
        /// </summary>
        private void OnFileRemove(Syncfusion.Blazor.Inputs.RemovingEventArgs args)
        {
            args.PostRawFile = false;
        }

        /// <summary>
        /// Clears the uploader's file list and stores the toggle state. ClearAllAsync is started
        /// without being awaited, so the flag is set before clearing completes; UploadObj exists
        /// only after the first render has captured it.
        /// </summary>
        private void OnAutoChange(Syncfusion.Blazor.Buttons.ChangeEventArgs<bool> args)
        {
            this.UploadObj.ClearAllAsync();
            this.SetAutoUpload = args.Checked;
        }
        private void OnClearHandler(Syncfusion.Blazor.Inputs.ClearingEventArgs args)
        {
        }


        #endregion

        /// <summary>
        /// Filled by the reference capture in BuildRenderTree; it is null until the dialog content
        /// has rendered.
        /// </summary>
        private Syncfusion.Blazor.Inputs.SfUploader UploadObj;

        #region Grid

        /// <summary>
        /// Filled by a reference capture only while the grid is rendered, that is, once
        /// UploadedFile is true.
        /// </summary>
        private SfGrid<ExpandoObject> Grid;
        private ToolBar Toolbaritems; // External ToolBar items => SF Grid ToolBar  


        public ToastModel toastModel = new ToastModel();

        private async Task OnFieldHeader()
        {
        }
         

        /// <summary>
        /// Reads the clicked command's column title into a local and does nothing more with it.
        /// </summary>
        private async void OnCommandClicked(CommandClickEventArgs<ExpandoObject> args)
        {
            // Apply Edit Action ( When Edit Icon clicked, called when column commands are clicked.Gets triggered when EditSettings-Mode set as Normal and Command Column Buttons are used)
            string commandname = args.CommandColumn.Title; //Get Command Name (Might be used a s Case)
        }

        private void RowSelectHandler(RowSelectEventArgs<ExpandoObject> args)
        {
        }

        /// <summary>
        /// Alignment values handed to the grid; center is used for every column header.
        /// </summary>
        private TextAlign left = TextAlign.Left;
        private TextAlign center = TextAlign.Center;
        private TextAlign right = TextAlign.Right;

        #endregion

        #region Toolbar

        /// <summary>
        /// Reads the clicked toolbar item's text into a local; no further action follows.
        /// </summary>
        private async void ToolbarClick(Syncfusion.Blazor.Navigations.ClickEventArgs args)
        {
            // Select MenuItem Name => ContextMenu
            var selecetedToolbarMenu = args.Item.Text;
        }

        #endregion


        /// <summary>
        /// Copies each header, in order, into the parent's FieldTitles and then tells the parent
        /// the import was confirmed. Before any upload FieldHeaders is empty, so nothing is added
        /// but the callback still runs with true.
        /// </summary>
        private async Task OnSendData()
        {


            foreach (string item in FieldHeaders)
            {
                FieldTitle fieldTitle = new FieldTitle()
                {
                    Title = item
                };
                FieldTitles.Add(fieldTitle);
            }

            await CloseLoadFileCsv(true);
            // Hidden only after the parent's callback has finished.
            LoadFileCsvVisible = false;

        }

        //Close Dialog
        private async Task DialogClose(object args)
        {
            // Hides the dialog first and then reports a cancel, the reverse of the order
            // OnSendData uses.
            LoadFileCsvVisible = false;
            await CloseLoadFileCsv(false);
        }

        #region Layout

        /// <summary>
        /// Builds the dialog by hand with fixed sequence numbers, one per source position, so the
        /// renderer can match elements between renders. The column loop reuses 80 to 84 on each
        /// pass, as a loop in markup would.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfDialog>(0);
            builder.AddAttribute(1, "Width", "60%");
            builder.AddAttribute(2, "Height", "700px;");
            builder.AddAttribute(3, "IsModal", true);
            builder.AddAttribute(4, "ShowCloseIcon", true);
            builder.AddAttribute(5, "CssClass", "Dialogclass");
            // Visible and VisibleChanged together give two-way binding, so closing via the icon
            // writes false back to LoadFileCsvVisible.
            builder.AddAttribute(6, "Visible", LoadFileCsvVisible);
            builder.AddAttribute(7, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool value) => LoadFileCsvVisible = value));
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(dialogBuilder =>
            {
                dialogBuilder.OpenComponent<DialogTemplates>(9);
                dialogBuilder.AddAttribute(10, "Header", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.AddMarkupContent(11, "<h6>Load File CSV</h6>");
                }));
                dialogBuilder.AddAttribute(12, "Content", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenElement(13, "div");
                    contentBuilder.AddAttribute(14, "class", "card");
                    contentBuilder.AddAttribute(15, "style", "background-color: #212121");

                    contentBuilder.OpenElement(16, "div");
                    contentBuilder.AddAttribute(17, "class", "row mb-2");

                    contentBuilder.OpenElement(18, "div");
                    contentBuilder.AddAttribute(19, "class", "col-2");
                    contentBuilder.OpenComponent<Syncfusion.Blazor.Inputs.SfUploader>(20);
                    // Only .csv files are accepted, and with AutoUpload on, picking a file raises
                    // ValueChange right away.
                    contentBuilder.AddAttribute(21, "AllowedExtensions", "csv, .csv");
                    contentBuilder.AddAttribute(22, "AllowMultiple", false);
                    contentBuilder.AddAttribute(23, "AutoUpload", true);
                    contentBuilder.AddAttribute(24, "ShowProgressBar", true);
                    contentBuilder.AddAttribute(25, "ChildContent", (RenderFragment)(uploaderBuilder =>
                    {
                        uploaderBuilder.OpenComponent<Syncfusion.Blazor.Inputs.UploaderEvents>(26);
                        // Routes ValueChange to OnChange, the start of the whole parse sequence.
                        uploaderBuilder.AddAttribute(27, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.Inputs.UploadChangeEventArgs>(this, OnChange));
                        uploaderBuilder.CloseComponent();
                    }));
                    // Captures the uploader so OnAutoChange can clear it.
                    contentBuilder.AddComponentReferenceCapture(28, value => UploadObj = (Syncfusion.Blazor.Inputs.SfUploader)value);
                    contentBuilder.CloseComponent();
                    contentBuilder.CloseElement();

                    contentBuilder.OpenElement(30, "div");
                    contentBuilder.AddAttribute(31, "class", "col-2 d-flex flex-row justify-content-left align-items-end");
                    contentBuilder.AddAttribute(32, "style", "margin-left: 25px;");
                    contentBuilder.OpenComponent<SfButton>(33);
                    contentBuilder.AddAttribute(34, "CssClass", "e-btn-pelrora-light-padded-hw");
                    contentBuilder.AddAttribute(35, "IconCss", "e-icons e-refresh");
                    contentBuilder.AddAttribute(36, "style", "float: left;");
                    // Wires the Send Data button to OnSendData.
                    contentBuilder.AddAttribute(37, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OnSendData));
                    contentBuilder.AddAttribute(38, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.AddContent(39, "Send Data");
                    }));
                    contentBuilder.CloseComponent();
                    contentBuilder.CloseElement();

                    contentBuilder.CloseElement();

                    // The grid only appears after a successful parse has set UploadedFile.
                    if (UploadedFile)
                    {
                        contentBuilder.OpenElement(40, "div");
                        contentBuilder.AddAttribute(41, "class", "row mb-2");
                        contentBuilder.OpenElement(42, "div");
                        contentBuilder.AddAttribute(43, "class", "col-12");

                        contentBuilder.OpenComponent<SfGrid<ExpandoObject>>(44);
                        contentBuilder.AddAttribute(45, "ID", "Grid");
                        // Binds to the parent's GridField list, so rows from the current upload
                        // appear here.
                        contentBuilder.AddAttribute(46, "DataSource", GridField);
                        contentBuilder.AddAttribute(47, "Height", "400");
                        contentBuilder.AddAttribute(48, "Width", "100%");
                        contentBuilder.AddAttribute(49, "RowHeight", 25d);
                        contentBuilder.AddAttribute(50, "AllowPaging", false);
                        contentBuilder.AddAttribute(51, "AllowSorting", true);
                        contentBuilder.AddAttribute(52, "AllowFiltering", true);
                        contentBuilder.AddAttribute(53, "AllowResizing", true);
                        contentBuilder.AddAttribute(54, "AllowReordering", true);
                        contentBuilder.AddAttribute(55, "AllowGrouping", false);
                        contentBuilder.AddAttribute(56, "ShowColumnMenu", true);
                        // Limits the column menu to the column chooser and filter entries.
                        contentBuilder.AddAttribute(57, "ColumnMenuItems", MenuItems);
                        contentBuilder.AddAttribute(58, "AllowExcelExport", false);
                        contentBuilder.AddAttribute(59, "AllowPdfExport", false);
                        contentBuilder.AddAttribute(60, "Toolbar", new List<string>() { "Search" });
                        contentBuilder.AddAttribute(61, "AllowSelection", true);
                        contentBuilder.AddAttribute(62, "EnableHover", true);
                        contentBuilder.AddAttribute(63, "ChildContent", (RenderFragment)(gridBuilder =>
                        {
                            gridBuilder.OpenComponent<GridEvents<ExpandoObject>>(64);
                            gridBuilder.AddAttribute(65, "CommandClicked", EventCallback.Factory.Create<CommandClickEventArgs<ExpandoObject>>(this, OnCommandClicked));
                            gridBuilder.AddAttribute(66, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<ExpandoObject>>(this, RowSelectHandler));
                            gridBuilder.AddAttribute(67, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClick));
                            gridBuilder.CloseComponent();

                            gridBuilder.OpenComponent<GridFilterSettings>(69);
                            // Filtering uses a filter bar row under the headers.
                            gridBuilder.AddAttribute(70, "Type", Syncfusion.Blazor.Grids.FilterType.FilterBar);
                            gridBuilder.CloseComponent();

                            gridBuilder.OpenComponent<GridEditSettings>(72);
                            gridBuilder.AddAttribute(73, "AllowAdding", true);
                            gridBuilder.AddAttribute(74, "AllowEditing", true);
                            gridBuilder.AddAttribute(75, "AllowDeleting", true);
                            gridBuilder.AddAttribute(76, "Mode", Syncfusion.Blazor.Grids.EditMode.Dialog);
                            gridBuilder.CloseComponent();

                            gridBuilder.OpenComponent<GridColumns>(78);
                            gridBuilder.AddAttribute(79, "ChildContent", (RenderFragment)(columnsBuilder =>
                            {
                                // Columns follow FieldHeaders order; FieldName[a] must exist for
                                // each header, which LoadNameFields ensures for each upload.
                                for (int a = 0; a < FieldHeaders.Count; a++)
                                {
                                    // One column per header: Field binds to the ExpandoObject key,
                                    // and HeaderText shows the original CSV header.
                                    columnsBuilder.OpenComponent<GridColumn>(80);
                                    columnsBuilder.AddAttribute(81, "Field", FieldName[a]);
                                    columnsBuilder.AddAttribute(82, "HeaderText", FieldHeaders[a]);
                                    columnsBuilder.AddAttribute(83, "Width", "60");
                                    columnsBuilder.AddAttribute(84, "HeaderTextAlign", center);
                                    columnsBuilder.CloseComponent();
                                }
                            }));
                            gridBuilder.CloseComponent();
                        }));
                        // Captures the grid instance into the Grid field.
                        contentBuilder.AddComponentReferenceCapture(85, value => Grid = (SfGrid<ExpandoObject>)value);
                        contentBuilder.CloseComponent();

                        contentBuilder.CloseElement();
                        contentBuilder.CloseElement();
                    }

                    contentBuilder.CloseElement();
                }));
                dialogBuilder.CloseComponent();

                dialogBuilder.OpenComponent<DialogEvents>(87);
                // Any close of the dialog, including the close icon, runs DialogClose, which
                // reports false to the parent.
                dialogBuilder.AddAttribute(88, "Closed", EventCallback.Factory.Create<CloseEventArgs>(this, (CloseEventArgs args) => DialogClose(args)));
                dialogBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        #endregion
    }
}
