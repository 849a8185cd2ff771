/*
 * Holds string constants whose values are their own names through nameof, so renaming a constant
 * also changes the string it carries.
 */
namespace VelraNo.Application.ExternalServices.Ditas;

public static class DitasServiceIdentifier
{
    public const string SimpleHasMetric = nameof(SimpleHasMetric);
    public const string IdentityInquiry = nameof(IdentityInquiry);
    public const string CisOperationalMode = nameof(CisOperationalMode);
    public const string LISSaveOperation = nameof(LISSaveOperation);
}
