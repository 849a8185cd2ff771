/*
 * An image stored as raw bytes and owned by one doctor through DoctorId.
 */
using VelraNo.Domain.Common;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Domain.Entities;
public class VisitImageTemplate : BaseEntity
{
    public int DoctorId { get; set; }

    public byte[] Image { get; set; }

    public virtual Doctor Doctor {  get; set; }
}
