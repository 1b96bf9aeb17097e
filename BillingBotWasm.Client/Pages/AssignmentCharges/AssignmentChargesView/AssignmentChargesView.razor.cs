/*
 * Drives a page that picks an igualar, loads its company rows into a Syncfusion grid, and saves
 * charge rates for the rows marked as assigned. OnInitializedAsync fills the igualar list.
 * UpdateState and UpdateGrid both go through UpdateCompanies, which reloads CompanyData, builds a
 * one-row-per-Id CompanyGrouping and raises per-field flags that the Some* helpers combine with a
 * caller value. Editar and Crear prepare the shared SelectedItem, and Save adds the local entities
 * and the assignment name to it before sending it with the assigned rows. ShowGrouping and the
 * style strings switch which section and tab look active.
 */
using AutoMapper;
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Services;
using BillingBotWasm.Client.ViewModels;
using BillingBotWasm.Shared.Enums;
using BillingBotWasm.Shared.Models;
using BillingBotWasm.Shared.Models.Companies;
using BillingBotWasm.Shared.Models.Structure;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;

namespace BillingBotWasm.Client.Pages.AssignmentCharges.AssignmentChargesView
{
    public partial class AssignmentChargesView
    {
        /// <summary>
        /// Selected igualar; UpdateCompanies does nothing while it is null or its IgualarId is 0.
        /// </summary>
        private IgualarViewModel? ChosenIgualar { get; set; } = new();
        private List<IgualarViewModel> Igualar { get; set; } = new();
        private List<CompanyViewModel> CompanyData { get; set; } = new();
        /// <summary>
        /// Deduplicated view of CompanyData: rows with a null Id are dropped and only the first row
        /// of each Id is kept. The flag scan in UpdateCompanies runs over this list, not over
        /// CompanyData.
        /// </summary>
        private List<CompanyViewModel> CompanyGrouping { get; set; } = new();

        public SfGrid<CompanyViewModel>? Grid { get; set; }
        /// <summary>
        /// Shared edit target: Crear replaces it, Editar overwrites its rate strings from a grid
        /// row, and Save adds the local entities and assignment name before posting it.
        /// </summary>
        private CompanyQuart? SelectedItem = new();
        public ApiResponse? apiResponse { get; set; }
        private List<string> Filtradores = new List<string>() { "Filterátomático", "Filterátomático" };
        /// <summary>
        /// Names of the Syncfusion grid's built-in Excel and PDF export toolbar items.
        /// </summary>
        private List<string> Toolbaritems = new List<string>() { "ExcelExport", "PdfExport" };

        private bool ShowAgrupacion = false;
        private bool ClickAgrupaciones = false;

        /// <summary>
        /// Each flag records that at least one grouped company has the matching field set. The
        /// flags are raised in UpdateCompanies and read by the Some* helper of the same name.
        /// </summary>
        private bool quarter = false;
        private bool half = false;
        private bool quarterMiles = false;
        private bool halfMiles = false;
        private bool work = false;
        private bool weekend = false;
        private bool max = false;
        private bool mininum = false;
        private bool maxKm = false;
        private bool peritation = false;
        private bool margin = false;
        private bool three = false;
        private bool oneHour = false;

        /// <summary>
        /// When true, UpdateCompanies keeps every flag at its current value instead of raising it.
        /// </summary>
        private bool FilterState;

        private LocalEntitiesVersion? AllLocalEntities { get; set; }

        /// <summary>
        /// CSS class for the grouping section: "d-none" hides it and an empty string shows it. Both
        /// ShowGrouping and UpdateCompanies set it.
        /// </summary>
        private string ShowStyle { get; set; }
        private string ShowStyles { get; set; } = "row justify-content-center align-content-center";
        /// <summary>
        /// addActive and companieActive hold the "active" class for the two tabs, and ShowGrouping
        /// keeps exactly one of them set.
        /// </summary>
        private string addActive { get; set; } = "active";
        private string companieActive { get; set; }

        /// <summary>
        /// Passing false hides the grouping section and makes the company tab active. Passing true
        /// does the reverse and records the click in ClickAgrupaciones.
        /// </summary>
        private void ShowGrouping(bool show)
        {
            if(show == false)
            {
                ShowStyle = "d-none";
                addActive = "";
                companieActive = "active";
                ClickAgrupaciones = false;
            }
            else
            {
                ShowStyle = "";
                addActive = "active";
                companieActive = "";
                ClickAgrupaciones = true;
            }            
        }

