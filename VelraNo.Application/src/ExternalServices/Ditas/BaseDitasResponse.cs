/*
 * Shared abstract base exposing the optional error and error_description fields of Ditas
 * responses.
 */
namespace VelraNo.Application.ExternalServices.Ditas;

public abstract class BaseDitasResponse
{
    public string? error { get; set; }
    public string? error_description { get; set; }
}
