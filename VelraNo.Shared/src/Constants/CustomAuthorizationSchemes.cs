/*
 * Name of the custom scheme for integrated apps; nameof makes its value "IntegratedApps".
 */
namespace VelraNo.Shared.Constants;

public static class CustomAuthorizationSchemes
{
    public const string IntegratedApps = nameof(IntegratedApps);
}
