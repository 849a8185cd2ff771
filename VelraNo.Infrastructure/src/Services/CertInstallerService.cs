/*
 * Rewrites the web root's CertInstaller/appsettings.json with the current center's call service
 * host, then returns the whole folder as a zip byte array. GetFile finds the host, edits the file
 * on disk through ChangeBaseUrl, and then packs the folder with CreateZipInMemory. A process-wide
 * semaphore makes the edit and the zip run as one step per request.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.Exceptions;
using VelraNo.Persistence.DataContext;
using System.IO.Compression;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace VelraNo.Infrastructure.Services;

public class CertInstallerService : ICertInstallerService, IScopedDependency
{
    /// <summary>
    /// Static, so every scoped instance shares it. A count of 1 stops one request's edit from
    /// landing while another request is zipping the same folder.
    /// </summary>
    private static readonly SemaphoreSlim _DownloadLock = new(1, 1);
    private ApplicationDbContext _context;
    private Microsoft.AspNetCore.Hosting.IWebHostEnvironment _env;
    private ICenterService _centerService;

    public CertInstallerService(ApplicationDbContext context, Microsoft.AspNetCore.Hosting.IWebHostEnvironment env, ICenterService centerService)
    {
        _context = context;
        _env = env;
        _centerService = centerService;
    }

    public async Task<byte[]> GetFile()
    {

        await _DownloadLock.WaitAsync();
        try
        {
            var centerInfo = _centerService.GetCenterId();
            // Only rooms whose department matches both ClinicId and OfficeId and whose host is set
            // are searched. No ordering is applied, so with several hosts the first row returned
            // wins.
            var baseUrl = await _context.Rooms.Where(x => x.Department.ClinicId == centerInfo.ClinicId && x.Department.OfficeId == centerInfo.OfficeId && x.CallServiceHost != null).Select(x => x.CallServiceHost).FirstOrDefaultAsync();
            // FirstOrDefaultAsync returns null when no room qualifies, so this covers both a
            // missing host and an empty one.
            if (string.IsNullOrEmpty(baseUrl))
            {
                throw new BadRequestException("آدرس سیستم فراخوان در اتاق ها تنظیم نشده است");
            }
            var folderPath = Path.Combine(_env.WebRootPath, "CertInstaller");
            // The edit stays in the web root, so the file keeps the last value written until the
            // next download overwrites it.
            ChangeBaseUrl(folderPath, baseUrl);
            return CreateZipInMemory(folderPath);

        }
        finally
        {
            _DownloadLock.Release();
        }
    }
    private void ChangeBaseUrl(string folderPath, string newBaseUrl)
    {
        var appJsonPath = Path.Combine(folderPath, "appsettings.json");

        var json = JsonNode.Parse(File.ReadAllText(appJsonPath));
        // Adds the key if the parsed root object lacks it, or replaces it if present.
        json!["ClientServiceBaseUrl"] = newBaseUrl;

        File.WriteAllText(appJsonPath,
            json.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
    }
    private byte[] CreateZipInMemory(string folderPath)
    {
        using var memoryStream = new MemoryStream();

        // leaveOpen is true so memoryStream survives disposal of the archive. The archive is
        // finished when this block ends, which is why ToArray comes after it.
        using (var zip = new ZipArchive(memoryStream, ZipArchiveMode.Create, true))
        {
            foreach (var file in Directory.GetFiles(folderPath, "*.*", SearchOption.AllDirectories))
            {
                // Entry names are relative to the folder, so folderPath/sub/a.txt is stored as
                // sub/a.txt.
                var relative = Path.GetRelativePath(folderPath, file);

                var entry = zip.CreateEntry(relative);
                using var entryStream = entry.Open();
                using var fs = File.OpenRead(file);
                fs.CopyTo(entryStream);
            }
        }

        return memoryStream.ToArray();
    }

}
