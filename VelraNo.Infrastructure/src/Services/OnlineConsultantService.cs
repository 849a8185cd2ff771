/*
 * Manages online consultations between a doctor and a patient: opening one, exchanging messages,
 * closing it and listing a user's consultations. Opening one validates the doctor's consultation
 * service, its center price, the patient, an online-payment bank and the doctor's department. It
 * then asks the reception service to create a fully paid reception and stores a consultation
 * linked to that reception's id. The other methods read the caller's user id from the current HTTP
 * request and act only on consultations whose reception's doctor or patient belongs to that user.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.OnlineConsultant;
using VelraNo.Application.DTOs.Requests.Reception;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.Services
{
    public class OnlineConsultantService : IOnlineConsultantService, IScopedDependency
    {
        private readonly ApplicationDbContext _context;
        private readonly IReceptionService _receptionService;
        private readonly IMapper _mapper;
        private readonly IHostService _hostService;
        /// <summary>
        /// Supplies the signed-in user whose id scopes every message, close and listing operation.
        /// </summary>
        private readonly IHttpContextAccessor _httpContextAccessor;

        public OnlineConsultantService(ApplicationDbContext context,
            IReceptionService receptionService,
            IMapper mapper,
            IHostService hostService,
            IHttpContextAccessor httpContextAccessor)
        {
            _context = context;
            _receptionService = receptionService;
            _mapper = mapper;
            _hostService = hostService;
            _httpContextAccessor = httpContextAccessor;
        }
        /// <summary>
        /// Builds the consultation in a fixed order: every lookup and check runs before
        /// CreateReceptionAsync, so a failed check throws a BadRequestException before any
        /// reception or consultation is created.
        /// </summary>
        public async Task<AddOnlineConsultantResponse> AddOnlineConsultantWithDependenciesAsync
            (AddOnlineConsultantWithDependenciesDto addOnlineConsultantDto)
        {
            Ensure.ArgumentNotNull(addOnlineConsultantDto, nameof(addOnlineConsultantDto));

            // شرایط شامل تطابق شناسه پزشک و عدم حذف رکورد مورد نظر هستند
            var doctorDepartment = await _context.DoctorDepartments
                               .AsNoTracking()  // بهبود عملکرد با عدم نیاز به ردیابی تغییرات
                               .Include(x => x.Department)  // بارگذاری اطلاعات مربوط به دپارتمان
                               .FirstOrDefaultAsync(x => x.DoctorId == addOnlineConsultantDto.DoctorId && !x.IsDelete);

            // Stays null when the doctor has no undeleted department link, and the center-price
            // query below then matches on a null OfficeId.
            var officeId = doctorDepartment?.Department?.OfficeId; //بارگذاری شناسه دفتر
            // Never assigned in this method, so the bank lookup matches only banks whose ClinicId
            // is null.
            int? clinicId = null;

            var service = await _context.DoctorCenterServices
                                                .AsNoTracking()
                                                .Include(x => x.Clinic.Departments).Include(x => x.Office.Departments)
                                                .Include(x => x.ServiceDetail)
                                                .FirstOrDefaultAsync(x => x.ServiceDetail.GroupId == 19 &&
                                                                    x.DoctorId == addOnlineConsultantDto.DoctorId);

            // Only queried when a doctor service was found; the office-specific row supplies the
            // price, the insurance id and the CenterServiceDetailId used in the reception.
            var centerService = service == null ? null : await _context.CenterServiceDetails.AsNoTracking()
                .Where(x => x.ServiceDetailId == service.ServiceDetailId && x.OfficeId == officeId)
                .Include(x => x.InsuranceFunds)
                .FirstOrDefaultAsync();
            // One message covers both a missing doctor service and a missing price at the doctor's
            // office.
            if (service == null || centerService == null)
            {
                throw new BadRequestException("خدمت مشاوره آنلاین برای پزشک مورد نظر ثبت نشده است");
            }

            var patient = await _context.Patients.FirstOrDefaultAsync(x => x.Id == addOnlineConsultantDto.PatientId);
            if (patient == null)
            {
                throw new BadRequestException("اطلاعات بیمار یافت نشد ");
            }


            var bank = await _context.Banks.FirstOrDefaultAsync(x => x.ClinicId == clinicId
            && x.OfficeId == officeId && x.IsOnlinePayment);
            if (bank == null)
            {
                throw new BadRequestException("صندوق وجوه دریافتی آنلاین مرکز تعریف نشده است ");
            }

            // The null department is checked only here, after the bank query that already used the
            // derived officeId.
            if (doctorDepartment?.Department == null)
            {
                throw new BadRequestException("دپارتمانی برای مرکز تعریف نشده است");
            }
            //پذیرش اولیه
            var receptionResult = await _receptionService.CreateReceptionAsync(new AddReceptionDto
            {
                ReceptionInfo = new ReceptionDto
                {
                    DoctorId = addOnlineConsultantDto.DoctorId,
                    PatientId = addOnlineConsultantDto.PatientId,
                    ServicesCost = centerService.ServiceCost,
                    Paid = centerService.ServiceCost,
                    InsuranceId = centerService.InsuranceFunds.InsuranceId,
                    PayAble = centerService.ServiceCost,
                    PatientShare = centerService.ServiceCost,
                    DepartmentId = doctorDepartment.Department.Id,
                },
                DoneServices = new List<ReceptionServiceDto>()
                {
                            new ReceptionServiceDto
                            {
                                Count = 1,
                                CenterServiceDetailId = centerService.Id,
                            }
                },
                CreatorId = addOnlineConsultantDto.CreatorId
            });

            //ثبت مشاوره آنلاین
            var newOnlineConsultant = new OnlineConsultant { ReceptionId = receptionResult.ReceptionId };

            await _context.OnlineConsultants.AddAsync(newOnlineConsultant);
            // Runs after CreateReceptionAsync returns, so the new row carries the returned
            // ReceptionId and its generated Id can be read below.
            await _context.SaveChangesAsync();

            // Amount repeats the center price charged on the reception, so a cost of 500000 yields
            // Amount 500000.
            return new AddOnlineConsultantResponse
            {
                ConsultantId = newOnlineConsultant.Id,
                Amount = centerService.ServiceCost
            };
        }

        public async Task AddOnlineConsultantMessageAsync(AddConsultantMessageDto addConsultantMessageDto, string serverPath)
        {
            Ensure.ArgumentNotNull(addConsultantMessageDto, nameof(addConsultantMessageDto));
            // Identifies the sender; the same user id decides below whether the caller may post to
            // this consultation.
            int userId = _httpContextAccessor.HttpContext.User.Identity.GetUserId();

            // The consultation must exist and the caller must be its reception's doctor user or
            // patient user; both failures give the same error.
            if (!await _context.OnlineConsultants.AnyAsync(x => x.Id == addConsultantMessageDto.OnlineConsultantId &&
                                                               (x.Reception.Doctor.UserId == userId ||
                                                                x.Reception.Patient.UserId == userId)))
            {
                throw new BadRequestException("اطلاعات مشاوره آنلاین یافت نشد");
            }

            var message = new OnlineConsultantMessage()
            {
                OnlineConsultantId = addConsultantMessageDto.OnlineConsultantId,
                SenderId = userId
            };

            // A null file or a zero-length file falls through to the text branch, which then
            // requires non-blank text.
            if (addConsultantMessageDto?.File?.Length > 0)
            {
                var file = addConsultantMessageDto.File;


                // Only these extensions are accepted; .mp3 goes to the sounds folder and the image
                // extensions go to the images folder.
                string[] allowContentType = { ".mp3", ".png", ".jpg", ".jpeg", ".bmp" };

                var extFile = Path.GetExtension(file.FileName).TrimToLower();

                if (!allowContentType.Contains(extFile))
                {
                    throw new BadRequestException("فرمت فایل انتخاب شده مجاز نمی باشد");
                }


                // A new Guid makes each name unique, followed by a timestamp in the given format
                // and the sender id. For user 42 uploading a .png the name ends in "_u42.png".
                var fileName = $@"{Guid.NewGuid()}_{DateTime.Now:yyyyMMddmmss}_u{userId}{extFile}";

                var path = string.Empty;

                var isSoundFile = extFile == ".mp3";

                if (isSoundFile)
                {
                    // The folder is created on first use under serverPath, so the upload does not
                    // fail on a fresh server.
                    string soundsPath = Path.Combine(serverPath, @"uploadFiles\onlineConsultant\sounds");
                    if (!Directory.Exists(soundsPath))
                    {
                        Directory.CreateDirectory(soundsPath);
                    }
                    path = Path.Combine(soundsPath, fileName);

                }
                else
                {
                    string imagesPath = Path.Combine(serverPath, @"uploadFiles\OnlineConsultant\images");

                    if (!Directory.Exists(imagesPath))
                    {
                        Directory.CreateDirectory(imagesPath);
                    }

                    path = Path.Combine(imagesPath, fileName);
                }

                // FileMode.Create overwrites any file with the same name, and the stream is
                // disposed when the method ends.
                await using var stream = new FileStream(path, FileMode.Create);
                await file.CopyToAsync(stream);

                var hostAddress = _hostService.GetHostAddress();

                // The stored value is a URL made from the host address, the folder segment for the
                // file type and the generated name, not the disk path written above.
                var ext = isSoundFile ? @"/uploadFiles/onlineConsultant/sounds/" : @"/uploadFiles/onlineConsultant/images/";

                message.FileName = hostAddress + ext + fileName;

            }
            else
            {
                // A message holds either a file or text. When a file is present, any text sent
                // with it is not saved.
                if (string.IsNullOrWhiteSpace(addConsultantMessageDto.Message))
                {
                    throw new BadRequestException("متن پیام نمی تواند خالی باشد");
                }

                message.Message = addConsultantMessageDto.Message;
            }

            await _context.OnlineConsultantMessages.AddAsync(message);
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Always throws, so no payment is processed and no task is returned.
        /// </summary>
        public Task PayOnlineConsultantMessageAsync(PayOnlineConsultantDto payOnlineConsultant)
        {

            throw new BadRequestException("این سرویس در حال حاضر فعال نمی باشد");
        }

        public async Task<IEnumerable<GetConsultantMessageResponse>> GetConsultantMessageAsync(int consultantId)
        {
            var userId = _httpContextAccessor.HttpContext.User.Identity.GetUserId();

            // Unlike adding a message, an unknown consultation or a caller who is not a
            // participant is not an error here: the result is simply an empty list.
            var messages = await _context.OnlineConsultantMessages
                                                          .Include(x => x.Sender)
                                                         .Where(x => x.OnlineConsultantId == consultantId &&
                                                                     (x.OnlineConsultant.Reception.Doctor.UserId == userId ||
                                                                      x.OnlineConsultant.Reception.Patient.UserId == userId))
                                                         .AsNoTracking()
                                                         .ToListAsync();

            return _mapper.Map<IEnumerable<GetConsultantMessageResponse>>(messages);
        }

        public async Task CloseConsultantAsync(CloseConsultantDto closeConsultantDto)
        {
            Ensure.ArgumentNotNull(closeConsultantDto, nameof(closeConsultantDto));

            // Distinct stops a repeated id from being loaded and checked twice.
            foreach (int consultantId in closeConsultantDto.Ids.Distinct())
            {
                var consultant = await _context.OnlineConsultants
                                                                     .Include(x => x.Reception.Doctor)
                                                                     .FirstOrDefaultAsync(x => x.Id == consultantId);

                var userId = _httpContextAccessor.HttpContext.User.Identity.GetUserId();

                // Only the consultation's doctor may close it. A missing id or another user's
                // consultation throws mid-loop, and because the single save comes after the loop,
                // none of the consultations flagged earlier in the loop are saved.
                if (consultant == null || consultant?.Reception?.Doctor?.UserId != userId)
                {
                    throw new BadRequestException("اطلاعات مشاوره آنلاین یافت نشد");
                }

                consultant.IsClosed = true;
            }

            // One save call writes IsClosed for all consultations in the request together.
            await _context.SaveChangesAsync();
        }

        public async Task<IEnumerable<GetUserConsultantResponse>> GetUserConsultantAsync()
        {
            var userId = _httpContextAccessor.HttpContext.User.Identity.GetUserId();

            // Returns the consultations where the caller is either party. Doctor and patient users
            // are loaded so the mapper can fill in both sides of each consultation.
            var consultants = await _context.OnlineConsultants
                                                                  .Include(x => x.Reception.Doctor.User)
                                                                  .Include(x => x.Reception.Patient.User)
                                                                  .Where(x => x.Reception.Doctor.UserId == userId ||
                                                                              x.Reception.Patient.UserId == userId)
                                                                  .AsNoTracking()
                                                                  .ToListAsync();

            return _mapper.Map<IEnumerable<GetUserConsultantResponse>>(consultants);
        }
    }
}
