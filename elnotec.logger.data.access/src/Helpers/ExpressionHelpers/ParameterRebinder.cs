/*
 * Walks an expression tree and swaps each ParameterExpression listed in the map for its mapped
 * replacement; other nodes pass through ExpressionVisitor unchanged.
 */
namespace elnotec.logger.data.access.Helpers.ExpressionHelpers
{
    using System.Collections.Generic;
    using System.Linq.Expressions;

    public class ParameterRebinder : ExpressionVisitor
    {
        private readonly Dictionary<ParameterExpression, ParameterExpression> map;

        public ParameterRebinder(Dictionary<ParameterExpression, ParameterExpression> map)
        {
            // A null map becomes an empty one, so visiting then changes no parameter.
            this.map = map ?? new Dictionary<ParameterExpression, ParameterExpression>();
        }

        public static Expression ReplaceParameters(Dictionary<ParameterExpression, ParameterExpression> map, Expression expressao)
        {
            return new ParameterRebinder(map).Visit(expressao);
        }

        protected override Expression VisitParameter(ParameterExpression parametro)
        {
            // Keys match by reference, so a same-named but distinct ParameterExpression stays as
            // is.
            if (this.map.TryGetValue(parametro, out ParameterExpression replacement))
            {
                parametro = replacement;
            }

            return base.VisitParameter(parametro);
        }
    }
}
