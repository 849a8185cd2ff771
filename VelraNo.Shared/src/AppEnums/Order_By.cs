/*
 * Fields a list can be ordered by, numbered 1 to 7.
 */
namespace VelraNo.Shared.AppEnums;

public enum Order_By
{
    Id = 1,

    CreateDate = 2,

    Name = 3,

    UpdateDate = 4,

    FileName = 5,

    Status = 6,

    AccountDocument = 7
}
