/*
 * Request body adding a paraclinic report setting on top of BaseCenterDto, with a module from 1 to
 * 3 and a count of report preparation days.
 */
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.CenterParaClinicReportSetting
{
    public class AddCenterParaClinicReportSettingDto : BaseCenterDto
    {

        [Range(1, 3)]
        public SpecializedDoctorModules Module { get; set; }
        public int NumberOfReportPreparationDay { get; set; }

    }
}
