/*
 * Reshapes two tables when applied and undoes it when reverted. Up points the SaleFactorDetails
 * foreign-key column at MaterialInsuranceAmount instead of Materials, and makes
 * UsedMaterials.DoneServiceId optional. Down performs the mirror steps in the same order. In both
 * directions, constraints are dropped first and added back last, after the columns they reference
 * have been renamed or altered.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240421111233_Update_Sale_Factor")]
    public partial class Update_Sale_Factor : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Both constraints are removed before the columns they cover are renamed or altered,
            // and each is recreated at the end.
            migrationBuilder.DropForeignKey(
                name: "FK_SaleFactorDetails_Materials_MaterialId",
                table: "SaleFactorDetails");

            migrationBuilder.DropForeignKey(
                name: "FK_UsedMaterials_DoneServices_DoneServiceId",
                table: "UsedMaterials");

            // A rename keeps the stored values, so each existing id must match a
            // MaterialInsuranceAmount Id, or adding the new constraint below will fail.
            migrationBuilder.RenameColumn(
                name: "MaterialId",
                table: "SaleFactorDetails",
                newName: "MaterialInsuranceAmountId");

            migrationBuilder.RenameIndex(
                name: "IX_SaleFactorDetails_MaterialId",
                table: "SaleFactorDetails",
                newName: "IX_SaleFactorDetails_MaterialInsuranceAmountId");

            // Once this column is nullable, a UsedMaterials row can exist without a DoneServices
            // row.
            migrationBuilder.AlterColumn<int>(
                name: "DoneServiceId",
                table: "UsedMaterials",
                type: "int",
                nullable: true,
                oldClrType: typeof(int),
                oldType: "int");

            migrationBuilder.AddForeignKey(
                name: "FK_SaleFactorDetails_MaterialInsuranceAmount_MaterialInsuranceAmountId",
                table: "SaleFactorDetails",
                column: "MaterialInsuranceAmountId",
                principalTable: "MaterialInsuranceAmount",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            // No delete action is passed, so this constraint is recreated with the library's
            // default instead of the cascade it had before. Deleting a DoneServices row no longer
            // cascades to its UsedMaterials.
            migrationBuilder.AddForeignKey(
                name: "FK_UsedMaterials_DoneServices_DoneServiceId",
                table: "UsedMaterials",
                column: "DoneServiceId",
                principalTable: "DoneServices",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The constraint is dropped under its new name because the column it covers is renamed
            // back below.
            migrationBuilder.DropForeignKey(
                name: "FK_SaleFactorDetails_MaterialInsuranceAmount_MaterialInsuranceAmountId",
                table: "SaleFactorDetails");

            migrationBuilder.DropForeignKey(
                name: "FK_UsedMaterials_DoneServices_DoneServiceId",
                table: "UsedMaterials");

            migrationBuilder.RenameColumn(
                name: "MaterialInsuranceAmountId",
                table: "SaleFactorDetails",
                newName: "MaterialId");

            migrationBuilder.RenameIndex(
                name: "IX_SaleFactorDetails_MaterialInsuranceAmountId",
                table: "SaleFactorDetails",
                newName: "IX_SaleFactorDetails_MaterialId");

            // The column becomes required again. Rows that hold null take the default of 0 at this
            // step.
            migrationBuilder.AlterColumn<int>(
                name: "DoneServiceId",
                table: "UsedMaterials",
                type: "int",
                nullable: false,
                defaultValue: 0,
                oldClrType: typeof(int),
                oldType: "int",
                oldNullable: true);

            // Restored ids must match Materials rows again for this constraint to be added.
            migrationBuilder.AddForeignKey(
                name: "FK_SaleFactorDetails_Materials_MaterialId",
                table: "SaleFactorDetails",
                column: "MaterialId",
                principalTable: "Materials",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            // Recreated with cascade, which restores the delete behaviour that Up removed.
            migrationBuilder.AddForeignKey(
                name: "FK_UsedMaterials_DoneServices_DoneServiceId",
                table: "UsedMaterials",
                column: "DoneServiceId",
                principalTable: "DoneServices",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
