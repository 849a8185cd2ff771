/*
 * Stores, replaces, deletes and reads medical file blobs in the MedicalFiles table through Dapper,
 * scoping each query by the CenterId returned by the center service. Each method creates its own
 * connection from the Dapper context. Only creation opens the connection itself and wraps its
 * inserts in a transaction. GetFileBytes reads each upload fully into memory and supplies the
 * bytes, client file name and extension that create and update write. Both read methods return
 * content as Base64 strings.
 */
using Dapper;
using FileStore.API.Features.MedicalFile.Endpoints;
using FileStore.API.Shared.Models;
using FileStore.API.Shared.Persistence;
using FileStore.API.Shared.Services;

namespace FileStore.API.Features.MedicalFile;

public class MedicalFileService : IMedicalFileService
{
    DapperContext _dapperContext;
    ICenterService _centerService;
    public MedicalFileService(DapperContext dapperContext, ICenterService centerService)
    {
        _dapperContext = dapperContext;
        _centerService = centerService;
    }

    public async Task<List<int>> CreateAsync(CreateMedicalFile.Request request, CancellationToken cancellationToken = default)
    {
        // A null request or Files list throws; an empty list inserts nothing, commits and returns
        // an empty list.
        ArgumentNullException.ThrowIfNull(request?.Files);

        var centerInfo = _centerService.GetCenterInfo();
        await using var connection = _dapperContext.CreateConnection();
        await connection.OpenAsync(cancellationToken);
        // If any read or insert fails before commit, the transaction is disposed uncommitted and
        // rolled back, so no file from the batch is kept.
        await using var transaction = await connection.BeginTransactionAsync(cancellationToken);

        // OUTPUT INSERTED.[Id] returns the generated key as a single row, which QuerySingleAsync
        // reads as the new id.
        const string INSERT_QUERY =
            """
              INSERT INTO MedicalFiles ([File],[Type],[Name],[ClinicId],[OfficeId],[CenterId],[CreateDate])
              OUTPUT INSERTED.[Id]
              Values(@File,@Type,@Name,@ClinicId,@OfficeId,@CenterId,@CreateDate)
            """;

        var ids = new List<int>();
        foreach (var item in request.Files)
        {
            var (fileBytes, name, extension) = await GetFileBytes(item.Data, cancellationToken);
            var id = await connection.QuerySingleAsync<int>(INSERT_QUERY, new
            {
                CenterId = centerInfo.CenterId,
                OfficeId = centerInfo.OfficeId,
                ClinicId = centerInfo.ClinicId,
                File = fileBytes,
                Type = extension,
                Name = name,
                CreateDate = DateTime.Now
            }, transaction: transaction);
            // Ids are collected in the same order as request.Files, so ids[i] belongs to the i-th
            // upload.
            ids.Add(id);
        }
        await transaction.CommitAsync(cancellationToken);
        return ids;
    }


    public async Task UpdateAsync(UpdateMedicalFile.Request request, CancellationToken cancellationToken = default)
    {
        var centerInfo = _centerService.GetCenterInfo();
        await using var connection = _dapperContext.CreateConnection();
        // Matching on CenterId means an id from another center updates zero rows without any
        // error; ClinicId, OfficeId and CreateDate keep their stored values.
        const string UPDATE_QUERY =
            """
              UPDATE MedicalFiles SET [File]=@File,[Type]=@Type,[Name]=@Name
              WHERE Id=@Id AND CenterId=@CenterId
            """;
        var (fileBytes, name, extension) = await GetFileBytes(request.File, cancellationToken);
        await connection.ExecuteAsync(UPDATE_QUERY, new
        {
            Id = request.Id,
            CenterId = centerInfo.CenterId,
            File = fileBytes,
            Type = extension,
            Name = name
        });
    }

