/*
 * Defines one navigation menu entry per row: its position, label, optional parent, icon, program
 * name and route, scoped to a company by EmpresaId. The data annotations supply both the
 * validation messages and the limits EF Core applies to the columns.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BillingBotWasm.Shared.Entities
{
    /// <summary>
    /// Unique per EmpresaId, so no two entries of the same company can share an Orden value.
    /// </summary>
    [Index(nameof(EmpresaId), nameof(Orden), IsUnique = true, Name = "Index_Menu")]
    [Table("Menus")]
    public class Menu
    {
        [System.ComponentModel.DataAnnotations.Key]
        public Int32 IdMenu { get; set; }

        /// <summary>
        /// During validation, {0} in each message is replaced with the Display name and {1} with
        /// the MaxLength limit.
        /// </summary>
        [Display(Name = "Orden")]
        [Required(ErrorMessage = "El campo {0} es obligatorio.")]
        public Int32 Orden { get; set; }

        /// <summary>
        /// MaxLength both fails validation above 10 characters and sets the column length that EF
        /// Core creates.
        /// </summary>
        [Display(Name = "Menu")]
        [Required(ErrorMessage = "El campo {0} es obligatorio.")]
        [MaxLength(10, ErrorMessage = "El campo {0} no puede tener mas de {1} caracteres.")]
        public String MenuItem { get; set; }

        /// <summary>
        /// Has no Required attribute, so a null Padre passes validation.
        /// </summary>
        [Display(Name = "Padre")]
        [MaxLength(10, ErrorMessage = "El campo {0} no puede tener mas de {1} caracteres.")]
        public String Padre { get; set; }

        [Display(Name = "Icono")]
        [MaxLength(50, ErrorMessage = "El campo {0} no puede tener mas de {1} caracteres.")]
        public String Icono { get; set; }

        /// <summary>
        /// Required and capped at 50 characters, the same cap used for Icono and Ruta.
        /// </summary>
        [Display(Name = "Programa")]
        [Required(ErrorMessage = "El campo {0} es obligatorio.")]
        [MaxLength(50, ErrorMessage = "El campo {0} no puede tener mas de {1} caracteres.")]
        public String NombrePrograma { get; set; }

        [Display(Name = "Ruta")]
        [MaxLength(50, ErrorMessage = "El campo {0} no puede tener mas de {1} caracteres.")]
        public String Ruta { get; set; }

        /// <summary>
        /// Leading column of the unique index, so every Orden value is counted within one
        /// EmpresaId.
        /// </summary>
        [DisplayName("Empresa")]
        [Required(AllowEmptyStrings = false, ErrorMessage = "Digite Empresa")]
        [Display(Name = "Empresa", ShortName = "empresa")]
        public int EmpresaId { get; set; }
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
