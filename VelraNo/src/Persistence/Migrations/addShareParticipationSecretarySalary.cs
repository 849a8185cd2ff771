/*
 * Adds a nullable integer column, ShareParticipation_PercentagePerShift, to the
 * SecretarySalarySetting table when applied, and drops it again when rolled back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Migrations;

/// <inheritdoc />
[DbContext(typeof(ApplicationDbContext))]
[Migration("20260627073403_add-ShareParticipation-SecretarySalary")]
public partial class addShareParticipationSecretarySalary : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Because the column is nullable, existing rows get NULL and no default value is needed.
        migrationBuilder.AddColumn<int>(
            name:"ShareParticipation_PercentagePerShift",
            table: "SecretarySalarySetting",
            type: "int",
            nullable: true);
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Dropping the column discards any values stored in it.
        migrationBuilder.DropColumn(
            name: "ShareParticipation_PercentagePerShift",
            table: "SecretarySalarySetting");
    }
}
