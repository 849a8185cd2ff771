/*
 * Defines tests with a normal value range and links them to doctors. A DoctorMedicalTestPatient
 * groups one doctor's results for one patient, and each of its items holds the value recorded for
 * one test. A test appears in DoctorMedicalTest rows once per doctor who uses it.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities
{
    public class MedicalTest : BaseCenterEntity
    {
        [MaxLength(500)]
        public string Title { get; set; }
        public decimal MinNormalValue { get; set; }
        public decimal MaxNormalValue { get; set; }

        public ICollection<DoctorMedicalTest> DoctorMedicalTest { get; set; }
    }

    public class DoctorMedicalTest : BaseCenterEntity
    {
        public int MedicalTestId { get; set; }
        [ForeignKey(nameof(MedicalTestId))]
        public MedicalTest MedicalTest { get; set; }

        public int DoctorId { get; set; }
        [ForeignKey(nameof(DoctorId))]
        public Doctor Doctor { get; set; }
    }

    public class DoctorMedicalTestPatient : BaseCenterEntity
    {
        public int DoctorId { get; set; }
        public Doctor Doctor { get; set; }

        public int PatientId { get; set; }
        public Patient Patient { get; set; }

        public ICollection<DoctorMedicalTestPatientItem> Items { get; set; }
    }

    /// <summary>
    /// This item class has its own Id and no base class, unlike the other classes here.
    /// </summary>
    public class DoctorMedicalTestPatientItem
    {
        public int Id { get; set; }

        public int DoctorMedicalTestPatientId { get; set; }
        public DoctorMedicalTestPatient DoctorMedicalTestPatient { get; set; }

        public int MedicalTestId { get; set; }
        public MedicalTest MedicalTest { get; set; }

        /// <summary>
        /// The result is stored as a string, and nothing in this class compares it with the test's
        /// decimal normal range.
        /// </summary>
        public string Value { get; set; }
    }
}
