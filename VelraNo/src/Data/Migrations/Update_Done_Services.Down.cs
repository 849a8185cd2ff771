/*
 * Rolls the database schema back one step when Entity Framework Core applies this migration's Down
 * method. It removes the three tooth-related columns from DoneServices, restores a one-character
 * ToothNumber column on ServiceDetails, and rebuilds the DentalHistories and
 * DentalHistoryDoneServices tables with their keys and cascading foreign keys. It then resets the
 * CreateDate seed values of SubsidiaryNumberType rows 1 to 23, and finally creates the foreign-key
 * indexes. The parent table is created before the child table that references it, and the indexes
 * come last, after both tables exist.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    public partial class Update_Done_Services : Migration
    {
        /// <summary>
        /// Each migrationBuilder call only queues an operation, and the operations run in the order
        /// written. Moving a step can break the rollback: for example, creating
        /// DentalHistoryDoneServices before DentalHistories would leave its foreign key pointing at
        /// a table that does not exist yet.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping a column discards its stored values for every DoneServices row, and
            // re-applying the migration does not bring them back.
            migrationBuilder.DropColumn(
                name: "ToothLocation",
                table: "DoneServices");

            // ToothNumber is removed from DoneServices here and re-added to ServiceDetails further
            // down, so any values stored in DoneServices are not carried over to the new column.
            migrationBuilder.DropColumn(
                name: "ToothNumber",
                table: "DoneServices");

            // This is the last of the three column drops, so after it DoneServices has no tooth
            // columns left.
            migrationBuilder.DropColumn(
                name: "ToothType",
                table: "DoneServices");

            // The restored column is nullable, so every existing ServiceDetails row gets NULL
            // instead of needing a default. With nvarchar(1), the column holds at most one
            // character, so a two-digit value such as "12" would not fit.
            migrationBuilder.AddColumn<string>(
                name: "ToothNumber",
                table: "ServiceDetails",
                type: "nvarchar(1)",
                nullable: true);

            // DentalHistories is the parent table and must exist before DentalHistoryDoneServices,
            // whose foreign key references it. The SqlServer:Identity annotation "1, 1" makes Id
            // an identity column that starts at 1 and grows by 1. CreatorUserId is required, while
            // LastModifierUserId may be NULL.
            migrationBuilder.CreateTable(
                name: "DentalHistories",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    ReceptionId = table.Column<int>(type: "int", nullable: false),
                    CreateDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    Description = table.Column<string>(type: "nvarchar(500)", maxLength: 500, nullable: true),
                    IsActive = table.Column<bool>(type: "bit", nullable: false),
                    CreatorUserId = table.Column<int>(type: "int", nullable: false),
                    LastModifierUserId = table.Column<int>(type: "int", nullable: true),
                    CenterId = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // The primary key on Id is also the principal column that the later
                    // DentalHistoryDoneServices foreign key points to.
                    table.PrimaryKey("PK_DentalHistories", x => x.Id);
                    // With cascade delete, deleting a Receptions row also deletes its
                    // DentalHistories rows. Those deletions in turn cascade to their
                    // DentalHistoryDoneServices rows through the second foreign key below.
                    table.ForeignKey(
                        name: "FK_DentalHistories_Receptions_ReceptionId",
                        column: x => x.ReceptionId,
                        principalTable: "Receptions",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // This child table links a dental history entry to a CenterServiceDetails row and
            // records the ServiceDate. Both reference columns are non-nullable, so every row must
            // point to an existing parent in each table.
            migrationBuilder.CreateTable(
                name: "DentalHistoryDoneServices",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    DentalHistoryId = table.Column<int>(type: "int", nullable: false),
                    CenterServiceDetailId = table.Column<int>(type: "int", nullable: false),
                    ServiceDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    IsActive = table.Column<bool>(type: "bit", nullable: false)
                },
                constraints: table =>
                {
                    // As in DentalHistories, Id is an identity column with seed 1 and step 1, so
                    // inserted rows must not supply their own Id values.
                    table.PrimaryKey("PK_DentalHistoryDoneServices", x => x.Id);
                    // Deleting a CenterServiceDetails row removes every DentalHistoryDoneServices
                    // row that references it.
                    table.ForeignKey(
                        name: "FK_DentalHistoryDoneServices_CenterServiceDetails_CenterServiceDetailId",
                        column: x => x.CenterServiceDetailId,
                        principalTable: "CenterServiceDetails",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // This foreign key needs DentalHistories to exist already, which is why that
                    // table is created first.
                    table.ForeignKey(
                        name: "FK_DentalHistoryDoneServices_DentalHistories_DentalHistoryId",
                        column: x => x.DentalHistoryId,
                        principalTable: "DentalHistories",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Each UpdateData call rewrites CreateDate on one row, chosen by its Id. AddTicks adds
            // units of 100 nanoseconds, so AddTicks(7945) adds 794.5 microseconds on top of the
            // milliseconds. The datetime2 column keeps up to 100-nanosecond precision but stores
            // no time zone, so the Local kind is not preserved.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 1,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(7945));

            // The rows differ only in the tick offset. For example, 7975 ticks here versus 7945
            // for Id 1 is a gap of 30 ticks, which is 3 microseconds.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 2,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(7975));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 3,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(7977));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 4,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(7983));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 5,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(7985));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 6,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(7987));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 7,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(7988));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 8,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(7990));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 9,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(7998));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 10,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(8000));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 11,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(8002));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 12,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(8003));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 13,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(8004));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 14,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(8005));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 15,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(8006));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 16,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(8008));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 17,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(8009));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 18,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(8010));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 19,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(8012));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 20,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(8013));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 21,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(8014));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 22,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(8015));

            // Id 23 is the last row reset. Rows of SubsidiaryNumberType with other Ids keep their
            // current CreateDate.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 23,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(8016));

            // The indexes are created after both tables exist because each index needs its table
            // and column already in place. This one supports lookups and cascade deletes from
            // Receptions by ReceptionId.
            migrationBuilder.CreateIndex(
                name: "IX_DentalHistories_ReceptionId",
                table: "DentalHistories",
                column: "ReceptionId");

            // This index speeds up finding DentalHistoryDoneServices rows for a given
            // CenterServiceDetailId, including when a CenterServiceDetails delete cascades.
            migrationBuilder.CreateIndex(
                name: "IX_DentalHistoryDoneServices_CenterServiceDetailId",
                table: "DentalHistoryDoneServices",
                column: "CenterServiceDetailId");

            // This index covers the DentalHistoryId foreign key, so the cascade from
            // DentalHistories can find child rows without scanning the whole table.
            migrationBuilder.CreateIndex(
                name: "IX_DentalHistoryDoneServices_DentalHistoryId",
                table: "DentalHistoryDoneServices",
                column: "DentalHistoryId");
        }
    }
}
