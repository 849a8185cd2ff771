#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(VelraNo.Persistence.DataContext.ApplicationDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20240109114043_AddTechnicalAssistant")]
    public partial class AddTechnicalAssistant : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
    }
}