        private async Task UpdateCompanies()
        {
            if (ChosenIgualar is null || ChosenIgualar.IgualarId == 0)
                return;
            CompanyData = await CompanyService.GetCompanyHaloGrid(ChosenIgualar.IgualarId);
            // Example: Ids [5, 5, null, 7] give two grouped rows, the first one with Id 5 and the
            // one with Id 7.
            CompanyGrouping = CompanyData.Where(x => x.Id is not null).GroupBy(x => x.Id).Select(y => y.First()).ToList();

            // Each check only ever sets its flag to true, and only while FilterState is false. A
            // flag raised by an earlier load therefore stays raised even if the new data lacks
            // that field.
            foreach (var company in CompanyGrouping)
            {
                if (company.QuarterHours is not null)
                {
                    quarter = !FilterState ? true : quarter;
                }

                if (company.HalfHours is not null)
                {
                    half = !FilterState ? true : half;
                }

                if (company.QuarterKm is not null)
                {
                    quarterMiles = !FilterState ? true : quarterMiles;
                }

                if (company.HalfKm is not null)
                {
                    halfMiles = !FilterState ? true : halfMiles;
                }

                if (company.WorkDisplacement is not null)
                {
                    work = !FilterState ? true : work;
                }

                if (company.WeekendDisplacement is not null)
                {
                    weekend = !FilterState ? true : weekend;
                }

                if (company.WeekendMaxDiscount is not null)
                {
                    max = !FilterState ? true : max;
                }

                if (company.MinimumValue is not null)
                {
                    mininum = !FilterState ? true : mininum;
                }

                if (company.MaxKm is not null)
                {
                    maxKm = !FilterState ? true : maxKm;
                }

                if (company.PeritationRate is not null)
                {
                    peritation = !FilterState ? true : peritation;
                }

                if (company.OverPrecentage is not null)
                {
                    margin = !FilterState ? true : margin;
                }

                if (company.HoursThreeSix is not null)
                {
                    three = !FilterState ? true : three;
                }

                if (company.HourseOne is not null)
                {
                    oneHour = !FilterState ? true : oneHour;
                }

            }

            // Hides the section when the reload returned no rows. ShowAgrupacion needs at least
            // one row with an Id.
            ShowStyle = CompanyData.Count.Equals(0) ? "d-none" : "";
            ShowAgrupacion = CompanyData.Any(x => x.Id is not null);
        }

        /// <summary>
        /// Dereferences ChosenIgualar without a check, so callers rely on it being set. Any
        /// exception leaves AllLocalEntities null, which Save treats as a failure.
        /// </summary>
        private async Task GetAllLocalEntities()
        {
            try
            {
                AllLocalEntities = await StructureService.GetLocalEntitiesVersion(ChosenIgualar.IgualarId, ChosenIgualar.VersionId);
                return;
            } catch (Exception ex)
            {
                AllLocalEntities = null;
                ToastSvc.Show("No fue posible obtener las estructuras asociadas a los companies seleccionados.", "Opss!", ToastType.Error);
                return;
            }
            
        }

        /// <summary>
        /// Loads the igualar choices once. On failure the list stays empty and only a toast is
        /// shown.
        /// </summary>
        protected async override Task OnInitializedAsync()
        {
            try
            {
                var petition = await StructureService.GetAllHaloCompaniesVersion();
                // Id carries the IgualarId as text.
                Igualar = petition.Select(SD => new IgualarViewModel { IgualarId = SD.IgualarId, Id = SD.IgualarId.ToString(), AssignmentName = SD.AssignmentName, VersionId = SD.VersionId }).ToList();
            } catch (Exception ex)
            {
                ToastSvc.Show("Lo sentimos, ha ocurrido un error solicitando los datos de igualas", "", ToastType.Error);
            }
        }
        
        /// <summary>
        /// Skips only when ChosenIgualar is null; a zero IgualarId is filtered inside
        /// UpdateCompanies.
        /// </summary>
        private async Task UpdateState()
        {
            if (ChosenIgualar is null)
            {
                return;
            }

            await UpdateCompanies();
        }

        /// <summary>
        /// Copies the double-clicked row's values into SelectedItem as strings. Several target
        /// names differ from the source names; for example, MinimumPrice goes to MinRentRate and
        /// OverPercentage goes to MarginPercentage.
        /// </summary>
        private void Editar(RecordDoubleClickEventArgs<CompanyViewModel> args)
        {
            SelectedItem.QuarterRate = args.RowData.QuarterRate.ToString();
            SelectedItem.HalfRate = args.RowData.HalfRate.ToString();
            SelectedItem.QuarterMilesRate = args.RowData.QuarterMilesRate.ToString();
            SelectedItem.HalfMilesRate = args.RowData.HalfMilesRate.ToString();
            SelectedItem.WorkDisplacementRate = args.RowData.WorkDisplacement.ToString();
            SelectedItem.WeekendDisplacementRate = args.RowData.WeekendDisplacement.ToString();
            SelectedItem.WeekendMaxDisplacement = args.RowData.WeekendMaxDisplacement.ToString();
            SelectedItem.MinRentRate = args.RowData.MinimumPrice.ToString();
            SelectedItem.MaxMilesRate = args.RowData.MaxMilesRate.ToString();
            SelectedItem.PeritationRate = args.RowData.PeritationValue.ToString();
            SelectedItem.MarginPercentage = args.RowData.OverPercentage.ToString();
            SelectedItem.ThreeSixRate = args.RowData.ThreeSixRate.ToString();
            SelectedItem.OneHourRate = args.RowData.OneHourRate.ToString();
        }

