/*
 * Names one accounting object type and the ids to create objects for; Ids starts empty.
 */
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Requests.Accounting;

public class CreateNoneGeneratedAccountingObjectRequestDto
{
    public AccountingObjectType Type { get; set; }
    public List<int> Ids { get; set; } = [];
}
