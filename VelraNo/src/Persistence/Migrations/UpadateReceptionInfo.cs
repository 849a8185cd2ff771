/*
 * Adds two debt-settlement columns to the database schema when applied and removes them again when
 * rolled back, with Up and Down touching the same two columns on the same two tables.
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
    [Migration("20241127071800_UpadateReceptionInfo")]
    public partial class UpadateReceptionInfo : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing reception rows get NULL and no default value is needed.
            migrationBuilder.AddColumn<Guid>(
                name: "DebtSettlementGroup",
                table: "Receptions",
                type: "uniqueidentifier",
                nullable: true);

            // Non-nullable, so defaultValue false fills every existing payment row while the
            // column is added.
            migrationBuilder.AddColumn<bool>(
                name: "DebtSettlement",
                table: "ReceptionPayments",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the columns discards any values stored in them, so rolling back loses that
            // data.
            migrationBuilder.DropColumn(
                name: "DebtSettlementGroup",
                table: "Receptions");

            migrationBuilder.DropColumn(
                name: "DebtSettlement",
                table: "ReceptionPayments");
        }
    }
}
