using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20241210110632_AddAssistantAndSecretaryCustomId")]
    public partial class AddAssistantAndSecretaryCustomId : Migration
    {
    }
}
