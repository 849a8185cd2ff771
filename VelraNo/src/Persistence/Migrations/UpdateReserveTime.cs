/*
 * Adds an optional link from each DoctorReserveTimes row to a row in Departments, as an EF Core
 * schema migration. Up adds the nullable DepartmentId column, indexes it and ties it to
 * Departments.Id with a foreign key. Down undoes these steps in reverse order, so the column is
 * dropped only after the constraint and index that use it.
 */
#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations.Builders;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20241212062928_UpdateReserveTime")]
    public partial class UpdateReserveTime : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            #region Methods

            // Being nullable with no default, the column can be added to a table that already has
            // rows; each existing row gets null.
            migrationBuilder.AddColumn<int>(
                name: "DepartmentId",
                table: "DoctorReserveTimes",
                type: "int",
                nullable: true);

            // The index is created before the foreign key that uses this column.
            migrationBuilder.CreateIndex(
                name: "IX_DoctorReserveTimes_DepartmentId",
                table: "DoctorReserveTimes",
                column: "DepartmentId");

            migrationBuilder.AddForeignKey(
                name: "FK_DoctorReserveTimes_Departments_DepartmentId",
                table: "DoctorReserveTimes",
                column: "DepartmentId",
                principalTable: "Departments",
                principalColumn: "Id");

            #endregion Methods
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            #region Methods

            // The constraint must go first, since the column cannot be dropped while the foreign
            // key still refers to it.
            migrationBuilder.DropForeignKey(
                name: "FK_DoctorReserveTimes_Departments_DepartmentId",
                table: "DoctorReserveTimes");

            migrationBuilder.DropIndex(
                name: "IX_DoctorReserveTimes_DepartmentId",
                table: "DoctorReserveTimes");

            // Any department links stored in this column are lost when Down runs.
            migrationBuilder.DropColumn(
                name: "DepartmentId",
                table: "DoctorReserveTimes");

            #endregion Methods
        }
    }
}
