using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260623115005_1140504021519addPersonNumberToAssistantAndSecretery")]
    public partial class _1140504021519addPersonNumberToAssistantAndSecretery : Migration
    {
    }
}
