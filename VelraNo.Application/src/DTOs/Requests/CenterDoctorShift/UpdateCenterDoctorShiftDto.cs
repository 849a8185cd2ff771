/*
 * Request body for replacing the ranges of a doctor shift by Id. Validate only requires a
 * non-empty range list and checks neither dates nor time order.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.CenterDoctorShift
{
    public class UpdateCenterDoctorShiftDto : IValidatableObject
    {
        public int Id { get; set; }
        public IEnumerable<CenterDoctorShiftRangeDto> Ranges { get; set; }


        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (Ranges?.Any() != true)
                yield return new ValidationResult("لیست  بازه ها نمی تواند خالی باشد");
        }
    }
}
