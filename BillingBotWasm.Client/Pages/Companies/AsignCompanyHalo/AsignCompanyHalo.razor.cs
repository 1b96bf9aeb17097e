/*
 * Lets a user pick an igualar, load its company rows into a grid, and send each row that has a
 * company type or is marked for grouping to the company service. OnInitializedAsync fills the
 * igualar list and UpdateCompanies reloads CompanyData. Save validates the choice, fetches the
 * local entities once and reuses them for every row it updates, then reloads and clears the grid
 * data.
 */
using AutoMapper;
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Services;
using BillingBotWasm.Client.ViewModels;
using BillingBotWasm.Shared.Enums;
using BillingBotWasm.Shared.Helpers;
using BillingBotWasm.Shared.Models;
using BillingBotWasm.Shared.Models.Companies;
using BillingBotWasm.Shared.Models.Structure;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Notifications;

namespace BillingBotWasm.Client.Pages.Companies.AsignCompanyHalo
{
    public partial class AsignCompanyHalo
    {
        private IgualarViewModel? ChosenIgualar { get; set; } = new();
        private List<IgualarViewModel> Igualar { get; set; } = new();
        private List<CompanyViewModel> CompanyData { get; set; } = new();
        private LocalEntitiesVersion? AllLocalEntities { get; set; }
        /// <summary>
        /// Drives the inline warning that Save shows when no igualar is chosen.
        /// </summary>
        SnackBarModel SnackBarModel { get; set; } = new();
        public SfGrid<CompanyViewModel>? Grid { get; set; }

        private bool editMode = false;
        private bool ShowAgrupacion = false;

        public bool isProcessValid { get; set; } = false;

        private async Task UpdateCompanies()
        {
            if (ChosenIgualar is null ||  ChosenIgualar.IgualarId == 0)
                return;

            CompanyData = await CompanyService.GetCompanyHaloGrid(ChosenIgualar.IgualarId);
            // Grouping is offered only when more than one row came back.
            ShowAgrupacion = CompanyData.Count > 1;
        }

        private async Task GetAllLocalEntities()
        {
            try
            {
                // Assumes ChosenIgualar is not null; Save only calls this after its own null and
                // zero check. On failure AllLocalEntities is cleared.
                AllLocalEntities = await StructureService.GetLocalEntitiesVersion(ChosenIgualar.IgualarId, ChosenIgualar.VersionId);
                return;
            }
            catch (Exception ex)
            {
                AllLocalEntities = null;
                ToastSvc.Show("No fue posible obtener las estructuras asociadas a los companies seleccionados.", "Opss!", ToastType.Error);
                return;
            }
        }

        protected async override Task OnInitializedAsync()
        {
            try
            {
                var petition = await StructureService.GetAllHaloIgualarVersion();
                Igualar =  petition.Select(SD => new IgualarViewModel { IgualarId = SD.IgualarId, Id = SD.IgualarId.ToString(), AssignmentName = SD.AssignmentName, VersionId = SD.VersionId }).ToList();
            } catch (Exception ex)
            {
                ToastSvc.Show("Lo sentimos, ha ocurrido un error solicitando los datos de igualas", "", ToastType.Error);
            }
        }
        
        /// <summary>
        /// The snackbar is hidden again on any call that passes the igualar check.
        /// </summary>
        public async Task Save()
        {
            if (ChosenIgualar is null || ChosenIgualar.IgualarId == 0)
            {
                SnackBarModel.Visible = true;
                SnackBarModel.SnackMessage = "Por favor seleccione una igualar.";
                return;
            }
            else
            {
                SnackBarModel.Visible = false;
            }
            SpinnerSvc.Show();

            // Takes rows with a CompanyType other than NONE plus rows marked Agrupar, each once.
            // With A (typed), B (NONE, Agrupar) and C (typed, Agrupar), the result is A, C, B.
            // Contains matches the same instances taken from CompanyData.
            var selectedRecords = CompanyData.Where(x => x.CompanyType != CompanyType.NONE).ToList();
            var agrupaciones = CompanyData.Where(x => x.Agrupar).ToList();

            selectedRecords.AddRange(agrupaciones.Where(a => !selectedRecords.Contains(a)).ToList());

            if (selectedRecords.Count > 0)
            {
                // Entities are fetched only when there is something to save, and a null
                // LocalEntity stops the save before any update.
                await GetAllLocalEntities();

                isProcessValid = AllLocalEntities?.LocalEntity is not null;

                if (!isProcessValid)
                {
                    ToastSvc.Show("Se ha producido un error al crear las estructuras en DB Local", "Error", ToastType.Error);
                    SpinnerSvc.Hide();
                    return;
                }

                // Updates run one at a time with the same entities. Their results are not
                // inspected, so the success toast appears whenever the loop finishes without
                // throwing.
                foreach (var company in selectedRecords)
                {
                    await CompanyService.UpdateCompanyGrouping(ChosenIgualar.Id, company, AllLocalEntities);
                }
                ToastSvc.Show("Se han agregado los companies correctamente, recargue la página para ver los cambios.", "Exito", ToastType.Success);
                SpinnerSvc.Hide();
                await UpdateGrid();
            }

            // Also runs after UpdateGrid, so CompanyData is empty when Save returns.
            CompanyData?.Clear();

            SpinnerSvc.Hide();
        }

        public async Task UpdateGrid()
        {
            await UpdateCompanies();
        }
    }
}
