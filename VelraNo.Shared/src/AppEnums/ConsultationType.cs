namespace VelraNo.Shared.AppEnums;

/// <summary>
/// Whether a consultation is the patient's first visit or a follow-up.
/// </summary>
public enum ConsultationType
{
    First = 1,
    FollowUp = 2
}
