/*
 * Changes the schema of the DoctorShareOfAssistantServices and DoneServiceSteps tables. Up
 * replaces the single-column DoctorId index with two filtered unique indexes, one for each
 * location column. It also adds a check that each row names exactly one of OfficeId and ClinicId.
 * Separately, it drops and re-adds the two DoneServiceSteps foreign keys so they carry a Restrict
 * delete rule. Down undoes each step, restoring the DoctorId index and the foreign keys with the
 * default delete action.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260614054340_AddUniqueIndexToDoctorShareOfAssistantService")]
    public partial class AddUniqueIndexToDoctorShareOfAssistantService : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Both DoneServiceSteps keys are dropped here and added again at the end of Up, where
            // the only change is the Restrict delete rule.
            migrationBuilder.DropForeignKey(
                name: "FK_DoneServiceSteps_ServiceDetailSteps_ServiceDetailStepId",
                table: "DoneServiceSteps");

            migrationBuilder.DropForeignKey(
                name: "FK_DoneServiceSteps_Users_DoneById",
                table: "DoneServiceSteps");

            // Both new indexes lead with DoctorId, so queries filtering on that column alone can
            // still use them.
            migrationBuilder.DropIndex(
                name: "IX_DoctorShareOfAssistantServices_DoctorId",
                table: "DoctorShareOfAssistantServices");

            // The filter leaves rows with a null ClinicId out of this index, so uniqueness is
            // enforced only among clinic rows. Two rows with the same doctor, assistant, service
            // detail and ClinicId 5 are rejected, while office rows are checked by the next index.
            // Rows that are already duplicated make this step fail.
            migrationBuilder.CreateIndex(
                name: "IX_DoctorShareOfAssistantServices_DoctorId_AssistantId_ServiceDetailId_ClinicId",
                table: "DoctorShareOfAssistantServices",
                columns: new[] { "DoctorId", "AssistantId", "ServiceDetailId", "ClinicId" },
                unique: true,
                filter: "[ClinicId] IS NOT NULL");

            migrationBuilder.CreateIndex(
                name: "IX_DoctorShareOfAssistantServices_DoctorId_AssistantId_ServiceDetailId_OfficeId",
                table: "DoctorShareOfAssistantServices",
                columns: new[] { "DoctorId", "AssistantId", "ServiceDetailId", "OfficeId" },
                unique: true,
                filter: "[OfficeId] IS NOT NULL");

            // Each row must name exactly one location: OfficeId 3 with ClinicId null passes, while
            // both set or both null is rejected. Existing rows that break this make the migration
            // fail.
            migrationBuilder.AddCheckConstraint(
                name: "CK_DoctorShare_OnlyOneLocation",
                table: "DoctorShareOfAssistantServices",
                sql: "(OfficeId IS NOT NULL AND ClinicId IS NULL) OR (OfficeId IS NULL AND ClinicId IS NOT NULL)");

            // Restrict blocks deleting a step or user that DoneServiceSteps rows still point to.
            migrationBuilder.AddForeignKey(
                name: "FK_DoneServiceSteps_ServiceDetailSteps_ServiceDetailStepId",
                table: "DoneServiceSteps",
                column: "ServiceDetailStepId",
                principalTable: "ServiceDetailSteps",
                principalColumn: "Id",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_DoneServiceSteps_Users_DoneById",
                table: "DoneServiceSteps",
                column: "DoneById",
                principalTable: "Users",
                principalColumn: "Id",
                onDelete: ReferentialAction.Restrict);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "FK_DoneServiceSteps_ServiceDetailSteps_ServiceDetailStepId",
                table: "DoneServiceSteps");

            migrationBuilder.DropForeignKey(
                name: "FK_DoneServiceSteps_Users_DoneById",
                table: "DoneServiceSteps");

            migrationBuilder.DropIndex(
                name: "IX_DoctorShareOfAssistantServices_DoctorId_AssistantId_ServiceDetailId_ClinicId",
                table: "DoctorShareOfAssistantServices");

            migrationBuilder.DropIndex(
                name: "IX_DoctorShareOfAssistantServices_DoctorId_AssistantId_ServiceDetailId_OfficeId",
                table: "DoctorShareOfAssistantServices");

            migrationBuilder.DropCheckConstraint(
                name: "CK_DoctorShare_OnlyOneLocation",
                table: "DoctorShareOfAssistantServices");

            // Created only after the composite indexes are gone, returning DoctorId to its earlier
            // single-column index.
            migrationBuilder.CreateIndex(
                name: "IX_DoctorShareOfAssistantServices_DoctorId",
                table: "DoctorShareOfAssistantServices",
                column: "DoctorId");

            // Re-added without onDelete, so these keys take the default action instead of
            // Restrict.
            migrationBuilder.AddForeignKey(
                name: "FK_DoneServiceSteps_ServiceDetailSteps_ServiceDetailStepId",
                table: "DoneServiceSteps",
                column: "ServiceDetailStepId",
                principalTable: "ServiceDetailSteps",
                principalColumn: "Id");

            migrationBuilder.AddForeignKey(
                name: "FK_DoneServiceSteps_Users_DoneById",
                table: "DoneServiceSteps",
                column: "DoneById",
                principalTable: "Users",
                principalColumn: "Id");
        }
    }
}
