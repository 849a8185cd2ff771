/*
 * Declares an asynchronous query for the services barred to a batch of doctors, resolved within
 * one center's context.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using VelraNo.Domain.Models;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Persistence.Repository
{
    public interface IDoctorNotAllowedCenterServiceRepository
    {
        Task<List<NotAllowedServiceModel>> GetByDoctorIds(int[] doctorIds, BaseCenterDto centerInfo);
    }
}
