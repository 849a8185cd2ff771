/*
 * Request body updating a paraclinic report setting by Id, with the same module range of 1 to 3
 * and preparation-day count as the add request.
 */
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.CenterParaClinicReportSetting
{
    public class UpdateCenterParaClinicReportSettingDto : BaseCenterDto
    {
        public int Id { get; set; }
        [Range(1, 3)]
        public SpecializedDoctorModules Module { get; set; }
        public int NumberOfReportPreparationDay { get; set; }
    }
}
