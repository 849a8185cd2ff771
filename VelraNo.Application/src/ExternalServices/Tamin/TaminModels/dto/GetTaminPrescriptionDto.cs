/*
 * Request holding two strings, id and docId, and nothing else.
 */
using VelraNo.Application.ExternalServices.Tamin.TaminModels.dto;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.ExternalServices.Tamin.TaminModels.dto
{
    public class GetTaminPrescriptionDto
    {
        public string id { get; set; }
        public string docId { get; set; }
    }
}
