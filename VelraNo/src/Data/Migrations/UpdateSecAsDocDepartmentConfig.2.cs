using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240922072303_UpdateSecAsDocDepartmentConfig")]
    public partial class UpdateSecAsDocDepartmentConfig : Migration
    {
    }
}
