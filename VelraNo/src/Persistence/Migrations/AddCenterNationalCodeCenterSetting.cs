/*
 * Adds a nullable text column CenterNationalCode to the CenterSettings table when applied, and
 * removes it again when rolled back.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251223113720_Add-CenterNationalCode-CenterSetting")]
    public partial class AddCenterNationalCodeCenterSetting : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing rows get NULL and need no default value; nvarchar(max) sets no
            // length limit.
            migrationBuilder.AddColumn<string>(
                name: "CenterNationalCode",
                table: "CenterSettings",
                type: "nvarchar(max)",
                nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any codes already stored in it.
            migrationBuilder.DropColumn(
                name: "CenterNationalCode",
                table: "CenterSettings");
        }
    }
}
