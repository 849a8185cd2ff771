/*
 * Changes the database schema when applied. It drops a block of reception-receipt columns from
 * CenterSettings, keeps the printer-name column under a new name, and adds a
 * SecretaryCenterServices table. Up does not run SQL itself. Each migrationBuilder call records an
 * operation, and EF Core turns these into provider SQL in the order they were recorded. The new
 * table ties salary settings to service details through a fixed amount and a percentage. Both of
 * its foreign keys cascade deletes from their parent tables.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251227061858_UpdateCenterReceiptSetting")]
    public partial class UpdateCenterReceiptSetting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping a column also deletes every value stored in it for all CenterSettings rows.
            // Nothing in Up copies those values elsewhere first. For SQL Server, EF Core's
            // generator adds a step that drops any default constraint on the column before the
            // DROP COLUMN.
            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_FontSize",
                table: "CenterSettings");

            // Each DropColumn names only one column and one table. None of these drops depends on
            // another, so their relative order does not affect the result.
            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_FooterText",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_PatientAge",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_PrintCount",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowAddress",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowAssistantName",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowCenterDiscount",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowCenterName",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowCreatorName",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowDepartmentName",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowDoctorDiscount",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowDoctorName",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowInsuranceAmountColumn",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowInsuranceContract",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowInsuranceContractDiscount",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowInsuranceName",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowPaid",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowPatientCustomId",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowPatientNationalCode",
                table: "CenterSettings");

            // This drop and the others in this run follow the same pattern. Only the column name
            // changes, and the table is always CenterSettings.
            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowPatientWeight",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowPayable",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowQueueNumber",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowReceptionCode",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowReceptionComment",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowRoomName",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowServiceCostColumn",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowServiceDiscount",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowServiceList",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowSupplementInsuranceContractDiscount",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowSupplementInsuranceName",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowTotalInsuranceAmount",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowTotalServicesCost",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowTotalUsedMaterialsPrice",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowTrackingCode",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowUsedMaterialList",
                table: "CenterSettings");

            // This is the last of the drops. After it, the only ReceptionReceipt_ column Up still
            // touches is the printer-name column, which is renamed next.
            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowUsedMaterialPriceColumn",
                table: "CenterSettings");

            // A rename keeps the column's existing values and type. A drop-and-add would lose the
            // stored values. The new name, ReceptionReceipt, does not clash with any of the
            // dropped column names.
            migrationBuilder.RenameColumn(
                name: "ReceptionReceipt_PrinterName",
                table: "CenterSettings",
                newName: "ReceptionReceipt");

            // The columns are created in the order listed here, so SecretarySalarySettingId comes
            // before Id. The "1, 1" identity annotation makes SQL Server fill Id itself, starting
            // at 1 and stepping by 1. Inserts must therefore leave Id out unless identity insert is
            // switched on. Every other column is non-nullable and needs a value on each insert.
            // Each row belongs to one salary setting (keyed together with it, as its deductions and
            // surplusages are) and goes with it or with its service.
            migrationBuilder.CreateTable(
                name: "SecretaryCenterServices",
                columns: table => new
                {
                    SecretarySalarySettingId = table.Column<int>(type: "int", nullable: false),
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    ServiceDetailId = table.Column<int>(type: "int", nullable: false),
                    FixedAmount = table.Column<long>(type: "bigint", nullable: false),
                    Percentage = table.Column<float>(type: "real", nullable: false)
                },
                constraints: table =>
                {
                    // The key is the pair of columns, and the salary-setting column comes first.
                    // The key's index can therefore also serve lookups by salary setting alone. Id
                    // comes from a table-wide identity, so it is not numbered per setting. For
                    // example, a row for setting 5 might get Id 7, and the next row for setting 9
                    // might get Id 8.
                    table.PrimaryKey("PK_SecretaryCenterServices", x => new { x.SecretarySalarySettingId, x.Id });
                    // Deleting a SecretarySalarySetting row makes the database delete all
                    // SecretaryCenterServices rows that carry its Id. Before the insert, the
                    // referenced setting must already exist, or the insert fails.
                    table.ForeignKey(
                        name: "FK_SecretaryCenterServices_SecretarySalarySetting_SecretarySalarySettingId",
                        column: x => x.SecretarySalarySettingId,
                        principalTable: "SecretarySalarySetting",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // This foreign key also cascades. Deleting a ServiceDetails row removes every
                    // SecretaryCenterServices row that points at it, across all salary settings.
                    table.ForeignKey(
                        name: "FK_SecretaryCenterServices_ServiceDetails_ServiceDetailId",
                        column: x => x.ServiceDetailId,
                        principalTable: "ServiceDetails",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // ServiceDetailId is not the leading column of the primary key, so the key's index
            // cannot be used for it. This separate index supports lookups by service detail and
            // the cascade deletes coming from ServiceDetails. No extra index is made for
            // SecretarySalarySettingId, because the primary key already leads with it.
            migrationBuilder.CreateIndex(
                name: "IX_SecretaryCenterServices_ServiceDetailId",
                table: "SecretaryCenterServices",
                column: "ServiceDetailId");
        }
    }
}
