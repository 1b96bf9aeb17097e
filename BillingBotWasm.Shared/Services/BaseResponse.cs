/*
 * Wraps a result of type T with a message, an error flag and an error code.
 */
namespace BillingBotWasm.Shared.Services;

public class BaseResponse<T>
{
    public T? Entry { get; set; }
    public string? Message { get; set; }
    public bool IsError { get; set; }
    public string? CodigoError { get; set; }
}
