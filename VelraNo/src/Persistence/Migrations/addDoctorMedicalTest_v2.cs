/*
 * Renames the DoctorMedicalTest table to DoctorMedicalTests and brings its primary key, foreign
 * keys and indexes onto names built from the new table name. Up drops the four foreign keys and
 * the primary key, renames the table and its four indexes, then adds the key and foreign keys back
 * under the new names. Down runs the same sequence with the old and new names swapped. The columns
 * and rows are not touched; only constraint, index and table names change.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260602064518_add-DoctorMedicalTest_v2")]
    public partial class addDoctorMedicalTest_v2 : Migration
    {
        /// <summary>
        /// The order matters: the constraints that carry the old table name are removed first, the
        /// table and indexes are renamed next, and the constraints are added last, so none is ever
        /// named after a table that no longer holds it.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Each of the four foreign keys is dropped here and added again at the end with the
            // same column, principal table and Restrict rule, so only its name changes.
            migrationBuilder.DropForeignKey(
                name: "FK_DoctorMedicalTest_Clinics_ClinicId",
                table: "DoctorMedicalTest");

            migrationBuilder.DropForeignKey(
                name: "FK_DoctorMedicalTest_Doctors_DoctorId",
                table: "DoctorMedicalTest");

            migrationBuilder.DropForeignKey(
                name: "FK_DoctorMedicalTest_MedicalTests_MedicalTestId",
                table: "DoctorMedicalTest");

            migrationBuilder.DropForeignKey(
                name: "FK_DoctorMedicalTest_Offices_OfficeId",
                table: "DoctorMedicalTest");

            // The primary key is dropped only so it can be added again as PK_DoctorMedicalTests;
            // the Id column and its values stay in place.
            migrationBuilder.DropPrimaryKey(
                name: "PK_DoctorMedicalTest",
                table: "DoctorMedicalTest");

            // The rename keeps all rows. From here on, every call must use the new table name
            // DoctorMedicalTests.
            migrationBuilder.RenameTable(
                name: "DoctorMedicalTest",
                newName: "DoctorMedicalTests");

            // The index renames pass the new table name because the table rename above has already
            // run; moving them before it would point them at a table name that is not yet in use.
            migrationBuilder.RenameIndex(
                name: "IX_DoctorMedicalTest_OfficeId",
                table: "DoctorMedicalTests",
                newName: "IX_DoctorMedicalTests_OfficeId");

            migrationBuilder.RenameIndex(
                name: "IX_DoctorMedicalTest_MedicalTestId",
                table: "DoctorMedicalTests",
                newName: "IX_DoctorMedicalTests_MedicalTestId");

            migrationBuilder.RenameIndex(
                name: "IX_DoctorMedicalTest_DoctorId",
                table: "DoctorMedicalTests",
                newName: "IX_DoctorMedicalTests_DoctorId");

            // The four-column index on ClinicId, OfficeId, DoctorId and MedicalTestId is only
            // renamed; its columns and their order stay the same.
            migrationBuilder.RenameIndex(
                name: "IX_DoctorMedicalTest_ClinicId_OfficeId_DoctorId_MedicalTestId",
                table: "DoctorMedicalTests",
                newName: "IX_DoctorMedicalTests_ClinicId_OfficeId_DoctorId_MedicalTestId");

            // The key goes back on the single Id column, the same column it covered before the
            // drop.
            migrationBuilder.AddPrimaryKey(
                name: "PK_DoctorMedicalTests",
                table: "DoctorMedicalTests",
                column: "Id");

            // With Restrict, deleting a Clinics row fails while any DoctorMedicalTests row still
            // refers to it through ClinicId. The other three foreign keys apply the same rule to
            // Doctors, MedicalTests and Offices.
            migrationBuilder.AddForeignKey(
                name: "FK_DoctorMedicalTests_Clinics_ClinicId",
                table: "DoctorMedicalTests",
                column: "ClinicId",
                principalTable: "Clinics",
                principalColumn: "Id",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_DoctorMedicalTests_Doctors_DoctorId",
                table: "DoctorMedicalTests",
                column: "DoctorId",
                principalTable: "Doctors",
                principalColumn: "Id",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_DoctorMedicalTests_MedicalTests_MedicalTestId",
                table: "DoctorMedicalTests",
                column: "MedicalTestId",
                principalTable: "MedicalTests",
                principalColumn: "Id",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_DoctorMedicalTests_Offices_OfficeId",
                table: "DoctorMedicalTests",
                column: "OfficeId",
                principalTable: "Offices",
                principalColumn: "Id",
                onDelete: ReferentialAction.Restrict);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down reverses Up step for step with the names swapped, so any change to Up has to be
            // matched here or rolling back will leave mixed names.
            migrationBuilder.DropForeignKey(
                name: "FK_DoctorMedicalTests_Clinics_ClinicId",
                table: "DoctorMedicalTests");

            migrationBuilder.DropForeignKey(
                name: "FK_DoctorMedicalTests_Doctors_DoctorId",
                table: "DoctorMedicalTests");

            migrationBuilder.DropForeignKey(
                name: "FK_DoctorMedicalTests_MedicalTests_MedicalTestId",
                table: "DoctorMedicalTests");

            migrationBuilder.DropForeignKey(
                name: "FK_DoctorMedicalTests_Offices_OfficeId",
                table: "DoctorMedicalTests");

            // Down drops PK_DoctorMedicalTests before the table goes back to its old name, for the
            // same reason Up drops the old key first.
            migrationBuilder.DropPrimaryKey(
                name: "PK_DoctorMedicalTests",
                table: "DoctorMedicalTests");

            migrationBuilder.RenameTable(
                name: "DoctorMedicalTests",
                newName: "DoctorMedicalTest");

            // Here the table argument is the old name DoctorMedicalTest, because the rename back
            // has just run.
            migrationBuilder.RenameIndex(
                name: "IX_DoctorMedicalTests_OfficeId",
                table: "DoctorMedicalTest",
                newName: "IX_DoctorMedicalTest_OfficeId");

            migrationBuilder.RenameIndex(
                name: "IX_DoctorMedicalTests_MedicalTestId",
                table: "DoctorMedicalTest",
                newName: "IX_DoctorMedicalTest_MedicalTestId");

            migrationBuilder.RenameIndex(
                name: "IX_DoctorMedicalTests_DoctorId",
                table: "DoctorMedicalTest",
                newName: "IX_DoctorMedicalTest_DoctorId");

            migrationBuilder.RenameIndex(
                name: "IX_DoctorMedicalTests_ClinicId_OfficeId_DoctorId_MedicalTestId",
                table: "DoctorMedicalTest",
                newName: "IX_DoctorMedicalTest_ClinicId_OfficeId_DoctorId_MedicalTestId");

            // The restored key is on Id again, matching the key that Up dropped.
            migrationBuilder.AddPrimaryKey(
                name: "PK_DoctorMedicalTest",
                table: "DoctorMedicalTest",
                column: "Id");

            // These foreign keys restore the exact names Up dropped, each still with Restrict, so
            // a later Up can find them by name.
            migrationBuilder.AddForeignKey(
                name: "FK_DoctorMedicalTest_Clinics_ClinicId",
                table: "DoctorMedicalTest",
                column: "ClinicId",
                principalTable: "Clinics",
                principalColumn: "Id",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_DoctorMedicalTest_Doctors_DoctorId",
                table: "DoctorMedicalTest",
                column: "DoctorId",
                principalTable: "Doctors",
                principalColumn: "Id",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_DoctorMedicalTest_MedicalTests_MedicalTestId",
                table: "DoctorMedicalTest",
                column: "MedicalTestId",
                principalTable: "MedicalTests",
                principalColumn: "Id",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_DoctorMedicalTest_Offices_OfficeId",
                table: "DoctorMedicalTest",
                column: "OfficeId",
                principalTable: "Offices",
                principalColumn: "Id",
                onDelete: ReferentialAction.Restrict);
        }
    }
}
