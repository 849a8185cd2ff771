/*
 * Gives the Entity Framework Core migration class a public parameterless constructor that does no
 * work.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    public partial class AddGeneralAccountGroup : Migration
    {
        /// <summary>
        /// The body is empty, so construction runs only the base Migration constructor.
        /// </summary>
        public AddGeneralAccountGroup()
        {
        }
    }
}
