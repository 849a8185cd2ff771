/*
 * Adds settlement tracking for users who performed a done service: two required columns on
 * DoneServiceUsers and a new DoneServiceUserSettlements table that links each payment record to a
 * done service and a doctor fee. Up applies these changes, and Down reverses them by dropping the
 * table first and then the two columns.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250309065800_AddDoneServiceUserSettlement")]
    public partial class AddDoneServiceUserSettlement : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so existing rows need a default to be added to a
            // populated table; every existing row starts as not settled.
            migrationBuilder.AddColumn<bool>(
                name: "IsSettledWithUser",
                table: "DoneServiceUsers",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // The amount is a whole-number bigint, and existing rows start at 0.
            migrationBuilder.AddColumn<long>(
                name: "PaidToUserAmount",
                table: "DoneServiceUsers",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);
                
            // Id is an identity column starting at 1 and increasing by 1. Every other column is
            // non-nullable, so each insert must supply PaidAt and IsSyncedToWallet.
            migrationBuilder.CreateTable(
                name: "DoneServiceUserSettlements",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    DoneServiceId = table.Column<int>(type: "int", nullable: false),
                    DoctorFeeId = table.Column<int>(type: "int", nullable: false),
                    Amount = table.Column<long>(type: "bigint", nullable: false),
                    PaidAt = table.Column<DateTime>(type: "datetime2", nullable: false),
                    IsSyncedToWallet = table.Column<bool>(type: "bit", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_DoneServiceUserSettlements", x => x.Id);
                    // Deleting a DoctorFees row also deletes the settlement rows that reference
                    // it.
                    table.ForeignKey(
                        name: "FK_DoneServiceUserSettlements_DoctorFees_DoctorFeeId",
                        column: x => x.DoctorFeeId,
                        principalTable: "DoctorFees",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Deleting a DoneServices row likewise cascades to its settlement rows.
                    table.ForeignKey(
                        name: "FK_DoneServiceUserSettlements_DoneServices_DoneServiceId",
                        column: x => x.DoneServiceId,
                        principalTable: "DoneServices",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Each foreign key column gets its own index, so lookups by fee or by service do not
            // scan the whole table.
            migrationBuilder.CreateIndex(
                name: "IX_DoneServiceUserSettlements_DoctorFeeId",
                table: "DoneServiceUserSettlements",
                column: "DoctorFeeId");

            migrationBuilder.CreateIndex(
                name: "IX_DoneServiceUserSettlements_DoneServiceId",
                table: "DoneServiceUserSettlements",
                column: "DoneServiceId");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "DoneServiceUserSettlements");

            // Dropping these columns discards any settlement values stored in them.
            migrationBuilder.DropColumn(
                name: "IsSettledWithUser",
                table: "DoneServiceUsers");

            migrationBuilder.DropColumn(
                name: "PaidToUserAmount",
                table: "DoneServiceUsers");
        }
    }
}
