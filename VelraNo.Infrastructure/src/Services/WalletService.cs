/*
 * Keeps a wallet balance for each user in each center and records changes to it as wallet
 * transactions, so the balance and its history move together. Charges and payments go through
 * UpdateBalanceAsync or UpdateBalanceByUserIdAsync. These validate the request, change the tracked
 * Wallet row, register a bank deposit when a bank is given, and save; the by-user path also
 * creates a missing wallet and may send an SMS. Rollbacks reverse an entry's effect on the balance
 * and mark the entry deleted instead of removing it. Bulk methods wipe all wallets and rebuild
 * them from external accounting balances and open reception debts, reusing the same posting
 * methods inside one database transaction.
 */
using VelraNo.Application.DTOs.Requests.Wallet;
using VelraNo.Application.DTOs.Requests.BankTransaction;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.Helpers;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using AutoMapper;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.AppEnums;
using Microsoft.EntityFrameworkCore;
using VelraNo.Services.Dto.Requests;
using Ensure = VelraNo.Application.Helpers.Ensure;
using LicenseManager.Services.Services;
using VelraNo.Application.DTOs.Requests.CenterSetting;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.DTOs.Requests.Sms;
using VelraNo.Application.Models;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Infrastructure.Services
{
    public class WalletService : IWalletService, IScopedDependency
    {
        /// <summary>
        /// All methods share this context, so entities that one method loads or adds stay tracked
        /// and are written by the next SaveChangesAsync, whichever method calls it.
        /// RollBackReceptionTransactionAsync and the bulk rebuilds depend on this.
        /// </summary>
        private ApplicationDbContext _context;
        private ICenterService _centerService;
        private IUserService _userService;
        private ICenterSettingService _centerSettingService;
        private IMapper _mapper;
        private ISmsService _smsService;
        private IAlbenorAccountingApiService _albenorAccountingApiService;
        private ICenterAccountingTokenService _centerAccountingTokenService;
        private IBankTransactionService _bankTransactionService;

        public WalletService(ApplicationDbContext context, ICenterService centerService, IUserService userService, ICenterSettingService centerSettingService, IMapper mapper, ISmsService smsService, IAlbenorAccountingApiService accountingApiService, ICenterAccountingTokenService accountingTokenService, IBankTransactionService bankTransactionService)
        {
            _context = context;
            _centerService = centerService;
            _userService = userService;
            _centerSettingService = centerSettingService;
            _mapper = mapper;
            _smsService = smsService;
            _albenorAccountingApiService = accountingApiService;
            _centerAccountingTokenService = accountingTokenService;
            _bankTransactionService = bankTransactionService;
        }

        /// <summary>
        /// Creates the user's wallet in the given center, or in the current one when centerInfo is
        /// null, and returns its id. For an existing wallet it returns that id when balance is 0
        /// and throws BadRequestException otherwise, so an opening balance cannot be applied to a
        /// wallet that already exists. A nonzero balance also gets one Initialize entry of the same
        /// amount: balance 500 gives Balance 500 plus an Initialize entry of 500. A zero balance
        /// creates the wallet with no entries.
        /// </summary>
        public async Task<int> CreateAsync(int userId, long balance = 0, BaseCenterDto centerInfo = null)
        {
            if (centerInfo == null)
            {
                centerInfo = _centerService.GetCenterId();
            }

            // Only a wallet of this center counts: a user has one wallet in each center.
            var existWallet = await _context.Wallets.FilterCenter(centerInfo).Where(x => x.UserId == userId).Select(x => new
            {
                x.Id
            }).FirstOrDefaultAsync();
            if (existWallet != null && balance != 0)
            {
                throw new BadRequestException("برای این شخص قبلا کیف پول ایجاد شده است");
            }

            if (existWallet != null)
            {
                return existWallet.Id;
            }

            var wallet = new Wallet
            {
                UserId = userId,
                Balance = balance,
                DateModified = DateTime.Now,
                ModifierId = _userService.CurrentUserId()
            };
            wallet.SetCenter(centerInfo);

            if (balance != 0)
            {
                wallet.Transactions = new List<WalletTransaction>(1)
                {
                    new WalletTransaction
                    {
                        TransactionDate = DateTime.Now,
                        Amount = balance,
                        Description="مقدار اولیه",
                        CreatorId=_userService.CurrentUserId(),
                        Type=WalletTransactionType.Initialize
                    }
                };
            }
            _context.Wallets.Add(wallet);

            // The wallet and its Initialize entry are inserted by this one SaveChangesAsync, after
            // which the generated Id is available to return.
            await _context.SaveChangesAsync();

            return wallet.Id;
        }

        /// <summary>
        /// Reads only the Balance column of the wallet with this id in the current center; a wallet
        /// of another center counts as missing and raises BadRequestException.
        /// </summary>
        public async Task<long> GetBalanceAsync(int walletId)
        {
            var centerInfo = _centerService.GetCenterId();
            var walletInfo = await _context.Wallets.FilterCenter(centerInfo).Where(x => x.Id == walletId)
                .Select(x => new { x.Balance })
                .FirstOrDefaultAsync();
            if (walletInfo == null)
            {
                throw new BadRequestException("اطلاعات کیف پول یافت نشد");
            }
            return walletInfo.Balance;
        }
        
        /// <summary>
        /// Unlike GetBalanceAsync, a missing wallet is not an error: one is created with zero
        /// balance in the current center and 0 is returned, so this read may write to the database.
        /// </summary>
        public async Task<long> GetBalanceByUserIdAsync(int userId)
        {
            var centerInfo = _centerService.GetCenterId();
            var walletInfo = await _context.Wallets.FilterCenter(centerInfo).Where(x => x.UserId == userId)
                .Select(x => new { x.Balance })
                .FirstOrDefaultAsync();
            if (walletInfo == null)
            {
                await CreateAsync(userId, 0, centerInfo);
                return 0;
            }
            return walletInfo.Balance;
        }

        /// <summary>
        /// Returns the query task without awaiting it; the center falls back to the current one
        /// when centerInfo is null.
        /// </summary>
        public Task<bool> UserHasWalletAsync(int userId, BaseCenterDto centerInfo = null)
        {
            if (centerInfo == null)
            {
                centerInfo = _centerService.GetCenterId();
            }
            return _context.Wallets.FilterCenter(centerInfo).AnyAsync(x => x.UserId == userId);
        }

        /// <summary>
        /// Posts an Increase or Decrease to the wallet with request.WalletId in the current center
        /// and returns the new balance. ValidateUpdateBalanceAsync runs first, so Amount is
        /// positive and the type is one of those two. request.TransactionDate must have a value,
        /// because .Value is read without a check.
        /// </summary>
        public async Task<long> UpdateBalanceAsync(ChangeWalletBalanceByWalletIdDto request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));
            await ValidateUpdateBalanceAsync(request);

            var centerInfo = _centerService.GetCenterId();
            var wallet = await _context.Wallets.FilterCenter(centerInfo)
                .Where(x => x.Id == request.WalletId)
                .FirstOrDefaultAsync();
            if (wallet == null)
            {
                throw new BadRequestException("اطلاعات کیف پول یافت نشد");
            }
            // A wallet already below zero cannot be charged through this method;
            // UpdateBalanceByUserIdAsync lets internal requests past the same check.
            if (wallet.Balance < 0 && request.Type == WalletTransactionType.Increase)
            {
                throw new BadRequestException("جهت شارژ کیف پول باید ابتدا پذیرش های بدهکار تسویه شوند");
            }

            var transactionDate = request.TransactionDate.Value;
            // CreateDate records when the entry was made, while TransactionDate is the date the
            // caller supplies, and the two may differ.
            var createDate = DateTime.Now;

            wallet.DateModified = createDate;
            wallet.ModifierId = _userService.CurrentUserId();
            // Adding through wallet.Transactions ties the entry to this wallet, so the single
            // SaveChangesAsync below writes the entry and the new balance together.
            wallet.Transactions.Add(new WalletTransaction
            {
                Amount = request.Amount,
                Description = request.Description,
                AccountDocumentId = request.AccountDocumentId,
                Type = request.Type,
                CreatorId = _userService.CurrentUserId(),
                BankId = request.BankId,
                ReceptionId = request.ReceptionId,
                CreateDate = createDate,
                TransactionDate = transactionDate,
                RefundToUser = request.Type == WalletTransactionType.Decrease && request.RefundToUser
            });

            if (request.Type == WalletTransactionType.Increase)
            {
                // Only a charge that names a bank gets a bank deposit record, and that call runs
                // before this method's SaveChangesAsync.
                if (request.BankId.HasValue)
                {
                    //در صورت دریافت از طرف کاربر، تراکنش بانکی ثبت نخواهد شد
                    await _bankTransactionService.DepositForChargeWalletAsync(new CreateBankTransactionForChargeWallet(request.BankId.Value, wallet.Id, request.Amount, transactionDate));
                }

                wallet.Balance += request.Amount;
            }
            else
            {
                // The balance must cover the whole amount, so this path never takes a wallet below
                // zero. Balance 300 with a Decrease of 500 is rejected, while a Decrease of 300
                // leaves 0.
                if (wallet.Balance < request.Amount)
                {
                    throw new BadRequestException("موجودی کیف پول جهت پرداخت کافی نمی باشد");
                }

                wallet.Balance -= request.Amount;
            }

            await _context.SaveChangesAsync();

            return wallet.Balance;
        }

        /// <summary>
        /// Same posting as UpdateBalanceAsync, except the wallet is found by user and center and is
        /// created first if missing. The creator can also be set by the caller, as the bulk
        /// rebuilds do with the superadmin id. A null centerInfo means the current center.
        /// InternalRequest skips the rule that a wallet in debt cannot be charged. After saving,
        /// the method tries to send an SMS, and either way it returns the balance after the
        /// posting.
        /// </summary>
        public async Task<long> UpdateBalanceByUserIdAsync(ChangeWalletBalanceByUserId request, BaseCenterDto centerInfo = null, int? creatorId = null)
        {
            Ensure.ArgumentNotNull(request, nameof(request));
            // Validation checks a BankId against the current center from ICenterService, not
            // against the centerInfo argument.
            await ValidateUpdateBalanceAsync(request);
            // Passing a possibly null centerInfo works here because UserHasWalletAsync and
            // CreateAsync both fall back to the current center.
            await EnsureWalletCreatedAsync(request.UserId, centerInfo);

            if (centerInfo == null)
            {
                centerInfo = _centerService.GetCenterId();
            }
            var wallet = await _context.Wallets.FilterCenter(centerInfo).Where(x => x.UserId == request.UserId)
                .FirstOrDefaultAsync();
            if (wallet == null)
            {
                throw new BadRequestException("اطلاعات کیف پول یافت نشد");
            }
            if (!request.InternalRequest && wallet.Balance < 0 && request.Type == WalletTransactionType.Increase)
            {
                throw new BadRequestException("جهت شارژ کیف پول باید ابتدا پذیرش های بدهکار تسویه شوند");
            }

            var transactionDate = request.TransactionDate.Value;
            var createDate = DateTime.Now;

            wallet.DateModified = createDate;
            wallet.ModifierId = _userService.CurrentUserId();
            wallet.Transactions.Add(new WalletTransaction
            {
                Amount = request.Amount,
                Description = request.Description,
                AccountDocumentId = request.AccountDocumentId,
                Type = request.Type,
                CreatorId = creatorId ?? _userService.CurrentUserId(),
                BankId = request.BankId,
                ReceptionId = request.ReceptionId,
                CreateDate = createDate,
                FixReceptionBalance = request.FixReceptionBalance,
                TransactionDate = transactionDate,
                RefundToUser = request.Type == WalletTransactionType.Decrease && request.RefundToUser,
                IsReceptionDebt = request.IsReceptionDebt,
            });

            if (request.Type == WalletTransactionType.Increase)
            {
                if (request.BankId.HasValue)
                {
                    //در صورت دریافت از طرف کاربر، تراکنش بانکی ثبت نخواهد شد
                    await _bankTransactionService.DepositForChargeWalletAsync(new CreateBankTransactionForChargeWallet(request.BankId.Value, wallet.Id, request.Amount, transactionDate));
                }

                wallet.Balance += request.Amount;
            }
            else
            {
                // The Decrease check counts money already posted for the same reception: the
                // wallet balance plus the sum of that reception's non-deleted entries, whatever
                // their type. Balance 100, earlier entries of 50 and a request of 140 give 150,
                // which covers 140, and the balance becomes -40. The entry just added to
                // wallet.Transactions is not saved yet, so SumAsync does not include it.
                var balanceSum = wallet.Balance;
                if (request.ReceptionId.HasValue)
                {
                    var transactionsSum = await _context.WalletTransactions.Where(x => x.ReceptionId == request.ReceptionId && !x.IsDelete).SumAsync(x => x.Amount);
                    balanceSum += transactionsSum;
                }
                // FixReceptionBalance skips the cover check entirely, so the balance may go
                // negative. The reception-debt rebuilds rely on this to post debts larger than the
                // wallet holds.
                if (balanceSum < request.Amount && !request.FixReceptionBalance)
                {
                    throw new BadRequestException("موجودی کیف پول جهت پرداخت کافی نمی باشد");
                }

                wallet.Balance -= request.Amount;
            }

            // The balance change is saved before the SMS step, so nothing in that step can undo
            // it.
            await _context.SaveChangesAsync();

            // Every exception from the SMS step is swallowed, including a missing patient or a
            // failed send, so notification problems never fail the posting.
            try
            {
                //sms
                var patient = (await _context.Patients.Include(x => x.User)
                    .Where(x => x.UserId == request.UserId)
                    .FirstOrDefaultAsync());

                // Increase picks the deposit pattern. Decrease, and any other type, picks the
                // withdrawal pattern, although validation has already limited the type to Increase
                // or Decrease.
                var smsTextType = request.Type switch
                {
                    WalletTransactionType.Increase => SmsPatternType.DepositWalletChargeNotification,
                    WalletTransactionType.Decrease => SmsPatternType.WithdrawWalletChargeNotification,
                    _ => SmsPatternType.WithdrawWalletChargeNotification
                };
                var centerSetting = await _centerSettingService.GetCenterSettingAsync();
                // CenterId is parsed as a Guid and matched against both clinics and offices.
                // Whichever one exists supplies the name, and the office title is preferred in the
                // message.
                string clinicName = await _context.Clinics.Where(_ => _.UniqeId == Guid.Parse(centerInfo.CenterId)).Select(_ => _.Name).FirstOrDefaultAsync();
                string officeName = await _context.Offices.Where(_ => _.UniqeId == Guid.Parse(centerInfo.CenterId))
                    .Select(_ => _.Title)
                    .FirstOrDefaultAsync();
                // The SMS is sent only when the phone number is valid, the patient has not
                // disabled notifications, and SendWalletSms is explicitly true; a null setting
                // counts as off.
                if (!_smsService.IsValidPhoneNumber(patient.SmsPhone) || patient.DisableSmsNotifications ||
                    !(centerSetting.SendWalletSms.HasValue && centerSetting.SendWalletSms.Value))
                    return wallet.Balance;

                // The pattern values are, in order, the patient's full name, the amount as a plain
                // number string, and the office or clinic name.
                var smsSent = await _smsService.SendWithPatternAsync(new SendSmsWithPatternDto
                {
                    ClinicId = centerInfo.ClinicId,
                    OfficeId = centerInfo.OfficeId,
                    Mobile = patient?.SmsPhone,
                    PatternType = smsTextType,
                    PatternValues = new[]
                    {
                        patient.GetFullName(),
                        request.Amount.ToString(),
                        officeName ?? clinicName
                    }
                });
            }
            catch (Exception)
            {

            }

            return wallet.Balance;
        }

        /// <summary>
        /// Returns one page of the non-deleted entries of the current center's wallets, newest
        /// TransactionDate first. The wallet user and bank are loaded for the mapping to
        /// GetWalletTransactionDto. Each filter below is added only when its field is set, and the
        /// filters combine with AND.
        /// </summary>
        public async Task<PagedList<GetWalletTransactionDto>> GetTransactionsAsync(GetWalletTransactionsParams request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));

            var centerInfo = _centerService.GetCenterId();

            var transactions = _context.WalletTransactions
                .AsNoTracking()
                .Include(x => x.Wallet.User)
                .Include(x => x.Bank)
                .Where(x => x.Wallet.ClinicId == centerInfo.ClinicId && x.Wallet.OfficeId == centerInfo.OfficeId && !x.IsDelete)
                .OrderByDescending(x => x.TransactionDate)
                .AsQueryable();

            // Date bounds compare calendar dates and are inclusive, so From and UpTo on the same
            // day return that whole day.
            if (request.From != null)
            {
                transactions = transactions.Where(x => x.TransactionDate.Date >= request.From.Value.Date);
            }
            if (request.UpTo != null)
            {
                transactions = transactions.Where(x => x.TransactionDate.Date <= request.UpTo.Value.Date);
            }

            // Time bounds apply to the time of day on every date, separately from the date
            // filters. FromTime 08:00 with UpToTime 12:00 keeps the morning entries of each day in
            // range.
            if (request.FromTime != null)
            {
                transactions = transactions.Where(x => x.TransactionDate.TimeOfDay >= request.FromTime);
            }
            if (request.UpToTime != null)
            {
                transactions = transactions.Where(x => x.TransactionDate.TimeOfDay <= request.UpToTime);
            }
            if (request.UserId.HasValue)
            {
                transactions = transactions.Where(x => x.Wallet.UserId == request.UserId);
            }
            if (request.Type.HasValue)
            {
                transactions = transactions.Where(x => x.Type == request.Type);
            }
            if (request.ReceptionId.HasValue)
            {
                transactions = transactions.Where(x => x.ReceptionId == request.ReceptionId);
            }

            // Paging and mapping are left to ToPagedList, using the page number and size from the
            // request.
            return await transactions.ToPagedList<WalletTransaction, GetWalletTransactionDto>(_mapper, request.PageNumber, request.PageSize);
        }

        /// <summary>
        /// Deletes every wallet and transaction for all centers and rebuilds them from the external
        /// accounting balances. The balances are all read first; the delete and the single
        /// SaveChanges at the end run in one transaction, so a failure leaves the wallets as they were.
        /// </summary>
        public async Task ConvertAccountingBalanceToWalletAsync()
        {
            // Each accounting object linked to a user becomes one wallet; objects without a UserId
            // are ignored.
            var accountingGroup = await _context.AccountingObjects.Where(x => x.UserId != null)
                .Select(x => new
                {
                    accountingObjectId = x.AccountingObjectId,
                    x.UserId.Value,
                    x.OfficeId,
                    x.ClinicId,
                    balance = 0
                })
                .ToListAsync();

            // Grouping by clinic and office lets one token fetch and one accounting API call serve
            // all users of a center.
            var grouping = accountingGroup.ToList().GroupBy(x => new
            {
                x.ClinicId,
                x.OfficeId
            });

            // The superadmin user is recorded as modifier and creator of the rebuilt rows. If no
            // such user exists, FirstOrDefaultAsync yields 0.
            var superAdminUserId = await _context.Users.Where(x => x.UserName == "superadmin")
                .Select(x => x.Id)
                .FirstOrDefaultAsync();

            foreach (var item in grouping)
            {
                BaseCenterDto centerInfo = new BaseCenterDto(item.Key.ClinicId, item.Key.OfficeId);

                var centerToken = await _centerAccountingTokenService.GetTokenAsync(centerInfo);

                var accountingObjects = await _albenorAccountingApiService.GetAccountingObjectsListAsync(new AccountingGetAccountingObjectsModel.Request
                {
                    CalculateBalance = true,
                    FilterByIds = true,
                    Ids = item.Select(x => x.accountingObjectId).ToList(),
                    AccessToken = centerToken.Token,
                });

                foreach (var acc in item)
                {
                    // An object missing from the API response counts as balance 0, which gives a
                    // zero wallet with no entry.
                    var accBalance = accountingObjects.FirstOrDefault(x => x.Id == acc.accountingObjectId)?.Balance ?? 0;
                    // The sign is flipped, so an accounting debit becomes wallet credit and the
                    // reverse: -500 gives a wallet of 500, and 300 gives -300. Only a nonzero
                    // balance gets an Initialize entry carrying the same flipped amount.
                    var walletBalance = accBalance < 0 ? Math.Abs(accBalance) :
                        accBalance > 0 ? -accBalance : 0;
                    var wallet = new Wallet
                    {
                        UserId = acc.Value,
                        Balance = walletBalance,
                        DateModified = DateTime.Now,
                        ModifierId = superAdminUserId
                    };
                    wallet.SetCenter(centerInfo);

                    if (accBalance != 0)
                    {
                        wallet.Transactions = new List<WalletTransaction>(1)
                        {
                            new WalletTransaction
                            {
                                Amount = walletBalance,
                                Description="مقدار اولیه",
                                CreatorId=superAdminUserId,
                                Type=WalletTransactionType.Initialize
                            }
                        };
                    }
                    _context.Wallets.Add(wallet);
                }
            }

            await using var transaction = await _context.Database.BeginTransactionAsync();
            // ExecuteDeleteAsync runs directly against the database and bypasses the change
            // tracker. The wallets added above are therefore not affected by it and are inserted
            // afterwards by SaveChangesAsync.
            await _context.WalletTransactions.ExecuteDeleteAsync();
            await _context.Wallets.ExecuteDeleteAsync();

            // DBCC CHECKIDENT is SQL Server syntax. Reseeding restarts identity numbering for both
            // tables from the reseed value, so the rebuilt wallets and entries get ids from the
            // start again.
            await _context.Database.ExecuteSqlRawAsync("DBCC CHECKIDENT ([Wallets], RESEED, 0)");
            await _context.Database.ExecuteSqlRawAsync("DBCC CHECKIDENT ([WalletTransactions], RESEED, 0)");

            await _context.SaveChangesAsync();
            await transaction.CommitAsync();
        }

        /// <summary>
        /// Reverses one entry of the current center: an Increase is subtracted from the balance, a
        /// Decrease is added back, and the entry is marked IsDelete instead of removed. An Increase
        /// of 400 on a balance of 1000 leaves 600, and there is no cover check, so a balance can
        /// turn negative here. Initialize entries are never reversed. With saveNow false, the
        /// changes stay tracked until the caller saves.
        /// </summary>
        public async Task RollBackTransactionAsync(int id, bool saveNow = true, bool fromUser = false)
        {
            var centerInfo = _centerService.GetCenterId();
            var walletTransaction = await _context.WalletTransactions
                .Include(x => x.Wallet)
                .Where(x => x.Wallet.ClinicId == centerInfo.ClinicId && x.Wallet.OfficeId == centerInfo.OfficeId && x.Id == id)
                .FirstOrDefaultAsync();
            if (walletTransaction == null)
            {
                throw new BadRequestException("اطلاعات تراکنش یافت نشد");
            }
            if (walletTransaction.Type == WalletTransactionType.Initialize)
            {
                throw new BadRequestException("فرآیند مقدار اولیه کیف پول قابل بازگشت نمی باشد");
            }

            // A manual undo has two extra limits. Entries tied to a reception cannot be undone,
            // and neither can an entry when the patient paid a reception of this center from the
            // wallet with a payment CreateDate on or after the entry's CreateDate.
            if (fromUser)
            {
                if (walletTransaction.ReceptionId.HasValue)
                {
                    throw new BadRequestException("تراکنش های سیستمی قابل حذف نمی باشند");
                }

                var userId = walletTransaction.Wallet.UserId;
                bool userHasPaymentFromWalletAfterThisTransaction = await _context.ReceptionPayments
                    .Where(x => x.Reception.ClinicId == centerInfo.ClinicId && x.Reception.OfficeId == centerInfo.OfficeId
                    && x.Reception.Patient.UserId == userId
                    && x.PaidFromPatientAccount
                    && x.CreateDate >= walletTransaction.CreateDate).AnyAsync();
                if (userHasPaymentFromWalletAfterThisTransaction)
                {
                    throw new BadRequestException("تراکنش هایی که پس از آن ها برای بیمار پذیرشی (پرداخت از کیف پول) به ثبت رسیده باشد قابل حذف  نمی باشند");
                }

            }

            if (walletTransaction.Type == WalletTransactionType.Increase)
            {
                // Undoing a charge made through a bank also reverses its bank deposit, matched by
                // wallet, bank and transaction date.
                if (walletTransaction.BankId.HasValue)
                {
                    await _bankTransactionService.RollBackChargeWalletTransactionAsync(walletTransaction.WalletId, walletTransaction.BankId.Value, walletTransaction.TransactionDate);
                }

                walletTransaction.Wallet.Balance -= walletTransaction.Amount;
            }

            else if (walletTransaction.Type == WalletTransactionType.Decrease)
            {
                walletTransaction.Wallet.Balance += walletTransaction.Amount;
            }

            walletTransaction.IsDelete = true;

            if (saveNow)
            {
                await _context.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Reverses the non-deleted entries of one reception whose FixReceptionBalance flag equals
        /// the argument, so debt postings and ordinary postings are rolled back separately. Each
        /// rollback is limited to the current center. With saveNowWallet false, all reversals are
        /// saved together by the final SaveChangesAsync. Only ids are read here, and
        /// RollBackTransactionAsync reloads each entry with its wallet.
        /// </summary>
        public async Task RollBackReceptionTransactionAsync(int receptionId, bool fixReceptionBalance = false, bool saveNowWallet = false)
        {
            var transactions = await _context.WalletTransactions
                .Where(x => x.ReceptionId == receptionId && x.FixReceptionBalance == fixReceptionBalance && !x.IsDelete)
                .Select(x => x.Id)
                .ToListAsync();
            foreach (var transactionId in transactions)
            {
                await RollBackTransactionAsync(transactionId, saveNowWallet);
            }

            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Brings a wallet to zero by posting the opposite amount. For example, balance 200 gets a
        /// Refund of 200, and -150 gets an internal Charge of 150. With no wallet, one is created
        /// and 0 is returned; a wallet at zero is left as it is.
        /// </summary>
        public async Task<long> RecalculateAndUpdateBalanceAsync(int userId, BaseCenterDto centerInfo = null)
        {
            var balance = (await _context.Wallets
                .FilterCenter(centerInfo)
                .Where(x => x.UserId == userId)
                .Select(x => new { x.Balance })
                .FirstOrDefaultAsync());

            if (balance == null)
            {
                await CreateAsync(userId, 0, centerInfo);
                return 0;
            }

            // A zero balance is settled already; posting its Amount 0 would be rejected by
            // ValidateUpdateBalanceAsync.
            if (balance.Balance == 0)
                return 0;

            // InternalRequest is needed for the negative case, because a wallet in debt would
            // otherwise be refused the settling Increase. No BankId is set, so no bank deposit is
            // recorded.
            return await UpdateBalanceByUserIdAsync(new ChangeWalletBalanceByUserId
            {
                TransactionDate = DateTime.Now,
                Amount = Math.Abs(balance.Balance),
                Description = "تسویه موجودی",
                UserId = userId,
                Type = balance.Balance > 0 ? WalletTransactionType.Decrease : WalletTransactionType.Increase,
                InternalRequest = true
            }, centerInfo);
        }

        /// <summary>
        /// Rebuilds reception debts in the wallets. It deletes earlier reception Decrease entries,
        /// posts each open reception balance as a Decrease, and then settles each user's wallet in
        /// each center back to zero. A user with a wallet at 0 and receptions owing 200 and 100
        /// gets entries of 200 and 100, reaching -300, followed by a settling Increase of 300.
        /// </summary>
        public async Task ConvertReceptionBalanceAsync()
        {
            // The delete and all postings share one database transaction. On any exception it is
            // disposed without commit, so the work rolls back, and the exception goes on to the caller.
            using var transaction = await _context.Database.BeginTransactionAsync();

            // The earlier reception Decrease entries are removed in the database at once, inside
            // the open transaction, without being loaded.
            await _context.WalletTransactions.Where(x => x.Type == WalletTransactionType.Decrease && x.ReceptionId != null)
                .ExecuteDeleteAsync();
            int superAdminUserId = await _context.Users.Where(x => x.UserName == "superadmin")
                .Select(x => x.Id)
                .FirstOrDefaultAsync();

            // Only non-deleted receptions with a positive Balance are treated as debts.
            var receptions = await _context.Receptions.Where(x => !x.IsDelete
                && x.Balance > 0)
                .Select(x => new
                {
                    x.Id,
                    x.PatientId,
                    x.Patient.UserId,
                    x.Balance,
                    x.ReceptionDate,
                    x.ClinicId,
                    x.OfficeId
                })
                .ToListAsync();
            // Grouping by center and user means each user's wallet in each center is settled once,
            // after all of that user's receptions there have been posted.
            var receptionsGroup = receptions.GroupBy(x => new
            {
                x.OfficeId,
                x.ClinicId,
                x.UserId
            });

            try
            {
                foreach (var item in receptionsGroup)
                {
                    BaseCenterDto centerInfo = new BaseCenterDto(item.Key.ClinicId, item.Key.OfficeId);
                    foreach (var row in item)
                    {
                        // Each call saves on its own inside the open transaction, and may send the
                        // patient an SMS under the checks in UpdateBalanceByUserIdAsync.
                        // FixReceptionBalance lets a debt exceed the wallet balance.
                        await UpdateBalanceByUserIdAsync(new ChangeWalletBalanceByUserId
                        {
                            TransactionDate = row.ReceptionDate,
                            Amount = row.Balance,
                            Description = "بابت بدهی پذیرش",
                            ReceptionId = row.Id,
                            Type = WalletTransactionType.Decrease,
                            FixReceptionBalance = true,
                            UserId = row.UserId
                        }, centerInfo, superAdminUserId);
                    }

                    await RecalculateAndUpdateBalanceAsync(item.Key.UserId, centerInfo);
                }

                await _context.SaveChangesAsync();
                await transaction.CommitAsync();
            }
            catch (Exception ex)
            {
                await transaction.DisposeAsync();
                throw;
            }
        }

        /// <summary>
        /// Undoes one user's IsReceptionDebt entries of Increase or Decrease type for the given
        /// receptions through RollBackTransactionAsync, which also corrects the balance and any
        /// bank deposit. Each rollback saves on its own. The rollback lookup is limited to the
        /// current center, so an entry of another center raises BadRequestException. An empty
        /// receptionIds matches nothing.
        /// </summary>
        public async Task DeleteReceptionDebtAsync(int userId, int[] receptionIds)
        {
            var transactions = await _context.WalletTransactions.Where(x => x.Wallet.UserId == userId
            && (x.Type == WalletTransactionType.Decrease || x.Type == WalletTransactionType.Increase)
            && x.IsReceptionDebt == true && x.ReceptionId.HasValue && receptionIds.Contains(x.ReceptionId.Value))
                .Select(x => x.Id)
                .ToArrayAsync();
            foreach (var id in transactions)
            {
                await RollBackTransactionAsync(id);
            }
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Edits only BankId, Description and TransactionDate of an entry in the current center.
        /// Amount and Type stay the same, so the wallet balance is unchanged. A null BankId clears
        /// the bank, while a set one must belong to the current center. Entries flagged
        /// FixReceptionBalance or RefundToUser are refused.
        /// </summary>
        public async Task UpdateTransactionAsync(UpdateWalletTransactionDto request)
        {
            var centerInfo = _centerService.GetCenterId();
            if (request.BankId.HasValue)
            {
                if (! await _context.Banks.FilterCenter(centerInfo).AnyAsync(x => x.Id == request.BankId))
                {
                    throw new BadRequestException("اطلاعات بانک یافت نشد");
                }
            }

            var walletTransaction = await _context.WalletTransactions
                .Where(x => x.Wallet.ClinicId == centerInfo.ClinicId && x.Wallet.OfficeId == centerInfo.OfficeId && x.Id == request.Id)
                .FirstOrDefaultAsync();
            if (walletTransaction == null)
            {
                throw new BadRequestException("اطلاعات تراکنش یافت نشد");
            }
            if (walletTransaction.FixReceptionBalance || walletTransaction.RefundToUser)
            {
                throw new BadRequestException("تراکنش های سیستمی قابل ویرایش نمی باشند");
            }

            walletTransaction.BankId = request.BankId;
            walletTransaction.Description = request.Description;
            walletTransaction.TransactionDate = request.TransactionDate;

            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Shared by both posting methods. Amount must be above zero and the type must be Increase
        /// or Decrease, so Initialize entries come only from CreateAsync and the rebuilds. A BankId
        /// must name a bank of the current center.
        /// </summary>
        async Task ValidateUpdateBalanceAsync(ChangeWalletBalanceDto request)
        {
            if (request.Amount <= 0)
            {
                throw new BadRequestException("مبلغ تراکنش بروزرسانی موجودی کیف پول معتبر نمی باشد");
            }

            if (request.Type != WalletTransactionType.Increase && request.Type != WalletTransactionType.Decrease)
            {
                throw new BadRequestException("تنها تراکنش های افزایش و کاهش مجاز می باشند");
            }

            if (request.BankId.HasValue)
            {
                var centerInfo = _centerService.GetCenterId();
                // AllAsync returns true when no bank of the center has this id, including when the
                // center has no banks at all, so both cases are rejected.
                bool invalidBank = await _context.Banks.FilterCenter(centerInfo).AllAsync(x => x.Id != request.BankId);
                if (invalidBank)
                {
                    throw new BadRequestException("کد بانک وارد  شده صحیح نمی باشد");
                }
            }
        }

        /// <summary>
        /// Creates a zero-balance wallet when the user has none in the center; a null centerInfo
        /// means the current center in both calls.
        /// </summary>
        async Task EnsureWalletCreatedAsync(int userId, BaseCenterDto centerInfo)
        {
            var userHasWallet = await UserHasWalletAsync(userId, centerInfo);
            if (userHasWallet)
            {
                return;
            }

            await CreateAsync(userId, default, centerInfo);
        }

        /// <summary>
        /// Runs both rebuilds, the accounting balances and then the reception debts, inside one
        /// database transaction. It returns 0; a failure rolls back and goes on to the caller.
        /// </summary>
        public async Task<long> ResetAsync(ResetWalletDto request)
        {
            var centerInfo = _centerService.GetCenterId();

            var transaction = await _context.Database.BeginTransactionAsync();

            try
            {
                await _context.WalletTransactions.Where(x => x.Type == WalletTransactionType.Decrease && x.ReceptionId != null).ExecuteDeleteAsync();

                // All wallet entries and wallets of every center are removed in the database, not
                // only those of the current center.
                await _context.WalletTransactions.ExecuteDeleteAsync();
                await _context.Wallets.ExecuteDeleteAsync();

                // Identity numbering restarts here just as in
                // ConvertAccountingBalanceToWalletAsync, whose accounting rebuild this method
                // repeats.
                await _context.Database.ExecuteSqlRawAsync("DBCC CHECKIDENT ([Wallets], RESEED, 0)");
                await _context.Database.ExecuteSqlRawAsync("DBCC CHECKIDENT ([WalletTransactions], RESEED, 0)");

                // Same accounting rebuild as ConvertAccountingBalanceToWalletAsync, including the
                // flipped sign, so an accounting balance of -500 becomes a wallet of 500.
                var accountingGroup = await _context.AccountingObjects.Where(x => x.UserId != null)
                    .Select(x => new
                    {
                        accountingObjectId = x.AccountingObjectId,
                        x.UserId.Value,
                        x.OfficeId,
                        x.ClinicId,
                        balance = 0
                    })
                    .ToListAsync();

                var grouping = accountingGroup.ToList().GroupBy(x => new
                {
                    x.ClinicId,
                    x.OfficeId
                });

                var superAdminUserId = await _context.Users.Where(x => x.UserName == "superadmin")
                    .Select(x => x.Id)
                    .FirstOrDefaultAsync();

                foreach (var item in grouping)
                {
                    BaseCenterDto baseCenterInfo = new BaseCenterDto(item.Key.ClinicId, item.Key.OfficeId);

                    var centerToken = await _centerAccountingTokenService.GetTokenAsync(baseCenterInfo);

                    var accountingObjects = await _albenorAccountingApiService.GetAccountingObjectsListAsync(new AccountingGetAccountingObjectsModel.Request
                    {
                        CalculateBalance = true,
                        FilterByIds = true,
                        Ids = item.Select(x => x.accountingObjectId).ToList(),
                        AccessToken = centerToken.Token,
                    });

                    foreach (var acc in item)
                    {
                        var accBalance = accountingObjects.FirstOrDefault(x => x.Id == acc.accountingObjectId)?.Balance ?? 0;
                        var walletBalance = accBalance < 0 ? Math.Abs(accBalance) :
                            accBalance > 0 ? -accBalance : 0;
                        var wallet = new Wallet
                        {
                            UserId = acc.Value,
                            Balance = walletBalance,
                            DateModified = DateTime.Now,
                            ModifierId = superAdminUserId
                        };
                        wallet.SetCenter(baseCenterInfo);

                        if (accBalance != 0)
                        {
                            wallet.Transactions = new List<WalletTransaction>(1)
                            {
                                new WalletTransaction
                                {
                                    Amount = walletBalance,
                                    Description="مقدار اولیه",
                                    CreatorId=superAdminUserId,
                                    Type=WalletTransactionType.Initialize
                                }
                            };
                        }
                        _context.Wallets.Add(wallet);
                    }
                }

                // This save must come before the debt step. UpdateBalanceByUserIdAsync finds
                // wallets by database query, which does not see tracked but unsaved rows, so
                // without this save it would create a second wallet for each debtor.
                await _context.SaveChangesAsync();

                var receptions = await _context.Receptions.Where(x => !x.IsDelete
                    && x.Balance > 0)
                    .Select(x => new
                    {
                        x.Id,
                        x.PatientId,
                        x.Patient.UserId,
                        x.Balance,
                        x.ReceptionDate,
                        x.ClinicId,
                        x.OfficeId
                    })
                    .ToListAsync();
                var receptionsGroup = receptions.GroupBy(x => new
                {
                    x.OfficeId,
                    x.ClinicId,
                    x.UserId
                });

                // Reception debts are posted and settled per user and center exactly as in
                // ConvertReceptionBalanceAsync, all inside the same transaction.
                foreach (var item in receptionsGroup)
                {
                    BaseCenterDto baseCenterInfo = new BaseCenterDto(item.Key.ClinicId, item.Key.OfficeId);
                    foreach (var row in item)
                    {
                        await UpdateBalanceByUserIdAsync(new ChangeWalletBalanceByUserId
                        {
                            TransactionDate = row.ReceptionDate,
                            Amount = row.Balance,
                            Description = "بابت بدهی پذیرش",
                            ReceptionId = row.Id,
                            Type = WalletTransactionType.Decrease,
                            FixReceptionBalance = true,
                            UserId = row.UserId
                        }, baseCenterInfo, superAdminUserId);
                    }

                    await RecalculateAndUpdateBalanceAsync(item.Key.UserId, baseCenterInfo);
                }

                await _context.SaveChangesAsync();
                await transaction.CommitAsync();
            }
            catch (Exception ex)
            {
                await transaction.DisposeAsync();
                throw;
            }

            // The result is always 0, so callers get no balance back.
            return 0;
        }
    }
}
