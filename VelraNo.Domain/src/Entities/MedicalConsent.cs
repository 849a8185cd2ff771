/*
 * Pairs consent templates with the consents issued to patients from them. A consent has the same
 * required Name and Text limits as its template, 150 and 1500 characters, so text as long as any
 * template allows still fits.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities
{
    public class MedicalConsent : BaseCenterEntity
    {
        public int PatientId { get; set; }
        [MaxLength(150), Required]
        public string Name { get; set; }
        [MaxLength(1500), Required]
        public string Text { get; set; }
        /// <summary>
        /// This id is non-nullable, so every consent must point at an existing template.
        /// </summary>
        public int MedicalConsentTemplateId { get; set; }

        public Patient Patient { get; set; }
        public MedicalConsentTemplate MedicalConsentTemplate { get; set; }
    }

    public class MedicalConsentTemplate : BaseCenterEntity
    {
        [MaxLength(150), Required]
        public string Name { get; set; }
        [MaxLength(1500), Required]
        public string Text { get; set; }

        public ICollection<MedicalConsent> MedicalConsents { get; set; }
    }
}
