/*
 * Holds temporary data for a doctor under Salamat-prefixed fields: login fields, national number,
 * mobile, a confirmation code with its expiry, a session string, raw JSON and an optional
 * DoctorId.
 */
using VelraNo.Domain.Common;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Domain.Entities;

public class DoctorSalamatInfoTemp : BaseEntity
{
    public string? FullName { get; set; }
    [MaxLength(100)]
    public string? SalamatUsername { get; set; }
    [MaxLength(100)]
    public string? SalamatPassword { get; set; }
    [MaxLength(10)]
    public string? NationalNumber { get; set; }
    public string? JsonData { get; set; }
    [MaxLength(50)]
    public string? ConfirmCode { get; set; }
    [MaxLength(50)]
    public string? Mobile { get; set; }
    public string? Session { get; set; }
    public bool IsOriginalSession { get; set; }
    /// <summary>
    /// The DoctorId is nullable, so a row can exist before any Doctor is linked to it.
    /// </summary>
    public int? DoctorId { get; set; }
    public Gender Gender { get; set; }
    /// <summary>
    /// This is a non-nullable DateTime kept with ConfirmCode, so every row carries an expiry value
    /// even when no code is set.
    /// </summary>
    public DateTime ConfirmCodeExpireDateTime { get; set; }
    public string? MedicalSystemCode { get; set; }
}
