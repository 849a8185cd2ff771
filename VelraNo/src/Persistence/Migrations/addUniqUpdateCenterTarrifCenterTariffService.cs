/*
 * EF Core migration that adds a nullable GUID column, UniqUpdateCenterTarrif, to the
 * CenterTariffServices table and drops it again when rolled back.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260413045535_add-UniqUpdateCenterTarrif-CenterTariffService")]
    public partial class addUniqUpdateCenterTarrifCenterTariffService : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable, so existing rows get NULL and no default is needed;
            // uniqueidentifier is the SQL Server column type for a Guid.
            migrationBuilder.AddColumn<Guid>(
                name: "UniqUpdateCenterTarrif",
                table: "CenterTariffServices",
                type: "uniqueidentifier",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Reverses Up; any values stored in the column are lost on rollback.
            migrationBuilder.DropColumn(
                name: "UniqUpdateCenterTarrif",
                table: "CenterTariffServices");
        }
    }
}
