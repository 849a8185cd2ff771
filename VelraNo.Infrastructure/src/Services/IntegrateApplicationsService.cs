/*
 * Logs in an external integrated application by its secret key and issues a token for it through
 * IJwtService.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Integration;
using VelraNo.Application.DTOs.Responses.Patient;
using VelraNo.Application.DTOs.Responses.User;
using VelraNo.Application.Exceptions;
using VelraNo.Persistence.DataContext;
using Microsoft.EntityFrameworkCore;

namespace VelraNo.Infrastructure.Services
{
    public class IntegrateApplicationsService : IIntegrateApplicationsService, IScopedDependency
    {
        private ApplicationDbContext _context;
        private IJwtService _jwtService;
        public IntegrateApplicationsService(ApplicationDbContext context,IJwtService jwtService)
        {
            _context = context;
            _jwtService = jwtService;
        }

        public async Task<TokenDto> Login(LoginIntegratedAppDto request)
        {

            // The secret key alone identifies the application, and the row is read without
            // tracking because it is never changed here.
            var integrateApp = await _context.IntegrateApplications.AsNoTracking()
                .FirstOrDefaultAsync(x => x.SecretKey == request.SecretKey);
            if (integrateApp == null)
            {
                throw new BadRequestException("اطلاعات ورود به سامانه شما صحیح نمی باشد");
            }

            // Checked only after the lookup succeeds, so an unknown key and a deleted account give
            // different messages.
            if (integrateApp.IsDelete)
            {
                throw new BadRequestException("اکانت شما غیر فعال است");
            }

            var createToken = _jwtService.CreateIntegrateAppToken(integrateApp);
            // Copies the token and its expiry from the JWT service result, with ExpireDate carried
            // into ExpiredDate.
            return new TokenDto()
            {
                Token = createToken.Token,
                ExpiredDate = createToken.ExpireDate,
            };
        }
    }
}
