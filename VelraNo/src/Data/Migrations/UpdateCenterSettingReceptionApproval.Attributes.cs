using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20241016121456_UpdateCenterSettingReceptionApproval")]
    public partial class UpdateCenterSettingReceptionApproval : Migration
    {
    }
}
