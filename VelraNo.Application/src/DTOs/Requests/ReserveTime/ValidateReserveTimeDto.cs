/*
 * Describes one requested slot for validation: doctor, shift, center and its type, plus a single
 * time and date, unlike ReserveTimeDto's array of times.
 */
using VelraNo.Shared.AppEnums;
using System;

namespace VelraNo.Application.DTOs.Requests.ReserveTime
{
    public class ValidateReserveTimeDto
    {
        public int DoctorId { get; set; }
        public int ShiftId { get; set; }
        public int CenterId { get; set; }
        public CenterType CenterType { get; set; }
        public TimeSpan RequestTime { get; set; }
        public DateTime RequestDate { get; set; }
    }
}
