/*
 * Builds the item list for a Syncfusion toolbar from six on/off flags, plus a dictionary that
 * holds an inline style.
 */
using Syncfusion.Blazor.Navigations;

namespace BillingBotWasm.Client.Helpers
{
    public class ToolBar
    {
        /// <summary>
        /// A flag adds its item only when it equals 1, and 0, null or any other value leaves it
        /// out. Items go in the fixed order Add, Edit, Delete, Excel, PDF, Search. So new ToolBar()
        /// gives all six, and new ToolBar(eliminar: 0, pdf: null) gives Add, Edit, Excel, Search.
        /// </summary>
        public ToolBar(int? adicionar = 1,
                       int? editar = 1,
                       int? eliminar = 1,
                       int? excel = 1,
                       int? pdf = 1,
                       int? cerrar = 1
            )
        {
            ToolBarItem = new List<ItemModel>();
            ItemModel IM = new ItemModel();
            if (adicionar == 1)
            {
                IM = new ItemModel { Text = "Add", TooltipText = "Add", PrefixIcon = "e-add", Id = "Add", Visible = true };
                ToolBarItem.Add(IM);
            }

            if (editar == 1)
            {
                IM = new ItemModel { Text = "Edit", TooltipText = "Edit", PrefixIcon = "e-edit", Id = "Edit", Visible = true };
                ToolBarItem.Add(IM);
            }

            if (eliminar == 1)
            {
                IM = new ItemModel { Text = "Delete", TooltipText = "Delete", PrefixIcon = "e-delete", Id = "Delete", Visible = true };
                ToolBarItem.Add(IM);
            }

            if (excel == 1)
            {
                IM = new ItemModel { Text = "Excel", TooltipText = "Excel", PrefixIcon = "e-export-excel", Id = "Excel", Visible = true };
                ToolBarItem.Add(IM);
            }

            if (pdf == 1)
            {
                IM = new ItemModel { Text = "PDF", TooltipText = "PDF", PrefixIcon = "e-export-pdf", Id = "PDF", Visible = true };
                ToolBarItem.Add(IM);
            }

            if (cerrar == 1)
            {
                // The cerrar flag controls this Search item, and each item's Id matches its Text.
                IM = new ItemModel { Text = "Search", TooltipText = "Search", PrefixIcon = "e-search", Id = "Search", Visible = true };
                ToolBarItem.Add(IM);
            }
        }

        public List<ItemModel> ToolBarItem { get; set; }
        /// <summary>
        /// Style entries keyed by HTML attribute name. The colour comes from the CSS variable
        /// --colorrojo.
        /// </summary>
        public Dictionary<string, Object> htmlAttribute = new Dictionary<string, Object>()
        {
            {"style", "font-size: 16px; font-weight: 600; color: var(--colorrojo);" }
        };
    }
}
