/*
 * Builds sales-invoice read models with raw SQL over the accounting tables. One method fetches a
 * single invoice row. Two methods build sales-versus-returns overviews, grouped either by customer
 * or by the customer's parent account. Both overviews follow the same path: they pick a
 * date-filter fragment from the request dates that are present, run two aggregate queries
 * concurrently on separate contexts (header type arh_rct = 2 and arh_rct = 3), merge the keys,
 * count a missing side as zero, and then look up names. Every public method logs any exception and
 * returns null instead of throwing.
 */
using System.Net.Http.Json;
using AutoMapper;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Common;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.SaleFactors;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.Contexts;
using VelraNo.Shared.Constants.Application;
using VelraNo.License;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// سرویس مدیریت فاکتورهای فروش
/// </summary>
public partial class SaleFactorService : ISaleFactorService, IScopedDependency
{
    #region Get By Id

    /// <summary>
    /// Looks up one row by its ARB_DSL value, restricted to rows whose header has a null Arh_Tfr,
    /// and returns null when nothing matches or when the query fails.
    /// </summary>
    public async Task<SaleFactorResponse> GetByIdAsync(int id)
    {
        try
        {
            // The aliases come from nameof, so each column name matches a SaleFactorResponse
            // property. SqlQueryRaw maps columns to properties by name, so renaming a property
            // keeps the mapping without editing the SQL text.
            string query = $@"
            SELECT ARB_DSL AS {nameof(SaleFactorResponse.RowId)},
                   ARB_REF AS {nameof(SaleFactorResponse.Id)}, dbo.DateToPersian(ARB_DAT) AS {nameof(SaleFactorResponse.FactorDate)},
                   dbo.GetUserNameByUserId(ARB_RSV) AS {nameof(SaleFactorResponse.FactorUserName)}, 
                   acc.Code + ' - ' + acc.Title AS {nameof(SaleFactorResponse.AccountTitle)}, 
                   account.Code + ' - ' + account.Title AS {nameof(SaleFactorResponse.CustomerTitle)}, 
                   dbo.GetAccountingRelFileHeaderCustomerDetails(ARH.ARH_SLH,'FRSH') as {nameof(SaleFactorResponse.CustomerDetail)},
                   acc.Code AS {nameof(SaleFactorResponse.AccountCode)},
                   account.Code AS {nameof(SaleFactorResponse.CustomerCode)},
                   mainAccount.SLM_NAM AS {nameof(SaleFactorResponse.MainCustomerTitle)},
                   mainAccount.SLM_COD AS {nameof(SaleFactorResponse.MainCustomerCode)},
                   ARB_DES AS {nameof(SaleFactorResponse.Description)},
                   ARH_NUM AS {nameof(SaleFactorResponse.FactorNumber)},
                   ARB_REC AS {nameof(SaleFactorResponse.RelRecordId)},
                   ARB_RSV AS {nameof(SaleFactorResponse.FactorUserId)},
                   dbo.CalculateTotalSaleFactorAmount(ARB_SLH) as {nameof(SaleFactorResponse.Amount)}
                FROM ACC_ARB_TBL ARB
                    INNER JOIN ACC_ARH_TBL ARH ON ARB.ARB_REF = ARH.ARH_RECiD
                    INNER JOIN ACC_ACC_TBL acc ON acc.acc_Ref = ARB.acc_Ref
                    INNER JOIN ACC_SLH_TBL account ON account.SLH_REF = ARH.arh_SLH
                    INNER JOIN ACC_SLM_TBL mainAccount on mainAccount.SLM_REF = account.SLH_SLM_REF 
                WHERE ARB_DSL = @id and Arh_Tfr is null";
            // Each call creates its own context and disposes it when the method returns.
            using var _unitOfWork = new UnitOfWork(new AlbenorDBContext());
            // A missing row becomes an InvalidOperationException, which the catch below turns into
            // a logged null. The caller therefore sees the same null for "not found" and for a
            // database error.
            return await _unitOfWork.Context.Database.SqlQueryRaw<SaleFactorResponse>(query, new SqlParameter("@id", id)).FirstOrDefaultAsync()
                   ?? throw new InvalidOperationException();
        }
        catch (Exception exception)
        {
            // Every failure is logged here, including the not-found case.
            ExceptionLogger.Log(exception);
            return null;
        }
    }