        /// <summary>
        /// Starts a fresh SelectedItem, discarding any values Editar copied, and records whether it
        /// is for a grouped company.
        /// </summary>
        private void Crear(bool state)
        {
            SelectedItem = new CompanyQuart();
            SelectedItem.AgrupedCompany = state;
        }

        /// <summary>
        /// Local entities are fetched and checked before anything is posted, so a failed lookup
        /// stops the save with the spinner hidden.
        /// </summary>
        public async Task Save()
        {
            SpinnerService.Show();

            await GetAllLocalEntities();

            // A result whose LocalEntity is null counts as a failure, the same as an exception in
            // GetAllLocalEntities.
            isProcessValid = AllLocalEntities?.LocalEntity is not null;

            if (!isProcessValid)
            {
                ToastSvc.Show("Se ha producido un error al crear las estructuras en DB Local", "Error", ToastType.Error);
                SpinnerService.Hide();
                return;
            }

            SelectedItem.LocalEntidad = AllLocalEntities;
            SelectedItem.AssignmentName = ChosenIgualar.AssignmentName;

            // Only rows flagged isAssigned are sent. With none selected, nothing is posted and no
            // toast is shown.
            var selectedRecords = CompanyData.Where(x => x.isAssigned).ToList();

            if (selectedRecords.Count > 0)
            {
                // This local apiResponse shadows the property of the same name, which is left
                // unchanged. A null response skips both toasts and the grid reload.
                var apiResponse = await CompanyService.DataQuarts(SelectedItem, selectedRecords);
                if (apiResponse is not null)
                {
                    if (apiResponse.IsSuccess)
                    {
                        ToastSvc.Show("Se han actualizado los companies correctamente, recargue la página para ver los cambios.", "Exito", ToastType.Success);
                    }
                    else
                    {
                        ToastSvc.Show("Se han producido errores al guardar los companies, por favor intente refrescar la página y volver a intentarlo.", "Error", ToastType.Warning);
                    }
                    SpinnerService.Hide();
                    await UpdateGrid();
                }
            }

            // Also runs after UpdateGrid, so CompanyData is empty once Save returns.
            CompanyData?.Clear();

            SpinnerService.Hide();
        }

        private bool isProcessValid { get; set; } = false;
        /// <summary>
        /// Each Some* helper returns val AND its flag. SomeQuarter(true) returns false when quarter
        /// is false, and any call with val false returns false.
        /// </summary>
        private bool SomeQuarter(bool val)
        {
            if (val && quarter)
            {
                return true;
            }
            return false;
        }
        private bool SomeHalf(bool val)
        {
            if (val && half)
            {
                return true;
            }
            return false;
        }
        private bool SomeQuarterMiles(bool val)
        {
            if (val && quarterMiles)
            {
                return true;
            }
            return false;
        }
        private bool SomeHalfMiles(bool val)
        {
            if (val && halfMiles)
            {
                return true;
            }
            return false;
        }
        private bool SomeWork(bool val)
        {
            if (val && work)
            {
                return true;
            }
            return false;
        }
        private bool SomeWeekend(bool val)
        {
            if (val && weekend)
            {
                return true;
            }
            return false;
        }
        private bool SomeMax(bool val)
        {
            if (val && max)
            {
                return true;
            }
            return false;
        }
        private bool SomeMinimum(bool val)
        {
            if (val && mininum)
            {
                return true;
            }
            return false;
        }
        private bool SomeMaxKm(bool val)
        {
            if (val && maxKm)
            {
                return true;
            }
            return false;
        }
        private bool SomePeritation(bool val)
        {
            if (val && peritation)
            {
                return true;
            }
            return false;
        }
        private bool SomeMargin(bool val)
        {
            if (val && margin)
            {
                return true;
            }
            return false;
        }
        private bool SomeThreeSix(bool val)
        {
            if (val && three)
            {
                return true;
            }
            return false;
        }
        private bool SomeOneHour(bool val)
        {
            if (val && oneHour)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Reloads the rows and flags, then asks the component to re-render.
        /// </summary>
        public async Task UpdateGrid()
        {
            await UpdateCompanies();
            StateHasChanged();
        }
    }
}
