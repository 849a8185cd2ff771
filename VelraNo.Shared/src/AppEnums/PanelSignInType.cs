/*
 * Kind of account signing in to a panel, numbered 1 to 3.
 */
namespace VelraNo.Shared.AppEnums;

public enum PanelSignInType
{
    ExternalDoctor = 1,
    Reporter = 2,
    Patient = 3
}