    #endregion
    #region Get Sales Overview By Customer

    /// <summary>
    /// دریافت گزارش فروش خلاصه بر اساس مشتری با فیلتر تاریخ - SQL خام
    /// </summary>
    public async Task<SalesOverviewByCustomerResponse> GetSalesOverviewByCustomerAsync(SalesOverviewRequest request)
    {
        try
        {
            // فیلتر تاریخ با ترتیب صحیح (از قدیمی به جدید)
            var datePart = string.Empty;

            // Exactly one of four cases applies: both dates, only start, only end, or neither.
            // With neither, datePart stays empty and the queries have no date condition. Each
            // fragment starts with AND because it is appended after existing WHERE conditions.
            if (request.StartPersianDate.HasAValue() && request.EndPersianDate.HasAValue())
            {
                // Both bounds are inclusive. The converted date of each row is compared with the
                // request value passed as a parameter, not spliced into the SQL text.
                datePart = "AND (dbo.DateToPersian(ARB.ARB_DAT) >= @StartDate AND dbo.DateToPersian(ARB.ARB_DAT) <= @EndDate)";
            }
            else if (request.StartPersianDate.HasAValue())
            {
                datePart = "AND dbo.DateToPersian(ARB.ARB_DAT) >= @StartDate";
            }
            else if (request.EndPersianDate.HasAValue())
            {
                datePart = "AND dbo.DateToPersian(ARB.ARB_DAT) <= @EndDate";
            }

            // کوئری SQL #1: دریافت فاکتورهای فروش به تفکیک مشتری
            string customerQuery = $@"
                SELECT 
                    ARH.arh_Slh as {nameof(AccountSumResult.Acc_Ref)}, 
                    SUM(ARB.ARB_BES) as {nameof(AccountSumResult.Count)}
                FROM [dbo].[ACC_ARB_TBL] ARB with (nolock)
                    INNER JOIN dbo.ACC_ARH_TBL ARH with (nolock) ON ARB.ARB_REF = ARH.ARH_REF
                WHERE 
                    ARH.arh_rct = 2 
                    AND ARH.arh_Tfr IS NULL
                    {datePart}
                GROUP BY ARH.arh_Slh
                ORDER BY SUM(ARB.ARB_BES) DESC";

            // کوئری SQL #2: دریافت مرجوعی‌ها به تفکیک مشتری
            string returnQuery = $@"
                SELECT 
                    ARH.arh_Slh as {nameof(AccountSumResult.Acc_Ref)}, 
                    SUM(ARB.ARB_BES) as {nameof(AccountSumResult.Count)}
                FROM [dbo].[ACC_ARB_TBL] ARB with (nolock)
                    INNER JOIN dbo.ACC_ARH_TBL ARH with (nolock) ON ARB.ARB_REF = ARH.ARH_REF
                WHERE 
                    ARH.arh_rct = 3 
                    AND ARH.arh_Tfr IS NULL
                    {datePart}
                GROUP BY ARH.arh_Slh
                ORDER BY SUM(ARB.ARB_BES) DESC";

            // اجرای کوئری‌های موازی
            List<AccountSumResult> customerSalesRaw = [];
            // Each task assigns its own list, and both are read only after WhenAll completes, so
            // the merge below sees both results.
            List<AccountSumResult> returnSalesRaw = [];

            // The two aggregate queries run at the same time. Each one uses its own UnitOfWork and
            // context because an EF Core DbContext does not allow concurrent operations.
            await Task.WhenAll(
                Task.Run(async () =>
                {
                    using var unitOfWork = new UnitOfWork(new AlbenorDBContext());

                    // CreateDateParameters is called separately for each query. This gives each
                    // command its own SqlParameter instances, since one SqlParameter cannot belong
                    // to two commands.
                    customerSalesRaw = await unitOfWork.Context.Database
                        .SqlQueryRaw<AccountSumResult>(customerQuery, CreateDateParameters(request))
                        .ToListAsync();
                }),
                Task.Run(async () =>
                {
                    using var unitOfWork = new UnitOfWork(new AlbenorDBContext());

                    returnSalesRaw = await unitOfWork.Context.Database
                        .SqlQueryRaw<AccountSumResult>(returnQuery, CreateDateParameters(request))
                        .ToListAsync();
                })
            );

            // ترکیب و ادغام نتایج
            var allAccounts = customerSalesRaw.Select(c => c.Acc_Ref)
                .Union(returnSalesRaw.Select(r => r.Acc_Ref))
                .Distinct();

            var customerSummary = new List<SalesOverviewByCustomerResponse.Detail>();

            // مرحله 1: جمع‌آوری داده‌های خام
            var accountIdData = new List<(int AccountId, long Sales, long Returns, long Net)>();

            foreach (var accountId in allAccounts)
            {
                // A customer that appears on only one side gets 0 for the other. Example: sales
                // {5: 1000} and returns {5: 200, 7: 50} give customer 5 sales 1000, returns 200,
                // net 800, and customer 7 sales 0, returns 50, net -50.
                var sales = customerSalesRaw.FirstOrDefault(c => c.Acc_Ref == accountId)?.Count ?? 0L;
                var returns = returnSalesRaw.FirstOrDefault(r => r.Acc_Ref == accountId)?.Count ?? 0L;
                // Net can be negative when returns exceed sales in the period.
                var net = sales - returns;

                accountIdData.Add((accountId, sales, returns, net));
            }

            // مرحله 2: دریافت اطلاعات حساب‌ها
            var accountInfoDict = new Dictionary<int, (string Name, string Code)>();

            // The name lookup is skipped when neither query returned rows, and the report is then
            // empty.
            if (accountIdData.Count != 0)
            {
                await Task.Run(async () =>
                {
                    using var unitOfWork = new UnitOfWork(new AlbenorDBContext());
                    var accountInfoQuery = unitOfWork.GenericRepository<IAccountRepository>();

                    // All names are fetched in one query by filtering on the collected ids. The
                    // result becomes a dictionary keyed by account id, holding "Title - Code" and
                    // the bare code.
                    accountInfoDict = await accountInfoQuery.Get()
                        .AsNoTracking()
                        .OrderBy(c => c.Id)
                        .Where(a => accountIdData.Select(x => x.AccountId).Contains(a.Id))
                        .Select(a => new
                        {
                            a.Id,
                            FullName = $"{a.Title} - {a.Code}",
                            a.Code
                        })
                        .ToDictionaryAsync(
                            a => a.Id,
                            a => (a.FullName, a.Code)
                        );
                });
            }

            // مرحله 3: ساخت لیست نهایی با داده‌های از پیش محاسبه شده
            foreach (var (accountId, sales, returns, net) in accountIdData)
            {
                // An id with no matching account row falls back to a fixed name and code pair, so
                // every merged id still appears in the report.
                var _accountInfo = accountInfoDict.TryGetValue(accountId, out var info)
                    ? info
                    : ("شخصی", "99-00-000-000-0000-00-0-00");

                // Rows keep the merge order: customers from the sales result in descending total,
                // then customers that appear only in returns.
                customerSummary.Add(new SalesOverviewByCustomerResponse.Detail
                {
                    AccountId = accountId,
                    CustomerName = _accountInfo.Item1,
                    AccountingCode = _accountInfo.Item2,
                    TotalSales = sales,
                    TotalReturns = returns,
                    NetSales = net
                });
            }

            // FilterInfo describes the same date bounds that were applied to the queries.
            return new SalesOverviewByCustomerResponse
            {
                Reports = customerSummary,
                FilterInfo = GenerateFilterInfo(request)
            };
        }
        catch (Exception exception)
        {
            // Any failure in the queries, the lookup or the merge yields null rather than a
            // partial report.
            ExceptionLogger.Log(exception);
            return null;
        }
    }

