/*
 * Logs a doctor in through a two-step one-time-code exchange with an external API, all inside one
 * unit-of-work transaction. A call without a code asks the service to send a code, stores the
 * returned session token on the user's temporary info record and returns false. A call with a code
 * verifies it, fetches the doctor's data with the returned token, creates the doctor through
 * IDoctorService, deletes the temporary record and returns the created user with its insert flag.
 * Any exception rolls back the transaction.
 */
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Web;
using DNTCommon.Web.Core;
using DNTPersianUtils.Core;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Doctor;
using VelraNo.Application.ExternalServices.Salamat;
using VelraNo.Application.ExternalServices.Salamat.SalamatModels.response;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Infrastructure.Extensions;

namespace VelraNo.Infrastructure.Services;

public partial class AccountService : IAccountService, IScopedDependency
{
    #region LoginWithOtp

    public async Task<(User, bool)> LoginWithOtp(string username, string password, int? otpCode)
    {
        await using var transaction = await _unitOfWork!.BeginTransactionAsync();

        try
        {
            // The trimmed, character-normalized username is used both for the lookup and as the
            // mobile number when the doctor is created.
            var validUsername = username.Trim().FixPersianChars();
            
            // دریافت کاربر با رمز صحیح
            var user = await _userService.GetUserWithSalamatInfo(validUsername, item => item.DoctorProfile != null);
            // A missing user, a missing doctor profile and a soft-deleted profile all produce the
            // same not-found error with code 1401.
            if (user is not { DoctorProfile: not null } || user.DoctorProfile.IsDeleted)
                throw new ApiException(ApplicationMessages.NotFoundUser_Message, _userService.GeneralErrorStatusCode,
                    1401);

            user.DoctorSalamatInfo = await GetSalamatInfoTemp(user);

            // In development the code is forced to a fixed value, so even a first call takes the
            // verification branch.
            if (_currentWorkContext!.IsInDev())
                otpCode = 153153;

            var otpCodeRequest = new SalamatCpartyGetOtpRequest(PrimitiveIdentifier: validUsername, otpCode);
            // A null code selects the request-code endpoint; a supplied code selects the
            // verification endpoint.
            var request = CreateRequest(otpCode.HasValue ? "cpartyotp" : "cparty_otp", otpCodeRequest,
                user.DoctorSalamatInfo);
            var otpResult = await _salamatApiService!.SendAsync<SalamatCpartyOtpResponse>(request);

            if (!otpResult.IsSuccessful)
            {
                // Result type 12 becomes a wrong-code message; any other failure puts its numeric
                // type into the message.
                if ((int)otpResult.ResultType == 12)
                {
                    throw new ApiException(ApplicationMessages.WrongCode, _userService.GeneralErrorStatusCode);
                }

                throw new ApiException(
                    $"{ApplicationMessages.SomeThingIsWrongMessage} <br/> {(int)otpResult.ResultType})",
                    _userService.GeneralErrorStatusCode
                );
            }

            if (otpCode is null)
            {
                // The token is kept for the verification call; CompleteAsync saves it before the
                // commit.
                user.DoctorSalamatInfo.SessionToken = otpResult.Data?.SessionToken;
                await _doctorSalamatInfoTempService!.UpdateEntityAsync(user.DoctorSalamatInfo);
                await _unitOfWork.CompleteAsync();
                await transaction.CommitAsync();

                return (user, false);
            }
            else
            {
                var doctorService = _serviceProvider!.GetRequiredService<IDoctorService>();
                // The token comes from the verification response; if it is missing, the
                // null-forgiving access throws and the catch below rolls back.
                var doctorResult = await _salamatApiService!.SendAsync<SalamatDoctor>(
                    CreateRequest("lwcceza", new SalamatDoctorOrganizeRequest(otpResult.Data!.NewToken!, null, false),
                        user.DoctorSalamatInfo));

                var (createResult, createDto) = doctorService.CreateDoctorWithSalamat(
                    new AddDoctorWithSalamatInfoDto
                    {
                        SalamatDoctor = doctorResult.Data!,
                        DoctorForCreateDto = new DoctorForCreateDto
                        {
                            Username = validUsername,
                            Password =
                                $"Aa{Convert.ToHexString(RandomNumberGenerator.GetBytes(16))}#@",
                            Mobile = validUsername,
                            UserId = user.Id,
                            UserFullName = user.FullName
                        }
                    });

                createResult.ThrowIfFailure();

                await _doctorSalamatInfoTempService!.DeleteEntity(user.DoctorSalamatInfo);
                await transaction.CommitAsync();

                return (createDto.User, createDto.IsForInsert);
            }
        }
        catch (Exception ex)
        {
            await transaction.RollbackAsync();
            // This also catches the ApiExceptions thrown above, so their messages are wrapped and
            // the 1401 code is replaced by the general status code.
            throw new ApiException($"خطا در فرآیند ورود: {ex.Message}", _userService.GeneralErrorStatusCode);
        }

        throw new ApiException(ApplicationMessages.SomeThingIsWrongMessage, _userService.GeneralErrorStatusCode);
    }

    #endregion
}
