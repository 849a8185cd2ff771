/*
 * Rolls back an Entity Framework Core migration on the supplementary insurance contract schema. It
 * drops constraints and columns, renames the plural contract tables to singular names, reshapes a
 * few columns, then rebuilds the keys and foreign keys under the new names. The order is required:
 * foreign keys go before the primary keys they reference, and all constraints go before the tables
 * are renamed. Keys are recreated only after the tables, columns and indexes carry their final
 * names.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace VelraNo.Data.Migrations;

/// <inheritdoc />
[DbContext(typeof(ApplicationDbContext))]
[Migration("20240107111222_AddSupplementInsuranceContract")]
public partial class AddSupplementInsuranceContract : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Foreign keys are dropped first because a primary key that is still referenced cannot be
        // dropped. Each constraint name also embeds the old table name, so it is removed here and
        // recreated at the end under the singular names.
        migrationBuilder.DropForeignKey(
            name: "FK_Receptions_SupplementaryInsuranceContracts_SupplemetInuranceContractId",
            table: "Receptions");

        migrationBuilder.DropForeignKey(
            name: "FK_Receptions_SupplementaryInsurances_SupplementInsuranceId",
            table: "Receptions");

        // These four foreign keys belong to the contracts table and use its plural name, so they
        // must go before the table is renamed at 93.
        migrationBuilder.DropForeignKey(
            name: "FK_SupplementaryInsuranceContracts_CenterTariffs_MainCenterTariffId",
            table: "SupplementaryInsuranceContracts");

        migrationBuilder.DropForeignKey(
            name: "FK_SupplementaryInsuranceContracts_Clinics_ClinicId",
            table: "SupplementaryInsuranceContracts");

        migrationBuilder.DropForeignKey(
            name: "FK_SupplementaryInsuranceContracts_Offices_OfficeId",
            table: "SupplementaryInsuranceContracts");

        migrationBuilder.DropForeignKey(
            name: "FK_SupplementaryInsuranceContracts_SupplementaryInsurances_SupplementaryInsuranceId",
            table: "SupplementaryInsuranceContracts");

        // This second drop removes the last reference to PK_SupplementaryInsuranceContracts, which
        // is what allows that key to be dropped at 65.
        migrationBuilder.DropForeignKey(
            name: "FK_SupplementaryInsuranceContractsServices_ServiceDetails_ServiceDetailId",
            table: "SupplementaryInsuranceContractsServices");

        migrationBuilder.DropForeignKey(
            name: "FK_SupplementaryInsuranceContractsServices_SupplementaryInsuranceContracts_SupplementaryInsuranceContractId",
            table: "SupplementaryInsuranceContractsServices");

        // The index must be removed before its column is dropped at 73, because databases such as
        // SQL Server reject dropping an indexed column.
        migrationBuilder.DropIndex(
            name: "IX_Receptions_SupplementInsuranceId",
            table: "Receptions");

        // Both primary keys are dropped so they can be re-added at 169 and 174 under names that
        // match the singular tables. This only succeeds because every foreign key pointing at them
        // is already gone.
        migrationBuilder.DropPrimaryKey(
            name: "PK_SupplementaryInsuranceContractsServices",
            table: "SupplementaryInsuranceContractsServices");

        migrationBuilder.DropPrimaryKey(
            name: "PK_SupplementaryInsuranceContracts",
            table: "SupplementaryInsuranceContracts");

        // These three Receptions columns are removed outright, so their values are lost when the
        // migration is rolled back.
        migrationBuilder.DropColumn(
            name: "LimitOfSupplementaryinsuranceAmount",
            table: "Receptions");

        migrationBuilder.DropColumn(
            name: "SupplementInsuranceId",
            table: "Receptions");

        migrationBuilder.DropColumn(
            name: "SupplemetInuranceShareAmount",
            table: "Receptions");

        // CalculationType and Title are dropped from the contracts table while it still has its
        // plural name, and their data is discarded.
        migrationBuilder.DropColumn(
            name: "CalculationType",
            table: "SupplementaryInsuranceContracts");

        migrationBuilder.DropColumn(
            name: "Title",
            table: "SupplementaryInsuranceContracts");

        // Every later operation refers to the singular table names, so these two renames must run
        // before them.
        migrationBuilder.RenameTable(
            name: "SupplementaryInsuranceContractsServices",
            newName: "SupplementaryInsuranceContractService");

        migrationBuilder.RenameTable(
            name: "SupplementaryInsuranceContracts",
            newName: "SupplementaryInsuranceContract");

        // The column is renamed rather than dropped, so its values survive. The foreign key added
        // at 179 then points those values at SupplementaryInsurances. Any value without a matching
        // Id in that table will make the foreign key creation fail.
        migrationBuilder.RenameColumn(
            name: "SupplemetInuranceContractId",
            table: "Receptions",
            newName: "SupplementaryInsuranceId");

        // The index is renamed to follow the column, keeping the IX_Table_Column naming pattern.
        migrationBuilder.RenameIndex(
            name: "IX_Receptions_SupplemetInuranceContractId",
            table: "Receptions",
            newName: "IX_Receptions_SupplementaryInsuranceId");

        // The stored fixed amounts are kept and now appear under DiffPrice.
        migrationBuilder.RenameColumn(
            name: "SupplementInsuranceFixedAmount",
            table: "SupplementaryInsuranceContractService",
            newName: "DiffPrice");

        // The table is given by its new name here because the rename at 89 has already run.
        migrationBuilder.RenameIndex(
            name: "IX_SupplementaryInsuranceContractsServices_SupplementaryInsuranceContractId",
            table: "SupplementaryInsuranceContractService",
            newName: "IX_SupplementaryInsuranceContractService_SupplementaryInsuranceContractId");

        migrationBuilder.RenameIndex(
            name: "IX_SupplementaryInsuranceContractsServices_ServiceDetailId",
            table: "SupplementaryInsuranceContractService",
            newName: "IX_SupplementaryInsuranceContractService_ServiceDetailId");

        migrationBuilder.RenameIndex(
            name: "IX_SupplementaryInsuranceContracts_SupplementaryInsuranceId",
            table: "SupplementaryInsuranceContract",
            newName: "IX_SupplementaryInsuranceContract_SupplementaryInsuranceId");

        migrationBuilder.RenameIndex(
            name: "IX_SupplementaryInsuranceContracts_OfficeId",
            table: "SupplementaryInsuranceContract",
            newName: "IX_SupplementaryInsuranceContract_OfficeId");

        migrationBuilder.RenameIndex(
            name: "IX_SupplementaryInsuranceContracts_MainCenterTariffId",
            table: "SupplementaryInsuranceContract",
            newName: "IX_SupplementaryInsuranceContract_MainCenterTariffId");

        migrationBuilder.RenameIndex(
            name: "IX_SupplementaryInsuranceContracts_ClinicId",
            table: "SupplementaryInsuranceContract",
            newName: "IX_SupplementaryInsuranceContract_ClinicId");

        // The column changes from nullable to required. The defaultValue of 0 is the value used
        // when none is supplied, so a row that held no percent ends up with 0.
        migrationBuilder.AlterColumn<int>(
            name: "SupplementInsurancePercent",
            table: "SupplementaryInsuranceContractService",
            type: "int",
            nullable: false,
            defaultValue: 0,
            oldClrType: typeof(int),
            oldType: "int",
            oldNullable: true);

        // The payment ceiling is made required in the same way, with 0L as its bigint default.
        migrationBuilder.AlterColumn<long>(
            name: "SupplementInsurancePaymentCeiling",
            table: "SupplementaryInsuranceContractService",
            type: "bigint",
            nullable: false,
            defaultValue: 0L,
            oldClrType: typeof(long),
            oldType: "bigint",
            oldNullable: true);

        // A required column can only be added to a table that already has rows if a default
        // exists, so every existing service row receives a Price of 0.
        migrationBuilder.AddColumn<long>(
            name: "Price",
            table: "SupplementaryInsuranceContractService",
            type: "bigint",
            nullable: false,
            defaultValue: 0L);

        // The primary keys are restored on Id before the foreign keys below, since the key at 227
        // needs PK_SupplementaryInsuranceContract to exist.
        migrationBuilder.AddPrimaryKey(
            name: "PK_SupplementaryInsuranceContractService",
            table: "SupplementaryInsuranceContractService",
            column: "Id");

        migrationBuilder.AddPrimaryKey(
            name: "PK_SupplementaryInsuranceContract",
            table: "SupplementaryInsuranceContract",
            column: "Id");

        // With NoAction, deleting a SupplementaryInsurances row that a reception still references
        // is rejected rather than cascaded.
        migrationBuilder.AddForeignKey(
            name: "FK_Receptions_SupplementaryInsurances_SupplementaryInsuranceId",
            table: "Receptions",
            column: "SupplementaryInsuranceId",
            principalTable: "SupplementaryInsurances",
            principalColumn: "Id",
            onDelete: ReferentialAction.NoAction);

        // This and the next three foreign keys recreate the contract table's references under the
        // singular constraint names. They use NoAction, so a referenced tariff, clinic, office or
        // insurance cannot be deleted while a contract uses it.
        migrationBuilder.AddForeignKey(
            name: "FK_SupplementaryInsuranceContract_CenterTariffs_MainCenterTariffId",
            table: "SupplementaryInsuranceContract",
            column: "MainCenterTariffId",
            principalTable: "CenterTariffs",
            principalColumn: "Id",
            onDelete: ReferentialAction.NoAction);

        migrationBuilder.AddForeignKey(
            name: "FK_SupplementaryInsuranceContract_Clinics_ClinicId",
            table: "SupplementaryInsuranceContract",
            column: "ClinicId",
            principalTable: "Clinics",
            principalColumn: "Id",
            onDelete: ReferentialAction.NoAction);

        migrationBuilder.AddForeignKey(
            name: "FK_SupplementaryInsuranceContract_Offices_OfficeId",
            table: "SupplementaryInsuranceContract",
            column: "OfficeId",
            principalTable: "Offices",
            principalColumn: "Id",
            onDelete: ReferentialAction.NoAction);

        migrationBuilder.AddForeignKey(
            name: "FK_SupplementaryInsuranceContract_SupplementaryInsurances_SupplementaryInsuranceId",
            table: "SupplementaryInsuranceContract",
            column: "SupplementaryInsuranceId",
            principalTable: "SupplementaryInsurances",
            principalColumn: "Id",
            onDelete: ReferentialAction.NoAction);

        // This foreign key links each service row to its service detail. Under NoAction, a
        // referenced detail cannot be deleted.
        migrationBuilder.AddForeignKey(
            name: "FK_SupplementaryInsuranceContractService_ServiceDetails_ServiceDetailId",
            table: "SupplementaryInsuranceContractService",
            column: "ServiceDetailId",
            principalTable: "ServiceDetails",
            principalColumn: "Id",
            onDelete: ReferentialAction.NoAction);

        // This key comes last because it depends on the primary key added at 174. Under NoAction,
        // a contract that still has service rows cannot be deleted.
        migrationBuilder.AddForeignKey(
            name: "FK_SupplementaryInsuranceContractService_SupplementaryInsuranceContract_SupplementaryInsuranceContractId",
            table: "SupplementaryInsuranceContractService",
            column: "SupplementaryInsuranceContractId",
            principalTable: "SupplementaryInsuranceContract",
            principalColumn: "Id",
            onDelete: ReferentialAction.NoAction);
    }
}
