/*
 * Builds the FileStore host. It registers the database context, token reading, the center and
 * medical-file services and bearer authentication. It creates the schema before serving, then
 * turns on authentication ahead of authorization.
 */
using FileStore.API.Features.MedicalFile;
using FileStore.API.Shared.Common;
using FileStore.API.Shared.Infra.Extensions;
using FileStore.API.Shared.Persistence;
using FileStore.API.Shared.Services;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddHttpContextAccessor();
builder.Services.AddSingleton<DapperContext>();
builder.Services.AddSingleton<IJwtService, JwtService>();
builder.Services.AddScoped<ICenterService, CenterService>();
builder.Services.AddScoped<IMedicalFileService, MedicalFileService>();
builder.Services.AddJwtAuthentication();
builder.Services.AddAuthorization();

var app = builder.Build();
await app.Services.GetRequiredService<DapperContext>().ApplySchemaAsync();
app.UseAuthentication();
app.UseAuthorization();
// Each concrete IEndpoint class is created through its parameterless constructor and maps its own
// routes; a class without one stops startup.
foreach (var type in typeof(Program).Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && typeof(IEndpoint).IsAssignableFrom(t)))
    ((IEndpoint)Activator.CreateInstance(type)!).MapEndpoint(app);
app.Run();
