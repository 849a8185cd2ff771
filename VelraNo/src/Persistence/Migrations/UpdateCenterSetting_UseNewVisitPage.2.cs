using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250712084819_UpdateCenterSetting_UseNewVisitPage")]
    public partial class UpdateCenterSetting_UseNewVisitPage : Migration
    {
    }
}
