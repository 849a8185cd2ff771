/*
 * Reshapes the schema in two directions: Up removes the material link from WarehouseTransfers and
 * adds four new columns across Receptions, Patients, Doctors and AssistantDetails, while Down
 * undoes both. Down mirrors Up in reverse: it drops the added columns, then rebuilds the material
 * column, its index and its foreign key. Within each table the steps run in dependency order, so a
 * constraint is never left pointing at a missing column.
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
    [Migration("20250818104434_UpdateWarehouseTransferAddMaterials")]
    public partial class UpdateWarehouseTransferAddMaterials : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The foreign key goes first, then its index, then the column, because the column
            // cannot be dropped while either still depends on it.
            migrationBuilder.DropForeignKey(
                name: "FK_WarehouseTransfers_Materials_MaterialId",
                table: "WarehouseTransfers");

            migrationBuilder.DropIndex(
                name: "IX_WarehouseTransfers_MaterialId",
                table: "WarehouseTransfers");

            // Every row's stored material reference is lost here, and Down recreates the column
            // without those values.
            migrationBuilder.DropColumn(
                name: "MaterialId",
                table: "WarehouseTransfers");

            // The column is non-nullable with a default of 0, so existing Receptions rows get 0
            // instead of breaking the NOT NULL rule.
            migrationBuilder.AddColumn<long>(
                name: "SupplementInsuranceDeductibleGap",
                table: "Receptions",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            // Nullable with no default, so existing patients end up with NULL.
            migrationBuilder.AddColumn<DateTime>(
                name: "DiagnosisDate",
                table: "Patients",
                type: "datetime2",
                nullable: true);

            // Existing doctors and assistant rows get false.
            migrationBuilder.AddColumn<bool>(
                name: "WithoutLogin",
                table: "Doctors",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "WithoutLogin",
                table: "AssistantDetails",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "SupplementInsuranceDeductibleGap",
                table: "Receptions");

            migrationBuilder.DropColumn(
                name: "DiagnosisDate",
                table: "Patients");

            migrationBuilder.DropColumn(
                name: "WithoutLogin",
                table: "Doctors");

            migrationBuilder.DropColumn(
                name: "WithoutLogin",
                table: "AssistantDetails");

            // Existing transfers receive 0. The column must exist before the index and key below
            // can refer to it.
            migrationBuilder.AddColumn<int>(
                name: "MaterialId",
                table: "WarehouseTransfers",
                type: "int",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.CreateIndex(
                name: "IX_WarehouseTransfers_MaterialId",
                table: "WarehouseTransfers",
                column: "MaterialId");

            // With cascade, deleting a Materials row also deletes every transfer that references
            // it.
            migrationBuilder.AddForeignKey(
                name: "FK_WarehouseTransfers_Materials_MaterialId",
                table: "WarehouseTransfers",
                column: "MaterialId",
                principalTable: "Materials",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
