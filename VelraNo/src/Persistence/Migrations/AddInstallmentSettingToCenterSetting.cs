/*
 * Changes the CenterSettings table through an Entity Framework Core migration: Up renames one
 * column and adds a nullable int column, and Down undoes both steps in reverse order.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260210063851_AddInstallmentSettingToCenterSetting")]
    public partial class AddInstallmentSettingToCenterSetting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Renaming instead of dropping and re-adding keeps the values already stored in the
            // column.
            migrationBuilder.RenameColumn(
                name: "InstallmentReminderDayBeforeDueDate",
                table: "CenterSettings",
                newName: "InstalmentSetting_SendDaysBeforeDueSms");

            // Being nullable, the column needs no default, and existing rows get NULL.
            migrationBuilder.AddColumn<int>(
                name: "InstalmentSetting_SendDaysAfterDueSms",
                table: "CenterSettings",
                type: "int",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Any values stored in this column are lost when it is dropped.
            migrationBuilder.DropColumn(
                name: "InstalmentSetting_SendDaysAfterDueSms",
                table: "CenterSettings");

            // Renaming back restores the earlier column name and keeps its data.
            migrationBuilder.RenameColumn(
                name: "InstalmentSetting_SendDaysBeforeDueSms",
                table: "CenterSettings",
                newName: "InstallmentReminderDayBeforeDueDate");
        }
    }
}
