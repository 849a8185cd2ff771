/*
 * Request and response shapes for listing accounting documents from an external accounting
 * service. Request adds optional filters (date range, ordering, creator, type, description, and
 * custom ids of related receptions and purchase or sale factors) to a paging base request.
 * Response describes one returned document with its type, status, display names and total amount.
 */
using VelraNo.Application.DTOs.Requests.Gallery;
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs
{
    public record AccountingGetAccountDocumentsModel
    {
        public record Request : BaseAlbenorAccountingPagingRequest
        {
            public bool? IsConsolidatedAccountDocument { get; set; }
            public DateTime? From { get; set; }
            public DateTime? UpTo { get; set; }
            public OrderType? OrderType { get; set; }
            public OrderBy? OrderBy { get; set; }
            /// <summary>
            /// Unlike the surrounding filters this is not nullable, so it is false unless set.
            /// </summary>
            public bool LoadRevokedDocument { get; set; }
            public int? CustomId { get; set; }
            public int? AccountingObjectId { get; set; }
            public string? CreatorId { get; set; }
            /// <summary>
            /// RangeAttribute accepts null, so only a set value outside 1 to 9 fails validation,
            /// such as 0 or 10.
            /// </summary>
            [Range(1, 9)] // استفاده از Range
            public int? CustomType { get; set; }
            public string? Description { get; set; }
            
            public int? ReceptionCustomId { get; set; }
            
            public int? PurchaseFactorCustomId { get; set; }
            
            public int? SaleFactorCustomId { get; set; }
            
            /// <summary>
            /// JsonIgnore keeps Ids out of the serialized body and never fills it from JSON; the
            /// client sends it as the "ids" query value.
            /// </summary>
            [JsonIgnore] public List<int>? Ids { get; set; }
        }

        public record Response
        {
            public int Id { get; set; }
            /// <summary>
            /// If the payload omits this value, it keeps the local time at which the object was
            /// created.
            /// </summary>
            public DateTime RegisterDate { get; set; } = DateTime.Now;

            public string? Description { get; set; }
            public AccountingDocumentType Type { get; set; }
            public AccountDocumentStatus Status { get; set; }
            public int? FollowingDocumentId { get; set; }
            public string? CreatorId { get; set; }
            public int CustomId { get; set; }
            public DateTime CreateDate { get; set; }
            /// <summary>
            /// The null-forgiving initializer only silences nullable warnings; the value stays null
            /// until filled.
            /// </summary>
            public string TypeName { get; set; } = null!;
            public string StatusName { get; set; } = null!;
            public long TotalAmount { get; set; }
        }
    }
}
