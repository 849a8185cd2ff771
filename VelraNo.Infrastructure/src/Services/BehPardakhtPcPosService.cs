/*
 * Takes a card payment on a networked POS device, looked up by id in the PosDevices table, by
 * opening a TCP connection to its stored IP and port. It sends a JSON buy request and reads until
 * the collected bytes parse as a reply, then turns the reply's ReasonCode into a success flag and
 * message. The connection test only opens a socket and sends nothing. The result lookup returns an
 * empty response without contacting any device.
 */
using System.Linq.Expressions;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.Exceptions;
using VelraNo.Application.DTOs.Requests.PcPos;
using VelraNo.Application.DTOs.Responses.PcPos;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.Common;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Caching.Memory;
using System.Security.Cryptography;

    namespace VelraNo.Infrastructure.Services
    {
        public class BehPardakhtPcPosService:IPcPosService, IScopedDependency
        {
            private ApplicationDbContext _context;
            private readonly string _baseUrl;
            public BehPardakhtPcPosService(ApplicationDbContext context, IOptions<AppConfiguration> options)
            {
                this._context = context;
                _baseUrl = options.Value.Setting.BehPardakhtPosBaseUrl;
            }
            public async Task<PcPosCreatePaymentResponse> CreatePaymentAsync(CreatePcPosPaymentRequestDto request)
            {
                // The row is read without change tracking, since the device record is only read
                // for its address.
                PosDevice posDevice =await _context.PosDevices.AsNoTracking().FirstOrDefaultAsync(x=>x.Id== request.PosDeviceId);
                if (posDevice == null)
                {
                    throw new BadRequestException("اطلاعات دستگاه POS یافت نشد");
                }
            // This is a static, process-wide setting, not one tied to this connection.
            System.Net.ServicePointManager.Expect100Continue = false;
                TcpClient? client = null;
                try
                {
                    client = new TcpClient();
                    try
                    {
                    await client.ConnectAsync(posDevice.Ip.Trim(),posDevice.Port);
                    }catch(Exception ex)
                    {
                        // Any connect failure, including a bad IP or refused port, is turned into
                        // this BadRequestException, and the original exception is dropped.
                        throw new BadRequestException("ارتباط با دستگاه برقرار نشد لطفا مجددا تلاش کنید");
                    }
                    NetworkStream stream = client.GetStream();                

                    // The same GUID fills both id fields of the request and is returned to the
                    // caller as TransactionId.
                    var transactionId=Guid.NewGuid().ToString();
                    BuyBehPardakhtRequestDto buyBehPardakhtRequest = new BuyBehPardakhtRequestDto("1", request.Amount.ToString(),transactionId,transactionId);
                var jsonRequest= System.Text.Json.JsonSerializer.Serialize(buyBehPardakhtRequest);
                // The reply can be at most this many bytes, since reads only fill the space left
                // in this one buffer.
                var response = new byte[10025]; // اندازه بافر دریافت
                byte[] data = Encoding.ASCII.GetBytes(jsonRequest);


                //ارسال اطلاعات به دستگاه برای شروع فرایند پرداخت 
             await  stream.WriteAsync(data, 0, data.Length);
                stream.ReadTimeout = 60000;
                // The token starts counting when it is created, so it limits the whole read loop
                // to 60 seconds in total, not each read.
                using var readTimeout = new CancellationTokenSource(stream.ReadTimeout);

                // خواندن پاسخ از دستگاه
                int bytesRead = 0;
                BuyBehPardakhtRequestResponseDto? result = null;
                while (true)
                {
                    // Each read appends after the bytes already held. For example, a reply
                    // arriving as 40 bytes and then 30 bytes is parsed first at 40 bytes, which
                    // fails, and then at 70 bytes.
                    int n = await stream.ReadAsync(response, bytesRead, response.Length - bytesRead, readTimeout.Token);
                    bytesRead += n;
                    // The reply is parsed from all bytes received so far. The request
                    // was encoded as ASCII, but the reply is decoded as UTF-8.
                    try
                    {
                        result = JsonSerializer.Deserialize<BuyBehPardakhtRequestResponseDto>(Encoding.UTF8.GetString(response, 0, bytesRead));
                        break;
                    }
                    catch (JsonException) when (n > 0 && bytesRead < response.Length)
                    {
                    }
                }
                string message = string.Empty;
                // Only ReasonCode "109" gets a text from the helper; every other code leaves
                // Message empty.
                if (result.ReasonCode == "109")
                {
                    message = PcPosHelper.BehPardakht.GetMessageByCode(result.ReasonCode);
                }

                // IsSuccessful is true only when ReasonCode is exactly "0".
                return new PcPosCreatePaymentResponse()
                {
                    Message = message,
                    IsSuccessful = result.ReasonCode== "0",
                    TransactionId= transactionId
                };
                }
                finally
                {
                    // Disposing in finally closes the socket on every path, including thrown
                    // exceptions.
                    client?.Dispose();
                }
            }

            

            public Task<PcPosPaymentResponse> GetPosPaymentResultAsync(string transactionId)
            {
                // The transactionId is not used; a default response object is returned at once.
                return Task.FromResult(new PcPosPaymentResponse());

            }

            /// <summary>
            /// Returns true only if the TCP connect succeeds. An unknown device id throws instead
            /// of returning false.
            /// </summary>
            public async Task<bool> TestConnectionAsync(int pcPosId)
            {
            PosDevice posDevice = await _context.PosDevices.AsNoTracking().FirstOrDefaultAsync(x => x.Id == pcPosId);
            if (posDevice == null)
            {
                throw new BadRequestException("اطلاعات دستگاه POS یافت نشد");
            }
                TcpClient? client = null;
                try
                {
                    client = new TcpClient();
                    try
                    {
                    await client.ConnectAsync(posDevice.Ip.Trim(), posDevice.Port);
                    return true;
                    }
                    catch (Exception ex)
                    {
                    return false;
                }

                }
                finally
                {
                    client?.Dispose();
                }
            }
        }
    }
