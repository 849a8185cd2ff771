using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260217055824_AddParaclinicReportSetting")]
    public partial class AddParaclinicReportSetting : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
    }
}
