/*
 * Describes one financial year as a titled date range with an active flag and its creation time.
 */
using System;

namespace VelraNo.Application.DTOs.Responses.AccountingFinancialYear
{
    public class AccountingFinancialYearResponse
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool IsActive { get; set; }
        public DateTime CreateDate { get; set; }
    }
}
