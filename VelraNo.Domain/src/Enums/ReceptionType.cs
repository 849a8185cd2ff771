namespace VelraNo.Domain.Enums;

/// <summary>
/// What a reserve-time row stands for; an ordinary booking keeps the default (0), a day note or a
/// group reception is not a booking of its own.
/// </summary>
public enum ReceptionType
{
    DoctorNote = 1,
    GroupReception = 2
}
