using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations {
    public partial class Update_Reception_payments2 : Migration {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }
    }
}
