/*
 * Base classes for stored entities. Every entity gets an integer Id, an IsDelete flag and a
 * creation time. Center-scoped entities add optional office and clinic links, filled from a
 * BaseCenterDto and read back as a name or a unique id. The clinic wins whenever ClinicId is set.
 */
using VelraNo.Services.Dto.Requests;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Domain.Common;

public abstract class BaseEntity
{
    public int Id { get; set; }

    [DisplayName("فعال")]
    public bool IsDelete { get; set; }
    /// <summary>
    /// Set to local time, not UTC, when the object is constructed.
    /// </summary>
    public DateTime CreateDate { get; set; } = DateTime.Now;
}

public abstract class BaseCenterEntity : BaseEntity
{
    [ForeignKey(nameof(Office))]
    public int? OfficeId { get; set; }
    [ForeignKey(nameof(Clinic))]
    public int? ClinicId { get; set; }
    public Office Office { get; set; }
    public Clinic Clinic { get; set; }
    public void SetCenter(BaseCenterDto centerDto)
    {
        OfficeId = centerDto.OfficeId;
        ClinicId = centerDto.ClinicId;
    }
    public string GetCenterName()
    {
        if (ClinicId.HasValue)
        {
            return Clinic?.Name;
        }

        return Office?.Title;

    }

    /// <summary>
    /// No null checks here, so the Clinic or Office navigation must be loaded before calling.
    /// </summary>
    public Guid GetCenterId()
    {
        if (ClinicId.HasValue)
        {
            return Clinic.UniqeId;
        }

        return Office.UniqeId;
    }
}
