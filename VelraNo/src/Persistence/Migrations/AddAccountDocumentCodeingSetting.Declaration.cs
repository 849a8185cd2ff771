using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    public partial class AddAccountDocumentCodeingSetting : Migration
    {
    }
}
