namespace elnotec.logger.data.access.Helpers.ExpressionHelpers
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Linq.Expressions;

    /// <summary>
    /// Builds the where expression of the search filters, one condition per named property.
    /// </summary>
    public static class ExpressionHelper
    {
        /// <summary>
        /// A name ending in "_min" or "_max" bounds the property named before the suffix with >= or
        /// &lt;=; any other name matches a text property that contains the value, or a property of
        /// another type equal to it. An empty value adds no condition, and with none every row is
        /// kept.
        /// </summary>
        public static Expression<Func<TEntity, bool>> GenerateWhereExpressions<TEntity>(Dictionary<string, string> filtros)
        {
            Expression<Func<TEntity, bool>> expressao = x => true;

            foreach (var filtro in filtros.Where(f => !string.IsNullOrEmpty(f.Value)))
            {
                bool minimo = filtro.Key.EndsWith("_min");
                bool maximo = filtro.Key.EndsWith("_max");
                var parametro = Expression.Parameter(typeof(TEntity), "x");
                var propriedade = Expression.Property(parametro, minimo || maximo ? filtro.Key.Substring(0, filtro.Key.Length - 4) : filtro.Key);
                var valor = Valor(filtro.Value, propriedade.Type);
                Expression condicao;

                if (minimo)
                {
                    condicao = Expression.GreaterThanOrEqual(propriedade, valor);
                }
                else if (maximo)
                {
                    condicao = Expression.LessThanOrEqual(propriedade, valor);
                }
                else if (propriedade.Type == typeof(string))
                {
                    condicao = Expression.Call(propriedade, typeof(string).GetMethod("Contains", new[] { typeof(string) }), valor);
                }
                else
                {
                    condicao = Expression.Equal(propriedade, valor);
                }

                // Each condition is built over its own parameter and rebound to the one of the
                // joined expression.
                var map = new Dictionary<ParameterExpression, ParameterExpression> { { parametro, expressao.Parameters[0] } };
                expressao = Expression.Lambda<Func<TEntity, bool>>(Expression.AndAlso(expressao.Body, ParameterRebinder.ReplaceParameters(map, condicao)), expressao.Parameters);
            }

            return expressao;
        }

        /// <summary>
        /// Converts the text with the current culture and reads it through a closure, so Entity
        /// Framework sends it as a query parameter.
        /// </summary>
        private static Expression Valor(string texto, Type tipo)
        {
            object valor = Convert.ChangeType(texto, Nullable.GetUnderlyingType(tipo) ?? tipo, CultureInfo.CurrentCulture);
            Expression<Func<object>> closure = () => valor;
            return Expression.Convert(closure.Body, tipo);
        }
    }
}
