/*
 * Defines an Entity Framework Core migration whose Up step is empty, so applying it changes no
 * database schema.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Data.Migrations
{
    public partial class AddHealthInfoSetting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <summary>
        /// Does no work of its own beyond the base Migration constructor.
        /// </summary>
        public AddHealthInfoSetting()
        { }
    }
}
