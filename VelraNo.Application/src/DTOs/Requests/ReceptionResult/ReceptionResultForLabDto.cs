/*
 * Lab result sheet for one reception. Info is the header, and each TestGroup has an Order,
 * Classifications of tests, and Tests and DifferentialTests held directly. Any test may carry a
 * Trend of earlier results. Groups, TestGroup.Tests and DifferentialTests start as empty lists.
 * Classifications and ClassificationTest.Tests start as null unless they are set.
 */
namespace VelraNo.Application.DTOs.Requests.ReceptionResult;

public class ReceptionResultForLabDto
{
    public LabInfo Info { get; set; }
    public List<TestGroup> Groups { get; set; } = [];
    /// <summary>
    /// Nullable, so it can be true, false or left unknown.
    /// </summary>
    public bool? IsPaid { get; set; }
    public bool IsLabTransfer { get; set; }

    public class LabInfo
    {
        public string ExternalDoctorFullName { get; set; }
        public string PatientFullName { get; set; }
        public string DoctorFullName { get; set; }
        public Gender? PatientGender { get; set; }
        public int ReceptionCustomId { get; set; }
        public long ReceptionBalance { get; set; }
        public int? PatientAge { get; set; }
        public DateTime ReceptionDate { get; set; }
    }

    public class TestGroup
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int Order { get; set; }
        public List<ClassificationTest> Classifications { get; set; }
        public List<Test> Tests { get; set; } = [];
        public List<Test> DifferentialTests { get; set; } = [];
    }

    public class ClassificationTest
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int Order { get; set; }
        public List<Test> Tests { get; set; }
    }

    public class Test
    {
        public string Name { get; set; }
        public string Result { get; set; }
        public string NormalRange { get; set; }
        public string Unit { get; set; }
        /// <summary>
        /// A flag carried with the result; it is not worked out here from NormalRange.
        /// </summary>
        public bool OutOfRange { get; set; }
        public bool IsParent { get; set; }
        public int PrintOrder { get; set; }
        /// <summary>
        /// The history for this test, or null when none is set.
        /// </summary>
        public TestTrend Trend { get; set; }
    }

    public class TestTrend
    {
        /// <summary>
        /// Minimum and maximum of value and date are stored beside Data; they are not computed from
        /// it here.
        /// </summary>
        public decimal MaxValue { get; set; }
        public decimal MinValue { get; set; }
        public DateTime MinDate { get; set; }
        public DateTime MaxDate { get; set; }
        public List<TestTrendData> Data { get; set; }
    }

    public class TestTrendData
    {
        public DateTime Date { get; set; }
        /// <summary>
        /// NumericResult is nullable beside ResultText, so a result that is not a number can keep
        /// only its text.
        /// </summary>
        public decimal? NumericResult { get; set; }
        public string? ResultText { get; set; }
    }
}
