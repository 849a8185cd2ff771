/*
 * Entity Framework Core migration that adds a nullable int column to Patients, linked through an
 * index and a foreign key to AwarenessMethods, and a nullable int column to DoctorFees. Up builds
 * the columns first, then the index and key. Down removes these in reverse order.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250622060343_UpdatePatientAndDoctorFee")]
    public partial class UpdatePatientAndDoctorFee : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing patient rows get NULL and need no default value.
            migrationBuilder.AddColumn<int>(
                name: "AwarenessMethodId",
                table: "Patients",
                type: "int",
                nullable: true);

            // Gets no index or foreign key, so any integer or NULL is accepted.
            migrationBuilder.AddColumn<int>(
                name: "CreatorId",
                table: "DoctorFees",
                type: "int",
                nullable: true);

            migrationBuilder.CreateIndex(
                name: "IX_Patients_AwarenessMethodId",
                table: "Patients",
                column: "AwarenessMethodId");

            // With NoAction, deleting an AwarenessMethods row that a patient still references
            // fails instead of cascading or clearing the reference.
            migrationBuilder.AddForeignKey(
                name: "FK_Patients_AwarenessMethods_AwarenessMethodId",
                table: "Patients",
                column: "AwarenessMethodId",
                principalTable: "AwarenessMethods",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The key comes off first, because the column it covers cannot be dropped while the
            // constraint exists.
            migrationBuilder.DropForeignKey(
                name: "FK_Patients_AwarenessMethods_AwarenessMethodId",
                table: "Patients");

            migrationBuilder.DropIndex(
                name: "IX_Patients_AwarenessMethodId",
                table: "Patients");

            // Dropping the columns discards any values stored in them, so a later Up starts them
            // empty.
            migrationBuilder.DropColumn(
                name: "AwarenessMethodId",
                table: "Patients");

            migrationBuilder.DropColumn(
                name: "CreatorId",
                table: "DoctorFees");
        }
    }
}
