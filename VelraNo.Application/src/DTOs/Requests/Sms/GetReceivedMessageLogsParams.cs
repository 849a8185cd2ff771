/*
 * Selects received message logs by MessageId, together with BaseCenterDto's fields.
 */
using Newtonsoft.Json;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.DTOs.Requests.Sms;

public class GetReceivedMessageLogsParams : BaseCenterDto
{
    public int MessageId { get; set; }
}
