using AutoMapper;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Application.DTOs.Requests.AdministrativeCost;
using VelraNo.Application.DTOs.Responses.AccountDocument;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Domain.Entities.AccountingObjects;

namespace VelraNo.Application.Mapping;

/// <summary>
/// The maps of the I3 services (administrative costs and the accounting service's requests and
/// answers); members are matched by name.
/// </summary>
public class I3MappingProfile : Profile
{
    public I3MappingProfile()
    {
        CreateMap<AddAdministrativeCostDto, AdministrativeCost>();
        CreateMap<EditAdministrativeCostDto, AdministrativeCost>();
        CreateMap<AdministrativeCost, AdministrativeCostDto>();
        CreateMap<AddAccountDocumentDto, AccountingAddAccountDocumentModel.Request>();
        CreateMap<AddAccountDocumentDto.TransactionDto, AccountingAddAccountDocumentModel.Request.TransactionDto>();
        CreateMap<GetCenterTransactionRequestDto, AccountingGetTransactionsModel.Request>();
        CreateMap<AccountingGetTransactionsModel.Response, GetCenterTransactionsResponse>();
        CreateMap<AccountingGetAccountDocumentByIdModel.Response, GetAccountDocumentByIdResponse>();
        CreateMap<AccountingAddAccountDocumentModel.Request.TransactionDto, GetAccountDocumentByIdResponse.TransactionDto>();
    }
}
