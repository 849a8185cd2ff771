/*
 * Selects daily or monthly summaries; with no explicit values, Daily is zero and therefore the
 * default.
 */
namespace VelraNo.Application.DTOs.Responses;


public enum SummaryPeriodType
{
    Daily,
    Monthly
}