    public async Task DeleteAsync(int id, CancellationToken cancellationToken = default)
    {
        var centerInfo = _centerService.GetCenterInfo();
        // As with update, an id outside the caller's center or an unknown id deletes nothing and
        // is not reported.
        const string DELETE_QUERY = "DELETE FROM MedicalFiles WHERE Id=@Id AND CenterId=@CenterId";
        await using var connection = _dapperContext.CreateConnection();
        await connection.ExecuteAsync(DELETE_QUERY, new
        {
            Id = id,
            CenterId = centerInfo.CenterId
        });

    }
    public async Task<PagedList<GetMedicalFile.Response>> GetAsync(GetMedicalFile.Request request, CancellationToken cancellationToken = default)
    {
        var centerInfo = _centerService.GetCenterInfo();
        var RAW_SQL = """
            SELECT [Id],[File] FROM MedicalFiles  
            /**where**/
            ORDER BY [Id] DESC
            """;

        var builder = new SqlBuilder();
        var template = builder.AddTemplate(RAW_SQL);
        // The center filter is added first, so both the data and count templates built from this
        // builder always include it.
        builder.Where("[CenterId]=@CenterId", new
        {
            CenterId = centerInfo.CenterId
        });

        // With no ids the method returns an empty page without touching the database, so this
        // endpoint cannot list every file.
        if (request.Ids == null || !request.Ids.Any())
            return new PagedList<GetMedicalFile.Response>([], new PaginationParams
            {
                PageSize = request.PageSize,
                PageNumber = request.Page
            });
        builder.Where("[Id] IN @Ids", new { Ids = request.Ids });

        await using var connection = _dapperContext.CreateConnection();
        // This count template shares the builder's WHERE clauses, so it counts exactly the rows
        // the data query selects.
        var count = builder.AddTemplate("SELECT COUNT(*) FROM MedicalFiles /**where**/");
        var totalCount = await connection.QuerySingleAsync<int>(count.RawSql, count.Parameters);
        // For example 120 matching rows at PageSize 50 give 2.4, rounded up to 3 pages.
        var totalPages = (int)Math.Ceiling((double)totalCount / request.PageSize);
        // The select has no OFFSET or FETCH, so every matching row is returned; Page and PageSize
        // only feed the pagination metadata.
        var details = await connection.QueryAsync<MedicalFiledFromDbModel>(template.RawSql, template.Parameters);
        var list = details.ToList() ?? [];
        var result = list.Select(x => new GetMedicalFile.Response(x.Id, Convert.ToBase64String(x.File)));
        return new PagedList<GetMedicalFile.Response>(result, new PaginationParams
        {
            PageSize = request.PageSize,
            PageNumber = request.Page,
            TotalCount = totalCount,
            TotalPages = totalPages
        });


    }

    public async Task<GetMedicalFileById.Response?> GetByIdAsync(int id, CancellationToken cancellationToken = default)
    {
        var centerInfo = _centerService.GetCenterInfo();
        // Only the file column is selected, so the model's Id keeps its default and only its bytes
        // are used.
        const string GET_QUERY = "SELECT TOP 1 [FILE] FROM MedicalFiles WHERE Id=@Id AND CenterId=@CenterId";
        await using var connection = _dapperContext.CreateConnection();
        var result = await connection.QueryFirstOrDefaultAsync<MedicalFiledFromDbModel>(GET_QUERY, new
        {
            Id = id,
            CenterId = centerInfo.CenterId
        });
        // Null means no row with this id exists in the caller's center.
        if (result == null)
            return null;
        return new GetMedicalFileById.Response(Convert.ToBase64String(result.File));
    }

    private async Task<(byte[], string, string)> GetFileBytes(IFormFile file, CancellationToken cancellationToken = default)
    {
        // The whole upload is buffered in a MemoryStream before its bytes are copied out.
        await using var stream = new MemoryStream();
        await file.CopyToAsync(stream, cancellationToken);
        var bytes = stream.ToArray();
        // The extension keeps its leading dot, so "scan.pdf" yields ".pdf", while the stored name
        // is the full client-supplied file name.
        var extension = Path.GetExtension(file.FileName);
        var name = file.FileName;
        return (bytes, name, extension);
    }
}
