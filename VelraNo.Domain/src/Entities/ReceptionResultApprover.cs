/*
 * A center-scoped row holding a single required doctor reference and nothing else of its own.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class ReceptionResultApprover : BaseCenterEntity
{
    public int DoctorId { get; set; }
    public Doctor Doctor { get; set; }
}
