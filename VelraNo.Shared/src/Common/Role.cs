/*
 * Holds one role and its child roles, nesting roles into a tree.
 */
using System.Collections.Generic;

namespace VelraNo.Shared.Common
{
    public record Role
    {
        public int Id { get; set; }
        public string DisplayName { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Record equality compares this list by reference, not by its contents.
        /// </summary>
        public List<Role> Children { get; set; }
    }
}
