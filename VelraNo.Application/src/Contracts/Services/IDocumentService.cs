/*
 * Defines document output: synchronous and asynchronous Excel exports to MemoryStream, and a
 * para-clinic report returning a content type and path.
 */
using VelraNo.Application.DTOs.Requests.ParaClinicReport;
using VelraNo.Application.Models;
using System.Linq.Expressions;

namespace VelraNo.Application.Contracts.Services
{
    public interface IDocumentService
    {
        MemoryStream ExportReportToExcel<T>(ExportToExcelModel<T> model);
        (string contentType, string path) CreateParaClinicReport(CreateParaClinicReportModel input, bool includeHeader, byte[] signatureImage);
        /// <summary>
        /// Reads from an IQueryable, with chunkSize defaulting to 500.
        /// </summary>
        Task<MemoryStream> ExportReportToExcelAsync<TEntity, TResult>(IQueryable<TEntity> query, ExportToExcelBaseModel model, int chunkSize = 500);
    }


}
