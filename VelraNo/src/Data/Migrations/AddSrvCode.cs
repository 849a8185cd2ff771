/*
 * Adds two nullable unlimited-length text columns, GenericCode and SrvCode, to the PrescribedDrugs
 * table, and Down drops them again so the schema can be rolled back.
 */
#nullable disable
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Data.Migrations;

[DbContext(typeof(ApplicationDbContext))]
[Migration("20240711111505_AddSrvCode")]
public partial class AddSrvCode : Migration
{
    /// <summary>
    /// Both columns allow null, so existing rows simply hold null and no default value is needed.
    /// </summary>
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.AddColumn<string>(
            name: "GenericCode",
            table: "PrescribedDrugs",
            type: "nvarchar(max)",
            nullable: true);

        migrationBuilder.AddColumn<string>(
            name: "SrvCode",
            table: "PrescribedDrugs",
            type: "nvarchar(max)",
            nullable: true);
    }

    /// <summary>
    /// Dropping the columns discards any values stored in them, and a later Up cannot bring them
    /// back.
    /// </summary>
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.DropColumn(
            name: "GenericCode",
            table: "PrescribedDrugs");

        migrationBuilder.DropColumn(
            name: "SrvCode",
            table: "PrescribedDrugs");
    }
}
