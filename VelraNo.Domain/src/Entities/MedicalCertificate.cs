/*
 * Records a certificate for one patient, covering a disease over the span from From to UpTo.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities
{
    public class MedicalCertificate : BaseCenterEntity
    {
        public int PatientId { get; set; }
        [MaxLength(200)]
        public string Disease { get; set; }
        public DateTime From { get; set; }
        public DateTime UpTo { get; set; }
        /// <summary>
        /// Uses TimeSpan.Days, which drops partial days: 08:00 one day to 07:00 two days later is
        /// 47 hours, giving 1. If UpTo is before From, the result is negative.
        /// </summary>
        public int DiffDay => (UpTo - From).Days;

        public Patient Patient { get; set; }
        public ReasonForReference ReasonForReference { get; set; }
    }
}
