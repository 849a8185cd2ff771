/*
 * Request and response shapes for adding, deleting, fetching, listing and updating material custom
 * codes in the accounting service. Each operation's class nests a Request record built on a shared
 * base request. The add, get and list operations also nest a Response record.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialCustomCodes;

public class AccountingAddMaterialCustomCodeModel
{
    public record Request : BaseAlbenorAccountingByCenterRequest
    {
        public int MaterialId { get; set; }

        public int InsuranceId { get; set; }

        /// <summary>
        /// The 40-character limit is only checked when data-annotation validation runs, and with no
        /// [Required] attribute a null Code still passes.
        /// </summary>
        [MaxLength(40)]
        public string Code { get; set; }
    }

    public record Response
    {
        public int Id { get; set; }
    }
}

public class AccountingDeleteMaterialCustomCodeModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
    }
}

public class AccountingGetMaterialCustomCodeModel
{
    public record Request : BaseAlbenorAccountingByCenterPagingRequest
    {
        public int Id { get; set; }
    }

    public record Response
    {
        public int MaterialId { get; set; }

        public int InsuranceId { get; set; }

        [MaxLength(40)]
        public string Code { get; set; }
    }
}

public class AccountingGetMaterialCustomCodesModel
{
    public record Request : BaseAlbenorAccountingByCenterPagingRequest
    { }

    public record Response
    {
        /// <summary>
        /// All three ids are nullable, so a listed entry may carry any subset of them.
        /// </summary>
        public int? ClinicId { get; set; }

        public int? OfficeId { get; set; }

        public int? DepartmentId { get; set; }

        public string Name { get; set; }
    }
}

public class AccountingUpdateMaterialCustomCodeModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }

        /// <summary>
        /// When validated, Title must be non-null and not blank, and at most 250 characters long.
        /// </summary>
        [Required]
        [MaxLength(250)]
        public string Title { get; set; }
    }
}
