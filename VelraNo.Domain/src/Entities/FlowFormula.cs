/*
 * Stores a center-scoped formula entry: a name of up to 800 characters, a FlowFormulaType and an
 * integer Order, with no behavior of its own.
 */
using VelraNo.Shared.AppEnums;
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities
{
    public class FlowFormula : BaseCenterEntity
    {

        [MaxLength(800)]
        public string Name { get; set; }
        public FlowFormulaType Type { get; set; }
        public int Order { get; set; }
    }
}
