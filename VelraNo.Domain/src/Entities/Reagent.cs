using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A person who refers patients to the center; when UserId is set the name and phone come from
/// that user.
/// </summary>
public class Reagent : BaseCenterEntity
{
    [MaxLength(100)]
    public string FirstName { get; set; }
    [MaxLength(100)]
    public string LastName { get; set; }
    [MaxLength(10)]
    public string NationalCode { get; set; }
    [MaxLength(11)]
    public string PhoneNumber { get; set; }
    /// <summary>
    /// Center-wide running number, one past the highest in the center.
    /// </summary>
    public int CustomId { get; set; }
    public int? UserId { get; set; }
    public User User { get; set; }
    public ICollection<Reception> Receptions { get; set; }
    public ICollection<Patient> Patients { get; set; }
}
