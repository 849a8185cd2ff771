/*
 * Declares an empty public parameterless constructor for this EF Core migration, with analyzer
 * warnings suppressed.
 */
#pragma warning disable CA1861, IDE1006
using Microsoft.EntityFrameworkCore.Migrations;

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    public partial class Update_Done_Services2 : Migration
    {
        /// <summary>
        /// Adds nothing beyond the base Migration constructor.
        /// </summary>
        public Update_Done_Services2()
        {
        }
    }
}
