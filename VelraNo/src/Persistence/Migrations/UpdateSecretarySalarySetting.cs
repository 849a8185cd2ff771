/*
 * Reshapes the secretary salary settings schema and adds a table of per-service amounts linked to
 * it. Up drops two old columns, renames one, adds three required amount columns, then creates the
 * new table with its foreign keys and indexes. Down undoes these steps in reverse order. Values in
 * dropped columns are not kept in either direction.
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
    [Migration("20241113121832_UpdateSecretarySalarySetting")]
    public partial class UpdateSecretarySalarySetting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping DayNumber and ShareAmountPercent deletes their stored values, and Down
            // cannot bring them back.
            migrationBuilder.DropColumn(
                name: "DayNumber",
                table: "SecretarySalarySetting");

            migrationBuilder.DropColumn(
                name: "ShareAmountPercent",
                table: "SecretarySalarySetting");

            // A rename keeps existing data. For example, a row holding 500000 in
            // FixedAmountPerShift still holds 500000 as PerTypeAmount afterwards.
            migrationBuilder.RenameColumn(
                name: "FixedAmountPerShift",
                table: "SecretarySalarySetting",
                newName: "PerTypeAmount");

            // These three columns are non-nullable, so existing rows need a default value. Each
            // existing row gets 0 in PerHourAmount, PerReceptionAmount and PerServiceAmount until
            // the values are set.
            migrationBuilder.AddColumn<long>(
                name: "PerHourAmount",
                table: "SecretarySalarySetting",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "PerReceptionAmount",
                table: "SecretarySalarySetting",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "PerServiceAmount",
                table: "SecretarySalarySetting",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            // Each row links one salary setting to one service detail and stores its amounts and
            // event date. KilometerAmount is the only nullable column. IsDeleted is a plain flag,
            // so rows can be marked instead of removed.
            migrationBuilder.CreateTable(
                name: "SecretaryCenterServices",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    SecretarySalarySettingId = table.Column<int>(type: "int", nullable: false),
                    ServiceDetailId = table.Column<int>(type: "int", nullable: false),
                    Amount = table.Column<long>(type: "bigint", nullable: false),
                    AreaAmount = table.Column<float>(type: "real", nullable: false),
                    KilometerAmount = table.Column<int>(type: "int", nullable: true),
                    EventDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SecretaryCenterServices", x => x.Id);
                    // No onDelete is given for this key, unlike the ServiceDetails key below.
                    // Deleting a salary setting therefore does not cascade to its service rows.
                    table.ForeignKey(
                        name: "FK_SecretaryCenterServices_SecretarySalarySetting_SecretarySalarySettingId",
                        column: x => x.SecretarySalarySettingId,
                        principalTable: "SecretarySalarySetting",
                        principalColumn: "Id");
                    // Deleting a ServiceDetails row cascades and removes every
                    // SecretaryCenterServices row that points to it.
                    table.ForeignKey(
                        name: "FK_SecretaryCenterServices_ServiceDetails_ServiceDetailId",
                        column: x => x.ServiceDetailId,
                        principalTable: "ServiceDetails",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Each foreign key column gets its own index, which supports lookups and joins by
            // salary setting or by service detail.
            migrationBuilder.CreateIndex(
                name: "IX_SecretaryCenterServices_SecretarySalarySettingId",
                table: "SecretaryCenterServices",
                column: "SecretarySalarySettingId");

            migrationBuilder.CreateIndex(
                name: "IX_SecretaryCenterServices_ServiceDetailId",
                table: "SecretaryCenterServices",
                column: "ServiceDetailId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The new table is dropped first, which also removes its foreign keys and indexes,
            // before the columns of SecretarySalarySetting are changed back.
            migrationBuilder.DropTable(
                name: "SecretaryCenterServices");

            // The values in the three amount columns are lost when they are dropped.
            migrationBuilder.DropColumn(
                name: "PerHourAmount",
                table: "SecretarySalarySetting");

            migrationBuilder.DropColumn(
                name: "PerReceptionAmount",
                table: "SecretarySalarySetting");

            migrationBuilder.DropColumn(
                name: "PerServiceAmount",
                table: "SecretarySalarySetting");

            // Renaming the column back keeps PerTypeAmount values under their earlier column name.
            migrationBuilder.RenameColumn(
                name: "PerTypeAmount",
                table: "SecretarySalarySetting",
                newName: "FixedAmountPerShift");

            // The restored columns come back with default values of 0 and 0f, not with the values
            // they held before Up dropped them.
            migrationBuilder.AddColumn<int>(
                name: "DayNumber",
                table: "SecretarySalarySetting",
                type: "int",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<float>(
                name: "ShareAmountPercent",
                table: "SecretarySalarySetting",
                type: "real",
                nullable: false,
                defaultValue: 0f);
        }
    }
}
