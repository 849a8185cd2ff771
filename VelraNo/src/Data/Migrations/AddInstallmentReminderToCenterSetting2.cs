/*
 * Entity Framework Core migration that removes the SendInstallmentReminderSms column from
 * CenterSettings when applied and re-creates it when rolled back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Data.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240929112357_AddInstallmentReminderToCenterSetting2")]
    public partial class AddInstallmentReminderToCenterSetting2 : Migration
    {
        /// <summary>
        /// Dropping the column deletes every value stored in it.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Drop the existing column
            migrationBuilder.DropColumn(
                name: "SendInstallmentReminderSms",
                table: "CenterSettings");
        }

        /// <summary>
        /// The column comes back as a non-nullable bit, so the false default fills existing rows
        /// instead of their earlier values.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Revert the changes
            migrationBuilder.AddColumn<bool>(
                name: "SendInstallmentReminderSms",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }
    }
}
