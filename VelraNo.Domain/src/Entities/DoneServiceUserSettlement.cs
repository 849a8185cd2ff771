/*
 * Records an amount paid against one doctor fee for one done service, linking the DoctorFee and
 * DoneService rows.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class DoneServiceUserSettlement : BaseEntity
{

    public DoctorFee DoctorFee { get; set; } = default!;
    public int DoctorFeeId { get; set; }

    public DoneService DoneService { get; set; } = default!;
    public int DoneServiceId { get; set; }

    public long PaidAmount { get; set; }
}
