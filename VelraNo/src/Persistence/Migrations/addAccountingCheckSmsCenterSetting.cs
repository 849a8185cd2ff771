/*
 * Adds two nullable boolean SMS settings columns to the CenterSettings table, and removes them
 * again on rollback. Entity Framework Core runs Up when applying the migration and Down when
 * reverting it, so Down undoes exactly what Up adds.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251112063409_add-AccountingCheckSms-CenterSetting")]
    public partial class addAccountingCheckSmsCenterSetting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable with no default, so rows that already exist get NULL here rather than
            // false.
            migrationBuilder.AddColumn<bool>(
                name: "SendAccountingCheckSms",
                table: "CenterSettings",
                type: "bit",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "SendPatientAccountingCheckSms",
                table: "CenterSettings",
                type: "bit",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any values stored in it. Running Up again recreates the
            // column with NULL values.
            migrationBuilder.DropColumn(
                name: "SendAccountingCheckSms",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "SendPatientAccountingCheckSms",
                table: "CenterSettings");
        }
    }
}
