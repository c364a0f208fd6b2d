/*
 * Holds paging state for a query; TotalDePaginas is not stored but derived from TotalItens and
 * ItensPorPagina.
 */
using System;

namespace elnotec.logger.Auxiliaries
{
    public class PagingInfo
    {
        public PagingInfo()
        {
            this.PaginaAtual = 0;
            this.ItensPorPagina = 0;
        }

        public int TotalItens { get; set; }

        public int ItensPorPagina { get; set; }

        public int PaginaAtual { get; set; }

        public int TotalDePaginas
        {
            get
            {
                // A page size of 0, which is the constructor's default, gives 0 pages instead of a
                // division by zero.
                if (this.ItensPorPagina == 0)
                {
                    return 0;
                }

                // The decimal cast keeps the fraction so that a partial last page counts. For
                // example, 45 items at 10 per page give 4.5, which rounds up to 5; integer
                // division would give 4.
                return (int)Math.Ceiling((decimal)this.TotalItens / this.ItensPorPagina);
            }
        }
    }
}
