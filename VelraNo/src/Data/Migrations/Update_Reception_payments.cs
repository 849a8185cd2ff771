/*
 * Schema migration that adds a required boolean PaidFromPatientAccount column to ReceptionPayments
 * on Up and removes it on Down.
 */
#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace VelraNo.Data.Migrations
{
    using Microsoft.EntityFrameworkCore.Migrations;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using VelraNo.Persistence.DataContext;
    using Microsoft.EntityFrameworkCore;

    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240519070406_Update_Reception_payments")]
    public partial class Update_Reception_payments : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The false default fills existing rows, since a non-nullable bit column cannot be
            // added to a populated table without a value.
            migrationBuilder.AddColumn<bool>(
                name: "PaidFromPatientAccount",
                table: "ReceptionPayments",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping discards stored flags; reapplying Up restores the column as false for every
            // row.
            migrationBuilder.DropColumn(
                name: "PaidFromPatientAccount",
                table: "ReceptionPayments");
        }
    }
}
