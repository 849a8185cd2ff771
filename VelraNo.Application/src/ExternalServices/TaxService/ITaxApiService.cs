/*
 * Declares a tax API product query that returns a nullable paged list.
 */
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.ExternalServices.TaxService;


public interface ITaxApiService
{
    Task<PagedList<DTOs.GetTaxApiProductsModel.Response>?> GetProductsAsync(DTOs.GetTaxApiProductsModel.Request request);
}
