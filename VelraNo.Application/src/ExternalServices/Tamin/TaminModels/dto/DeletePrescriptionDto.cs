/*
 * Identifies a prescription by Eprscid and docId strings, with an otpCode string alongside.
 */
namespace VelraNo.Application.ExternalServices.Tamin.TaminModels.dto
{
    public class DeletePrescriptionDto
    {
        public string Eprscid { get; set; }
        public string docId { get; set; }
        public string otpCode { get; set; }

    }
}
