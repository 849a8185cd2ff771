/*
 * Fixed service detail values, 19 and 20, with no display attributes.
 */
namespace VelraNo.Shared.AppEnums;

public enum ServiceDetailType
{
    OnlineConsultant = 19,
    Visit = 20
}
