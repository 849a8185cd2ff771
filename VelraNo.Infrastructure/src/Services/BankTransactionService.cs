/*
 * Records bank deposits and withdrawals for a center and reads them back as filtered, paged lists
 * with totals, or as an Excel export. Every create method stamps the row with the current center
 * and adds it to the shared `ApplicationDbContext`. It writes to the database only when `saveNow`
 * is true, so a caller can batch it with other changes into one `SaveChangesAsync`. The rollback
 * methods find earlier rows by the same keys the create methods set (reception links, account
 * document id, wallet plus bank plus date) and remove them. The read methods share one filter
 * builder, then fill in person names from wallet and reception lookups.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.BankTransaction;
using VelraNo.Application.DTOs.Responses.BankTransaction;
using VelraNo.Application.Extensions;
using VelraNo.Application.Models;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services
{
    /// <summary>
    /// Service over `BankTransaction` rows. It holds no state of its own beyond injected
    /// collaborators, so all pending work lives in the injected context's change tracker.
    /// </summary>
    public class BankTransactionService : IBankTransactionService, IScopedDependency
    {
        /// <summary>
        /// Shared unit of work: rows added or removed here stay pending in this context until
        /// someone calls `SaveChangesAsync`, either here via `saveNow` or by the caller.
        /// </summary>
        private readonly ApplicationDbContext _context;
        /// <summary>
        /// Supplies the current center, which is stamped on new rows and used to scope every read
        /// query.
        /// </summary>
        private readonly ICenterService _centerService;
        /// <summary>
        /// Used only to turn the export rows into an Excel stream.
        /// </summary>
        private readonly IDocumentService _documentService;
        /// <summary>
        /// Used both for in-memory mapping (export) and for query projection through its
        /// `ConfigurationProvider` (paged lists).
        /// </summary>
        private readonly IMapper _mapper;

        public BankTransactionService(
            ApplicationDbContext context,
            ICenterService centerService,
            IDocumentService documentService,
            IMapper mapper
        )
        {
            _context = context;
            _centerService = centerService;
            _documentService = documentService;
            _mapper = mapper;
        }

        /// <summary>
        /// Adds one deposit linked to a single reception, carrying a fixed description. With
        /// `saveNow` false the row is only tracked, so it is lost if the caller never saves the
        /// context.
        /// </summary>
        public async Task DepositForReceptionAsync(
            CreateBankTransactionForCreateReception request,
            bool saveNow = false
        )
        {
            ArgumentNullException.ThrowIfNull(request, nameof(request));

            // Read before building the entity so the row can be tagged with the center through
            // `SetCenter` below.
            var centerInfo = _centerService.GetCenterId();

            var newBankTransaction = new BankTransaction
            {
                Type = BankTransactionType.Deposit,
                BankId = request.BankId,
                ReceptionIds = new()
                {
                    new()
                    {
                        // This link row is what `RollBackReceptionTransactionAsync` and the list
                        // filter by `ReceptionId` later match on.
                        ReceptionId = request.ReceptionId,
                    },
                },
                Amount = request.Amount,
                Description = "واریز بابت پذیرش",
                TransactionDate = request.TransactionDate,
            };
            newBankTransaction.SetCenter(centerInfo);

            _context.BankTransactions.Add(newBankTransaction);

            // Default false lets this call join a larger save done by the caller.
            if (saveNow)
            {
                await _context.SaveChangesAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Like the single-reception deposit, but one deposit is linked to every reception id in
        /// the request. For example, ids [4, 9] with amount 500 give one row of 500 with two link
        /// rows. An empty id list yields a deposit with no reception links, and a null list throws
        /// on `Select`.
        /// </summary>
        public async Task DepositForReceptionDebtSettlementAsync(
            CreateBankTransactionForReceptionDebtSettlement request,
            bool saveNow = false
        )
        {
            ArgumentNullException.ThrowIfNull(request, nameof(request));

            var centerInfo = _centerService.GetCenterId();

            var newBankTransaction = new BankTransaction
            {
                Type = BankTransactionType.Deposit,
                BankId = request.BankId,
                ReceptionIds = request
                    .ReceptionIds.Select(x => new BankTransactionReceptionId() { ReceptionId = x })
                    .ToList(),
                Amount = request.Amount,
                Description = $" واریز بابت تسویه بدهی پذیرش",
                TransactionDate = request.TransactionDate,
            };
            newBankTransaction.SetCenter(centerInfo);

            _context.BankTransactions.Add(newBankTransaction);

            if (saveNow)
            {
                await _context.SaveChangesAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Adds a deposit tied to a wallet instead of a reception.
        /// `RollBackChargeWalletTransactionAsync` later finds it by that wallet id, bank id and
        /// exact transaction date.
        /// </summary>
        public async Task DepositForChargeWalletAsync(
            CreateBankTransactionForChargeWallet request,
            bool saveNow = false
        )
        {
            ArgumentNullException.ThrowIfNull(request, nameof(request));

            var centerInfo = _centerService.GetCenterId();

            var newBankTransaction = new BankTransaction
            {
                Type = BankTransactionType.Deposit,
                BankId = request.BankId,
                WalletId = request.WalletId,
                Amount = request.Amount,
                Description = $"بابت شارژ کیف پول",
                TransactionDate = request.TransactionDate,
            };
            newBankTransaction.SetCenter(centerInfo);

            _context.BankTransactions.Add(newBankTransaction);

            if (saveNow)
            {
                await _context.SaveChangesAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Records a transfer between two banks as a pair of rows: a deposit on `request.BankId`
        /// and a withdrawal of the same amount on `SourceBankId`. Both rows share
        /// `AccountDocumentId`, so `RollBackAccountDocumentTransactionAsync` removes both together.
        /// </summary>
        public async Task DepositFromTransferAsync(
            CreateBankTransactionForTransferFromBank request,
            bool saveNow = false
        )
        {
            ArgumentNullException.ThrowIfNull(request, nameof(request));

            var centerInfo = _centerService.GetCenterId();
            // Names are fetched only for the descriptions. A missing bank gives null, which string
            // interpolation renders as empty text, so the rows are still created.
            var sourceBankName = await _context
                .Banks.Where(x => x.Id == request.SourceBankId)
                .Select(x => x.Name)
                .FirstOrDefaultAsync()
                .ConfigureAwait(false);

            var destinationBankName = await _context
                .Banks.Where(x => x.Id == request.BankId)
                .Select(x => x.Name)
                .FirstOrDefaultAsync()
                .ConfigureAwait(false);

            var newBankTransaction = new BankTransaction
            {
                Type = BankTransactionType.Deposit,
                BankId = request.BankId,
                Amount = request.Amount,
                Description = $"انتقال از حساب {sourceBankName}",
                TransactionDate = request.TransactionDate,
                AccountDocumentId = request.AccountDocumentId,
            };
            newBankTransaction.SetCenter(centerInfo);

            // The withdrawal side of the transfer, mirroring the deposit so the two banks'
            // balances move by the same amount in opposite directions.
            var sourceBankTransaction = new BankTransaction
            {
                Type = BankTransactionType.Withdraw,
                BankId = request.SourceBankId,
                Amount = request.Amount,
                Description = $"انتقال به حساب {destinationBankName}",
                TransactionDate = request.TransactionDate,
                AccountDocumentId = request.AccountDocumentId,
            };
            sourceBankTransaction.SetCenter(centerInfo);

            // Both rows are added before any save, so with `saveNow` true they are written in the
            // same `SaveChangesAsync` call.
            _context.BankTransactions.Add(newBankTransaction);
            _context.BankTransactions.Add(sourceBankTransaction);

            if (saveNow)
            {
                await _context.SaveChangesAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Adds a withdrawal linked to one reception, recording money paid back when that reception
        /// is revoked. The amount is stored as given, and the withdraw type is what makes it
        /// subtract in the totals.
        /// </summary>
        public async Task WithdrawForRevokeReceptionAsync(
            CreateBankTransactionForRevokeReception request,
            bool saveNow = false
        )
        {
            ArgumentNullException.ThrowIfNull(request, nameof(request));

            var centerInfo = _centerService.GetCenterId();

            var newBankTransaction = new BankTransaction
            {
                Type = BankTransactionType.Withdraw,
                BankId = request.BankId,
                ReceptionIds = new()
                {
                    new()
                    {
                        ReceptionId = request.ReceptionId,
                    },
                },
                Amount = request.Amount,
                Description = "بازگشت وجه بابت ابطال پذیرش",
                TransactionDate = request.TransactionDate,
            };
            newBankTransaction.SetCenter(centerInfo);

            _context.BankTransactions.Add(newBankTransaction);

            if (saveNow)
            {
                await _context.SaveChangesAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Removes every transaction linked to the reception whose `FixReceptionBalance` flag
        /// equals the argument. With the default false, rows made by
        /// `WithdrawForFixingReceptionBalanceAsync` (flag true) are left alone. Passing true
        /// removes only those rows, so clearing both kinds takes two calls. No match means an empty
        /// `RemoveRange` and nothing changes.
        /// </summary>
        public async Task RollBackReceptionTransactionAsync(
            int receptionId,
            bool fixReceptionBalance = false,
            bool saveNow = false
        )
        {
            // Rows are loaded into the tracker first because `RemoveRange` needs tracked entities
            // to mark as deleted.
            var edits = await _context
                .BankTransactions.Where(x =>
                    x.FixReceptionBalance == fixReceptionBalance
                    && x.ReceptionIds.Any(r => r.ReceptionId == receptionId)
                )
                .ToListAsync()
                .ConfigureAwait(false);

            _context.BankTransactions.RemoveRange(edits);

            if (saveNow)
            {
                await _context.SaveChangesAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Removes all rows carrying the account document id, including both halves of a transfer
        /// made by `DepositFromTransferAsync`.
        /// </summary>
        public async Task RollBackAccountDocumentTransactionAsync(
            int accountDocumentId,
            bool saveNow = false
        )
        {
            var edits = await _context
                .BankTransactions.Where(x => x.AccountDocumentId == accountDocumentId)
                .ToListAsync()
                .ConfigureAwait(false);

            _context.BankTransactions.RemoveRange(edits);

            if (saveNow)
            {
                await _context.SaveChangesAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Finds charge-wallet rows by wallet, bank and an exact `TransactionDate` match. The time
        /// passed must equal the stored value exactly, or nothing is removed.
        /// </summary>
        public async Task RollBackChargeWalletTransactionAsync(
            int walletId,
            int bankId,
            DateTime time,
            bool saveNow = false
        )
        {
            var edits = await _context
                .BankTransactions.Where(x =>
                    x.WalletId == walletId && x.BankId == bankId && x.TransactionDate == time
                )
                .ToListAsync()
                .ConfigureAwait(false);

            _context.BankTransactions.RemoveRange(edits);

            if (saveNow)
            {
                await _context.SaveChangesAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Builds the shared query for the list, summary and export methods. It scopes to the
        /// current center and the request's date range, orders newest first and disables tracking.
        /// It then narrows by the optional bank, type and reception filters. It throws if `request`
        /// is null.
        /// </summary>
        private IQueryable<BankTransaction> GetBankTransactionFilter(
            GetBankTransactionListParams request
        )
        {
            ArgumentNullException.ThrowIfNull(request, nameof(request));

            var centerInfo = _centerService.GetCenterId();

            var filter = _context
                .BankTransactions.FilterCenter(centerInfo)
                .FilterByDateTime(request, x => x.TransactionDate)
                .OrderByDescending(x => x.TransactionDate)
                .AsQueryable()
                .AsNoTracking();

            // Applied only for a non-empty array: a null or empty `BankIds` means all banks.
            if (request.BankIds is { Length: > 0 })
            {
                filter = filter.Where(x => request.BankIds.Any(id => id == x.BankId));
            }

            if (request.Type != null)
            {
                // The enum is cast to int because `request.Type` is compared as a number.
                filter = filter.Where(x => (int)x.Type == request.Type);
            }

            if (request.ReceptionId != null)
            {
                // Matches a transaction if any of its reception links has the id, so a debt
                // settlement linked to several receptions shows up for each of them.
                filter = filter.Where(x =>
                    x.ReceptionIds.Any(r => r.ReceptionId == request.ReceptionId)
                );
            }

            return filter;
        }

        /// <summary>
        /// Returns one page of transactions with names filled in. In `ExtraData` it adds totals
        /// over the whole filtered set, totals for the current page only, and per-bank breakdowns
        /// at both levels.
        /// </summary>
        public async Task<PagedList<GetBankTransactionListResponse>> GetAsync(
            GetBankTransactionListParams request
        )
        {
            var centerInfo = _centerService.GetCenterId();

            // `filter` is kept as a query, not a list, so it is run again below for the full-set
            // sums and bank summary independent of paging.
            var filter = GetBankTransactionFilter(request).Include(x => x.Bank);

            var result = await filter
                .ToPagedList<BankTransaction, GetBankTransactionListResponse>(_mapper.ConfigurationProvider, request.PageNumber, request.PageSize)
                .ConfigureAwait(false);

            // Ids are gathered from the current page only, so the lookups below fetch just what
            // this page needs. Only the first reception of each row is used for the name.
            List<int>? receptionIds = result
                .List.Where(x => x.ReceptionIds != null && x.ReceptionIds.Any())
                .Select(x => x.ReceptionIds.First().ReceptionId)
                .ToList();
            List<int>? walletIds = result
                .List.Where(x => x.WalletId != null)
                .Select(x => x.WalletId!.Value)
                .ToList();

            // Scoped to the current center, so a wallet of another center is not found and falls
            // back to the placeholder.
            Dictionary<int, string>? wallets = await _context
                .Wallets.FilterCenter(centerInfo)
                .Where(x => walletIds.Contains(x.Id))
                .Select(x => new
                {
                    x.Id,
                    PersonFullName = x.User.FirstName + " " + x.User.LastName,
                })
                .ToDictionaryAsync(w => w.Id, w => w.PersonFullName)
                .ConfigureAwait(false);

            Dictionary<int, ReceptionInfoPerson>? receptions = await _context
                .Receptions.FilterCenter(centerInfo)
                .Where(x => receptionIds.Contains(x.Id))
                .Select(x => new
                {
                    x.Id,
                    PatientFullName = x.Patient.User.FirstName + " " + x.Patient.User.LastName,
                    CreatorFullName = x.Creator.FirstName + " " + x.Creator.LastName,
                })
                .ToDictionaryAsync(r => r.Id, r => new ReceptionInfoPerson(
                    r.PatientFullName,
                    r.CreatorFullName
                ))
                .ConfigureAwait(false);

            // The wallet check runs first, so a row with a wallet takes its name from the wallet
            // even if it also has reception links. Only reception rows get a creator name.
            foreach (var item in result.List)
            {
                if (item.WalletId is not null)
                {
                    // The wallet can be missing from the lookup when it no longer exists or
                    // belongs to another center, because the lookup is limited to the current
                    // center. A placeholder name is used then, as for receptions below.
                    item.PersonFullName = wallets.TryGetValue(item.WalletId.Value, out var walletName)
                        ? walletName
                        : "نا مشخص";
                }
                else if (item.ReceptionIds?.Any() == true)
                {
                    // Uses the first link only: a settlement linked to receptions [4, 9] shows the
                    // patient of reception 4.
                    if (receptions.TryGetValue(item.ReceptionIds[0].ReceptionId, out var receptionInfo))
                    {
                        item.PersonFullName = receptionInfo.PatientFullName;
                        item.CreatorFullName = receptionInfo.CreatorFullName;
                    }
                    else
                    {
                        item.PersonFullName = "نا مشخص";
                    }
                }
            }

            // محاسبه جمع اصلی (بالای صفحه)
            var sumOfIncome = await filter
                .Where(x => x.Type == BankTransactionType.Deposit)
                .SumAsync(x => x.Amount)
                .ConfigureAwait(false);

            var sumOfExpense = await filter
                .Where(x => x.Type == BankTransactionType.Withdraw)
                .SumAsync(x => x.Amount)
                .ConfigureAwait(false);

            // Net over the whole filtered set: deposits minus withdrawals.
            var balance = sumOfIncome - sumOfExpense;

            // محاسبه جمع خلاصه
            var summaryIncome = result
                .List.Where(x => x.Type == BankTransactionType.Deposit)
                .Sum(x => x.Amount);

            var summaryExpense = result
                .List.Where(x => x.Type == BankTransactionType.Withdraw)
                .Sum(x => x.Amount);

            var summaryBalance = summaryIncome - summaryExpense;

            // خلاصه بانک‌ها (دریافتی/برداشت/مجموع)
            var summaryBanks = await filter
                .Select(x => new
                {
                    x.BankId,
                    BankName = x.Bank.Name,
                    x.Amount,
                    x.Type,
                })
                .ToListAsync()
                .ConfigureAwait(false);

            // One entry per bank id, using the bank name of the first row in the group. Deposits
            // and withdrawals are summed separately, so a bank with only withdrawals shows 0
            // received.
            var bankSummaryAll = summaryBanks
                .GroupBy(x => x.BankId)
                .Select(g => new GetBankTransactionListResponse.BankSummaryReport(
                    g.Key,
                    g.First().BankName,
                    g.Where(x => x.Type == BankTransactionType.Deposit).Sum(x => x.Amount),
                    g.Where(x => x.Type == BankTransactionType.Withdraw).Sum(x => x.Amount)
                ))
                .ToList();

            // The same per-bank breakdown computed from the mapped rows of this page only.
            var bankSummaryByPage = result
                .List.Select(x => new
                {
                    x.BankId,
                    x.BankName,
                    x.Amount,
                    x.Type,
                })
                .GroupBy(x => x.BankId)
                .Select(g => new GetBankTransactionListResponse.BankSummaryReport(
                    g.Key,
                    g.First().BankName,
                    g.Where(x => x.Type == BankTransactionType.Deposit).Sum(x => x.Amount),
                    g.Where(x => x.Type == BankTransactionType.Withdraw).Sum(x => x.Amount)
                ))
                .ToList();

            // `ExtraData` is an anonymous object, so its property names are what readers of the
            // paged result see; renaming one changes that shape.
            result.ExtraData = new
            {
                BankSummaryAll = bankSummaryAll, // خلاصه کل فیلتر
                BankSummaryByPage = bankSummaryByPage,
                Income = balance,
                Expense = sumOfExpense,
                Total = sumOfIncome,
                SummaryIncome = summaryBalance,
                SummaryExpense = summaryExpense,
                SummaryTotal = summaryIncome,
            };

            return result;
        }

        /// <summary>
        /// Exports every filtered row, with no paging, to an Excel stream. It first applies the
        /// same name lookups as the paged list, then maps rows to the export shape.
        /// </summary>
        public async Task<MemoryStream> GetExportToExcelAsync(
            GetBankTransactionListParams request
        )
        {
            var centerInfo = _centerService.GetCenterId();

            // Entities are loaded with their bank and mapped in memory, unlike the paged list
            // which projects in the query.
            var list = await GetBankTransactionFilter(request)
                .Include(x => x.Bank)
                .ToListAsync()
                .ConfigureAwait(false);

            var result = _mapper.Map<List<GetBankTransactionListResponse>>(list);

            // Unlike the paged list, ids cover all exported rows, so the lookup queries grow with
            // the result size.
            List<int>? receptionIds = result
                .Where(x => x.ReceptionIds != null && x.ReceptionIds.Any())
                .Select(x => x.ReceptionIds.First().ReceptionId)
                .ToList();

            List<int>? walletIds = result
                .Where(x => x.WalletId != null)
                .Select(x => x.WalletId!.Value)
                .ToList();

            var wallets = await _context
                .Wallets.FilterCenter(centerInfo)
                .Where(x => walletIds.Contains(x.Id))
                .Select(x => new
                {
                    x.Id,
                    PersonFullName = x.User.FirstName + " " + x.User.LastName,
                })
                .ToListAsync()
                .ConfigureAwait(false);

            var receptions = await _context
                .Receptions.FilterCenter(centerInfo)
                .Where(x => receptionIds.Contains(x.Id))
                .Select(x => new
                {
                    x.Id,
                    PatientFullName = x.Patient.User.FirstName + " " + x.Patient.User.LastName,
                    CreatorFullName = x.Creator.FirstName + " " + x.Creator.LastName,
                })
                .ToDictionaryAsync(r => r.Id, r => new ReceptionInfoPerson(
                    r.PatientFullName,
                    r.CreatorFullName
                ))
                .ConfigureAwait(false);

            // The wallet lookup is loaded as a list and keyed here by wallet id for the loop
            // below.
            var wMap = wallets.ToDictionary(w => w.Id, w => w.PersonFullName);

            foreach (var item in result)
            {
                if (item.WalletId is not null)
                {
                    // Like the paged list, a wallet id with no match in the center-filtered
                    // lookup gets a placeholder name.
                    item.PersonFullName = wMap.TryGetValue(item.WalletId.Value, out var walletName)
                        ? walletName
                        : "نا مشخص";
                }
                else if (item.ReceptionIds?.Any() == true)
                {
                    if (receptions.TryGetValue(item.ReceptionIds[0].ReceptionId, out var receptionInfo))
                    {
                        item.PersonFullName = receptionInfo.PatientFullName;
                        item.CreatorFullName = receptionInfo.CreatorFullName;
                    }
                    else
                    {
                        item.PersonFullName = "نا مشخص";
                    }
                }
            }

            // Mapped after names are set so the export rows carry the filled-in person and creator
            // names.
            var excelList = _mapper.Map<List<GetBankTransactionListExportToExcelResponse>>(
                result
            );

            // The stream is returned to the caller as is, so the caller owns it and must read and
            // dispose it.
            var memoryStream = _documentService.ExportReportToExcel(
                new ExportToExcelModel<GetBankTransactionListExportToExcelResponse>
                {
                    Items = excelList,
                    SheetName = "Patients",
                    Title = "لیست بیماران",
                }
            );

            return memoryStream;
        }

        /// <summary>
        /// Returns a page of transactions whose `ExtraData` totals cover only the rows on that
        /// page, unlike `GetAsync`, which also sums the whole filtered set. Person names are not
        /// filled in here.
        /// </summary>
        public async Task<PagedList<GetBankTransactionListResponse>> GetTransactionSummaryAsync(
            GetBankTransactionListParams request
        )
        {
            var centerInfo = _centerService.GetCenterId();

            var result = await GetBankTransactionFilter(request)
                .ToPagedList<BankTransaction, GetBankTransactionListResponse>(_mapper.ConfigurationProvider, request.PageNumber, request.PageSize)
                .ConfigureAwait(false);

            // In-memory sums over the page. A page with deposits 200 and 300 and a withdrawal of
            // 100 gives 500, 100 and a net of 400.
            var sumOfIncome = result
                .List.Where(x => x.Type == BankTransactionType.Deposit)
                .Sum(x => x.Amount);
            var sumOfExpense = result
                .List.Where(x => x.Type == BankTransactionType.Withdraw)
                .Sum(x => x.Amount);
            var sum = sumOfIncome - sumOfExpense;

            result.ExtraData = new
            {
                Income = sum,
                Expense = sumOfExpense,
                Total = sumOfIncome,
            };

            return result;
        }

        /// <summary>
        /// Adds a withdrawal linked to one reception and marked `FixReceptionBalance = true`. The
        /// flag separates it from ordinary reception rows, so `RollBackReceptionTransactionAsync`
        /// removes it only when called with `fixReceptionBalance` true.
        /// </summary>
        public async Task WithdrawForFixingReceptionBalanceAsync(
            CreateBankTransactionForFixingReceptionBalance request,
            bool saveNow = false
        )
        {
            ArgumentNullException.ThrowIfNull(request, nameof(request));

            var centerInfo = _centerService.GetCenterId();

            var newBankTransaction = new BankTransaction
            {
                Type = BankTransactionType.Withdraw,
                BankId = request.BankId,
                ReceptionIds = new()
                {
                    new()
                    {
                        ReceptionId = request.ReceptionId,
                    },
                },
                Amount = request.Amount,
                Description = "پرداخت  به بیمار جهت بستانکاری پذیرش",
                TransactionDate = request.TransactionDate,
                FixReceptionBalance = true,
            };
            newBankTransaction.SetCenter(centerInfo);

            _context.BankTransactions.Add(newBankTransaction);

            if (saveNow)
            {
                await _context.SaveChangesAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Value built from the reception lookup in the list and export methods. It holds the
        /// patient name and the creator name, which may be null.
        /// </summary>
        public record ReceptionInfoPerson(string PatientFullName, string? CreatorFullName);
    }
}
