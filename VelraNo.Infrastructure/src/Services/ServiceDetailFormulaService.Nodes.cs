/*
 * Checks and stores the node list of a service formula: operands that name services, constants and
 * operators, placed in sequence by Order. ValidateNodesAsync requires the ordered nodes to form a
 * flat infix expression whose operand services exist. CreateFormulaNodesAsync then adds one entity
 * per node to the context without saving it, so a later SaveChanges writes the nodes. Because it
 * reads formula.Id, the formula needs its id before the nodes are added.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.DTOs.Requests.ServiceDetailFormula;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;

namespace VelraNo.Infrastructure.Services;

public partial class ServiceDetailFormulaService
{
    /// <summary>
    /// Adds the request's nodes to the formula in their order; each node keeps only the value of
    /// its type.
    /// </summary>
    private async Task CreateFormulaNodesAsync(ServiceDetailFormula formula, List<FormulaNodeDto> nodes)
    {
        foreach (var node in nodes.OrderBy(x => x.Order))
        {
            // Any node type other than Operand or Constant becomes an operator node.
            FormulaNode entity = node.NodeType switch
            {
                FormulaNodeType.Operand => new OperandNode { ServiceDetailId = node.ServiceDetailId.GetValueOrDefault() },
                FormulaNodeType.Constant => new ConstantNode { Value = node.ConstantValue.GetValueOrDefault() },
                _ => new OperatorNode { Operator = node.Operator }
            };
            entity.NodeType = node.NodeType;
            entity.Order = node.Order;
            entity.ServiceDetailFormulaId = formula.Id;

            await _context.Set<FormulaNode>().AddAsync(entity);
        }
    }

    /// <summary>
    /// In their order the nodes must alternate value and operator, starting and ending with a
    /// value; operators are + - * /, and every operand names an existing service.
    /// </summary>
    private async Task ValidateNodesAsync(List<FormulaNodeDto> nodes)
    {
        if (nodes is not { Count: > 0 })
            throw new BadRequestException("فرمول خالی است");

        var ordered = nodes.OrderBy(x => x.Order).ToList();
        for (var i = 0; i < ordered.Count; i++)
        {
            var node = ordered[i];
            var mustBeOperator = i % 2 == 1;
            // Even positions must hold a value and odd positions an operator, and the last node
            // may not be an operator, so a valid count is always odd. For example, [5, +, service]
            // passes, while [5, +] fails at i = 1.
            if (mustBeOperator != (node.NodeType == FormulaNodeType.Operator) || (i == ordered.Count - 1 && mustBeOperator))
                throw new BadRequestException("ترتیب عملوند و عملگر در فرمول صحیح نمی باشد");

            if (node.NodeType == FormulaNodeType.Operator && node.Operator is not ("+" or "-" or "*" or "/"))
                throw new BadRequestException($"اپراتور نامعتبر: {node.Operator}");

            if (node.NodeType == FormulaNodeType.Constant && node.ConstantValue is null)
                throw new BadRequestException("مقدار ثابت فرمول وارد نشده است");
        }

        // Every operand must name a service, so a missing id is rejected before the database is
        // queried.
        var operandIds = ordered.Where(x => x.NodeType == FormulaNodeType.Operand).Select(x => x.ServiceDetailId).ToList();
        if (operandIds.Any(x => x is null))
            throw new BadRequestException("خدمت عملوند فرمول وارد نشده است");

        // The ids are made distinct so that a service used twice is counted once. If any id is
        // missing from ServiceDetails, the count falls short and the formula is refused.
        var distinctIds = operandIds.Select(x => x.Value).Distinct().ToList();
        if (await _context.ServiceDetails.CountAsync(x => distinctIds.Contains(x.Id)) != distinctIds.Count)
            throw new BadRequestException("خدمت عملوند فرمول یافت نشد");
    }
}
