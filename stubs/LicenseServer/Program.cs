// Stands in for the licence server that VelraNo's licence service (IVelraNoLicenseService) asks at
// the License settings' BaseUrl1 and BaseUrl2: the real server can't be had here. This one knows no
// licence key: every check answers that the licence is unknown and every activation is rejected,
// in the shape VelraNo reads (LicenseInfoResponseDto: isValid, message).

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();

app.MapPost("/api/License/Check", () =>
    Results.NotFound(new { isValid = false, message = "کلید لایسنس ناشناخته است" }));
app.MapPost("/api/License/Activate", () =>
    Results.BadRequest(new { isValid = false, message = "فعال سازی لایسنس پذیرفته نشد" }));

app.Run();
