/*
 * An Entity Framework Core migration that deletes the QueueStartPointNumber integer column from
 * the Doctors table when applied and adds it back when rolled back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250417081313_RemoveDoctorNumber")]
    public partial class RemoveDoctorNumber : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards every stored value in it, so a later rollback cannot
            // bring those values back.
            migrationBuilder.DropColumn(
                name: "QueueStartPointNumber",
                table: "Doctors");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The column returns as a non-nullable int, so each existing Doctors row is filled
            // with the default 0.
            migrationBuilder.AddColumn<int>(
                name: "QueueStartPointNumber",
                table: "Doctors",
                type: "int",
                nullable: false,
                defaultValue: 0);
        }
    }
}
