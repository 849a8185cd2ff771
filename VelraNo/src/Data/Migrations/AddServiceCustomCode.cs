using Microsoft.EntityFrameworkCore.Migrations;
#nullable disable
namespace VelraNo.Data.Migrations
{
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(VelraNo.Persistence.DataContext.ApplicationDbContext))]
    [Migration("20240915182717_AddServiceCustomCode")]
    public partial class AddServiceCustomCode : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }
    }
}
