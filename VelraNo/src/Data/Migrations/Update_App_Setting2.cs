/*
 * Renames the AppSetting table's FrontAppVersion column to AppVersion when applied, and back again
 * when reverted.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240316073554_Update_App_Setting2")]
    public partial class Update_App_Setting2 : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // A rename keeps the column's stored values, whereas dropping and re-adding the column
            // would lose them.
            migrationBuilder.RenameColumn(
                name: "FrontAppVersion",
                table: "AppSetting",
                newName: "AppVersion");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // This reverses Up exactly, so rolling back restores the column name that earlier
            // migrations and the model snapshot expect.
            migrationBuilder.RenameColumn(
                name: "AppVersion",
                table: "AppSetting",
                newName: "FrontAppVersion");
        }
    }
}
