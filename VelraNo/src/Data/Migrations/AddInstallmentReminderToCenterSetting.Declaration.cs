using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    public partial class AddInstallmentReminderToCenterSetting : Migration
    {
    }
}
