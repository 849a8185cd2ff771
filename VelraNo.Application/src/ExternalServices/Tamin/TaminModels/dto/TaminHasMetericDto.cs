/*
 * Two required strings. Validation fails when either is null, empty or whitespace, and reports the
 * fixed message attached to that field.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.ExternalServices.Tamin.TaminModels.dto
{
    public class TaminHasMetericDto
    {
        [Required(ErrorMessage = "ارسال کد نظام پزشکی  الزامی می باشد")]
        public string doctorId { get; set; }

        [Required(ErrorMessage = "ارسال کد ملی الزامی می باشد")]
        public string patientNationalCode { get; set; }
    }
}