    /// <summary>
    /// ساخت پارامترهای تاریخ برای کوئری‌ها
    /// </summary>
    private static SqlParameter[] CreateDateParameters(SalesOverviewRequest request)
    {
        // Both parameters are always supplied, even when the chosen fragment references one or
        // neither of them. A missing date is sent as DBNull.Value rather than as a C# null.
        return
        [
            new SqlParameter("@StartDate", (object)request.StartPersianDate ?? DBNull.Value),
            new SqlParameter("@EndDate", (object)request.EndPersianDate ?? DBNull.Value)
        ];
    }

    /// <summary>
    /// تولید اطلاعات فیلتر اعمال شده
    /// </summary>
    private string GenerateFilterInfo(SalesOverviewRequest request)
    {
        // The branches mirror the date-fragment selection in the overview methods, so the label
        // matches the filter that was actually applied.
        if (request.StartPersianDate.HasAValue() && request.EndPersianDate.HasAValue())
        {
            return $"📅 از تاریخ {request.StartPersianDate} تا {request.EndPersianDate}";
        }
        if (request.StartPersianDate.HasAValue())
        {
            return $"📅 از تاریخ {request.StartPersianDate}";
        }
        if (request.EndPersianDate.HasAValue())
        {
            return $"📅 تا تاریخ {request.EndPersianDate}";
        }
        // Returned when neither date is present, which is also the case where no date condition is
        // added.
        return "📅 بدون فیلتر تاریخ";
    }
    /// <summary>
    /// دریافت گزارش فروش خلاصه بر اساس ریز حساب - کوئری SQL خام
    /// </summary>
    public async Task<SalesOverviewByMainAccountResponse> GetSalesOverviewByMainAccountAsync(SalesOverviewRequest request)
    {
        try
        {
            // Unlike the customer overview, these fragments carry no leading AND because the query
            // writes "AND {datePart}" itself. The "1=1" default keeps that AND followed by a valid
            // condition.
            string datePart;
            if (request.StartPersianDate.HasAValue() && request.EndPersianDate.HasAValue())
            {
                datePart = "(dbo.DateToPersian(ARB.ARB_DAT) >= @StartDate AND dbo.DateToPersian(ARB.ARB_DAT) <= @EndDate)";
            }
            else if (request.StartPersianDate.HasAValue())
            {
                datePart = "dbo.DateToPersian(ARB.ARB_DAT) >= @StartDate";
            }
            else if (request.EndPersianDate.HasAValue())
            {
                datePart = "dbo.DateToPersian(ARB.ARB_DAT) <= @EndDate";
            }
            else
            {
                // An always-true condition that leaves the rows unfiltered when no date is given.
                datePart = "1=1";
            }

            // کوئری #1: دریافت فاکتورهای فروش به تفکیک حساب اصلی مشتری
            string salesQuery = $@"
                SELECT 
                    ISNULL(PRN.SLM_REF, -1) as {nameof(MainAccountSumResult.MainAccountCode)}, 
                    SUM(ARB.ARB_BES) as {nameof(MainAccountSumResult.TotalAmount)}
                FROM [dbo].[ACC_ARB_TBL] ARB with (nolock)
                    INNER JOIN dbo.ACC_ARH_TBL ARH with (nolock) ON ARB.ARB_REF = ARH.ARH_REF
                    INNER JOIN dbo.ACC_SLH_TBL SLH with (nolock) ON ARH.arh_Slh = SLH.SLH_REF
                    LEFT JOIN dbo.ACC_SLM_TBL PRN with (nolock) ON SLH.SLH_SLM_REF = PRN.SLM_REF
                WHERE 
                    ARH.arh_rct = 2 
                    AND ARH.arh_Tfr IS NULL
                    AND {datePart}
                GROUP BY ISNULL(PRN.SLM_REF, -1)
                ORDER BY SUM(ARB.ARB_BES) DESC";

            // کوئری #2: دریافت مرجوعی‌ها به تفکیک حساب اصلی مشتری
            string returnsQuery = $@"
                SELECT 
                    ISNULL(PRN.SLM_REF, -1) as {nameof(MainAccountSumResult.MainAccountCode)}, 
                    SUM(ARB.ARB_BES) as {nameof(MainAccountSumResult.TotalAmount)}
                FROM [dbo].[ACC_ARB_TBL] ARB with (nolock)
                    INNER JOIN dbo.ACC_ARH_TBL ARH with (nolock) ON ARB.ARB_REF = ARH.ARH_REF
                    INNER JOIN dbo.ACC_SLH_TBL SLH with (nolock) ON ARH.arh_Slh = SLH.SLH_REF
                    LEFT JOIN dbo.ACC_SLM_TBL PRN with (nolock) ON SLH.SLH_SLM_REF = PRN.SLM_REF
                WHERE 
                    ARH.arh_rct = 3 
                    AND ARH.arh_Tfr IS NULL
                    AND {datePart}
                GROUP BY ISNULL(PRN.SLM_REF, -1)
                ORDER BY SUM(ARB.ARB_BES) DESC";

            // اجرای موازی
            List<MainAccountSumResult> salesData = [];
            // As in the customer overview, each task fills its own list, and both are read only
            // after WhenAll.
            List<MainAccountSumResult> returnsData = [];

            // The two queries run concurrently on separate contexts. The LEFT JOIN with ISNULL
            // groups invoices whose customer has no matching ACC_SLM_TBL row under the key -1.
            await Task.WhenAll(
                Task.Run(async () =>
                {
                    using var unitOfWork = new UnitOfWork(new AlbenorDBContext());
                    salesData = await unitOfWork.Context.Database
                        .SqlQueryRaw<MainAccountSumResult>(salesQuery, CreateDateParameters(request))
                        .ToListAsync();


                }),
                Task.Run(async () =>
                {
                    using var unitOfWork = new UnitOfWork(new AlbenorDBContext());
                    returnsData = await unitOfWork.Context.Database
                        .SqlQueryRaw<MainAccountSumResult>(returnsQuery, CreateDateParameters(request))
                        .ToListAsync();

                })
            );

            // ترکیب و ادغام
            var allMainAccountCodes = salesData.Select(s => s.MainAccountCode)
                .Union(returnsData.Select(r => r.MainAccountCode))
                .Distinct();

            var reportData = new List<SalesOverviewByMainAccountResponse.Detail>();

            // A single context serves the per-row name lookups below. They run one after another
            // in the loop, so this context is never used concurrently.
            using var _unitOfWork = new UnitOfWork(new AlbenorDBContext());

            foreach (var mainAccountCode in allMainAccountCodes)
            {
                // Missing sides count as zero, the same way as in the customer overview.
                var sales = salesData.FirstOrDefault(s => s.MainAccountCode == mainAccountCode)?.TotalAmount ?? 0L;
                var returns = returnsData.FirstOrDefault(r => r.MainAccountCode == mainAccountCode)?.TotalAmount ?? 0L;
                var net = sales - returns;
                string mainAccountName;

                // -1 is the ISNULL key produced by the queries, so it gets a fixed label instead
                // of a lookup.
                if (mainAccountCode == -1)
                {
                    mainAccountName = "سایر حساب‌ها";
                }
                else
                {
                    // Runs one query per parent-account key inside the loop, so the number of
                    // round trips grows with the number of distinct keys.
                    var mainAccount = await _unitOfWork.GenericRepository<ISubsidiaryAccountRepository>()
                        .Get(m => m.Id == mainAccountCode)
                        .AsNoTracking()
                        .FirstOrDefaultAsync();

                    // A key with no matching row still gets a label built from the key itself, so
                    // the report row is kept.
                    mainAccountName = mainAccount != null
                        ? $"{mainAccount.Title} - {mainAccount.Code}"
                        : $"حساب #{mainAccountCode}";
                }

                // Row order follows the union: keys from the sales result in descending total,
                // then keys found only in returns.
                reportData.Add(new SalesOverviewByMainAccountResponse.Detail
                {
                    MainAccountId = mainAccountCode,
                    CustomerName = mainAccountName,
                    TotalSales = sales,
                    TotalReturns = returns,
                    NetSales = net
                });

            }

            return new SalesOverviewByMainAccountResponse
            {
                Reports = reportData,
                FilterInfo = GenerateFilterInfo(request)
            };

        }
        catch (Exception exception)
        {
            // As in the other methods, the error is logged and null is returned, so callers must
            // handle a null report.
            ExceptionLogger.Log(exception);
            return null;
        }
    }
    #endregion
}
