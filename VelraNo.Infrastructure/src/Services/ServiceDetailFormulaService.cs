/*
 * Stores, reads, deletes and evaluates per-center formulas attached to a service detail. A formula
 * holds ordered nodes: operands that point to other service details, constants and operators.
 * Every formula query is narrowed to the caller's center, taken from the center service.
 * CreateAsync either inserts a new formula or replaces an existing formula's nodes inside one
 * transaction, and GetAsync maps the nodes back to DTOs in order. CalculateAsync gathers the
 * latest numeric results for a formula's operands within one reception and hands them to
 * EvaluateFormula, which folds the nodes left to right with * and / ahead of + and -.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ServiceDetailFormula;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services
{
    public partial class ServiceDetailFormulaService : IServiceDetailFormulaService, IScopedDependency
    {
        private ApplicationDbContext _context;
        private readonly ICenterService _centerService;

        public ServiceDetailFormulaService(ApplicationDbContext context, ICenterService centerService)
        {
            _context = context;
            _centerService = centerService;
        }

        public async Task<ServiceDetailFormula> CreateAsync(CreateServiceDetailFormulaDto request)
        {
            // All saves below share this transaction, so the formula and its nodes are committed
            // together or not at all.
            await using var transaction = await _context.Database.BeginTransactionAsync();

            try
            {
                BaseCenterDto centerId = _centerService.GetCenterId();

                // Nodes are loaded with the formula so that, on the update path, the old nodes are
                // tracked and can be removed.
                var formula = await _context.ServiceDetailFormulas
                                    .FilterCenter(centerId)
                                    .Include(x => x.Nodes)
                                    .FirstOrDefaultAsync(x => x.ServiceDetailId == request.ServiceDetailId);

                // No formula yet for this service detail in this center: insert one. Otherwise
                // fall through and replace the nodes of the existing one.
                if (formula is null)
                {
                    formula = new ServiceDetailFormula()
                    {
                        ServiceDetailId = request.ServiceDetailId,
                        ClinicId = centerId.ClinicId,
                        OfficeId = centerId.OfficeId,
                        CreateDate = DateTime.Now,
                    };

                    // ایجاد فرمول جدید
                    _context.ServiceDetailFormulas.Add(formula);

                    // The formula is saved before its nodes are created, so it is persisted by the
                    // time CreateFormulaNodesAsync runs.
                    await _context.SaveChangesAsync();

                    await CreateFormulaNodesAsync(formula, request.Nodes);

                    await _context.SaveChangesAsync();

                    await transaction.CommitAsync();

                    return formula;
                }

                // مرتب‌سازی نودها بر اساس Order
                var orderedNodes = request.Nodes.OrderBy(x => x.Order).ToList();

                // اعتبارسنجی نودها
                await ValidateNodesAsync(request.Nodes);

                // حذف نودهای قدیمی
                _context.Set<FormulaNode>().RemoveRange(formula.Nodes);

                await CreateFormulaNodesAsync(formula, request.Nodes);

                formula.UpdateDateTime = DateTime.Now;

                await _context.SaveChangesAsync();

                await transaction.CommitAsync();

                return formula;
            }
            catch (Exception err)
            {
                // Any failure undoes every save made in this call, and the bare throw rethrows the
                // original exception with its stack.
                await transaction.RollbackAsync();
                throw;
            }
        }

        public async Task<GetServiceDetailFormulaResponse> GetAsync(int serviceDetailId)
        {
            BaseCenterDto centerId = _centerService.GetCenterId();

            var formula = await _context.ServiceDetailFormulas
                    .FilterCenter(centerId)
                    .Include(x => x.Nodes)
                    .FirstOrDefaultAsync(x => x.ServiceDetailId == serviceDetailId);

            // A missing formula yields null rather than an exception, unlike DeleteAsync.
            if (formula is null)
                return null;

            // Each DTO fills only the field that matches its node's runtime type. For example, an
            // operator node gives null ServiceDetailId and ConstantValue.
            return new GetServiceDetailFormulaResponse()
            {
                ServiceDetailId = formula.ServiceDetailId,
                Nodes = formula.Nodes
                        .OrderBy(n => n.Order)
                        .Select(n => new FormulaNodeDto()
                        {
                            NodeType = n.NodeType,
                            Order = n.Order,
                            ServiceDetailId = (n as OperandNode)?.ServiceDetailId,
                            ConstantValue = (n as ConstantNode)?.Value,
                            Operator = (n as OperatorNode)?.Operator
                        })
                        .ToList()
            };
        }

        public async Task DeleteAsync(int serviceDetailId)
        {
            BaseCenterDto centerId = _centerService.GetCenterId();

            var formula = await _context.ServiceDetailFormulas
                .FilterCenter(centerId)
                .Where(x => x.ServiceDetailId == serviceDetailId)
                .FirstOrDefaultAsync();

            if (formula is null)
            {
                // Deleting a formula that is absent, or that belongs to another center, is
                // reported as not found.
                throw new NotFoundException("فرمول یافت نشد");
            }

            _context.ServiceDetailFormulas.Remove(formula);

            await _context.SaveChangesAsync();
        }
          
        public async Task<decimal?> CalculateAsync(int doneServiceId)
        {
            var centerId = _centerService.GetCenterId();

            var serviceDetail = await _context.DoneServices
                .Where(x => x.Id == doneServiceId)
                .Select(x => new
                {
                    Id = x.CenterServiceDetail.ServiceDetailId,
                    ReceptionId = x.ReceptionId,
                })
                .FirstOrDefaultAsync();

            // An unknown done service gives null, as does a service detail with no formula or a
            // formula with no operands.
            if (serviceDetail is null)
                return null;

            var formula = await _context.ServiceDetailFormulas
                .FilterCenter(centerId)
                .Include(f => f.Nodes)
                .FirstOrDefaultAsync(
                    f => f.ServiceDetailId == serviceDetail.Id
                );

            if (formula is null)
                return null;

            // 1️⃣ ServiceDetailIdهای عملوندی
            var operandServiceDetailIds = formula.Nodes
                .OfType<OperandNode>()
                .Select(x => x.ServiceDetailId)
                .ToList();

            if (operandServiceDetailIds.Count == 0)
                return null;

            // 2️⃣ مقادیر قبلی این پذیرش
            var previousValues = (await _context.DoneServices
                .Include(x => x.CenterServiceDetail)
                .Where(x =>
                    x.ReceptionId == serviceDetail.ReceptionId &&
                    x.Id != doneServiceId &&
                    operandServiceDetailIds.Contains(x.CenterServiceDetail.ServiceDetailId) &&
                    x.NumericResult != null)
                .ToListAsync())
                .GroupBy(x => x.CenterServiceDetail.ServiceDetailId)
                .ToDictionary(
                    g => g.Key,
                    g => g.OrderByDescending(x => x.Id).First().NumericResult.Value
                );

            // 3️⃣ بررسی کامل بودن فرمول
            if (previousValues.Count == 0 ||
                previousValues.Count != operandServiceDetailIds.Distinct().Count())
                return null;

            // 4️⃣ اجرای فرمول
            return EvaluateFormula(
                formula.Nodes,
                previousValues
            );
        }

        private decimal EvaluateFormula(
            List<FormulaNode> nodes,
            Dictionary<int, decimal> values)
        {
            // Nodes run in their order; * and / bind before + and -, so each product is finished
            // before it is added to the sum.
            var ordered = nodes.OrderBy(n => n.Order).ToList();
            // An operand's value is looked up in the collected results. Any other node passed here
            // is cast to ConstantNode.
            decimal ValueOf(FormulaNode node) => node is OperandNode o ? values[o.ServiceDetailId] : (decimal)((ConstantNode)node).Value;

            // The list is assumed to alternate operand, operator, operand. Sum holds the finished
            // additive part, term the product being built, and sign how term will join sum.
            decimal sum = 0, term = ValueOf(ordered[0]);
            var sign = "+";
            // The loop steps two nodes at a time, reading the operator at i and the value after
            // it. Trace 2 + 3 * 4 - 1: at +, sum=2 and term=3; at *, term=12; at -, sum=14 and
            // term=1; the final step gives 13.
            for (var i = 1; i + 1 < ordered.Count; i += 2)
            {
                var oper = (ordered[i] as OperatorNode)?.Operator;
                var next = ValueOf(ordered[i + 1]);
                // Multiplication and division extend the current term instead of touching the sum,
                // which gives them precedence.
                if (oper is "*" or "/")
                    term = Calculate(term, next, oper);
                else
                {
                    // At + or - the finished term is folded into sum with the previous sign. A
                    // node at this position that is not an operator becomes a null sign, which
                    // Calculate later rejects.
                    sum = Calculate(sum, term, sign);
                    (sign, term) = (oper, next);
                }
            }

            // The last term is still pending when the loop ends, so it is folded in here.
            return Calculate(sum, term, sign);
        }

        private decimal Calculate(decimal left, decimal right, string oper)
        {
            // Only the four operator strings are accepted. Anything else, including null, becomes
            // a BadRequestException.
            return oper switch
            {
                "+" => left + right,
                "-" => left - right,
                "*" => left * right,
                "/" => left / right,
                _ => throw new BadRequestException($"اپراتور نامعتبر: {oper}")
            };
        }

    }
}
