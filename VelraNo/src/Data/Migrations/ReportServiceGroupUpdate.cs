/*
 * Adds a required ServiceDetailId to each ReportServiceGroupServices row, filled from the
 * CenterServiceDetails row that the row references, and makes CenterServiceDetailId optional. Up
 * drops the existing foreign key so that column can become nullable. It then adds, fills and
 * indexes the new column, and adds both foreign keys without a delete action. Down undoes these
 * steps in reverse order and brings back the non-null column with its cascading key.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240916073511_ReportServiceGroupUpdate")]
    public partial class ReportServiceGroupUpdate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The key has to go before its column can be altered; below it is added again with no
            // onDelete, so it loses the cascade that Down restores.
            migrationBuilder.DropForeignKey(
                name: "FK_ReportServiceGroupServices_CenterServiceDetails_CenterServiceDetailId",
                table: "ReportServiceGroupServices");

            migrationBuilder.AlterColumn<int>(
                name: "CenterServiceDetailId",
                table: "ReportServiceGroupServices",
                type: "int",
                nullable: true,
                oldClrType: typeof(int),
                oldType: "int");

            // Existing rows receive 0 here, then the service of the centre service detail they
            // point at, so the foreign key added below finds each of them in ServiceDetails.
            migrationBuilder.AddColumn<int>(
                name: "ServiceDetailId",
                table: "ReportServiceGroupServices",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // The inner join only touches rows whose CenterServiceDetailId matches a
            // CenterServiceDetails row; rows with a null or unmatched id keep the default 0.
            migrationBuilder.Sql(@"
UPDATE r SET ServiceDetailId = c.ServiceDetailId
FROM ReportServiceGroupServices r
JOIN CenterServiceDetails c ON c.Id = r.CenterServiceDetailId;
");

            // Indexes the new column that the ServiceDetails foreign key below is built on.
            migrationBuilder.CreateIndex(
                name: "IX_ReportServiceGroupServices_ServiceDetailId",
                table: "ReportServiceGroupServices",
                column: "ServiceDetailId");

            migrationBuilder.AddForeignKey(
                name: "FK_ReportServiceGroupServices_CenterServiceDetails_CenterServiceDetailId",
                table: "ReportServiceGroupServices",
                column: "CenterServiceDetailId",
                principalTable: "CenterServiceDetails",
                principalColumn: "Id");

            migrationBuilder.AddForeignKey(
                name: "FK_ReportServiceGroupServices_ServiceDetails_ServiceDetailId",
                table: "ReportServiceGroupServices",
                column: "ServiceDetailId",
                principalTable: "ServiceDetails",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Both keys and the index are removed first, because the column they reference cannot
            // be dropped or altered while they exist.
            migrationBuilder.DropForeignKey(
                name: "FK_ReportServiceGroupServices_CenterServiceDetails_CenterServiceDetailId",
                table: "ReportServiceGroupServices");

            migrationBuilder.DropForeignKey(
                name: "FK_ReportServiceGroupServices_ServiceDetails_ServiceDetailId",
                table: "ReportServiceGroupServices");

            migrationBuilder.DropIndex(
                name: "IX_ReportServiceGroupServices_ServiceDetailId",
                table: "ReportServiceGroupServices");

            migrationBuilder.DropColumn(
                name: "ServiceDetailId",
                table: "ReportServiceGroupServices");

            // Switching back to non-null needs a value in every row; defaultValue 0 supplies the
            // column default.
            migrationBuilder.AlterColumn<int>(
                name: "CenterServiceDetailId",
                table: "ReportServiceGroupServices",
                type: "int",
                nullable: false,
                defaultValue: 0,
                oldClrType: typeof(int),
                oldType: "int",
                oldNullable: true);

            // With Cascade, deleting a CenterServiceDetails row again deletes the
            // ReportServiceGroupServices rows that point to it.
            migrationBuilder.AddForeignKey(
                name: "FK_ReportServiceGroupServices_CenterServiceDetails_CenterServiceDetailId",
                table: "ReportServiceGroupServices",
                column: "CenterServiceDetailId",
                principalTable: "CenterServiceDetails",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
