namespace VelraNo.Application.DTOs.Requests.Integration;


/// <summary>
/// Values start at 1, so an unset field (0) matches no status.
/// </summary>
public enum MarriedStatus
{
    /// <summary>
    /// مجرد
    /// </summary>
    Single = 1,
    /// <summary>
    /// متاهل
    /// </summary>
    Married = 2,
}
