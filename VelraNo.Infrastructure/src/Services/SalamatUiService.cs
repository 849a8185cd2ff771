/*
 * Gets Salamat insurance sessions and codes for a doctor and a patient, and keeps them in the
 * database for the current day. A doctor session comes from the doctor's SalamatDoctorSetting,
 * filtered by center. It is reused when it was created today; otherwise the API is called. A
 * two-step login stores a pending session id, which GetDoctorSessionWithTwoStepAsync completes
 * with an OTP. Patient sessions and Samad codes are built on top of the doctor session and cached
 * in SalamatPatientSession rows per doctor, patient and day. AggregationOfInstructions chains
 * these steps, and the pricing and order methods use the session ids it produces.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using DNTCommon.Web.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.SalamatUi;
using VelraNo.Application.DTOs.Responses.Doctor;
using VelraNo.Application.DTOs.Responses.Patient;
using VelraNo.Application.DTOs.Responses.SalamatUi;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.EPresServiceApi;
using VelraNo.Application.ExternalServices.Salamat.SalamatModels.dto;
using VelraNo.Application.ExternalServices.Salamat.SalamatModels.response;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// All methods share one ApplicationDbContext, so entities loaded and changed in one helper are
/// written by whichever SaveChangesAsync runs next in the same scope.
/// </summary>
public class SalamatUiService : ISalamatUiService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IDoctorService _doctorService;
    private readonly IPatientService _patientService;
    private readonly IHttpContextAccessor _httpContextAccessor;
    private readonly IEPresSalamtServiceApi _salamatApiService;
    private readonly ICenterService _centerService;

    public SalamatUiService(ApplicationDbContext context, IDoctorService doctorService,
        IPatientService patientService, IHttpContextAccessor httpContextAccessor,
        IEPresSalamtServiceApi salamatApiService, ICenterService centerService)
    {
        _context = context;
        _doctorService = doctorService;
        _patientService = patientService;
        _httpContextAccessor = httpContextAccessor;
        _salamatApiService = salamatApiService;
        _centerService = centerService;
    }

    /// <summary>
    /// Has two entry paths. With an OtpCode it finishes a pending two-step doctor login. Without
    /// one it asks for a normal doctor session, and if that session needs two-step login it returns
    /// only IsTwoStep = true. The caller is then expected to get the OTP and call again. Each path
    /// then adds a patient session when PatientId is set, and a Samad code when CreateSamadCode is
    /// true.
    /// </summary>
    public async Task<AggregationOfInstructionsResponse> AggregationOfInstructions(
        SalamatPrimitiveInstructionDto salamatPrimitiveInstructionDto)
    {
        // A null DoctorId falls back to the doctor linked to the signed-in user of the current
        // request.
        var drId = salamatPrimitiveInstructionDto.DoctorId ?? (await GetDoctor()).Id;
        GetDoctorSessionResponse doctorSessionResult;

        if (salamatPrimitiveInstructionDto.OtpCode != null)
        {
            // setting.DoctorSession holds the pending two-step session id that
            // GetDoctorSessionAsync stored when the API reported IsTwoStep.
            var setting = await GetSalamatSettingAsync(drId);
            doctorSessionResult = await GetDoctorSessionWithTwoStepAsync(new GetDoctorSessionTwoStepDto
            {
                OtpCode = (int)salamatPrimitiveInstructionDto.OtpCode,
                SessionId = setting.DoctorSession
            }, drId);
            // With no patient, the response carries only the doctor session; citizen, IHIO and
            // Samad fields stay unset.
            if (salamatPrimitiveInstructionDto.PatientId == null)
            {
                return new AggregationOfInstructionsResponse
                {
                    CpartySession = doctorSessionResult.Session
                };
            }

            // GetPatientSessionAsync asks for the doctor session again. The two-step call just
            // stamped SessionCreateDate with today, so that inner call returns the cached id and
            // does not call the API.
            var patientSessionResult = await GetPatientSessionAsync(new GetPatientSessionDto
            {
                PatientId = (int)salamatPrimitiveInstructionDto.PatientId,
                CreateIHIO = salamatPrimitiveInstructionDto.CreateIHIOCitizenSession
            }, drId);
            // For example, PatientId = 5 and CreateSamadCode = false return the citizen, doctor
            // and IHIO sessions and stop here.
            if (!salamatPrimitiveInstructionDto.CreateSamadCode)
            {
                return new AggregationOfInstructionsResponse
                {
                    CitizenSession = patientSessionResult.Session,
                    CpartySession = doctorSessionResult.Session,
                    IHIOSession = patientSessionResult.IHIOCitizenSession
                };
            }

            // A Samad code needs a reception, so a missing ReceptionId fails with
            // BadRequestException before any Samad request is sent.
            if (salamatPrimitiveInstructionDto.ReceptionId == null)
            {
                throw new BadRequestException("برای ایجاد کد سماد ارسال کد پذیرش الزامی می باشد");
            }

            var samadCodeResult = await GetPatientSamadCodeAsync(new GetPatientSamadCodeDto
            {
                PatientId = (int)salamatPrimitiveInstructionDto.PatientId,
                ReceptionId = (int)salamatPrimitiveInstructionDto.ReceptionId
            }, drId);
            return new AggregationOfInstructionsResponse
            {
                CitizenSession = patientSessionResult.Session,
                CpartySession = doctorSessionResult.Session,
                ReferenceSamadCode = samadCodeResult.ReferenceSamadCode,
                SamadCode = samadCodeResult.SamadCode,
                IHIOSession = patientSessionResult.IHIOCitizenSession
            };
        }

        // A new GetDoctorSessionDto leaves ForceUpdate null, so today's cached doctor session is
        // reused when one exists.
        doctorSessionResult = await GetDoctorSessionAsync(new GetDoctorSessionDto(), drId);
        // No session values are returned in the two-step case, because the stored id is not usable
        // until the OTP step completes.
        if (doctorSessionResult.IsTwoStep)
        {
            return new AggregationOfInstructionsResponse
            {
                IsTwoStep = true
            };
        }

        if (salamatPrimitiveInstructionDto.PatientId == null)
        {
            return new AggregationOfInstructionsResponse
            {
                CpartySession = doctorSessionResult.Session
            };
        }

        // From here the steps match the OTP branch above, using the session from the plain doctor
        // login.
        var result = await GetPatientSessionAsync(new GetPatientSessionDto
        {
            PatientId = (int)salamatPrimitiveInstructionDto.PatientId,
            CreateIHIO = salamatPrimitiveInstructionDto.CreateIHIOCitizenSession
        }, drId);
        if (!salamatPrimitiveInstructionDto.CreateSamadCode)
        {
            return new AggregationOfInstructionsResponse
            {
                CitizenSession = result.Session,
                CpartySession = doctorSessionResult.Session,
                IHIOSession = result.IHIOCitizenSession
            };
        }

        if (salamatPrimitiveInstructionDto.ReceptionId == null)
        {
            throw new BadRequestException("برای ایجاد کد سماد ارسال کد پذیرش الزامی می باشد");
        }

        var samadCode = await GetPatientSamadCodeAsync(new GetPatientSamadCodeDto
        {
            PatientId = (int)salamatPrimitiveInstructionDto.PatientId,
            ReceptionId = (int)salamatPrimitiveInstructionDto.ReceptionId
        }, drId);
        return new AggregationOfInstructionsResponse
        {
            CitizenSession = result.Session,
            CpartySession = doctorSessionResult.Session,
            ReferenceSamadCode = samadCode.ReferenceSamadCode,
            SamadCode = samadCode.SamadCode,
            IHIOSession = result.IHIOCitizenSession
        };
    }

    /// <summary>
    /// Returns the cached doctor session when SessionCreateDate is today and ForceUpdate is null or
    /// false. Otherwise it logs in with the stored DoctorUsername and DoctorPassword and writes the
    /// new session id back to the setting.
    /// </summary>
    public async Task<GetDoctorSessionResponse> GetDoctorSessionAsync(GetDoctorSessionDto getDoctorSessionDto,
        int? doctorId = null)
    {
        Ensure.ArgumentNotNull(getDoctorSessionDto, nameof(getDoctorSessionDto));
        var doctor = doctorId ?? (await GetDoctor()).Id;
        var setting = await GetSalamatSettingAsync(doctor);
        // Both sides are midnight-based dates, because SessionCreateDate is stored with
        // DateTime.Today. A session stamped yesterday fails this test today, so a new one is
        // created.
        if (setting.SessionCreateDate == DateTime.Today && (getDoctorSessionDto.ForceUpdate == null ||
                                                            getDoctorSessionDto.ForceUpdate == false))
        {
            return new GetDoctorSessionResponse
            {
                Session = setting.DoctorSession
            };
        }

        var doctorSessionResult = new SalamatCreateCPartySessionDto
        {
            cpartyUsername = setting.DoctorUsername,
            cpartyPassword = setting.DoctorPassword,
        };
        var data = await _salamatApiService.CreateCPartySession(doctorSessionResult);
        // In the two-step case only the session id is saved and SessionCreateDate is left
        // unchanged. The pending id is therefore not marked as today's ready session until the OTP
        // step sets the date.
        if (data.Info.IsTwoStep)
        {
            setting.DoctorSession = data.Info.SessionId;
            await _context.SaveChangesAsync();
            return new GetDoctorSessionResponse
            {
                Session = data.Info.SessionId,
                IsTwoStep = true
            };
        }

        // A normal login stores the id and stamps today, so later calls on the same day skip the
        // API.
        setting.DoctorSession = data.Info.SessionId;
        setting.SessionCreateDate = DateTime.Today;
        await _context.SaveChangesAsync();
        return new GetDoctorSessionResponse
        {
            Session = data.Info.SessionId,
        };
    }


    /// <summary>
    /// Sends the OTP against the pending session id from the dto. It then stores the returned
    /// session id and today's date, so later GetDoctorSessionAsync calls on the same day reuse it.
    /// </summary>
    public async Task<GetDoctorSessionResponse> GetDoctorSessionWithTwoStepAsync(
        GetDoctorSessionTwoStepDto getDoctorSessionTwoStepDto, int? doctorId = null)
    {
        Ensure.ArgumentNotNull(getDoctorSessionTwoStepDto, nameof(getDoctorSessionTwoStepDto));
        var doctor = doctorId ?? (await GetDoctor()).Id;
        var setting = await GetSalamatSettingAsync(doctor);
        // The session id returned here replaces the pending one; the response returns this new
        // value.
        var result = await _salamatApiService.SendCPartyOtp(new SalamatSendOtpDto
        {
            cpartySessionId = getDoctorSessionTwoStepDto.SessionId,
            otp = getDoctorSessionTwoStepDto.OtpCode
        });
        setting.DoctorSession = result.Info.SessionId;
        setting.SessionCreateDate = DateTime.Today;
        await _context.SaveChangesAsync();
        return new GetDoctorSessionResponse
        {
            Session = setting.DoctorSession,
        };
    }


    /// <summary>
    /// Loads the patient to get the national code, then ensures a doctor session, because every
    /// citizen or IHIO session request is made with it. There are four cases. An existing row for
    /// today without CreateIHIO returns the stored session. An existing row with CreateIHIO and a
    /// stored IHIO session returns both. An existing row with CreateIHIO but no IHIO session
    /// creates only the IHIO session. When no row exists, a new row is created.
    /// </summary>
    public async Task<GetPatientSessionResponse> GetPatientSessionAsync(GetPatientSessionDto getPatientSessionDto,
        int? doctorId = null)
    {
        Ensure.ArgumentNotNull(getPatientSessionDto, nameof(getPatientSessionDto));
        var patient = await _patientService.GetAsync(getPatientSessionDto.PatientId);
        var drId = doctorId ?? (await GetDoctor()).Id;
        // The doctor session is fetched before the cache lookup, so even a cached patient session
        // may cause a doctor login or save.
        var doctorSessionResult = await GetDoctorSessionAsync(new GetDoctorSessionDto(), drId);

        // The lookup is keyed by doctor, patient and today's date, so each doctor–patient pair
        // gets a new row each day.
        var setting = await _context.SalamatPatientSession.FirstOrDefaultAsync(x =>
            x.DoctorId == drId && x.PatientId == getPatientSessionDto.PatientId &&
            x.SessionCreateDate == DateTime.Today);
        // The check `!= true` treats a null CreateIHIO the same as false; in that case the IHIO
        // session is not returned, even if one is stored.
        if (setting != null && getPatientSessionDto.CreateIHIO != true)
        {
            return new GetPatientSessionResponse
            {
                Session = setting.Session
            };
        }

        if (setting != null && getPatientSessionDto.CreateIHIO == true &&
            !string.IsNullOrEmpty(setting.IHIOSession))
        {
            return new GetPatientSessionResponse
            {
                Session = setting.Session,
                IHIOCitizenSession = setting.IHIOSession
            };
        }

        string? iHIOSession = null;
        // The IHIO session comes from CreateReceptionSession, using the doctor session as
        // cpartyToken, and is added to the existing row instead of a new row being inserted.
        if (setting != null && getPatientSessionDto.CreateIHIO == true && string.IsNullOrEmpty(setting.IHIOSession))
        {
            var ihioCitizenResult = await _salamatApiService.CreateReceptionSession(
                new SalamatCreateReceptionSessionDto
                {
                    nationalNumber = patient.NationalCode,
                    cpartyToken = doctorSessionResult.Session
                });
            iHIOSession = ihioCitizenResult.Info.citizenSessionId;

            setting.IHIOSession = iHIOSession;
            await _context.SaveChangesAsync();
            return new GetPatientSessionResponse
            {
                Session = setting.Session,
                IHIOCitizenSession = setting.IHIOSession
            };
        }

        // No row exists for today, so a new citizen session is requested.
        var model = new SalamatCreateCitizenTokenDto
        {
            nationalNumber = patient.NationalCode,
            cpartySessionId = doctorSessionResult.Session
        };
        var data = await _salamatApiService.CreateCitizenSession(model);

        // An IHIO session is requested only on request; otherwise iHIOSession stays null in both
        // the new row and the response.
        if (getPatientSessionDto.CreateIHIO == true)
        {
            var ihioCitizenResult = await _salamatApiService.CreateReceptionSession(
                new SalamatCreateReceptionSessionDto
                {
                    nationalNumber = patient.NationalCode,
                    cpartyToken = doctorSessionResult.Session
                });
            iHIOSession = ihioCitizenResult.Info.citizenSessionId;
        }

        // The new row stores the citizen session, the coverage flag from the API and today's date;
        // later calls on the same day find it through the lookup above.
        await _context.SalamatPatientSession.AddAsync(new SalamatPatientSession
        {
            Session = data.Info.citizenSessionId,
            PatientId = patient.Id,
            IsCovered = data.Info.isCovered,
            DoctorId = drId,
            SessionCreateDate = DateTime.Today,
            IHIOSession = iHIOSession,
        });
        await _context.SaveChangesAsync();
        return new GetPatientSessionResponse
        {
            Session = data.Info.citizenSessionId,
            IHIOCitizenSession = iHIOSession
        };
    }


    /// <summary>
    /// Checks that the reception exists and belongs to the patient. It creates the reference Samad
    /// code once per reception when the reception has a Salamat reference code. The Samad code
    /// itself is created at most once per day and stored on both the reception and the patient
    /// session row.
    /// </summary>
    public async Task<GetPatientSamadCodeResponse> GetPatientSamadCodeAsync(
        GetPatientSamadCodeDto getPatientSamadCodeDto, int? doctorId = null)
    {
        Ensure.ArgumentNotNull(getPatientSamadCodeDto, nameof(getPatientSamadCodeDto));
        // The result is discarded; nothing below depends on it.
        await _patientService.GetAsync(getPatientSamadCodeDto.PatientId);
        var drId = doctorId ?? (await GetDoctor()).Id;
        var reception = await _context.Receptions.FindAsync(getPatientSamadCodeDto.ReceptionId);
        if (reception == null)
        {
            throw new BadRequestException("اطلاعات پذیرش یافت نشد");
        }

        // A reception that belongs to another patient is rejected before any Salamat call.
        if (reception.PatientId != getPatientSamadCodeDto.PatientId)
        {
            throw new BadRequestException("کد پذیرش متعلق به این بیمار نمی باشد");
        }

        var referenceSamadCode = string.Empty;
        // This call creates today's SalamatPatientSession row when it is missing, so the lookup
        // further down normally finds it.
        var patientSession =
            await GetPatientSessionAsync(new GetPatientSessionDto { PatientId = getPatientSamadCodeDto.PatientId },
                drId);
        // The reference code is requested only while ReferenceSamadCode is still null. After it is
        // saved on the reception, later calls skip this step.
        if (!string.IsNullOrEmpty(reception.SalamatReferenceCode) && reception?.ReferenceSamadCode == null)
        {
            var requestModel =
                await _salamatApiService.CreateReferenceSamadCode(new SalamatGetReferenceByPrintCodeDto
                {
                    citizenSessionId = patientSession.Session,
                    printCode = reception.SalamatReferenceCode,
                    cpartySessionId =
                        (await GetDoctorSessionAsync(new GetDoctorSessionDto(),
                            drId)).Session,
                });
            reception.ReferenceSamadCode = requestModel.Info.samadCode;
            referenceSamadCode = requestModel.Info.samadCode;
            await _context.SaveChangesAsync();
        }

        // This is the same doctor, patient and date key used in GetPatientSessionAsync.
        var setting = await _context.SalamatPatientSession.FirstOrDefaultAsync(x =>
            x.DoctorId == drId && x.PatientId == getPatientSamadCodeDto.PatientId &&
            x.SessionCreateDate == DateTime.Today);
        if (setting == null)
        {
            throw new BadRequestException("نشست امروز کاربر ایجاد نشده است");
        }

        // A Samad code created today is returned from the row with no API call.
        if (setting.SamadCreateDate == DateTime.Today)
        {
            return new GetPatientSamadCodeResponse
            {
                SamadCode = setting.SamadCode,
                ReferenceSamadCode = string.IsNullOrEmpty(referenceSamadCode)
                    ? reception.ReferenceSamadCode?.ToString()
                    : referenceSamadCode
            };
        }

        // A fresh doctor session lookup supplies cpartySessionId; on the same day it normally
        // returns the cached id.
        var data = await _salamatApiService.CreateSamadCode(new SalamatCreateSamadCodeDto
        {
            citizenSessionId = patientSession.Session,
            cpartySessionId = (await GetDoctorSessionAsync(new GetDoctorSessionDto(),
                drId)).Session
        });
        // The new code is written to both the reception and the patient session row, then saved
        // once. The row's SamadCreateDate enables reuse for the rest of the day.
        reception.SamadCode = data.Info.samadCode;
        setting.SamadCode = data.Info.samadCode;
        setting.SamadCreateDate = DateTime.Today;
        await _context.SaveChangesAsync();
        return new GetPatientSamadCodeResponse
        {
            SamadCode = data.Info.samadCode,
            ReferenceSamadCode = string.IsNullOrEmpty(referenceSamadCode)
                ? reception.ReferenceSamadCode?.ToString()
                : referenceSamadCode
        };
    }

    /// <summary>
    /// Builds one subscription list from the check codes of the prescribed drugs, followed by those
    /// of the laboratories. It submits the list with the given session ids and Samad code. The
    /// result is reduced to a tracking code and the texts of the snack messages.
    /// </summary>
    public async Task<SaveSalamatOrderResponse> SaveSalamatOrderAsync(SaveSalamatOrderDto saveSalamatOrderDto)
    {
        // The `s?.CheckCode` accessor means a null drug entry gives a subscription with a null
        // checkCode instead of an exception.
        var subscriptions = saveSalamatOrderDto.PrescribedDrugs
            .Select(s => new SalamatSavePrescriptionDto.Subscription
            {
                checkCode = s?.CheckCode
            }).ToList();

        subscriptions.AddRange(saveSalamatOrderDto.PrescribedLaboratories
            .Select(s => new SalamatSavePrescriptionDto.Subscription
            {
                checkCode = s?.CheckCode
            }).ToList());

        var model = new SalamatSavePrescriptionDto
        {
            citizenSessionId = saveSalamatOrderDto.PatientSession,
            cpartySessionId = saveSalamatOrderDto.DoctorSession,
            samadCode = saveSalamatOrderDto.SamadCode,
            subscriptions = subscriptions,
            referenceFeedback = saveSalamatOrderDto.ReferenceDescription
        };
        if (subscriptions.Any() == false)
        {
            model.subscriptions = new List<SalamatSavePrescriptionDto.Subscription>();
        }
        var result = await _salamatApiService.SavePrescription(model);

        // Null-conditional access means a missing Info returns null TrackingCode and Messages
        // instead of throwing.
        var code = result?.Info?.trackingCode;
        var messages = result?.Info?.message?.snackMessage?.Select(s => s.text).ToList();
        return new SaveSalamatOrderResponse
        {
            TrackingCode = code,
            Messages = messages,
        };
    }

    /// <summary>
    /// Resolves the doctor of the signed-in user. The null-forgiving operators do no checks, so a
    /// missing HttpContext or Identity throws a NullReferenceException.
    /// </summary>
    private Task<SingleDoctorResponse> GetDoctor()
    {
        var userId = _httpContextAccessor.HttpContext!.User.Identity!.GetUserId();
        return _doctorService.GetDoctorByUserIdAsync(userId);
    }


    /// <summary>
    /// Prices a reception's services. Patient and doctor come from the reception when ReceptionId
    /// is set, otherwise from the dto, where `.Value` throws if the id is missing. The visit price
    /// is always requested. Other services are priced only when the reception has a Salamat
    /// tracking code.
    /// </summary>
    public async Task<ReceptionServicesPriceResponse> CalculateOnlinePriceAsync(
        CalculateServicesPriceDto calculateServicesPriceDto)
    {
        Reception? reception = null;
        if (calculateServicesPriceDto.ReceptionId != null)
        {
            reception = await _context.Receptions.AsNoTracking()
                .FirstOrDefaultAsync(x => x.Id == calculateServicesPriceDto.ReceptionId);
        }

        if (calculateServicesPriceDto.ReceptionId != null && reception == null)
        {
            throw new BadRequestException("اطلاعات پذیرش یافت نشد");
        }

        var patientId = reception?.PatientId ?? calculateServicesPriceDto.PatientId!.Value;
        var doctorId = reception?.DoctorId ?? calculateServicesPriceDto.DoctorId!.Value;

        var result = new ReceptionServicesPriceResponse();
        // No OTP and no Samad code are requested, so a doctor in two-step login state cannot be
        // handled here and is rejected just below.
        var aggregation = await AggregationOfInstructions(new SalamatPrimitiveInstructionDto
        {
            DoctorId = doctorId,
            PatientId = patientId
        });
        if (aggregation.IsTwoStep)
        {
            throw new BadRequestException("ورود دو مرحله ای پزشک فعال می باشد . پس از عملیات ورود مجددا اقدام نمائید");
        }

        var visitPriceResult = await _salamatApiService.CheckVisitPrice(
            new SalamatGetPrescriptionByPrintCodeDto
            {
                citizenSessionId = aggregation.CitizenSession,
                cpartySessionId = aggregation.CpartySession
            });

        result.VisitPrice = visitPriceResult?.Info?.price;

        // This also covers a call without ReceptionId, where reception is null; the result then
        // has only the visit price and a message.
        if (string.IsNullOrWhiteSpace(reception?.SalamatTrackingCode))
        {
            result.Message = "قیمت خدمات به غیر از ویزیت تنها پس از ثبت نسخه الکترونیک قابل محاسبه می باشد";
            return result;
        }

        // Reaching this line implies reception is not null, because its tracking code was
        // non-empty.
        var requestResult = await _salamatApiService.GetPrescriptionByPrintCode(new SalamatGetPrescriptionByPrintCodeDto
        {
            printCode = reception.SalamatTrackingCode,
            citizenSessionId = aggregation.CitizenSession,
            cpartySessionId = aggregation.CpartySession
        });
        // Services with serviceNationalNumber equal to 9000900003 are excluded before pricing.
        var services = requestResult?.Info?.subscriptionInfos?
            .Where(s => s.serviceNationalNumber != "9000900003")
            .ToList();
        if (services?.Any() != true)
        {
            result.Message = "برای این پذیرش خدماتی ثبت نشده است";
            return result;
        }

        var checkResult = new List<SalamatCheckDeliverInfoResponse>();
        // Services are checked one at a time, each with the check codes of the services already
        // accepted as otherServices. For example, with services A then B: A goes with an empty
        // list, and B goes with [A.checkCode] if A's check returned Info.
        foreach (var service in services)
        {
            var calculateResult = await _salamatApiService.CheckDeliverOrder(new SalamatCheckDeliveredOrder
            {
                cpartySessionId = aggregation.CpartySession,
                citizenSessionId = aggregation.CitizenSession,
                trackingCode = reception.SalamatTrackingCode,
                subInfoWrapper = new SubInfoWrapper
                {
                    service = new Service
                    {
                        count = 1,
                        type = VelraNo.Application.ExternalServices.Salamat.SalamatConstants.Type.MedicalServices.ToString(),
                        nationalNumber = service.serviceNationalNumber,
                        description = service.description,
                        consumption = service.consumption,
                        numberOfPeriod = service.numberOfPeriod,
                        consumptionInstruction = service.consumptionInstruction,
                        referenceCheckCode = service.checkCode
                    },
                    otherServices = checkResult.Select(s => new OtherService
                    {
                        checkCode = s.checkCode,
                    }).ToList()
                }
            });
            // Checks without Info are not added, so later services do not list them; their entry
            // below gets IsAllowed false and a null price.
            if (calculateResult?.Info != null)
            {
                checkResult.Add(calculateResult.Info);
            }
            // The message is overwritten on each pass, so the result keeps the message of the last
            // service checked.
            result.Message = calculateResult?.Info?.priceInfo?.resultMessage;
            result.ServicesPrice.Add(new SalamatServiceInfoForPriceResponse
            {
                Title = service.serviceFullName,
                IsAllowed = calculateResult?.Info?.isAllowed ?? false,
                NationalCode = service.serviceNationalNumber,
                Price = calculateResult?.Info?.priceInfo?.calculated
            });
        }

        return result;
    }


    /// <summary>
    /// Finds the doctor's setting within the current center using FilterCenter, and throws
    /// BadRequestException when none exists. The entity is tracked, so callers that change
    /// DoctorSession or SessionCreateDate persist it with SaveChangesAsync.
    /// </summary>
    private async Task<SalamatDoctorSetting> GetSalamatSettingAsync(int doctorId)
    {
        var centerFiltr = _centerService.GetCenterId();
        var setting = await _context.SalamatDoctorSettings
            .FilterCenter(centerFiltr)
            .FirstOrDefaultAsync(x => x.DoctorId == doctorId);
        if (setting == null)
        {
            throw new BadRequestException("تنظیمات بیمه سلامت  پزشک در این مرکز یافت نشد");
        }

        return setting;
    }
}
