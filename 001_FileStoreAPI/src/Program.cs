using FileStore.API.Shared.Common;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddAuthorization();

var app = builder.Build();
app.UseAuthorization();
foreach (var type in typeof(Program).Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && typeof(IEndpoint).IsAssignableFrom(t)))
    ((IEndpoint)Activator.CreateInstance(type)!).MapEndpoint(app);
app.Run();
