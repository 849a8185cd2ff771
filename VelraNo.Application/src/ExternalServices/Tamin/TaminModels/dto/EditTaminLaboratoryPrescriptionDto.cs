/*
 * Same three identifying strings as the delete request, plus updateModel, a list of
 * EditTaminParaClinicLatest items that starts empty.
 */
using System.Collections.Generic;

namespace VelraNo.Application.ExternalServices.Tamin.TaminModels.dto
{
    public class EditTaminLaboratoryPrescriptionDto
    {
        public string Eprscid { get; set; }
        public string docId { get; set; }
        public string otpCode { get; set; }
        public List<EditTaminParaClinicLatest> updateModel { get; set; } = new();
    }
}
