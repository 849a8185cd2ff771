/*
 * Salary summary of secretaries for a month: List starts empty, and each Detail names a secretary
 * by id and full name with money and count totals.
 */
namespace VelraNo.Application.DTOs.Requests.SecretarySalary;

public class GetSecretarySalarySummaryResponse
{
    public List<Detail> List { get; set; } = [];

    public class Detail
    {
        public int SecretaryId { get; set; }
        public string SecretaryFullName { get; set; }
        public long ServiceCost { get; set; }
        /// <summary>
        /// SecretaryShareAmount and Benefits are decimal while the other money fields are long.
        /// </summary>
        public decimal SecretaryShareAmount { get; set; }
        public decimal Benefits { get; set; }
        public long MonthlyWork { get; set; }
        public long Deductions { get; set; }
        public long CenterShareAmount { get; set; }
        public int ReceptionCount { get; set; }
        public int PatientCount { get; set; }
    }
}
