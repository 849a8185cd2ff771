using VelraNo.Application.Contracts;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Persistence;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.Common;
using VelraNo.Stubs.PostgreSql;

var builder = WebApplication.CreateBuilder(args);
builder.Services.Configure<AppConfiguration>(builder.Configuration);
builder.Services.AddHttpContextAccessor();
builder.Services.AddMemoryCache();
builder.Services.AddAutoMapper(typeof(Program).Assembly);
// The Sep card devices' cloud, at the addresses the settings give.
builder.Services.AddHttpClient("SepAuth", c => c.BaseAddress = new Uri(builder.Configuration["Setting:SepAuthBaseUrl"]!));
builder.Services.AddHttpClient("SepPayment", c => c.BaseAddress = new Uri(builder.Configuration["Setting:SepPaymentBaseUrl"]!));
builder.Services.AddPersistence(builder.Configuration);
// The scheduled jobs run once a day (ScheduledTasksRunner).
builder.Services.AddHostedService<ScheduledTasksRunner>();

// Every class marked IScopedDependency, ISingletonDependency or ITransientDependency is registered
// as itself and against its own interfaces with that lifetime.
var types = typeof(Program).Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition).ToList();
foreach (var type in types)
{
    // Singleton is tested first, then scoped, then transient, so a class carrying more than one
    // marker gets the first that matches.
    ServiceLifetime? lifetime = typeof(ISingletonDependency).IsAssignableFrom(type) ? ServiceLifetime.Singleton
        : typeof(IScopedDependency).IsAssignableFrom(type) ? ServiceLifetime.Scoped
        : typeof(ITransientDependency).IsAssignableFrom(type) ? ServiceLifetime.Transient : null;
    if (lifetime is null)
        continue;
    builder.Services.Add(new ServiceDescriptor(type, type, lifetime.Value));
    foreach (var contract in type.GetInterfaces().Where(i => i != typeof(IScopedDependency) && i != typeof(ISingletonDependency) && i != typeof(ITransientDependency)))
        builder.Services.Add(new ServiceDescriptor(contract, sp => sp.GetRequiredService(type), lifetime.Value));
}

var app = builder.Build();
// The comparison is exact and case-sensitive; the schema is made before endpoints are mapped and
// requests are served.
if (app.Configuration["DatabaseProvider"] == "PostgreSql")
    using (var context = app.Services.GetRequiredService<IDbContextFactory<ApplicationDbContext>>().CreateDbContext())
        PostgreSqlStandIn.CreateSchemaIfEmpty(context);
foreach (var type in types.Where(t => typeof(IEndpoint).IsAssignableFrom(t)))
    ((IEndpoint)Activator.CreateInstance(type)!).MapEndpoint(app);
app.Run();
