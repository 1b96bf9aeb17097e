/*
 * Describes one menu entry. MenuId, Text and Url start null despite their non-nullable types, and
 * both flags start false.
 */
namespace BillingBotWasm.Shared.Models;

public class CustomMenuItem
{
    public string MenuId { get; set; } = null!;
    public string Text { get; set; } = null!;

    public string? ParentId { get; set; } = null;
    public string? IconCss { get; set; }
    public string Url { get; set; } = null!;
    public bool Habilitado { get; set; } = false;
    public bool Mostrar { get; set; }
}
