/*
 * Adds a nullable boolean SendBirthDaySms column to the CenterSettings table when the migration is
 * applied, and removes it again when the migration is rolled back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;
#nullable disable

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251112103550_add-SendBirthDaySms-CenterSetting")]
    public partial class addSendBirthDaySmsCenterSetting : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing CenterSettings rows need no default and hold null until set;
            // the bit column stores the bool.
            migrationBuilder.AddColumn<bool>(
                name: "SendBirthDaySms",
                table: "CenterSettings",
                type: "bit",
                nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back drops the column together with any values already stored in it.
            migrationBuilder.DropColumn(
                name: "SendBirthDaySms",
                table: "CenterSettings");
        }
    }
}
