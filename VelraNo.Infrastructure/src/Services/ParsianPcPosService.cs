/*
 * Starts POS card payments by writing a request text file into a configured folder, then
 * optionally polls a response folder for a result file with the same name. Both folder paths are
 * read from settings at construction, and Validate checks that they are set and exist before any
 * file is written. A fresh GUID pairs the request and response files and is returned so the caller
 * can identify the transaction. TestConnectionAsync only checks whether a TCP connection to the
 * device's stored IP and port can be opened.
 */
using VelraNo.Persistence.DataContext;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.PcPos;
using VelraNo.Application.DTOs.Responses.PcPos;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Shared.Common;
using static VelraNo.Shared.Common.PcPosHelper;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using System.Net.Sockets;
using System.Text;
using VelraNo.Domain.Entities;

namespace VelraNo.Infrastructure.Services;

public class ParsianPcPosService : IPcPosService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    /// <summary>
    /// Folder where request files are written. It is read once from settings and checked by
    /// Validate on every payment.
    /// </summary>
    private readonly string _requestPath;
    private readonly string _responsePath;

    public ParsianPcPosService(ApplicationDbContext context, IOptions<AppConfiguration> options)
    {
        _context = context;
        _requestPath = options.Value.Setting.ParsianPosRequestPath;
        _responsePath = options.Value.Setting.ParsianPosResponsePath;
    }

    public async Task<PcPosCreatePaymentResponse> CreatePaymentAsync(
        CreatePcPosPaymentRequestDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        // Zero and negative amounts are rejected before any configuration check or device lookup.
        if (request.Amount <= 0)
        {
            throw new BadRequestException("مبلغ پرداختی مجاز نمی باشد");
        }

        // Runs before the device lookup and the file write, so a misconfigured server fails
        // without leaving a request file behind.
        Validate();

        var posDevice =
            await _context.PosDevices.AsNoTracking().FirstOrDefaultAsync(x => x.Id == request.PosDeviceId);
        if (posDevice is null)
        {
            throw new BadRequestException("اطلاعات دستگاه POS یافت نشد");
        }

        // This GUID names both the request file and the expected response file, and it is returned
        // as TransactionId so the result can be matched to this payment.
        var transactionId = Guid.NewGuid();

        /* ایجاد فایل درخواست
            Amount=50000
            type=LAN
            IP=192.168.80.212
            port=30015
        */

        var content = new StringBuilder()
            .AppendLine($"Amount={request.Amount}")
            .AppendLine("type=LAN")
            .AppendLine($"IP={posDevice.Ip}")
            .AppendLine($"port={posDevice.Port}");

        // The file holds four key=value lines: the amount, the connection type LAN, and the
        // device's IP and port. File.CreateText overwrites any existing file of the same name.
        await using var requestFile = File.CreateText(Path.Combine(_requestPath, $"{transactionId}.txt"));

        await requestFile.WriteAsync(content.ToString());
        // Flushing and disposing here puts the full content on disk before any polling for a
        // response starts.
        await requestFile.FlushAsync();
        await requestFile.DisposeAsync();

        // IsSuccessful is false here only because no result has been read yet. The caller gets the
        // transaction id to look the result up.
        if (!request.WaitForResponse)
        {
            return new PcPosCreatePaymentResponse
            {
                IsSuccessful = false,
                Message = "جهت دریافت نتیجه پرداخت سرویس مورد نظر را فراخوانی کنید",
                TransactionId = transactionId.ToString()
            };
        }

        // Sixty delays of 1000 ms each, so the wait lasts at most about 60 seconds. The first
        // check comes after one second, not immediately.
        var maxSecondsWaitingForResponse = Enumerable.Range(0, 60).Select(_ => 1000);

        var responseFile = Path.Combine(_responsePath, $"{transactionId}.txt");

        string[]? response = null;
        foreach (var timeSpan in maxSecondsWaitingForResponse)
        {
            await Task.Delay(timeSpan);

            // A missing file means no result yet, so the loop keeps waiting until the file appears
            // or the 60 attempts run out.
            if (!File.Exists(responseFile))
            {
                continue;
            }

            response = await File.ReadAllLinesAsync(responseFile);

            break;
        }

        // Timeout case: no response file appeared in time, so the caller gets the transaction id,
        // an empty message and IsSuccessful false.
        if (response is null)
        {
            return new PcPosCreatePaymentResponse
            {
                Message = string.Empty,
                TransactionId = transactionId.ToString(),
                IsSuccessful = false
            };
        }

        (bool isSuccessful, string message) = GetPaymentResult(response);

        return new PcPosCreatePaymentResponse
        {
            Message = message,
            TransactionId = transactionId.ToString(),
            IsSuccessful = isSuccessful
        };
    }

    /// <summary>
    /// Checks only reachability by opening a TCP connection to the trimmed IP and the port. Any
    /// exception, such as a refused connection or a bad address, yields false instead of
    /// propagating, while an unknown device id still throws BadRequestException.
    /// </summary>
    public async Task<bool> TestConnectionAsync(int pcPosId)
    {
        var posDevice =
            await _context.PosDevices.AsNoTracking().FirstOrDefaultAsync(x => x.Id == pcPosId);
        if (posDevice is null)
        {
            throw new BadRequestException("اطلاعات دستگاه POS یافت نشد");
        }

        try
        {
            using var tcpClient = new TcpClient();
            await tcpClient.ConnectAsync(posDevice.Ip.Trim(), posDevice.Port);
        }
        catch (Exception)
        {
            return false;
        }

        return true;
    }

    #region HelperMethods

    /// <summary>
    /// Only the first line of the response is read. Stripping "ResponseCode" in any case and "=",
    /// then trimming, turns "ResponseCode = 00" into "00", the only code counted as success.
    /// Another code such as "30" is unsuccessful, and Parsian.GetMessageByCode supplies the
    /// message. An empty file gives false with an empty message.
    /// </summary>
    private (bool IsSuccessful, string Message) GetPaymentResult(string[] response)
    {
        string? result = response?.FirstOrDefault(); // ResponseCode=30
        if (!string.IsNullOrEmpty(result))
        {
            string code = result?.Replace("ResponseCode", "", StringComparison.OrdinalIgnoreCase)?.Replace("=", "")
                ?.Trim();
            string msg = Parsian.GetMessageByCode(code);
            return (code == "00", msg);
        }

        return (false, string.Empty);
    }

    private void Validate()
    {
        // Both paths must be configured, and both folders must already exist, since nothing here
        // creates them.
        if (string.IsNullOrEmpty(_requestPath) || string.IsNullOrWhiteSpace(_responsePath))
        {
            throw new BadRequestException("تنظیمات PcPos در سرور یافت نشد");
        }

        if (!Directory.Exists(_requestPath) || !Directory.Exists(_responsePath))
        {
            throw new BadRequestException("تنظیمات مسیر پرداخت PcPos یافت نشد");
        }
    }

    #endregion
}
