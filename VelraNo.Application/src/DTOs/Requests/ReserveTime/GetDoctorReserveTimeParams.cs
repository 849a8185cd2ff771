/*
 * Query parameters for a doctor's reserve times on a requested date, plus the center fields
 * inherited from BaseCenterDto.
 */
using VelraNo.Services.Dto.Requests;
using System.ComponentModel.DataAnnotations;


namespace VelraNo.Application.DTOs.Requests.ReserveTime;

public class GetDoctorReserveTimeParams : BaseCenterDto
{
    public int DoctorId { get; set; }

    /// <summary>
    /// تاریخ درخواستی
    /// </summary>
    public DateTime InputDate { get; set; }
}
