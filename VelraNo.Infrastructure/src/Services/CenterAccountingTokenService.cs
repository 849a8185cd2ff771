/*
 * Supplies an access token for the accounting service on behalf of a clinic or an office.
 * GetTokenAsync reads the center's stored secret key. With no key, it registers the center with
 * the accounting API and stores the returned key and token through UpdateCenterInfo. With a key,
 * GetAccessToken reuses the stored token row or logs in again with the secret. Whenever ClinicId
 * is set the clinic tables are used, and OfficeId is consulted only otherwise. All state lives in
 * the database context, and once a center has a key its token row is expected to exist.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using AccountingLoginModel = VelraNo.Application.ExternalServices.AlbenorAccounting.AccountingLoginModel;
using AccountingRegisterCenterModel = VelraNo.Application.ExternalServices.AlbenorAccounting.AccountingRegisterCenterModel;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Models;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;
using System.Linq;

namespace VelraNo.Infrastructure.Services;

public class CenterAccountingTokenService(ApplicationDbContext context, IAlbenorAccountingApiService albenorAccountingApiService, IHttpContextAccessor contextAccessor) : ICenterAccountingTokenService, IScopedDependency
{
    public async Task<JwtToken> GetTokenAsync(BaseCenterDto baseCenterDto)
    {
        var (centerName, secretKey, description) = await GetCenterSecretKeyAsync(baseCenterDto);

        // An empty or whitespace key means the center was never registered; registration returns
        // both a key and a first token, so no separate login is needed here.
        if (string.IsNullOrWhiteSpace(secretKey))
        {
            //register
            var registerCenterResponse = await RegisterCenterToAccountingServiceAsync(centerName, description);

            // Storing the key and token before returning sends the next call for this center down
            // the GetAccessToken path instead of registering again.
            await UpdateCenterInfo(baseCenterDto, registerCenterResponse.NewSecretKey, registerCenterResponse.AccessToken.Token, registerCenterResponse.AccessToken.ExpiredDate);
            return new JwtToken
            {
                Token = registerCenterResponse.AccessToken.Token,
                ExpireDate = registerCenterResponse.AccessToken.ExpiredDate,
            };
        }

        return await GetAccessToken(baseCenterDto, secretKey);
    }
    private async Task<(string CenterName, string AccountingSecretKey, string Description)> GetCenterSecretKeyAsync(BaseCenterDto baseCenterDto)
    {
        // `case not null` takes any ClinicId value; a DTO with a null ClinicId falls to the office
        // lookup by OfficeId.
        switch (baseCenterDto.ClinicId)
        {
            case not null:
                {
                    // The projection runs in the query, joining organization, state and city names
                    // with hyphens, so a city "CityB" in state "StateA" of "Org" yields
                    // "Org-StateA-CityB".
                    var center = await context.Clinics.Where(x => x.Id == baseCenterDto.ClinicId)
                        .Select(x => new
                        {
                            x.Name,
                            x.AccountingSecretKey,
                            Description = $"{x.City.State.Organization.Name}-{x.City.State.Name}-{x.City.Name}",
                        })
                        .FirstOrDefaultAsync();
                    if (center == null)
                    {
#pragma warning disable CA2208
                        throw new BadRequestException("اطلاعات مرکز یافت نشد");
#pragma warning restore CA2208
                    }
                    // The `!` only silences nullability warnings; AccountingSecretKey can still be
                    // null, which the caller treats as unregistered.
                    return (CenterName: center!.Name, center.AccountingSecretKey, center.Description)!;
                }
            default:
                {
                    var center = await context.Offices.Where(x => x.Id == baseCenterDto.OfficeId).Select(x => new
                    {
                        x.Title,
                        x.AccountingSecretKey,
                        Description = $"{x.City.State.Organization.Name}-{x.City.State.Name}-{x.City.Name}"
                    }).FirstOrDefaultAsync();
                    if (center == null)
                    {
#pragma warning disable CA2208
                        throw new BadRequestException("اطلاعات مرکز یافت نشد");
#pragma warning restore CA2208
                    }
                    return (CenterName: center!.Title, center.AccountingSecretKey, center.Description)!;
                }
        }


    }

    private async Task<(string NewSecretKey, AccountingRegisterCenterModel.AccountingJwtTokenModel AccessToken)> RegisterCenterToAccountingServiceAsync(string centerName, string description)
    {
        // Request.Host gives host and optional port without a scheme; with no current HttpContext
        // this is null and is sent as such.
        var baseUrl = contextAccessor.HttpContext?.Request.Host.ToString();
        var response =
            await albenorAccountingApiService.RegisterCenterAsync(new AccountingRegisterCenterModel.Request(
                CenterName: centerName,
                Description: description,
                BaseUrl: baseUrl));

        return (response.AccessKey, response.AccessToken);
    }

    private async Task<JwtToken> GetAccessToken(BaseCenterDto baseCenterDto, string secretKey)
    {
        // The lookup matches on ClinicId when one is given and on OfficeId otherwise, the same
        // key the token row was written under.
        var centerToken = await context.CenterAccountingTokens.FirstOrDefaultAsync(x => baseCenterDto.ClinicId != null ? x.ClinicId == baseCenterDto.ClinicId : x.OfficeId == baseCenterDto.OfficeId);
        if (centerToken is null)
        {
            throw new NullReferenceException("center token cannot be null here!");
        }
        // DateTime.MinValue is the marker written below when login returns no expiry, so such a
        // row always forces a fresh login.
        if (centerToken.ExpireDate != DateTime.MinValue)
        {
            //------------------- Get Token End Date
            var accessTokenEndDate = centerToken.ExpireDate;
            // Reuse stops 15 minutes before expiry: a token ending at 10:30 is returned until
            // 10:15 and renewed after that. The check compares against local DateTime.Now.
            if (accessTokenEndDate.AddMinutes(-15) > DateTime.Now)
            {
                return new JwtToken { ExpireDate = centerToken.ExpireDate, Token = centerToken.AccessToken };
            }
        }
        // Login overwrites the tracked row and saves it. The caller receives the raw ExpireDate,
        // which may be null, while the row stores MinValue.
        var result = await albenorAccountingApiService.LoginAsync(new AccountingLoginModel.Request(secretKey));
        centerToken.AccessToken = result.Token;
        centerToken.ExpireDate = result.ExpireDate ?? DateTime.MinValue;
        await context.SaveChangesAsync();
        return new JwtToken { ExpireDate = result.ExpireDate, Token = result.Token };
    }

    /// <summary>
    /// Branches on ClinicId like the lookup does; a blank key or token skips its own update, but
    /// SaveChangesAsync runs either way.
    /// </summary>
    private async Task UpdateCenterInfo(BaseCenterDto baseCenterDto, string secretKey, string accessToken, DateTime? expireDate)
    {
        if (baseCenterDto.ClinicId is not null)
        {
            if (!string.IsNullOrWhiteSpace(secretKey))
            {
                var clinic = await context.Clinics.FindAsync(baseCenterDto.ClinicId);
                // The `!` relies on the clinic having been found by GetCenterSecretKeyAsync
                // earlier in the same flow.
                clinic!.AccountingSecretKey = secretKey;
            }
            if (!string.IsNullOrWhiteSpace(accessToken))
            {
                var token = await context.CenterAccountingTokens.FirstOrDefaultAsync(x => x.ClinicId == baseCenterDto.ClinicId);
                if (token == null)
                {
                    token = new CenterAccountingToken
                    {
                        ClinicId = baseCenterDto.ClinicId,
                        AccessToken = accessToken,
                        ExpireDate = expireDate ?? DateTime.Now
                    };
                    context.CenterAccountingTokens.Add(token);
                }
                else
                {
                    token.AccessToken = accessToken;
                    token.ExpireDate = expireDate ?? DateTime.Now;
                }

            }
            // One save commits the secret key and the token row together.
            await context.SaveChangesAsync();
        }
        else
        {
            // Mirrors the clinic branch, keyed on OfficeId and the Offices table.
            if (!string.IsNullOrWhiteSpace(secretKey))
            {
                var clinic = await context.Offices.FindAsync(baseCenterDto.OfficeId);
                clinic!.AccountingSecretKey = secretKey;
            }
            if (!string.IsNullOrWhiteSpace(accessToken))
            {
                var token = await context.CenterAccountingTokens.FirstOrDefaultAsync(x => x.OfficeId == baseCenterDto.OfficeId);
                if (token == null)
                {
                    token = new CenterAccountingToken
                    {
                        OfficeId = baseCenterDto.OfficeId,
                        AccessToken = accessToken,
                        ExpireDate = expireDate ?? DateTime.Now
                    };
                    context.CenterAccountingTokens.Add(token);
                }
                else
                {
                    token.AccessToken = accessToken;
                    // Same fallback as the clinic branch: no expiry means the next request renews
                    // the token.
                    token.ExpireDate = expireDate ?? DateTime.Now;
                }

            }
            await context.SaveChangesAsync();

        }

    }
}
