/*
 * Entity Framework Core migration that adds a nullable boolean SendSurveySms column to the
 * CenterSettings table, and drops it again when rolled back.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20231111121309_AddSurveySetting")]
    public partial class AddSurveySetting : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is nullable, existing CenterSettings rows receive NULL and no
            // default value is needed.
            migrationBuilder.AddColumn<bool>(
                name: "SendSurveySms",
                table: "CenterSettings",
                type: "bit",
                nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back discards any stored SendSurveySms values, and reapplying Up restores
            // only NULLs.
            migrationBuilder.DropColumn(
                name: "SendSurveySms",
                table: "CenterSettings");
        }
    }
}
