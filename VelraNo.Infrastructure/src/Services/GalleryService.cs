/*
 * Stores, lists, edits and deletes patient gallery images for the current center, keeping gallery
 * rows in the database and file content in an external file store linked by ImageId. Every read
 * and write is filtered by the center info from the center service, and each write is followed by
 * a log entry. Adding uploads all files first and then creates one gallery row per returned file
 * id. When asked, it tags the batch with a short group code and texts the patient a link to it.
 * Images are compressed before upload, and other files are sent unchanged.
 */
using AutoMapper;
using LicenseManager.Services.Services;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Center;
using VelraNo.Application.DTOs.Requests.Gallery;
using VelraNo.Application.DTOs.Requests.AlbenorLog;
using VelraNo.Application.DTOs.Requests.Sms;
using VelraNo.Application.DTOs.Responses.Gallery;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.ExternalServices.FileStore;
using VelraNo.Application.ExternalServices.FileStore.DTOs;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.AppEnums;
namespace VelraNo.Infrastructure.Services;

/// <summary>
/// Scoped service whose public methods each resolve the center themselves, so they can be called in
/// any order on one instance.
/// </summary>
public class GalleryService : IGalleryService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;
    private readonly IAlbenorLogService _log;
    private readonly ISmsService _smsService;
    private readonly IHostService _host;
    private readonly ICenterService _centerService;
    private readonly IFileStoreApiService _fileStoreService;

    public GalleryService(ApplicationDbContext context, ICenterSettingService centerSettingService, IMapper mapper, IAlbenorLogService log,
        ISmsService smsService, IHostService hostService, ICenterService centerService, IFileStoreApiService fileStoreService)
    {
        _context = context;
        _mapper = mapper;
        _log = log;
        _smsService = smsService;
        _host = hostService;
        _centerService = centerService;
        _fileStoreService = fileStoreService;
    }

    public async Task AddGalleryAsync(AddGalleryImageDto request, bool useTransaction = true)
    {
        #region Validate
        Ensure.ArgumentNotNull(request, nameof(request));
        // Validation runs before any upload or transaction, so an unknown image type, patient or
        // doctor stops the call with nothing stored.
        await ValidateAsync(request.ImageTypeId, request.PatientId, request.DoctorId);
        #endregion

        var sendSms = request.SendSms;
        //ارسال پیامک
        var mobile = string.Empty;
        // The phone lookup comes before the upload, so a patient without an SMS number fails with
        // no files sent to the store.
        if (sendSms)
        {
            mobile = await _context.Patients
                .Where(x => x.Id == request.PatientId)
                .Select(x => x.SmsPhone)
                .FirstOrDefaultAsync() ?? string.Empty;
            if (string.IsNullOrWhiteSpace(mobile))
            {
                throw new BadRequestException("شماره موبایل بیمار ثبت نشده است");
            }
        }

        IDbContextTransaction? transaction = null;
        // When useTransaction is false, nothing is begun or committed here.
        if (useTransaction)
        {
            transaction = await _context.Database.BeginTransactionAsync();
        }

        string groupId = string.Empty;
        if (sendSms)
        {
            // Guid "N" format gives 32 hex digits, so the code is five uppercase hex characters,
            // for example "3F2A9". A new one is drawn until no existing gallery row uses it.
            // Without SMS the group id stays empty.
            do
            {
                groupId = Guid.NewGuid().ToString("N").ToUpper()[..5];
            } while (await _context.Galleries.AnyAsync(x => x.GroupId == groupId));
        }

        // The same center info is used to stamp every new row and to choose the center name in the
        // SMS.
        BaseCenterDto centerInfo = _centerService.GetCenterId();
        // Keys are the file-store ids and values are the original file names. Images come first,
        // then other files, not the order of request.Files.
        Dictionary<int, string> uploadFileIds =
            await UploadFileAsync(request.Files);

        // The i-th file-store entry is paired with the i-th row. The loop runs request.Files.Count
        // times.
        for (int i = 0; i < request.Files.Count; i++)
        {
            Gallery newGallery = _mapper.Map<Gallery>(request);
            if (newGallery.DoneServiceId != null)
            {
                // The check uses the request's DoneServiceId. It throws when no done-service row
                // has that id, which also covers an empty table.
                if (await _context.DoneServices
                        .AllAsync(x => x.Id != request.DoneServiceId))
                {
                    throw new BadRequestException(
                        "کد خدمات انجام شده جهت ثبت تصاویر صحیح نمی باشد");
                }
            }

            KeyValuePair<int, string> item = uploadFileIds.ElementAt(i);
            newGallery.ImageId = item.Key;
            newGallery.FileName = item.Value;
            newGallery.GroupId = groupId;
            newGallery.SetCenter(centerInfo);

            await _context.Galleries.AddAsync(newGallery);
            // Saving inside the loop assigns newGallery.Id before the log entry below uses it as
            // GalleryId.
            await _context.SaveChangesAsync();

            // Facial images are stored without a log entry. Every other type logs one AddGallery
            // entry per file.
            if (request.ImageTypeId != (int)GalleryImageTypeEnum.Facial)
            {
                //افزودن لاگ
                await _log.AddLogsAsync(new AddLogDto
                {
                    LogType = PrilalorLogType.AddGallery,
                    PatientId = newGallery.PatientId,
                    ClinicId = newGallery.ClinicId,
                    OfficeId = newGallery.OfficeId,
                    GalleryId = newGallery.Id
                });
            }
        }

        if (request.SendSms && !string.IsNullOrEmpty(groupId))
        {
            string hostAddress = _host.GetHostAddress();
            // For example, host "h" and group "3F2A9" give "h/g/3F2A9", one link for the whole
            // batch.
            string fullLink = $"{hostAddress}/g/{groupId}";

            //ارسال پیامک
            var imageTitle = await _context.GalleryImageTypes
                .Where(x => x.Id == request.ImageTypeId)
                .Select(x => x.Title)
                .FirstOrDefaultAsync();

            string? office = null;
            string? clinic = null;
            // The SMS names the office title when the center has an office, and otherwise the
            // clinic name.
            if (centerInfo.OfficeId != null)
            {
                office = await _context.Offices
                    .Where(x => x.Id == centerInfo.OfficeId)
                    .Select(x => x.Title)
                    .FirstOrDefaultAsync();
            }
            else
            {
                clinic = await _context.Clinics
                    .Where(x => x.Id == centerInfo.ClinicId)
                    .Select(x => x.Name)
                    .FirstOrDefaultAsync();
            }


            var patientName = await _context.Patients
                .Where(x => x.Id == request.PatientId)
                .Select(x => x.User.FirstName + " " + x.User.LastName)
                .FirstOrDefaultAsync();

            // Pattern values are positional: patient full name, image type title, center name,
            // then the link.
            await _smsService.SendWithPatternAsync(new SendSmsWithPatternDto
            {
                ClinicId = centerInfo.ClinicId,
                OfficeId = centerInfo.OfficeId,
                Mobile = mobile,
                PatternType = SmsPatternType.SendGalleryImagesLink,
                PatternValues = new[]
                {
                    patientName!,
                    imageTitle!,
                    centerInfo.OfficeId != null ? office! : clinic!,
                    fullLink
                }
            });
        }

        // The commit comes after the SMS is sent, so an exception earlier leaves the transaction
        // uncommitted.
        if (transaction is not null)
        {
            await transaction.CommitAsync();
            await transaction.DisposeAsync();
        }
    }

    public async Task<PagedList<GalleryForResponse>> GetGalleriesAsync(GetGalleriesPrams getGalleriesPrams)
    {
        Ensure.ArgumentNotNull(getGalleriesPrams, nameof(getGalleriesPrams));

        BaseCenterDto centerInfo = _centerService.GetCenterId();
        // Every filter below narrows this center-scoped query.
        var query = _context.Galleries.FilterCenter(centerInfo);

        var useSharedGallery = await _context.CenterSettings
            .FilterCenter(centerInfo)
            .Select(x => x.UseSharedGallery)
            .FirstOrDefaultAsync();
        // The doctor filter applies only when the center's shared-gallery setting reads false.
        // Otherwise galleries from all doctors of the center are returned.
        if (useSharedGallery == false)
        {
            if (getGalleriesPrams.DoctorId.HasValue)
                query = query.Where(x => x.DoctorId == getGalleriesPrams.DoctorId);
        }

        if (getGalleriesPrams.ImageTypeId.HasValue)
            query = query.Where(x => x.ImageTypeId == getGalleriesPrams.ImageTypeId);

        if (getGalleriesPrams.PatientId.HasValue)
            query = query.Where(x => x.PatientId == getGalleriesPrams.PatientId);

        // Only the day part of CreateDate is compared, so any time on the requested date matches.
        if (getGalleriesPrams.CreateDate.HasValue)
            query = query.Where(x => x.CreateDate.Date == getGalleriesPrams.CreateDate);

        if (getGalleriesPrams.ReceptionId.HasValue)
            query = query.Where(x => x.ReceptionId == getGalleriesPrams.ReceptionId);

        if (getGalleriesPrams.DoneServiceId.HasValue)
            query = query.Where(x => x.DoneServiceId == getGalleriesPrams.DoneServiceId);

        // Order is applied only for CreateDate or FileName. Any other OrderBy value leaves the
        // query unordered here.
        if (getGalleriesPrams.OrderBy == OrderBy.CreateDate)
        {
            if (getGalleriesPrams.OrderType == OrderType.ASC)
            {
                query = query.OrderBy(x => x.CreateDate);
            }
            else
            {
                query = query.OrderByDescending(x => x.CreateDate);
            }
        }

        if (getGalleriesPrams.OrderBy == OrderBy.FileName)
        {
            if (getGalleriesPrams.OrderType == OrderType.ASC)
            {
                query = query.OrderBy(x => x.FileName);
            }
            else
            {
                query = query.OrderByDescending(x => x.FileName);
            }
        }

        var result = await query.ToPagedList<Gallery, GalleryForResponse>(_mapper
            , getGalleriesPrams.PageNumber, getGalleriesPrams.PageSize);

        // Only the ids on the current page are sent. Page and size default to 1 and 50 when the
        // request leaves them null.
        var medicalFileResult = await _fileStoreService.GetAsync(new FileStoreGetMedicalFilesModel.Request()
        {
            Page = getGalleriesPrams.PageNumber ?? 1,
            PageSize = getGalleriesPrams.PageSize ?? 50,
            Ids = result.List.Select(x => x.ImageId).ToArray()
        });

        //لازم می باشد که بخاطر انتقال عکس ها به محیط راه دور ، این گزینه در اینجا جستجو گردد
        foreach (var item in result.List)
        {

            // Each item gets its file content by matching ImageId. An id missing from the store's
            // reply gives an empty string, not an error.
            item.Image = medicalFileResult.List.Find(x => x.Id == item.ImageId)?.File ?? string.Empty;
        }

        return result;
    }

    public async Task<GalleryForResponse> GetGalleryAsync(int id)
    {
        BaseCenterDto centerInfo = _centerService.GetCenterId();
        // Looking up inside the center filter means an id from another center is reported as not
        // found.
        var gallery = await _context.Galleries.FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (gallery == null)
            throw new BadRequestException("اطلاعات گالری یافت نشد");

        var result = _mapper.Map<GalleryForResponse>(gallery);
        FileStoreGetFileByIdModel.Response? fileStoreGetFileByIdResult =
            await _fileStoreService.GetByIdAsync(result.ImageId);
        // The row holds only ImageId, so the content always comes from the file store.
        result.Image = fileStoreGetFileByIdResult.File;

        return result;
    }

    public async Task UpdateGalleryAsync(UpdateGalleryDto request)
    {
        #region Validate
        Ensure.ArgumentNotNull(request, nameof(request));
        await ValidateAsync(request.ImageTypeId, request.PatientId, request.DoctorId);
        #endregion

        BaseCenterDto centerInfo = _centerService.GetCenterId();
        var gallery = await _context.Galleries.FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == request.Id);
        if (gallery == null)
            throw new BadRequestException("اطلاعات گالری یافت نشد");

        // Request values are copied onto the tracked entity, and SaveChangesAsync below writes
        // them.
        _mapper.Map(request, gallery);
        if (request.Image != null)
        {
            // The new content replaces the stored file under the same ImageId, so the row's link
            // to the file stays the same.
            await UploadFileAsync(gallery.ImageId,request.Image);
        }
        await _context.SaveChangesAsync();

        //افزودن لاگ
        await _log.AddLogsAsync(new AddLogDto
        {
            LogType = PrilalorLogType.EditGallery,
            PatientId = gallery.PatientId,
            DoctorId = gallery.DoctorId,
            ClinicId = gallery.ClinicId,
            OfficeId = gallery.OfficeId,
            GalleryId = gallery.Id
        });
    }

    public async Task DeleteGalleryAsync(DeleteCenterObject id)
    {
        BaseCenterDto centerInfo = _centerService.GetCenterId();
        // Histories and related group images are loaded so the check below and the history removal
        // work on real data.
        Gallery? gallery = await _context.Galleries.FilterCenter(centerInfo)
            .Include(x => x.Histories)
            .Include(x => x.RelatedGroupImages)
            .FirstOrDefaultAsync(x => x.Id == id.Id);
        if (gallery == null)
            throw new BadRequestException("اطلاعات گالری یافت نشد");

        // An image that any related group image points to cannot be deleted. Otherwise its
        // histories are removed with it in the same save.
        if (!gallery.RelatedGroupImages.Any())
        {
            _context.History.RemoveRange(gallery.Histories);
            _context.Galleries.Remove(gallery);
        }
        else
        {
            throw new BadRequestException(
                "اطلاعات این تصویر در برنامه استفاده شده است و قابل حذف نمی باشد");
        }

        await _context.SaveChangesAsync();
        // The stored file is deleted only after the database save succeeds, so a failed save
        // leaves the file in place.
        await _fileStoreService.DeleteAsync(gallery.ImageId);

        //افزودن لاگ
        await _log.AddLogsAsync(new AddLogDto
        {
            LogType = PrilalorLogType.DeleteGallery,
            PatientId = gallery.PatientId,
            ClinicId = id.ClinicId,
            OfficeId = id.OfficeId
        });
    }

    public async Task<IEnumerable<GalleryImageTypeForResponse>> GetGalleryImageTypeAsync(int? expertiseId = null)
    {
        // With no expertise, all image types are returned.
        if (!expertiseId.HasValue) return await GetGalleryImageTypes();

        var res = await _context.ExpertiseGalleryImageTypes
            .Include(x => x.GalleryImageType)
            .Where(x => x.ExpertiseId == expertiseId)
            .Select(x => new GalleryImageTypeForResponse
            {
                Id = x.GalleryImageType.Id,
                Title = x.GalleryImageType.Title
            })
            .ToListAsync();

        // An expertise with no linked types also falls back to the full list.
        return res?.Any() == true ? res : await GetGalleryImageTypes();

        // Shared fallback: every image type as id and title, read without tracking.
        async Task<List<GalleryImageTypeForResponse>> GetGalleryImageTypes()
        {
            return await _context.GalleryImageTypes
                .AsNoTracking()
                .Select(x => new GalleryImageTypeForResponse()
                {
                    Id = x.Id,
                    Title = x.Title
                })
                .ToListAsync();
        }
    }

    public async Task<IEnumerable<DateTime>> GetGalleryDates(GetGalleryDatesParams getGalleryDatesParams)
    {
        Ensure.ArgumentNotNull(getGalleryDatesParams, nameof(getGalleryDatesParams));

        BaseCenterDto centerInfo = _centerService.GetCenterId();
        // Doctor is always filtered here, while patient is filtered only when given.
        var query = _context.Galleries.FilterCenter(centerInfo).Where(x => x.DoctorId == getGalleryDatesParams.DoctorId);

        if (getGalleryDatesParams.PatientId.HasValue)
            query = query.Where(x => x.PatientId == getGalleryDatesParams.PatientId);

        // Days are returned without time and without repeats, for example three images on one day
        // give one date.
        return await query.Select(x => x.CreateDate.Date).Distinct().ToListAsync();
    }

    public async Task<List<string>> CheckDuplicateFileNameAsync(CheckDuplicateFileNameRequestDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        BaseCenterDto centerInfo = _centerService.GetCenterId();
        // All non-null file names of the center are loaded into memory, and the comparison below
        // runs in code.
        List<string> imageNames = await _context.Galleries.FilterCenter(centerInfo)
            .Where(x => x.FileName != null)
            .Select(x => x.FileName).ToListAsync();

        // Returns the requested names already used in this center, ignoring case, so "Scan.JPG"
        // matches "scan.jpg". Requested names repeat in the result as often as they repeat in the
        // request.
        return request.FileNames.Where(image => imageNames.Any(fileName => fileName.Equals(image, StringComparison.OrdinalIgnoreCase))).ToList();
    }

    #region Helper

    /// <summary>
    /// Builds one create request for all files and returns a map from each new file-store id to its
    /// file name.
    /// </summary>
    private async Task<Dictionary<int, string>> UploadFileAsync(List<IFormFile> files)
    {
        // Files whose content type contains "image" are compressed. The Select only describes the
        // work, and Task.WhenAll below runs all compressions and waits for them together.
        IEnumerable<Task<(byte[] File, string FileName)>> tasks = files
            .Where(x => x.ContentType.Contains("image", StringComparison.OrdinalIgnoreCase))
            .Select(async x => (await ImageHelper.CompressImage(x), x.FileName));
        var otherFiles = files
            .Where(x => !x.ContentType.Contains("image", StringComparison.OrdinalIgnoreCase))
            .ToList();

        (byte[] File, string FileName)[] compressedFiles = await Task.WhenAll(tasks);

        var fileStoreApiRequests = new List<FileStoreCreateMedicalFileModel.RequestDetails>(compressedFiles.Length);
        foreach (var (file, fileName) in compressedFiles)
        {
            // Compressed bytes are wrapped back into an IFormFile, with the original name used as
            // both form name and file name.
            IFormFile formFile
                = new FormFile(new MemoryStream(file), 0, file.Length, fileName, fileName);
            fileStoreApiRequests.Add(new FileStoreCreateMedicalFileModel.RequestDetails(formFile));
        }

        fileStoreApiRequests.AddRange(otherFiles.Select(x => new FileStoreCreateMedicalFileModel.RequestDetails(x)));

        // Names are listed in the same order as the requests (images, then other files), so each
        // returned id is paired with a name by position.
        List<string> filesNames = compressedFiles.Select(x => x.FileName).ToList();
        filesNames.AddRange(otherFiles.Select(x => x.FileName));

        IEnumerable<int> createFileResult =
            await _fileStoreService.CreateAsync(new FileStoreCreateMedicalFileModel.Request(fileStoreApiRequests));

        // Ids are paired with names by index. A repeated id from the store would make ToDictionary
        // throw.
        return createFileResult.Select((x, i) => new { Id = x, Index = i })
            .ToDictionary(x => x.Id, x => filesNames[x.Index]);
    }

    /// <summary>
    /// Replaces the content of an existing stored file, keeping its id.
    /// </summary>
    private async Task UploadFileAsync(int id, IFormFile file)
    {
        // Files that are not images are sent unchanged.
        if (!file.ContentType.Contains("image", StringComparison.OrdinalIgnoreCase))
        {
            await _fileStoreService.UpdateAsync(new FileStoreUpdateMedicalFileModel.Request(id, file));
            return;
        }

        var fileByte = await ImageHelper.CompressImage(file);

        IFormFile formFile = new FormFile(new MemoryStream(fileByte), 0, fileByte.Length, file.FileName,
            file.FileName);

        await _fileStoreService.UpdateAsync(new FileStoreUpdateMedicalFileModel.Request(id, formFile));
    }

    private async Task ValidateAsync(int typeId, int patientId, int? doctorId)
    {
        // AllAsync with "not equal" is true when no row has the id, so a missing type throws, and
        // so does an empty table.
        if (await _context.GalleryImageTypes.AllAsync(x => x.Id != typeId))
            throw new BadRequestException("کد گروه صحیح نمی باشد");

        if (await _context.Patients.AllAsync(x => x.Id != patientId))
            throw new BadRequestException("کد بیمار صحیح نمی باشد");

        // A null doctor id skips the doctor check, so galleries without a doctor are accepted.
        if (doctorId != null && await _context.Doctors.AllAsync(x => x.Id != doctorId))
            throw new BadRequestException("کد پزشک صحیح نمی باشد");
    }

    #endregion
}
