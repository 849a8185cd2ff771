using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(DataContext.ApplicationDbContext))]
    [Migration("20260627083353_add-AssistantSalarySetting-AdditionalPercentagePerShift")]
    public partial class addAssistantSalarySettingAdditionalPercentagePerShift : Migration
    {
    }
}
