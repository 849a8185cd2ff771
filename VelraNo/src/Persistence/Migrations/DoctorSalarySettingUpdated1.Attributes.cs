#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(VelraNo.Persistence.DataContext.ApplicationDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20251213081502_DoctorSalarySettingUpdated1")]
    public partial class DoctorSalarySettingUpdated1 : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
    }
}
