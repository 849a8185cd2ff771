using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore;using VelraNo.Persistence.DataContext;using Microsoft.EntityFrameworkCore.Infrastructure;
#nullable disable
namespace VelraNo.Data.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240620091620_AddReceptionAccountDocuments")]
    public partial class AddReceptionAccountDocuments : Migration
    {
    }
}
