/*
 * Query parameters for a paged bank transaction list. On top of the paging data from
 * PagedParamData, they filter by reception, a date and time window, bank ids and a type limited to
 * 1 or 2.
 */
using VelraNo.Application.Contracts;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.BankTransaction
{
    public class GetBankTransactionListParams : PagedParamData, IDateTimeFilter
    {
        public int? ReceptionId { get; set; }
        public DateTime? From { get; set; }
        public DateTime? UpTo { get; set; }
        public TimeSpan? FromTime { get; set; }
        public TimeSpan? UpToTime { get; set; }
        public int[] BankIds { get; set; }
        [Range(1, 2)]
        public int? Type { get; set; }
        public DateTimeFilterType? DateTimeFilterType { get; set; }
    }
}
