/*
 * Entity Framework Core migration for ApplicationDbContext that renames the Clinics column SiamId
 * to SiamIds, and renames it back on revert.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Data.Migrations;

[DbContext(typeof(ApplicationDbContext))]
[Migration("20241019112420_ConvertSiamIdToList")]
public partial class ConvertSiamIdToList : Migration
{
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Only the column name changes; its type and stored values stay as they are.
        migrationBuilder.RenameColumn(
            name: "SiamId",
            table: "Clinics",
            newName: "SiamIds");
    }


    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Reverses Up exactly, restoring the former column name.
        migrationBuilder.RenameColumn(
            name: "SiamIds",
            table: "Clinics",
            newName: "SiamId");
    }
}
